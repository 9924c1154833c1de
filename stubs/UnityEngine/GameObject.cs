// Stand-in for the engine (not the engine itself): GameObject, with tags, activation, components,
// messages and the tag searches over the loaded scene and the kept objects.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GameObject : Object
    {
        /// <summary>
        /// Any string is accepted as a tag here; Unity throws for a tag that is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag = "Untagged";

        internal readonly List<Component> components = new List<Component>();

        internal bool activeFlag = true;

        internal bool kept;

        internal bool destroyed;

        public Transform transform { get; }

        /// <summary>
        /// A new object is a root of the loaded scene.
        /// </summary>
        public GameObject(string name) : this(name, null)
        {
            Host.roots.Add(this);
        }

        internal GameObject(string name, Transform parent)
        {
            this.name = name;
            transform = (Transform)Bind(new Transform());
            if (parent is not null)
            {
                transform.parentTran = parent;
                parent.children.Add(transform);
            }
        }

        public bool activeSelf
        {
            get { return activeFlag; }
        }

        public bool activeInHierarchy
        {
            get { return activeFlag && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// OnEnable or OnDisable goes to every behaviour whose active-in-hierarchy changes,
        /// children included.
        /// </summary>
        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            activeFlag = value;
            if (wasActive != activeInHierarchy)
            {
                Host.Notify(this, value ? "OnEnable" : "OnDisable", true);
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = (T)Bind(new T());
            // Only OnEnable is sent here; Unity calls Awake and then OnEnable on a new behaviour
            // of an active object.
            if (activeInHierarchy && component is MonoBehaviour behaviour)
            {
                Host.Call(behaviour, "OnEnable", null);
            }
            return component;
        }

        internal override bool alive
        {
            get { return !destroyed; }
        }

        internal Component Bind(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Host.AllActive().FindAll(obj => obj.tag == tag).ToArray();
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Host.AllActive().Find(obj => obj.tag == tag);
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }
    }
}
