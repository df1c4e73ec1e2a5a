using UnityEngine;

public class Utility : MonoBehaviour {
    static Utility _I;

    static public Utility I {
        get {
            if (_I == null) {
                _I = FindObjectOfType<Utility>();
            }
            return _I;
        }
    }

    public static bool quitting = false;
    public GameObject selectedImagePrefab;
    public AdService gg = new AdService();

    void OnApplicationQuit() {
        quitting = true;
    }
}
