// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, coroutines and the inspector attributes), written from what the game, the example
// host and the tests call. As in Unity, a destroyed object compares equal to null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Object {
        string objectName;
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => !a || !b ? !a && !b : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object =>
            Engine.Instantiate(original as GameObject, false, Vector3.zero, Quaternion.identity) as T;
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Engine.Instantiate(original as GameObject, true, position, rotation) as T;
        public static void Destroy(Object obj, float t = 0) => Engine.Destroy(obj, t);

        public static Object FindObjectOfType(Type type) =>
            Engine.Active().SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.Active().SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object {
        public string tag = "Untagged";
        public int layer;
        internal bool active = true, asset;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name = "GameObject") {
            this.name = name;
            transform = new Transform { go = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        // In the scene: not destroyed and not part of a prefab held as an asset.
        internal bool inScene => !destroyed && (transform.parent is null ? !asset : transform.parent.gameObject.inScene);

        public void SetActive(bool value) {
            if (active == value) return;
            var tree = transform.Subtree().Select(t => t.gameObject).ToList();
            var before = tree.Select(g => g.activeInHierarchy).ToList();
            active = value;
            for (int i = 0; i < tree.Count; i++)
                if (before[i] != tree[i].activeInHierarchy) Engine.Activated(tree[i]);
        }

        public T AddComponent<T>() where T : Component, new() {
            var c = new T { go = this };
            components.Add(c);
            Engine.InitFields(c);
            Engine.Added(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() =>
            transform.Subtree().Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components).OfType<T>().FirstOrDefault();
        public bool CompareTag(string t) => tag == t;

        public static GameObject Find(string name) => Engine.Active().FirstOrDefault(g => g.name == name);
        public static GameObject FindGameObjectWithTag(string t) => FindGameObjectsWithTag(t).FirstOrDefault();
        /// <summary>
        /// A tag that is not defined gives an empty array here, and FindGameObjectWithTag gives
        /// null; Unity throws a UnityException for such a tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string t) => Engine.Active().Where(g => g.tag == t).ToArray();
    }

    public class Component : Object {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        /// <summary>
        /// Only a getter here; Unity's Component.tag can also be set, changing the GameObject's
        /// tag.
        /// </summary>
        public string tag => go.tag;
        public bool CompareTag(string t) => go.CompareTag(t);
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
    }

    public class Behaviour : Component {
        [SerializeField] bool m_Enabled = true;
        // awoken: Awake ran; live: OnEnable ran without OnDisable since; started: Start ran.
        internal bool awoken, live, started;

        public bool enabled {
            get => m_Enabled;
            set { m_Enabled = value; Engine.Refresh(this); }
        }
        public bool isActiveAndEnabled => m_Enabled && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public Coroutine StartCoroutine(string methodName) {
            var m = Engine.Method(GetType(), methodName);
            if (m == null) {
                Debug.Log("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        public void StopAllCoroutines() {
            foreach (var c in Engine.coroutines) if (c.owner == this) c.done = true;
        }
    }

    public sealed class Coroutine {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float until;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class HeaderAttribute : Attribute {
        /// <summary>
        /// The header text is dropped; Unity keeps it in the attribute's header field for the
        /// inspector.
        /// </summary>
        public HeaderAttribute(string header) { }
    }
    public sealed class HideInInspector : Attribute { }
    public sealed class SerializeField : Attribute { }
}
