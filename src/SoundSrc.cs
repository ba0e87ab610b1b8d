using UnityEngine;

public class SoundSrc : MonoBehaviour {

    static SoundSrc _instance;

    AudioSource source;

    public static SoundSrc Instance {
        get { return _instance; }
    }

    void Awake() {
        if (_instance != null && _instance != this) {
            Destroy(this.gameObject);
        } else {
            _instance = this;
        }
        source = GetComponent<AudioSource>();
    }

    public void PlaySound(AudioClip clip) {
        source.PlayOneShot(clip);
    }
}
