// Stand-in for Unity's UnityEngine.GameObject (components, activity, tag; nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool prefab;
        internal bool keep;
        internal bool dying;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            Attach(new Transform());
            Engine.Objects.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Any string is taken as a tag in this stub, while Unity throws when the tag is not
        /// defined in its tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        internal bool InPrefab => transform.Root.gameObject.prefab;

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public T AddComponent<T>() where T : Component
        {
            if (typeof(T) == typeof(RectTransform))
            {
                return (T)(object)ReplaceTransform();
            }
            // This stub adds a second Transform if asked, whereas Unity refuses to add another
            // Transform and returns null.
            var component = (T)Activator.CreateInstance(typeof(T), true);
            Attach(component);
            if (component is MonoBehaviour m && Engine.Deferring == 0)
            {
                Engine.SyncOne(m);
            }
            return component;
        }

        // A RectTransform takes the Transform's place, keeping its values, parent and children.
        RectTransform ReplaceTransform()
        {
            var old = transform;
            if (old is RectTransform existing)
            {
                return existing;
            }
            var rect = new RectTransform { localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
            rect.gameObject = this;
            rect.parentT = old.parentT;
            if (old.parentT != null)
            {
                var siblings = old.parentT.children;
                siblings[siblings.IndexOf(old)] = rect;
            }
            rect.children.AddRange(old.children);
            foreach (var child in rect.children)
            {
                child.parentT = rect;
            }
            components[0] = rect;
            old.destroyed = true;
            return rect;
        }

        /// <summary>
        /// Any type T is accepted in this stub and simply gives default when nothing matches, while
        /// Unity throws an ArgumentException when T is neither a Component type nor an interface.
        /// </summary>
        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default;
        }

        // Self first, then active children depth-first.
        public T GetComponentInChildren<T>()
        {
            var found = GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            foreach (var child in transform.children)
            {
                if (child.gameObject.activeSelf)
                {
                    found = child.gameObject.GetComponentInChildren<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default;
        }

        internal T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
            {
                return;
            }
            activeSelf = value;
            if (Engine.Deferring == 0)
            {
                Engine.SyncTree(this);
            }
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in Engine.Objects)
            {
                if (!go.destroyed && go.tag == tag && go.activeInHierarchy && !go.InPrefab)
                {
                    return go;
                }
            }
            return null;
        }

        // This object and everything under it, parents before children.
        internal List<GameObject> Tree()
        {
            var list = new List<GameObject> { this };
            for (int i = 0; i < list.Count; i++)
            {
                foreach (var child in list[i].transform.children)
                {
                    list.Add(child.gameObject);
                }
            }
            return list;
        }
    }
}
