// Stand-in for Unity's UnityEngine.Object: identity, fake null after Destroy, Instantiate, Destroy, DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;

        readonly int m_Id = ++s_NextId;
        internal bool destroyed;

        public virtual string name { get; set; }

        public int GetInstanceID() => m_Id;

        // A destroyed object compares equal to null, as Unity's do.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Plain reference identity here; Unity's Equals follows the == rules, so there a destroyed
        /// object also equals null.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => m_Id;

        public override string ToString() => $"{name} ({GetType().Name})";

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, default, default);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, true, position, rotation);
        }

        // Queued: the object goes at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (obj != null && !Engine.Doomed.Contains(obj))
            {
                Engine.Doomed.Add(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.Root.gameObject.keep = true;
        }

        static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var made = new List<GameObject>();
            GameObject copy;

            Engine.Deferring++;
            try
            {
                copy = CopyTree(source, map, made);
                copy.name = source.name + "(Clone)";
                var t = copy.transform;
                if (parent != null)
                {
                    t.SetParent(parent, false);
                }
                else
                {
                    t.localPosition = source.transform.position;
                    t.localRotation = source.transform.rotation;
                }
                if (place)
                {
                    t.position = position;
                    t.rotation = rotation;
                }
                foreach (var pair in map)
                {
                    if (pair.Key is Component c && !(c is Transform))
                    {
                        CopyFields(c, (Component)pair.Value, map);
                    }
                }
            }
            finally
            {
                Engine.Deferring--;
            }

            // Awake and OnEnable only once the whole copy is built.
            if (Engine.Deferring == 0)
            {
                foreach (var go in made)
                {
                    Engine.Sync(go);
                }
            }
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map, List<GameObject> made)
        {
            var go = new GameObject(source.name) { tag = source.tag };
            go.activeSelf = source.activeSelf;
            if (source.transform is RectTransform rect)
            {
                go.AddComponent<RectTransform>().sizeDelta = rect.sizeDelta;
            }
            var from = source.transform;
            var to = go.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            map[source] = go;
            map[from] = to;
            made.Add(go);

            foreach (var c in source.components)
            {
                if (!(c is Transform))
                {
                    var n = (Component)Activator.CreateInstance(c.GetType(), true);
                    go.Attach(n);
                    map[c] = n;
                }
            }
            foreach (var child in from.children)
            {
                CopyTree(child.gameObject, map, made).transform.SetParent(to, false);
            }
            return go;
        }

        // Serialized fields (public or [SerializeField]) are copied; references into the copied
        // hierarchy are pointed at their copies.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (JsonUtility.IsSerialized(f) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        f.SetValue(to, Remap(f.GetValue(from), map));
                    }
                }
            }
            if (from is Behaviour b)
            {
                ((Behaviour)to).m_Enabled = b.m_Enabled;
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out var copy) ? copy : o;
            }
            if (value is Array array)
            {
                var result = (Array)array.Clone();
                for (int i = 0; i < result.Length; i++)
                {
                    result.SetValue(Remap(array.GetValue(i), map), i);
                }
                return result;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var result = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                {
                    result.Add(Remap(item, map));
                }
                return result;
            }
            // Other values pass through as they are, so an instance of a serializable class ends
            // up shared by original and copy; Unity's Instantiate gives the copy its own.
            return value;
        }
    }
}
