/*
 * Trigger volume that tells an opponent car entering it to slow toward targetSpeed by brakeAmount,
 * and notifies it again on exit.
 */
using UnityEngine;
public class BrakeZone : MonoBehaviour {
    public float targetSpeed;
    static OpponentControl opponent;
    [Range(0, 1)]
    public float brakeAmount = 0.5f;

    void OnTriggerEnter(Collider c) {
        // Uses the collider's root, so a hit on any child collider of the car still finds its
        // controller.
        opponent = c.transform.root.GetComponent<OpponentControl>();
        if (opponent != null) {
            opponent.BrakeZoneEnter(targetSpeed, brakeAmount);
        }
    }

    void OnTriggerExit(Collider c) {
        opponent = c.transform.root.GetComponent<OpponentControl>();
        if (opponent != null) {
            opponent.BrakeZoneExit();
        }
    }
}
