/*
 * Drives a car through its RCC_CarControllerSimple toward a target transform on each physics step.
 * FixedUpdate casts sensor rays first, which set an avoidance steering bias and a blocked-ahead
 * flag. NavigateAI then turns the target into throttle and steering, and FeedInput writes them
 * with the bias added. Update times how long the car stays slow; after three slow seconds while
 * blocked ahead, a coroutine raises the reverse flag for about three seconds, and FeedInput swaps
 * in braking and mirrored steering.
 */
using System.Collections;
using UnityEngine;

public class DrivingAI : MonoBehaviour
{
    [Header("Behaviour")]
    [Range(0, 1)] public float accelerationSensitivity = 1f;
    [Range(0, 1)] public float accelerationWander = .1f;
    [Range(0, 1)] [SerializeField] float accelerationFluctationRate = .5f;
    [Range(0, 1)] public float brakeSensitivity = 1f;
    [Range(0, 0.1f)] public float steerSensitivity = 0.01f;
    [Range(0, 1)] public float avoidanceSensitivity = 0.1f;
    [Range(0, 25)] public float maxWanderDistance = 3f;
    [Range(0, 1)] public float cautionSpeed = .3f;
    [Range(0, 180)] public float cautionAngle = 45;
    public float cautionAmount = 30;
    public float maxOvertakeTime = 5;
    RCC_CarControllerSimple car_controller;
    public bool randomBehaviour = false;
    public Transform target;
    Vector3 offsetTargetPos;
    Vector3 steerVector;
    float newSteer;
    float avoidanceSteer;
    float avoidOffset;
    public float randomLineOffset = 0;
    float randomValue;
    float requiredSpeed;
    float aproachingAngle;
    float spinningAngle;
    float cautionRequired;
    float throttleSensitvity;
    float throttle;
    float targetAngle;
    [Space(5)]
    [Header("Sensors")]
    public float forwardDistance = 18f;
    public float forwardLateralDistance = 1.5f;
    public float sidewayDistance = 2.5f;
    public float angleDistance = 8f;
    public float sensorHeight = 1f;
    float stuckTimer = 0;
    Vector3 lastStuckPos;
    float reverseTimer = 0;
    bool reverse = false;
    bool somethingFront = false;
    int layers;
    public LayerMask avoidanceLayers;
    [Header("Misc")]
    public float respawnTime = 10;

    void Awake()
    {
        car_controller = GetComponent<RCC_CarControllerSimple>();
        // Random second coordinate for the Perlin noise in NavigateAI, so each car's throttle
        // fluctuation follows its own curve.
        randomValue = Random.value * 100f;
    }

    void Start()
    {
        // The mask is copied once here, so changing avoidanceLayers after Start has no effect on
        // the rays.
        layers = avoidanceLayers.value;
    }

    void Update()
    {
        CheckIfStuck();
    }

    void FixedUpdate()
    {
        Sensors();
        NavigateAI();
    }

    void NavigateAI()
    {
        requiredSpeed = car_controller.maxspeed;

        aproachingAngle = Vector3.Angle(target.forward, transform.forward);
        spinningAngle = GetComponent<Rigidbody>().angularVelocity.magnitude * cautionAmount;

        // The larger of heading mismatch and scaled spin is mapped to 0..1 over cautionAngle; with
        // cautionAngle 45, a 22.5° mismatch gives 0.5, so with cautionSpeed .3 and maxspeed 100
        // the required speed is 65.
        cautionRequired = Mathf.InverseLerp(0, cautionAngle, Mathf.Max(spinningAngle, aproachingAngle));
        requiredSpeed = Mathf.Lerp(car_controller.maxspeed, car_controller.maxspeed * cautionSpeed, cautionRequired);

        offsetTargetPos = target.position;

        float distOffset = randomLineOffset * maxWanderDistance;
        offsetTargetPos += target.right * distOffset;

        throttleSensitvity = requiredSpeed < car_controller.speed ? brakeSensitivity : accelerationSensitivity;

        // Speed error times the chosen sensitivity, clamped to -1..1; a negative value becomes
        // braking in FeedInput.
        throttle = Mathf.Clamp((requiredSpeed - car_controller.speed) * throttleSensitvity, -1, 1);
        // Perlin noise returns values around 0..1, so with accelerationWander .1 the throttle is
        // scaled by roughly 0.9 to 1.
        throttle *= 1 - accelerationWander + (Mathf.PerlinNoise((Time.time * accelerationFluctationRate), randomValue) * accelerationWander);

        steerVector = transform.InverseTransformPoint(offsetTargetPos);
        // Signed heading to the aim point in degrees, positive to the right; local x 5, z 10 gives
        // about 26.6°, steering 0.27 at sensitivity .01.
        targetAngle = (Mathf.Atan2(steerVector.x, steerVector.z) * Mathf.Rad2Deg);

        newSteer = Mathf.Clamp((targetAngle) * steerSensitivity, -1, 1) * Mathf.Sign(car_controller.speed);

        // The same throttle feeds both pedals: FeedInput keeps its positive part as gas and its
        // negative part as brake.
        FeedInput(throttle, throttle, newSteer);
    }

    void FeedInput(float motor, float brake, float steer)
    {
        float gasInput = !reverse ? Mathf.Clamp(motor, 0, 1) : 0;
        // A throttle of -0.4 brakes at 0.4; while reversing, gas is 0, brake is full and steering
        // is mirrored.
        float brakeInput = !reverse ? -1f * Mathf.Clamp(brake, -1, 0) : 1;
        float steerInput = !reverse ? steer : -steer;

        // The sensor bias is added after mirroring, so it keeps its sign in reverse, and the sum
        // is not clamped here.
        steerInput += avoidanceSteer;

        car_controller.gasInput = gasInput;
        car_controller.brakeInput = brakeInput;
        car_controller.handbrakeInput = 0;
        car_controller.steerInput = steerInput;
    }

    void Sensors()
    {
        avoidanceSteer = 0;
        somethingFront = false;

        Vector3 sensorFront = new Vector3(transform.position.x, transform.position.y + sensorHeight, transform.position.z);

        RaycastHit hit;
        // Three parallel forward rays, from the centre and forwardLateralDistance to each side,
        // only set the blocked-ahead flag used by CheckIfStuck.
        if (Physics.Raycast(sensorFront, transform.forward, out hit, forwardDistance, layers))
        {
            somethingFront = true;
        }

        sensorFront += transform.right * forwardLateralDistance;
        if (Physics.Raycast(sensorFront, transform.forward, out hit, forwardDistance, layers))
        {
            somethingFront = true;
        }

        sensorFront = new Vector3(transform.position.x, transform.position.y + sensorHeight, transform.position.z);
        sensorFront -= transform.right * forwardLateralDistance;
        if (Physics.Raycast(sensorFront, transform.forward, out hit, forwardDistance, layers))
        {
            somethingFront = true;
        }

        sensorFront = new Vector3(transform.position.x, transform.position.y + sensorHeight, transform.position.z);
        // Each later hit overwrites avoidanceSteer, so side rays beat the 30° rays and the left
        // side ray beats the right; a hit on the right steers left.
        if (Physics.Raycast(sensorFront, Quaternion.AngleAxis(30, transform.up) * transform.forward, out hit, angleDistance, layers))
        {
            avoidanceSteer = -0.5f * avoidanceSensitivity;
        }

        if (Physics.Raycast(sensorFront, Quaternion.AngleAxis(-30, transform.up) * transform.forward, out hit, angleDistance, layers))
        {
            avoidanceSteer = 0.5f * avoidanceSensitivity;
        }

        if (Physics.Raycast(sensorFront, Quaternion.AngleAxis(90, transform.up) * transform.forward, out hit, sidewayDistance, layers))
        {
            avoidanceSteer = -0.5f * avoidanceSensitivity;
        }

        if (Physics.Raycast(sensorFront, Quaternion.AngleAxis(-90, transform.up) * transform.forward, out hit, sidewayDistance, layers))
        {
            avoidanceSteer = 0.5f * avoidanceSensitivity;
        }
    }

    void CheckIfStuck()
    {
        if (car_controller.speed <= 3)
            stuckTimer += Time.deltaTime;
        else
            stuckTimer = 0;

        // Reverse sets the flag before its first yield, so the !reverse check keeps a second
        // coroutine from starting next frame.
        if (stuckTimer >= 3 && !reverse && somethingFront)
            StartCoroutine(Reverse());
    }

    IEnumerator Reverse()
    {
        reverse = true;

        while (reverse)
        {
            if (reverseTimer < 3)
                reverseTimer += Time.deltaTime;
            else
            {
                reverse = false;
                reverseTimer = 0;
            }

            yield return null;
        }
    }

    void RespawnRacer()
    {
        stuckTimer = 0;
    }

    float PositionDifference(Vector3 lastPos, Vector3 currPos)
    {
        return Vector3.Distance(lastPos, currPos);
    }
}
