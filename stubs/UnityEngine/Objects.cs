// Stand-in for Unity (not the engine): objects, components, transforms and their lifecycle rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed, pendingDestroy;
        public virtual string name { get => objectName; set => objectName = value; }

        static bool IsNull(Object o) => o is null || o.destroyed;
        /// <summary>A destroyed object compares equal to null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object => Cloner.Clone(original, null, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Cloner.Clone(original, parent, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Cloner.Clone(original, null, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            Cloner.Clone(original, parent, position, rotation);

        /// <summary>Takes effect at the end of the frame, or t seconds of game time later.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsNull(obj)) { return; }
            if (t <= 0) { obj.pendingDestroy = true; World.destroyQueue.Add(obj); }
            else { World.delayedDestroys.Add((Time.time + t, obj)); }
        }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            go.transform.root.gameObject.kept = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true, kept, asset;
        public Transform transform;
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            asset = World.loadingAsset;
            transform = new Transform();
            Attach(transform);
            if (!asset) { World.objects.Add(this); }
        }
        public GameObject gameObject => this;

        internal void Attach(Component c) { c.gameObject = this; c.name = name; components.Add(c); }

        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value) { return; }
            bool was = activeInHierarchy;
            activeSelf = value;
            if (asset || World.building) { return; }
            if (!was && activeInHierarchy) { World.Wake(this, true); }
            else if (was && !activeInHierarchy) { World.Sleep(this); }
        }

        public bool CompareTag(string t) => tag == t;

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() where T : class => components.OfType<T>().ToArray();
        public T[] GetComponentsInChildren<T>() where T : class
        {
            List<T> found = new List<T>();
            if (activeInHierarchy) { Collect(this, found); }
            return found.ToArray();
        }
        static void Collect<T>(GameObject go, List<T> found) where T : class
        {
            found.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.transform) { if (child.gameObject.activeSelf) { Collect(child.gameObject, found); } }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        internal Component AddComponent(Type type)
        {
            Component c;
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (transform.GetType() == type) { return transform; }
                c = transform.ReplaceWith(new RectTransform());
                return c;
            }
            c = (Component)Activator.CreateInstance(type);
            Serialization.FillEmpty(c);
            Attach(c);
            if (!asset && !World.building && activeInHierarchy) { World.WakeComponent(c); }
            return c;
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            World.objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject?.name; set { if (gameObject != null) { gameObject.name = value; } } }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string t) => gameObject.tag == t;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() where T : class => gameObject.GetComponents<T>();
        public T[] GetComponentsInChildren<T>() where T : class => gameObject.GetComponentsInChildren<T>();
        /// <summary>Called each frame for built-in components that change with time.</summary>
        internal virtual void Tick(float dt) { }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) { return; }
                isEnabled = value;
                if (this is MonoBehaviour m && m.awoken && !World.building && gameObject.activeInHierarchy)
                {
                    if (value) { World.Enable(m); } else { World.Disable(m); }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnableCalled, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            if (c.Advance()) { World.coroutines.Add(c); }
            return c;
        }
        public void StopAllCoroutines() { foreach (Coroutine c in World.coroutines) { if (c.owner == (object)this) { c.done = true; } } }

        internal void Send(string message, params object[] args)
        {
            var m = Messages.Find(GetType(), message, args.Length);
            if (m == null) { return; }
            try { m.Invoke(this, args); }
            catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        internal static ScriptableObject CreateInstance(Type t)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(t);
            Serialization.FillEmpty(so);
            so.name = t.Name;
            return so;
        }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal Transform ReplaceWith(Transform t)
        {
            t.localPosition = localPosition; t.localRotation = localRotation; t.localScale = localScale;
            t.parentTransform = parentTransform;
            if (parentTransform != null) { parentTransform.children[parentTransform.children.IndexOf(this)] = t; }
            foreach (Transform c in children) { c.parentTransform = t; t.children.Add(c); }
            t.gameObject = gameObject; t.name = name;
            gameObject.components[gameObject.components.IndexOf(this)] = t;
            gameObject.transform = t;
            destroyed = true;
            return t;
        }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position; Quaternion r = rotation;
                SetParentKeepLocal(value);
                position = p; rotation = r;
            }
        }
        internal void SetParentKeepLocal(Transform value)
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }
        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);
        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }
        public Vector3 position
        {
            get => parentTransform == null ? localPosition
                : parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, localPosition);
            set
            {
                if (parentTransform == null) { localPosition = value; return; }
                Vector3 l = Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
                Vector3 s = parentTransform.lossyScale;
                localPosition = new Vector3(Div(l.x, s.x), Div(l.y, s.y), Div(l.z, s.z));
            }
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public Vector2 anchoredPosition, anchorMin, anchorMax, pivot, sizeDelta;
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) { sizeDelta.x = size; } else { sizeDelta.y = size; }
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        object waitFor;
        float resumeAt;
        int resumeFrame;

        /// <summary>Runs the routine to its next yield; false once it has ended.</summary>
        internal bool Advance()
        {
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { done = true; return false; }
            waitFor = routine.Current;
            if (waitFor is WaitForSeconds s) { resumeAt = Time.time + s.seconds; }
            else if (waitFor is WaitForSecondsRealtime r) { resumeAt = Time.realtimeSinceStartup + r.seconds; }
            else { resumeFrame = World.frame + 1; }
            return true;
        }
        internal bool Ready => waitFor is WaitForSeconds ? Time.time >= resumeAt - 1e-4f
            : waitFor is WaitForSecondsRealtime ? Time.realtimeSinceStartup >= resumeAt - 1e-4f : World.frame >= resumeFrame;
    }
    public class WaitForSeconds { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public class WaitForSecondsRealtime { internal float seconds; public WaitForSecondsRealtime(float time) { seconds = time; } }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime => World.FrameSeconds;
        public static float time { get; internal set; }
        public static float timeScale = 1f;
        internal static float realtimeSinceStartup;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        internal static void LogException(Exception e) { Console.Error.WriteLine(e); }
    }

    public static class Application
    {
        public static void Quit() { World.quitRequested = true; }
    }
}
