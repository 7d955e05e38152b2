// A plain stand-in for the Unity engine, not Unity itself: the objects, components and transforms
// that the game's scripts call, with Unity's lifetime rules (a destroyed object compares equal to null).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object obj) {
            return !(obj is null) && !obj.destroyed;
        }

        public static bool operator ==(Object a, Object b) {
            if (!a || !b) { return !a && !b; }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) {
            return !(a == b);
        }

        // Copies a GameObject with its components and their field values.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
            GameObject source = original as GameObject;
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.SetActive(source.activeSelf);
            copy.transform.localScale = source.transform.localScale;
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            // Transform is not in components, so child objects are not copied. Unity's Instantiate
            // copies the whole hierarchy.
            foreach (Component component in source.components) {
                copy.components.Add(component.Copy(copy));
            }
            return copy as T;
        }

        /// <summary>
        /// This marks the object, its components and its children destroyed at once, whereas Unity
        /// destroys them after the current Update loop. Passing a component throws
        /// InvalidCastException here; Unity removes just that component.
        /// </summary>
        public static void Destroy(Object obj) {
            GameObject gameObject = (GameObject)obj;
            gameObject.destroyed = true;
            GameObject.scene.Remove(gameObject);
            foreach (Component component in gameObject.components) {
                component.destroyed = true;
            }
            foreach (Transform child in gameObject.transform.children) {
                Destroy(child.gameObject);
            }
        }

        // Only behaviours of live, active objects in the scene are found.
        public static T[] FindObjectsOfType<T>() where T : Object {
            return GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object {
            return FindObjectsOfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object {
        internal static List<GameObject> scene = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public Transform transform;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;

        // A prefab is kept out of the scene: it is neither found nor updated, its copies are.
        public GameObject(string name = "GameObject", bool prefab = false) {
            this.name = name;
            transform = new Transform { gameObject = this };
            if (!prefab) {
                scene.Add(this);
            }
        }

        public GameObject gameObject => this;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) {
            activeSelf = value;
        }

        public T GetComponent<T>() {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new() {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        // Calls the method of that name, public or private, on each behaviour of the object.
        public void SendMessage(string methodName, object value = null) {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray()) {
                behaviour.Call(methodName, value);
            }
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component Copy(GameObject owner) {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        internal bool started;

        // Runs the coroutine to its first yield; the frame loop resumes it.
        public void StartCoroutine(IEnumerator routine) {
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            coroutine.Resume();
        }

        internal void Call(string methodName, object value = null) {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null) {
                object[] arguments = method.GetParameters().Length == 0 ? null : new[] { value };
                method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            }
        }
    }

    public class Transform : Component {
        internal List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent {
            get { return parentTransform; }
            // The setter keeps localPosition, so the world position shifts, whereas Unity keeps
            // the world position. The old parent also keeps this child in its list, and setting
            // null throws here, though Unity allows it.
            set {
                parentTransform = value;
                value.children.Add(this);
            }
        }

        public Vector3 position {
            get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
            set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        // A point of this transform's space in world space: scaled, turned, moved, then the same by each parent.
        public Vector3 TransformPoint(Vector3 point) {
            Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parent == null ? local : parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 point) {
            Vector3 local = Quaternion.Inverse(localRotation) * ((parent == null ? point : parent.InverseTransformPoint(point)) - localPosition);
            return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
        }

        public Transform FindChild(string name) {
            return children.Find(child => child.gameObject.name == name);
        }
    }
}
