// Engine stand-in: objects, game objects, components and transforms, with Unity's lifecycle rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    /// <summary>
    /// The type is ignored, so AddComponent adds nothing more here, whereas Unity adds the required
    /// component when it is missing.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    public enum PrimitiveType { Cube }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }

        static bool IsNull(Object o) => o is null || o.destroyed;

        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T t) return t;
            return null;
        }

        /// <summary>Copies the object with its children and components into the scene, as NAME(Clone).</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be copied: for a component, source is null and CloneTree
            // throws, whereas Unity copies the component's whole object and returns the copied
            // component.
            GameObject source = original as GameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            copy.transform.position = source.transform.position;
            copy.transform.rotation = source.transform.rotation;
            if (copy.activeInHierarchy) Engine.Activate(copy, true);
            return copy as T;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform ? typeof(RectTransform) : null);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.active = source.active;
            copy.transform.CopyLocal(source.transform);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
                if (!(c is Transform)) map[c] = copy.Add(c.GetType(), false);
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map).transform.Attach(copy.transform);
            return copy;
        }

        /// <summary>Public and [SerializeField] fields of scripts, all state of engine parts; references into the copy point at the copies.</summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || !(engine || f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                    object value = f.GetValue(from);
                    if (value is Object o && map.TryGetValue(o, out Object mapped)) value = mapped;
                    // Values that are not Objects are shared, so a list field of the copy is the
                    // same list as the original's, whereas Unity gives the copy its own serialized
                    // lists and arrays.
                    f.SetValue(to, value);
                }
            }
        }

        /// <summary>Destroys at the end of the frame, children too; twice is harmless.</summary>
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj)) Engine.pendingDestroy.Add(obj);
        }

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal readonly bool inScene;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            inScene = !AssetBundle.loading;
            if (inScene) Engine.objects.Add(this);
            // Only RectTransform is looked for in components, and any other listed type is
            // ignored, whereas Unity's constructor adds each listed component.
            bool rect = Array.IndexOf(components ?? new Type[0], typeof(RectTransform)) >= 0;
            Add(rect ? typeof(RectTransform) : typeof(Transform), false);
        }

        /// <summary>In the scene, and not while a scene is being built.</summary>
        internal bool live => inScene && !Engine.loadingScene;

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)Add(typeof(T), true);

        internal Component Add(Type type, bool awaken)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.go = this;
            components.Add(c);
            c.OnAdded();
            if (awaken && live && activeInHierarchy) Engine.Awaken(c);
            return c;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return null;
        }

        public Component[] GetComponents() => components.ToArray();

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (live && was != activeInHierarchy) Engine.Activate(this, !was);
        }

        /// <summary>An active object by name, or by a path of names such as "UICanvas/Menu/SaveDesign".</summary>
        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            foreach (GameObject go in Engine.objects)
            {
                if (go.name != path[0] || !go.activeInHierarchy) continue;
                Transform at = go.transform;
                for (int i = 1; i < path.Length && at != null; i++)
                {
                    Transform child = at.Find(path[i]);
                    at = child != null && child.gameObject.active ? child : null;
                }
                if (at != null) return at.gameObject;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array here, unlike Unity, which throws.
            return Engine.objects.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
        }

        /// <summary>A unit cube with a white material and a box collider.</summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject cube = new GameObject("Cube");
            cube.AddComponent<MeshFilter>().sharedMesh = Mesh.Box("Cube", Vector3.zero, Vector3.one);
            cube.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "Default-Material" };
            cube.AddComponent<BoxCollider>();
            return cube;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started;

        /// <summary>Throws once the component is destroyed, as Unity does.</summary>
        public GameObject gameObject => destroyed ? throw new MissingReferenceException(GetType().Name + " was destroyed and then used") : go;
        public Transform transform => gameObject.transform;
        /// <summary>
        /// Reading the name of a destroyed component does not throw here, unlike Unity; and since
        /// only the getter is overridden, setting name stores it on the component itself and the
        /// game object keeps its name, whereas Unity renames the game object.
        /// </summary>
        public override string name { get => go.name; }

        public T GetComponent<T>() where T : class => go.GetComponent<T>();

        internal virtual void OnAdded() { }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awoken && go.live && go.activeInHierarchy) Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled => isEnabled && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Starts even when the object is inactive, where Unity refuses and logs an error; the
        /// first step runs at once, up to the first yield.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            Engine.Step(c);
            return c;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double resumeAt;
        internal int steppedFrame = Engine.frame;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>World and local placement; parent = p keeps the world position, rotation and scale.</summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal void CopyLocal(Transform from)
        {
            localPosition = from.localPosition;
            localRotation = from.localRotation;
            localScale = from.localScale;
            if (this is RectTransform rect) rect.sizeDelta = ((RectTransform)from).sizeDelta;
        }

        internal Affine localToWorld
        {
            get
            {
                Affine local = Affine.TRS(localPosition, localRotation, localScale);
                return parentTransform == null ? local : parentTransform.localToWorld * local;
            }
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 TransformPoint(Vector3 point) => localToWorld.MultiplyPoint(point);
        public Vector3 InverseTransformPoint(Vector3 point) => localToWorld.Inverse().MultiplyPoint(point);

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        public void SetParent(Transform newParent)
        {
            Vector3 p = position, s = lossyScale;
            Quaternion r = rotation;
            bool was = go.activeInHierarchy;
            Attach(newParent);
            position = p;
            rotation = r;
            Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
            localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
            if (go.live && was != go.activeInHierarchy) Engine.Activate(go, !was);
        }

        internal void Attach(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        /// <summary>A child by name, active or not.</summary>
        public Transform Find(string childName) => children.Find(c => c.name == childName);

        public Transform GetChild(int index) => children[index];
        public int childCount => children.Count;
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(xAngle, yAngle, zAngle);
            rotation = relativeTo == Space.Self ? rotation * q : q * rotation;
        }
    }

    /// <summary>An affine map held as three columns and a translation.</summary>
    internal struct Affine
    {
        public Vector3 c0, c1, c2, t;

        public static Affine TRS(Vector3 p, Quaternion r, Vector3 s)
        {
            return new Affine { c0 = r * new Vector3(s.x, 0, 0), c1 = r * new Vector3(0, s.y, 0), c2 = r * new Vector3(0, 0, s.z), t = p };
        }

        public Vector3 MultiplyVector(Vector3 v) => c0 * v.x + c1 * v.y + c2 * v.z;
        public Vector3 MultiplyPoint(Vector3 p) => MultiplyVector(p) + t;

        public static Affine operator *(Affine a, Affine b)
        {
            return new Affine { c0 = a.MultiplyVector(b.c0), c1 = a.MultiplyVector(b.c1), c2 = a.MultiplyVector(b.c2), t = a.MultiplyPoint(b.t) };
        }

        public Affine Inverse()
        {
            Vector3 r0 = Vector3.Cross(c1, c2), r1 = Vector3.Cross(c2, c0), r2 = Vector3.Cross(c0, c1);
            float det = Vector3.Dot(c0, r0);
            r0 /= det; r1 /= det; r2 /= det;
            Affine inv = new Affine { c0 = new Vector3(r0.x, r1.x, r2.x), c1 = new Vector3(r0.y, r1.y, r2.y), c2 = new Vector3(r0.z, r1.z, r2.z) };
            inv.t = -inv.MultiplyVector(t);
            return inv;
        }
    }
}
