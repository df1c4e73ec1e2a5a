// A wheel's button holds the same parts as a decal's.
public class UICustomizationWheelElement : UICustomizationDecalElement {
}
