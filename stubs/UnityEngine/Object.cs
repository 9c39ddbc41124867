// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): a scene tree with active states, components and cloning. A destroyed
// object compares equal to null, as in Unity.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class Object {
        string sName;
        internal bool bDestroyed;

        public virtual string name { get { return sName; } set { sName = value; } }

        public static bool operator ==(Object a, Object b) {
            bool bANull = (object)a == null || a.bDestroyed;
            bool bBNull = (object)b == null || b.bDestroyed;
            if (bANull || bBNull) return bANull && bBNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>Clones original with its components and children under parent, placed at the world position.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent) {
            GameObject g = Engine.Clone(original, parent);
            g.name = original.name + "(Clone)";
            g.transform.position = position;
            Engine.AwakeTree(g);
            return g;
        }

        /// <summary>Takes effect at the end of the frame, children with it.</summary>
        public static void Destroy(GameObject g) { Engine.QueueDestroy(g); }
    }

    public class GameObject : Object {
        public string tag = "Untagged";
        internal bool bActive = true;
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }

        public GameObject(string name) {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.roots.Add(this);
        }

        public bool activeSelf { get { return bActive; } }
        public bool activeInHierarchy {
            get {
                if (!bActive || bDestroyed) return false;
                if (transform.parent == null) return Engine.roots.Contains(this);
                return transform.parent.gameObject.activeInHierarchy;
            }
        }
        public bool active { get { return activeInHierarchy; } }

        /// <summary>
        /// Unity calls OnEnable and OnDisable on the object's scripts when this changes. This stub
        /// only wakes a newly activated tree.
        /// </summary>
        public void SetActive(bool value) {
            if (bActive == value) return;
            bActive = value;
            if (value) Engine.AwakeTree(this);
        }

        public T GetComponent<T>() {
            foreach (Component c in components) {
                if (c is T t) return t;
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component, new() {
            T c = new T();
            Attach(c);
            if (c is MonoBehaviour mb && activeInHierarchy) Engine.Awake(mb);
            return c;
        }

        internal void Attach(Component c) {
            c.gameObject = this;
            components.Add(c);
            Engine.Register(c);
        }

        /// <summary>The first object active in the hierarchy with this name.</summary>
        public static GameObject Find(string name) { return Engine.Find(g => g.name == name); }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        internal Component CloneFields() { return (Component)MemberwiseClone(); }
    }

    public class Behaviour : Component {
        public bool enabled = true;
        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour {
        internal bool bAwoken, bStarted;
    }

    public class Transform : Component, IEnumerable {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;
        Transform trParent;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get { return trParent; } set { SetParent(value); } }

        /// <summary>Keeps localPosition (the scene is built with local coordinates).</summary>
        public void SetParent(Transform p) {
            if (trParent != null) trParent.children.Remove(this);
            else Engine.roots.Remove(gameObject);
            trParent = p;
            if (p != null) p.children.Add(this);
            else Engine.roots.Add(gameObject);
        }

        public IEnumerator GetEnumerator() { return children.GetEnumerator(); }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int i) { return children[i]; }

        /// <summary>The direct child with this name, active or not.</summary>
        public Transform Find(string n) {
            foreach (Transform t in children) {
                if (t.name == n) return t;
            }
            return null;
        }

        public Vector3 lossyScale {
            get {
                if (trParent == null) return localScale;
                Vector3 p = trParent.lossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }

        /// <summary>World position: the parent's plus localPosition scaled by the parent's lossy scale (no rotation).</summary>
        public Vector3 position {
            get {
                if (trParent == null) return localPosition;
                Vector3 s = trParent.lossyScale;
                Vector3 p = trParent.position;
                return new Vector3(p.x + localPosition.x * s.x, p.y + localPosition.y * s.y, p.z + localPosition.z * s.z);
            }
            set {
                if (trParent == null) { localPosition = value; return; }
                Vector3 s = trParent.lossyScale;
                Vector3 p = trParent.position;
                localPosition = new Vector3((value.x - p.x) / s.x, (value.y - p.y) / s.y, s.z == 0 ? 0 : (value.z - p.z) / s.z);
            }
        }
    }
}
