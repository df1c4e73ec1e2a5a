using UnityEngine;

public class UITrackSelection : MonoBehaviour {

    [System.Serializable]
    public class Track {
        public bool locked;
        public UITrackSelectionElement trackElement;
    }

    public Track[] tracks;
    public UITrackSelectionElement elementPrefab;
    public Transform content;
    public GameObject pnlUnlock;
    public int selectedTrack = -1;

    void Awake() {
        for (int i = 0; i < tracks.Length; i++) {
            int index = i;
            UITrackSelectionElement element = Instantiate(elementPrefab);
            element.transform.SetParent(content, false);
            element.locked.SetActive(tracks[i].locked);
            // Unlocked, the button picks the track; locked, it only opens the unlock panel.
            element.button.onClick.AddListener(() => {
                if (tracks[index].locked) {
                    pnlUnlock.SetActive(true);
                } else {
                    selectedTrack = index;
                }
            });
            tracks[i].trackElement = element;
        }
        GetComponent<UINavigationTrackSelection>().Setup();
    }
}
