using UnityEngine;
using System.Collections.Generic;

public class ParticleManager : MonoBehaviour {
    public static ParticleManager I;
    public ParticleSystem[] particleSystems;
    List<ParticleCustom>[] manual;

    public class ParticleCustom {
        public Vector3 pos;
        public Vector3 vel;
        public float remainingLifetime;
        public float startLifetime;
        public Color color;
        public Vector2 size;
    }

    void Awake() {
        I = this;
        manual = new List<ParticleCustom>[particleSystems.Length];
        for (int i = 0; i < manual.Length; i++) {
            manual[i] = new List<ParticleCustom>();
        }
    }

    public ParticleCustom AddManualParticle(int index, float lifetime, Color color, Vector2 size, Vector3 pos) {
        ParticleCustom p = new ParticleCustom { pos = pos, remainingLifetime = lifetime, startLifetime = lifetime, color = color, size = size };
        manual[index].Add(p);
        return p;
    }

    void LateUpdate() {
        // A particle with no lifetime left is hidden, not removed, so its owner can show it again.
        for (int i = 0; i < manual.Length; i++) {
            List<ParticleSystem.Particle> shown = new List<ParticleSystem.Particle>();
            foreach (ParticleCustom p in manual[i]) {
                if (p.remainingLifetime > 0) {
                    shown.Add(new ParticleSystem.Particle { position = p.pos, velocity = p.vel, remainingLifetime = p.remainingLifetime,
                        startLifetime = p.startLifetime, startColor = p.color, startSize3D = new Vector3(p.size.x, p.size.y, 1) });
                }
            }
            particleSystems[i].SetParticles(shown.ToArray(), shown.Count);
        }
    }
}
