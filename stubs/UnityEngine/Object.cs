// Stand-in for the engine (not the engine itself): Object, the base of scene objects, components
// and assets, with Instantiate and DontDestroyOnLoad as the scripts use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        private static int lastId;

        internal readonly int id = ++lastId;

        public string name;

        /// <summary>
        /// False once the object, or the object a component sits on, is removed with its scene.
        /// </summary>
        internal virtual bool alive
        {
            get { return true; }
        }

        /// <summary>
        /// A removed object compares equal to null, as it does in the engine.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || !a.alive;
            bool bNull = b is null || !b.alive;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            // A removed object's Equals(null) gives false in this stub, unlike the engine, where
            // it gives true just as == does.
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return id;
        }

        /// <summary>
        /// Copies the object and its children with every component. References to objects inside
        /// the copied hierarchy point at their copies, UnityEvents are new and empty, and the copy
        /// is a root of the loaded scene whose active behaviours get OnEnable.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, null, copies);
            copy.name = original.name + "(Clone)";
            copy.transform.localPosition = original.transform.position;
            foreach (KeyValuePair<Object, Object> item in copies)
            {
                if (item.Key is Component && !(item.Key is Transform))
                {
                    CopyFields(item.Key, item.Value, copies);
                }
            }
            Host.roots.Add(copy);
            Host.Notify(copy, "OnEnable", false);
            return copy;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject obj = target as GameObject ?? ((Component)target).gameObject;
            // A child is handled here by keeping its root, unlike the engine, which keeps only
            // root objects and just logs a warning for a child.
            while (obj.transform.parent is not null)
            {
                obj = obj.transform.parent.gameObject;
            }
            obj.kept = true;
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> copies)
        {
            GameObject obj = new GameObject(source.name, parent);
            obj.tag = source.tag;
            obj.activeFlag = source.activeSelf;
            obj.transform.localPosition = source.transform.localPosition;
            obj.transform.rotation = source.transform.rotation;
            obj.transform.localScale = source.transform.localScale;
            copies[source] = obj;
            copies[source.transform] = obj.transform;
            foreach (Component component in source.components)
            {
                if (!(component is Transform))
                {
                    copies[component] = obj.Bind((Component)Activator.CreateInstance(component.GetType()));
                }
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, obj.transform, copies);
            }
            return obj;
        }

        private static void CopyFields(Object source, Object target, Dictionary<Object, Object> copies)
        {
            for (Type type = source.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields without SerializeField are copied too, and plain class
                    // instances end up shared, unlike the engine, which leaves such private fields
                    // at their initial values and copies serializable class instances.
                    if (!field.IsDefined(typeof(NonSerializedAttribute)))
                    {
                        field.SetValue(target, CopyValue(field.GetValue(source), field.FieldType, copies));
                    }
                }
            }
        }

        private static object CopyValue(object value, Type type, Dictionary<Object, Object> copies)
        {
            if (typeof(UnityEventBase).IsAssignableFrom(type))
            {
                return Activator.CreateInstance(type);
            }
            if (value is Object obj)
            {
                return copies.TryGetValue(obj, out Object copy) ? copy : obj;
            }
            if (value is Array array)
            {
                Array newArray = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    newArray.SetValue(CopyValue(array.GetValue(i), type.GetElementType(), copies), i);
                }
                return newArray;
            }
            if (value is IList list && type.IsGenericType)
            {
                IList newList = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    newList.Add(CopyValue(item, type.GetGenericArguments()[0], copies));
                }
                return newList;
            }
            return value;
        }
    }
}
