// Builds the wheel options as UICustomizationDecal builds the decals, from a wheel element prefab.
public class UICustomizationWheels : UICustomizationDecal {

    public new void Setup() {
        for (int i = 0; i < CarCustomization.I.wheels.Length; i++) {
            CarCustomization.I.wheels[i].wheelElement = (UICustomizationWheelElement)AddElement(CarCustomization.I.wheels[i].locked, i);
        }
        GetComponent<UINavigationWheelSelection>().Setup();
    }

    protected override void Wear(int index) {
        CarCustomization.I.currentWheel = index;
    }
}
