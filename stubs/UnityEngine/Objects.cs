// Stand-in for the Unity engine (not Unity itself): objects, game objects, components and
// behaviours with Unity 3's lifetime rules (deferred Destroy, overloaded null checks, Awake when
// the object is active, a per-object active flag).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = string.Empty;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // Takes effect at the end of the frame; Destroy(null) does nothing.
        public static void Destroy(Object obj)
        {
            if (obj) Engine.destroyQueue.Add(obj);
        }

        public static Object Instantiate(Object original)
        {
            GameObject go = original as GameObject;
            // Anything but a GameObject throws here, while Unity's Instantiate also clones
            // components (together with their whole game object) and assets.
            if (go == null) throw new ArgumentException("The stand-in instantiates GameObjects only.");
            GameObject copy = go.Copy(null);
            copy.name = go.name + "(Clone)";
            copy.WakeUp();
            return copy;
        }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object other ? this == other : o == null && IsNull(this); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        readonly Transform ownTransform;
        bool activeSelf = true;
        internal bool prefabRoot;
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            ownTransform = new Transform();
            ownTransform.gameObject = this;
            Engine.objects.Add(this);
        }

        public Transform transform { get { return ownTransform; } }

        // In the scene: not a prefab, nor under one.
        internal bool InScene { get { return !destroyed && !prefabRoot && (transform.parent == null || transform.parent.gameObject.InScene); } }
        internal bool Live { get { return activeSelf && InScene; } }

        public bool active
        {
            get { return activeSelf; }
            set
            {
                if (activeSelf == value) return;
                activeSelf = value;
                if (value) WakeUp();
                else Physics.Forget(this);
            }
        }

        public void SetActiveRecursively(bool state)
        {
            active = state;
            foreach (Transform child in transform) child.gameObject.SetActiveRecursively(state);
        }

        // Sends Awake to behaviours that have not had it, once the object is live.
        internal void WakeUp()
        {
            if (!Live) return;
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.awoken)
                {
                    mb.awoken = true;
                    Engine.Send(mb, "Awake");
                }
            }
            foreach (Transform child in transform) child.gameObject.WakeUp();
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour) Engine.behaviours.Add((MonoBehaviour)c);
            WakeUp();
            return c;
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            if (type.IsInstanceOfType(transform)) return transform;
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : null;
        }

        // Itself first, then depth first; active objects only.
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            List<T> found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        void Collect<T>(List<T> found) where T : Component
        {
            if (activeSelf)
                foreach (Component c in components)
                    if (c is T && !c.destroyed) found.Add((T)c);
            foreach (Transform child in transform) child.gameObject.Collect(found);
        }

        // Active objects in the scene, at any depth.
        public static GameObject Find(string name)
        {
            // Only the whole name is compared, so a name with a slash never matches; Unity's Find
            // reads such a name as a path down the hierarchy.
            foreach (GameObject go in Engine.objects)
                if (go.name == name && go.Live) return go;
            return null;
        }

        // A deep copy with the built-in components and their settings; behaviours are not copied.
        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(name);
            copy.activeSelf = activeSelf;
            copy.layer = layer;
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            foreach (Component c in components)
                if (!(c is MonoBehaviour) && !c.destroyed) c.CopyTo(copy);
            foreach (Transform child in transform) child.gameObject.Copy(copy.transform);
            return copy;
        }

        internal void DestroyNow()
        {
            if (destroyed) return;
            foreach (Transform child in transform) child.gameObject.DestroyNow();
            Physics.Forget(this);
            foreach (Component c in components) c.destroyed = true;
            transform.destroyed = true;
            transform.SetParent(null, false);
            destroyed = true;
            Engine.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return gameObject.GetComponentsInChildren<T>(); }

        // Built-in components copy their settings onto a new object for Instantiate.
        internal virtual void CopyTo(GameObject target) { }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal bool Running { get { return !destroyed && enabled && gameObject.Live; } }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartRoutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            System.Reflection.MethodInfo method = Engine.FindMethod(GetType(), methodName);
            // Unity logs this message as an error and carries on, rather than throwing.
            if (method == null) throw new ArgumentException("Coroutine '" + methodName + "' couldn't be started!");
            object[] args = method.GetParameters().Length == 0 ? null : new object[] { value };
            return Engine.StartRoutine(this, (IEnumerator)method.Invoke(this, args), methodName);
        }

        // Stops the coroutines started under that name.
        public void StopCoroutine(string methodName) { Engine.StopRoutines(this, methodName); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal object waitFor;
        internal int resumeFrame;
        internal float resumeTime;
        internal bool done;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
    }
}
