using UnityEngine;

public class CarCustomization : MonoBehaviour {
    public static CarCustomization I;

    [System.Serializable]
    public class Decal {
        public bool locked;
        public UICustomizationDecalElement decalElement;
    }

    [System.Serializable]
    public class Wheel {
        public bool locked;
        public UICustomizationWheelElement wheelElement;
    }

    public Decal[] decals;
    public Wheel[] wheels;
    // The decal and the wheels the car wears.
    public int currentDecal;
    public int currentWheel;

    void Awake() {
        I = this;
    }
}
