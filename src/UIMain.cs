using UnityEngine;

public class UIMain : MonoBehaviour {
    public static UIMain I;
    public GameObject pnlQuitTestDrive;

    void Awake() {
        I = this;
    }
}
