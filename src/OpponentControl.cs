using UnityEngine;

public class OpponentControl : MonoBehaviour {
    RCC_CarControllerSimple car;
    bool inBrakeZone;
    float zoneSpeed;
    float zoneBrake;

    void Awake() {
        car = GetComponent<RCC_CarControllerSimple>();
    }

    public void BrakeZoneEnter(float targetSpeed, float brakeAmount) {
        inBrakeZone = true;
        zoneSpeed = targetSpeed;
        zoneBrake = brakeAmount;
    }

    public void BrakeZoneExit() {
        inBrakeZone = false;
    }

    void FixedUpdate() {
        // Runs after DrivingAI has fed its inputs, so the zone's braking wins while it is too fast.
        if (inBrakeZone && car.speed > zoneSpeed) {
            car.gasInput = 0;
            car.brakeInput = zoneBrake;
        }
    }
}
