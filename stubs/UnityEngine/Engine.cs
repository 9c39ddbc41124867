// Stand-in for the Unity engine's player loop and 2D physics, driven by the host (the example or a
// test): Frame() runs the fixed steps due, Update and the frame's destroys; the physics moves bodies
// and reports overlaps that begin (OnCollisionEnter2D / OnTriggerEnter2D) and touches that go on
// (OnCollisionStay2D), with no collision response.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {
    public static class Engine {
        internal static List<GameObject> roots = new List<GameObject>();
        static List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        static List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static List<Collider2D> colliders = new List<Collider2D>();
        static List<GameObject> destroyQueue = new List<GameObject>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static float fAccumulator;

        /// <summary>Drops the whole scene and every host-set state (for tests).</summary>
        public static void Reset() {
            roots.Clear(); scripts.Clear(); bodies.Clear(); colliders.Clear();
            destroyQueue.Clear(); contacts.Clear();
            fAccumulator = 0;
            Time.timeScale = 1f;
            Input.EndFrame();
            Input.SetMouse(false, Vector3.zero);
            Input.EndFrame();
            Application.bQuit = false;
            Resources.assets.Clear();
            PlayerPrefs.values = null;
            AudioListener.pause = false;
        }

        internal static void Register(Component c) {
            if (c is MonoBehaviour mb) scripts.Add(mb);
            if (c is Rigidbody2D rb) bodies.Add(rb);
            if (c is Collider2D col) colliders.Add(col);
        }

        /// <summary>The first object active in the hierarchy that matches, in scene order.</summary>
        public static GameObject Find(Predicate<GameObject> match) {
            foreach (GameObject r in roots.ToArray()) {
                GameObject g = FindIn(r, match);
                if (g != null) return g;
            }
            return null;
        }

        static GameObject FindIn(GameObject g, Predicate<GameObject> match) {
            if (!g.bActive || g.bDestroyed) return null;
            if (match(g)) return g;
            foreach (Transform t in g.transform.children) {
                GameObject found = FindIn(t.gameObject, match);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// Unity's Instantiate deep-copies serialized fields and points references inside the
        /// cloned tree at the new copies. Here MemberwiseClone leaves lists and references into the
        /// original tree shared with the original.
        /// </summary>
        internal static GameObject Clone(GameObject original, Transform parent) {
            GameObject g = new GameObject(original.name);
            g.tag = original.tag;
            g.bActive = original.bActive;
            g.transform.SetParent(parent);
            g.transform.localPosition = original.transform.localPosition;
            g.transform.localScale = original.transform.localScale;
            g.transform.localEulerAngles = original.transform.localEulerAngles;
            foreach (Component c in original.components) {
                if (c is Transform) continue;
                Component copy = c.CloneFields();
                if (copy is MonoBehaviour mb) { mb.bAwoken = false; mb.bStarted = false; }
                g.Attach(copy);
            }
            foreach (Transform child in original.transform.children) Clone(child.gameObject, g.transform);
            return g;
        }

        internal static void Awake(MonoBehaviour mb) {
            mb.bAwoken = true;
            Call(mb, "Awake");
        }

        /// <summary>Awakes every script of the tree that is now active in the hierarchy and has not woken.</summary>
        internal static void AwakeTree(GameObject g) {
            if (!g.activeInHierarchy) return;
            foreach (Component c in g.components.ToArray()) {
                if (c is MonoBehaviour mb && !mb.bAwoken) Awake(mb);
            }
            foreach (Transform t in g.transform.children.ToArray()) AwakeTree(t.gameObject);
        }

        internal static void QueueDestroy(GameObject g) {
            if ((object)g != null) destroyQueue.Add(g);
        }

        static object Call(MonoBehaviour mb, string method, params object[] args) {
            Type type = mb.GetType();
            if (!methods.TryGetValue((type, method), out MethodInfo mi)) {
                mi = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[(type, method)] = mi;
            }
            if (mi == null) return null;
            try {
                return mi.Invoke(mb, mi.GetParameters().Length == 0 ? null : args);
            } catch (TargetInvocationException e) {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                return null;
            }
        }

        static void EnsureStarted(MonoBehaviour mb) {
            if (mb.bStarted) return;
            mb.bStarted = true;
            Call(mb, "Start");
        }

        /// <summary>Calls method on every active, enabled script, in the order they were added.</summary>
        static void RunAll(string method) {
            int n = scripts.Count;
            for (int i = 0; i < n; i++) {
                MonoBehaviour mb = scripts[i];
                if (mb.bDestroyed || !mb.isActiveAndEnabled) continue;
                EnsureStarted(mb);
                if (method != null) Call(mb, method);
            }
        }

        /// <summary>Sends a message (OnApplicationPause, OnApplicationQuit) to every live script.</summary>
        public static void SendMessageAll(string method, params object[] args) {
            foreach (MonoBehaviour mb in scripts.ToArray()) {
                if (!mb.bDestroyed && mb.bAwoken) Call(mb, method, args);
            }
        }

        /// <summary>One rendered frame of 1/60 s of game time, scaled by Time.timeScale.</summary>
        public static void Frame() {
            RunAll(null);
            fAccumulator += Time.fFrame * Time.timeScale;
            while (Time.timeScale > 0 && fAccumulator >= Time.fixedDeltaTime - 1e-6f) {
                fAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                RunAll("FixedUpdate");
                PhysicsStep();
            }
            Time.deltaTime = Time.fFrame * Time.timeScale;
            RunAll("Update");
            DestroyQueued();
            Input.EndFrame();
        }

        static void DestroyQueued() {
            if (destroyQueue.Count == 0) return;
            foreach (GameObject g in destroyQueue.ToArray()) {
                if (g.bDestroyed) continue;
                if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
                else roots.Remove(g);
                MarkDestroyed(g);
            }
            destroyQueue.Clear();
            scripts.RemoveAll(c => c.bDestroyed);
            bodies.RemoveAll(c => c.bDestroyed);
            colliders.RemoveAll(c => c.bDestroyed);
        }

        static void MarkDestroyed(GameObject g) {
            g.bDestroyed = true;
            foreach (Component c in g.components) c.bDestroyed = true;
            foreach (Transform t in g.transform.children) MarkDestroyed(t.gameObject);
        }

        /// <summary>
        /// Only a moving body with a CircleCollider2D is tested, and only against BoxCollider2D
        /// colliders on objects without a Rigidbody2D. Unity also tests other pairs, such as two
        /// circles or two moving bodies.
        /// </summary>
        static void PhysicsStep() {
            List<Rigidbody2D> moving = new List<Rigidbody2D>();
            foreach (Rigidbody2D rb in bodies) {
                if (!rb.gameObject.activeInHierarchy) continue;
                rb.transform.position = rb.transform.position + (Vector3)(rb.velocity * Time.fixedDeltaTime);
                moving.Add(rb);
            }
            List<Collider2D> statics = new List<Collider2D>();
            foreach (Collider2D c in colliders) {
                if (c.isActiveAndEnabled && c.gameObject.GetComponent<Rigidbody2D>() == null) statics.Add(c);
            }
            // When a pair leaves contacts, no OnCollisionExit2D or OnTriggerExit2D is sent. No
            // OnTriggerStay2D is sent while a trigger pair stays. Unity sends all three.
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            foreach (Rigidbody2D rb in moving) {
                CircleCollider2D circle = rb.GetComponent<CircleCollider2D>();
                if (circle == null) continue;
                foreach (Collider2D other in statics) {
                    if (!circle.isActiveAndEnabled || !other.isActiveAndEnabled) continue;
                    if (!(other is BoxCollider2D box) || !Overlap(circle, box)) continue;
                    now.Add((circle, other));
                    if (contacts.Contains((circle, other))) {
                        if (!circle.isTrigger && !other.isTrigger) {
                            SendTo(circle.gameObject, "OnCollisionStay2D", new Collision2D(other));
                            SendTo(other.gameObject, "OnCollisionStay2D", new Collision2D(circle));
                        }
                        continue;
                    }
                    if (circle.isTrigger || other.isTrigger) {
                        SendTo(circle.gameObject, "OnTriggerEnter2D", other);
                        SendTo(other.gameObject, "OnTriggerEnter2D", circle);
                    } else {
                        SendTo(circle.gameObject, "OnCollisionEnter2D", new Collision2D(other));
                        SendTo(other.gameObject, "OnCollisionEnter2D", new Collision2D(circle));
                    }
                }
            }
            contacts = now;
        }

        static void SendTo(GameObject g, string method, object arg) {
            foreach (Component c in g.components.ToArray()) {
                if (c is MonoBehaviour mb && !mb.bDestroyed) Call(mb, method, arg);
            }
        }

        /// <summary>
        /// Rotation and collider offset are ignored here; Unity's shapes take both into account.
        /// </summary>
        static bool Overlap(CircleCollider2D circle, BoxCollider2D box) {
            Vector3 cs = circle.transform.lossyScale;
            Vector3 bs = box.transform.lossyScale;
            Vector3 cp = circle.transform.position;
            Vector3 bp = box.transform.position;
            float r = circle.radius * Math.Max(Math.Abs(cs.x), Math.Abs(cs.y));
            float hx = box.size.x * 0.5f * Math.Abs(bs.x);
            float hy = box.size.y * 0.5f * Math.Abs(bs.y);
            float dx = cp.x - Mathf.Clamp(cp.x, bp.x - hx, bp.x + hx);
            float dy = cp.y - Mathf.Clamp(cp.y, bp.y - hy, bp.y + hy);
            return dx * dx + dy * dy < r * r;
        }
    }
}
