using UnityEngine;
using UnityEngine.UI;

public class UICustomizationDecalElement : MonoBehaviour {
    public Button button;
    public GameObject borderHighlighted;
    public Image locked;
}
