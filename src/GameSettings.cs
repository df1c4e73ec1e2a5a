using UnityEngine;

public class GameSettings : MonoBehaviour {
    public static int vehicleLayer = 8;
}
