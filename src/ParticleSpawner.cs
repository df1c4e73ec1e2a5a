/*
 * After delay seconds, registers one manual particle with ParticleManager, then moves it each
 * frame to this object's position and rigidbody velocity. Disabling hides it by zeroing its
 * lifetime, and enabling restores the saved value.
 */
using UnityEngine;
using System.Collections;

public class ParticleSpawner : MonoBehaviour
{
    public Rigidbody rigid;

    public int particleIndex = 0;

    public ParticleManager.ParticleCustom psS;

    public Color color;
    public float delay;

	IEnumerator Start ()
    {
        yield return new WaitForSeconds(delay);
        psS = ParticleManager.I.AddManualParticle(particleIndex, ParticleManager.I.particleSystems[particleIndex].startLifetime, color, Vector2.one, transform.position);
    }

    float disableTimeLeft;

    void Update()
    {
        if (psS == null)
        {
            return;
        }

        psS.pos = transform.position;
        psS.vel = rigid.velocity * 1;
        psS.remainingLifetime -= Time.deltaTime;

        // Resetting to 1 whenever the lifetime falls within two frames of zero keeps the particle
        // alive while this updates.
        if (psS.remainingLifetime <= Time.deltaTime * 2)
        {
            psS.remainingLifetime = 1;
        }
    }

    void OnDisable()
    {
        if (psS == null)
        {
            return;
        }

        disableTimeLeft = psS.remainingLifetime;
        psS.remainingLifetime = 0;
    }

    void OnEnable()
    {
        if (psS == null)
        {
            return;
        }

        psS.remainingLifetime = disableTimeLeft;
    }
}
