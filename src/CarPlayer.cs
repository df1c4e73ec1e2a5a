using UnityEngine;

public class CarPlayer : MonoBehaviour {
    public static CarPlayer I;
    public GameObject shellPrefab;
    public Transform muzzle;
    public float shellSpeed = 80;

    void Awake() {
        I = this;
        UtilityData.playerTransform = transform;
    }

    public void TankAimTap() {
        // Only a tank has a gun.
        if (shellPrefab == null) {
            return;
        }
        GameObject shell = Instantiate(shellPrefab, muzzle.position, muzzle.rotation);
        shell.GetComponent<Rigidbody>().velocity = muzzle.forward * shellSpeed;
    }
}
