using UnityEngine;

public class UICustomizationDecal : MonoBehaviour {
    public UICustomizationDecalElement elementPrefab;
    public Transform content;
    public GameObject pnlUnlock;

    public void Setup() {
        for (int i = 0; i < CarCustomization.I.decals.Length; i++) {
            CarCustomization.I.decals[i].decalElement = AddElement(CarCustomization.I.decals[i].locked, i);
        }
        GetComponent<UINavigationDecalSelection>().Setup();
    }

    // Unlocked, the button makes the car wear the option; locked, it only opens the unlock panel.
    protected UICustomizationDecalElement AddElement(bool locked, int index) {
        UICustomizationDecalElement element = Instantiate(elementPrefab);
        element.transform.SetParent(content, false);
        element.locked.enabled = locked;
        element.button.onClick.AddListener(() => {
            if (locked) {
                pnlUnlock.SetActive(true);
            } else {
                Wear(index);
            }
        });
        return element;
    }

    protected virtual void Wear(int index) {
        CarCustomization.I.currentDecal = index;
    }
}
