using UnityEngine;
using UnityEngine.UI;

public class UIFreeDrive : MonoBehaviour {
    public static UIFreeDrive I;
    public Text txtCoins;
    public int coins;

    void Awake() {
        I = this;
    }

    public void CollectedCoin(int amount) {
        coins += amount;
        txtCoins.text = coins.ToString();
    }
}
