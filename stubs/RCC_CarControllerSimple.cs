// Stand-in for the Realistic Car Controller asset's RCC_CarControllerSimple: a small working car.
// Gas speeds it up to maxspeed, brake slows it and near standstill reverses it, steering turns it;
// it writes its Rigidbody's velocity and angularVelocity.
using UnityEngine;

public class RCC_CarControllerSimple : MonoBehaviour
{
    public float maxspeed = 100;
    // km/h along the car's heading, negative backwards.
    public float speed;
    public float gasInput, brakeInput, handbrakeInput, steerInput;
    // km/h gained per second at full gas, lost per second at full brake, and lost rolling free.
    public float acceleration = 25, braking = 60, rolling = 5;
    // Degrees turned per second at full lock, reached from 20 km/h.
    public float steerRate = 90;
    bool wrecked;
    Rigidbody rigid;

    void Awake()
    {
        rigid = GetComponent<Rigidbody>();
    }

    // Wakes a parked car.
    public void Init()
    {
        wrecked = false;
    }

    // Wrecks the car: it drives no more.
    public void Destroy()
    {
        wrecked = true;
    }

    void FixedUpdate()
    {
        float dt = Time.deltaTime;
        speed = Vector3.Dot(rigid.velocity, transform.forward) * 3.6f;
        float s = speed;
        if (wrecked)
            s = Mathf.MoveTowards(s, 0, braking * dt);
        else
        {
            if (brakeInput > 0 && s > 1)
                s = Mathf.Max(0, s - braking * brakeInput * dt);
            else if (brakeInput > 0)
                s = Mathf.Max(-maxspeed / 4, s - acceleration * brakeInput * dt);
            if (gasInput > 0)
                s = Mathf.Min(maxspeed, s + acceleration * gasInput * dt);
            if (gasInput <= 0 && brakeInput <= 0)
                s = Mathf.MoveTowards(s, 0, rolling * dt);
            if (handbrakeInput > 0)
                s = Mathf.MoveTowards(s, 0, braking * handbrakeInput * dt);
        }
        rigid.angularVelocity = Vector3.up * (wrecked ? 0 : steerInput * steerRate * Mathf.Deg2Rad * Mathf.Clamp(s / 20, -1, 1));
        rigid.velocity = transform.forward * (s / 3.6f);
    }
}
