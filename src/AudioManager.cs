using UnityEngine;

public class AudioManager : MonoBehaviour {
    public static AudioManager I;
    public AudioClip coinPickup;
    public float volumeMulSounds = 1;
    AudioSource source;

    void Awake() {
        I = this;
        source = GetComponent<AudioSource>();
    }

    public void PlayOneShot2D(AudioClip clip, float volume) {
        source.PlayOneShot(clip, volume);
    }
}
