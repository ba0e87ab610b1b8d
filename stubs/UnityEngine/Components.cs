// Stand-ins for Unity's animation, audio, navigation and UI components. They keep what the scripts
// set and play, show or draw nothing; a NavMeshAgent walks straight to its destination on the
// ground plane at its speed.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class Animator : Behaviour {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public string state { get; private set; }
        public void Play(string stateName) => state = stateName;
        public void SetFloat(string name, float value) => values[name] = value;
        public void SetBool(string name, bool value) => values[name] = value;
        public void SetTrigger(string name) => values[name] = true;
    }

    public class AudioClip : Object { }

    public class Material : Object { }

    public class AudioSource : Behaviour {
        public AudioClip clip;

        public AudioClip lastPlayed { get; private set; }
        public void Play() => lastPlayed = clip;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) => lastPlayed = clip;
    }
}

namespace UnityEngine.AI {
    public class NavMeshAgent : Behaviour {
        public float speed = 3.5f;
        public Vector3 velocity;
        Vector3 destination;
        bool hasPath, stopped;

        public bool SetDestination(Vector3 target) {
            destination = target;
            hasPath = true;
            return true;
        }

        public float remainingDistance => hasPath ? Ahead().magnitude : 0;
        [Obsolete("Set isStopped to true instead.")] public void Stop() => stopped = true;
        [Obsolete("Set isStopped to false instead.")] public void Resume() => stopped = false;

        Vector3 Ahead() {
            Vector3 d = destination - transform.position;
            return new Vector3(d.x, 0, d.z);
        }

        internal void Step(float dt) {
            Vector3 d = Ahead();
            if (stopped || !hasPath || d.magnitude < 1e-3f) {
                velocity = Vector3.zero;
                return;
            }
            velocity = d.normalized * speed;
            transform.position += d.normalized * Math.Min(speed * dt, d.magnitude);
            transform.rotation = Quaternion.LookRotation(d);
        }
    }
}

namespace UnityEngine.UI {
    public class Text : Behaviour {
        public string text = "";
    }

    public class Image : Behaviour {
        public Color color = Color.white;
        public float fillAmount = 1;
    }

    public class Button : Behaviour {
        public bool interactable = true;
    }
}
