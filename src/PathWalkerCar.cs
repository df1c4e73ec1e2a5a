using UnityEngine;

// The parked car's component; PathWalkerCarDynamicPolice removes it when the police wakes.
public class PathWalkerCar : MonoBehaviour {
}
