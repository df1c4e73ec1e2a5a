using UnityEngine;
using UnityEngine.UI;

public class UITrackSelectionElement : MonoBehaviour {
    public Button button;
    public GameObject borderHighlighted;
    public GameObject locked;
}
