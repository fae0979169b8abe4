// Stand-in for UnityEngine's scene graph: Object, GameObject, Component, Transform, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public string name { get; set; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = x is null || x.destroyed, yNull = y is null || y.destroyed;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object other) => other is Object o ? this == o : (other == null && destroyed);
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Instantiate(original, parent);
        public static T Instantiate<T>(T original) where T : Object => Engine.Instantiate(original, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            // The rotation argument is ignored in this stub, unlike Unity, which applies it to the
            // clone.
            T clone = Engine.Instantiate(original, parent);
            GameObject go = clone as GameObject ?? (clone as Component)?.gameObject;
            if (go != null) go.transform.position = position;
            return clone;
        }
        public static void Destroy(Object obj, float t = 0) { if (!(obj is null)) Engine.Destroy(obj, t); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        public Transform transform { get; }

        public GameObject(string name) : this(name, null) { }
        public GameObject() : this("New Game Object", null) { }
        internal GameObject(string name, Transform parent)
        {
            this.name = name;
            // Every GameObject gets a RectTransform in this stub, where Unity gives a plain
            // Transform.
            transform = new RectTransform();
            transform.owner = this;
            components.Add(transform);
            if (parent == null) Engine.roots.Add(this); else transform.SetParent(parent, false);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public GameObject gameObject => this;

        public void SetActive(bool value)
        {
            if (active == value) return;
            List<GameObject> tree = Engine.Tree(this);
            var before = tree.Select(g => g.activeInHierarchy).ToList();
            active = value;
            Engine.ActivationChanged(tree, before);
        }

        public T GetComponent<T>() where T : class
        {
            foreach (var c in components) if (c is T t && !c.destroyed) return t;
            // When no component of type T exists, this stub adds one for concrete component types
            // from its own assembly. Unity's GetComponent returns null instead.
            if (typeof(Component).IsAssignableFrom(typeof(T)) && typeof(T).Assembly == typeof(GameObject).Assembly && !typeof(T).IsAbstract)
                return (T)(object)AddComponent(typeof(T));
            return null;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            Component c = Engine.Attach(this, type);
            Engine.Activate(c);
            return c;
        }

        /// <summary>Walks from an active root by path, making what is missing under it.</summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Split('/');
            GameObject root = Engine.roots.FirstOrDefault(r => r.name == parts[0] && r.activeInHierarchy);
            if (root == null) return null;
            return parts.Length == 1 ? root : root.transform.Find(string.Join("/", parts.Skip(1))).gameObject;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public new string name { get => owner.name; set => owner.name = value; }
        public T GetComponent<T>() where T : class => owner.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : class
        {
            // This stub searches every object in the tree, inactive ones included. Unity's
            // GetComponentInChildren skips inactive GameObjects by default.
            foreach (var g in Engine.Tree(owner)) foreach (var c in g.components) if (c is T t) return t;
            return null;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Transform parentT;
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion rotation { get; set; } = Quaternion.identity;

        public Transform parent { get => parentT; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            // World position here is the parent's position plus the local position, with no parent
            // rotation or scale. Unity applies both.
            get => parentT == null ? localPosition : parentT.position + localPosition;
            set => localPosition = parentT == null ? value : value - parentT.position;
        }
        public Vector3 InverseTransformPoint(Vector3 worldPosition) => worldPosition - position;

        public void SetParent(Transform newParent) => SetParent(newParent, true);
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var tree = Engine.Tree(gameObject);
            var before = tree.Select(g => g.activeInHierarchy).ToList();
            Vector3 world = position;
            if (parentT != null) parentT.children.Remove(this); else Engine.roots.Remove(gameObject);
            parentT = newParent;
            if (newParent != null) newParent.children.Add(this); else Engine.roots.Add(gameObject);
            if (worldPositionStays) position = world;
            Engine.ActivationChanged(tree, before);
        }

        /// <summary>Finds a child by path; the scene file is not part of the sources, so a missing child is made, active and empty.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = t.children.FirstOrDefault(c => c.gameObject.name == part && !c.destroyed);
                t = next ?? new GameObject(part, t).transform;
            }
            return t;
        }
        internal Transform FindExisting(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                // NAME#N is the N-th child of that name; NAME alone the newest
                string[] pick = part.Split('#');
                var named = t.children.Where(c => c.gameObject.name == pick[0] && !c.destroyed).ToList();
                int n = pick.Length > 1 && int.TryParse(pick[1], out int i) ? i : named.Count;
                if (n < 1 || n > named.Count) return null;
                t = named[n - 1];
            }
            return t;
        }
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 offsetMin { get; set; }
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        /// <summary>Stretched over its parent: what it draws covers everything drawn before it.</summary>
        internal bool Stretched => anchorMin.x == 0 && anchorMin.y == 0 && anchorMax.x == 1 && anchorMax.y == 1;
    }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled
        {
            get => on;
            set { if (on == value) return; on = value; if (this is MonoBehaviour mb) Engine.EnabledChanged(mb); }
        }
        public bool isActiveAndEnabled => on && owner != null && owner.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enabledNow;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(IEnumerator routine) => Engine.routines.RemoveAll(r => r.owner == this && r.stack.Contains(routine));
        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Scheduled { owner = this, method = methodName, due = Time.time + time });
        public static void print(object message) => Debug.Log(message);
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float resumeAt;
        internal int resumeFrame;
        internal bool done;
    }
}
