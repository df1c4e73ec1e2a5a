/*
 * Pickup that, when the player's car touches it, credits coinAmount to the free drive UI if one
 * exists, plays the pickup sound, and destroys itself.
 */
using UnityEngine;

public class FreeDriveCoin : MonoBehaviour {
    public int coinAmount = 123;
    public GameObject effect;
    public float effectDestroyAfter;

    void OnTriggerEnter(Collider c) {
        if (c.transform.root.GetComponent<CarPlayer>() != null) {
            if (UIFreeDrive.I != null) {
                UIFreeDrive.I.CollectedCoin(coinAmount);
            }
            AudioManager.I.PlayOneShot2D(AudioManager.I.coinPickup, AudioManager.I.volumeMulSounds);

            if (effect != null) {
                // The optional effect copy removes itself after effectDestroyAfter seconds.
                Destroy(Instantiate(effect, transform.position, Quaternion.identity), effectDestroyAfter);
            }
            Destroy(gameObject);
        }
    }
}
