// Stand-in for the Unity engine: Instantiate, cloning a hierarchy the way Unity's serializer copies it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, Vector3? position)
        {
            GameObject srcRoot = original is Component comp ? comp.gameObject : (GameObject)original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<GameObject> src = EngineHost.Tree(srcRoot);
            foreach (GameObject g in src)
            {
                var n = new GameObject(g.name, false) { tag = g.tag, self = g.self };
                if (g.transform is RectTransform) n.AddComponent<RectTransform>();
                n.transform.localPos = g.transform.localPos;
                n.transform.scale = g.transform.scale;
                map[g] = n;
                map[g.transform] = n.transform;
                if (g != srcRoot)
                {
                    var p = (Transform)map[g.transform.parentT];
                    n.transform.parentT = p;
                    p.kids.Add(n.transform);
                }
                foreach (Component c in g.comps.Skip(1))
                {
                    var k = (Component)Activator.CreateInstance(c.GetType(), true);
                    k.go = n;
                    n.comps.Add(k);
                    map[c] = k;
                }
            }
            foreach (GameObject g in src)
                foreach (Component c in g.comps.Skip(1)) CopyFields(c, map[c], map, 0);

            var root = (GameObject)map[srcRoot];
            root.name = srcRoot.name + "(Clone)";
            if (parent != null)
            {
                root.transform.parentT = parent;
                parent.kids.Add(root.transform);
            }
            else root.transform.localPos = position ?? srcRoot.transform.position;
            if (parent != null && !parent.gameObject.inScene) EngineHost.assets.AddRange(EngineHost.Tree(root));
            else EngineHost.AddToScene(root);
            return (Object)map[original];
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))
                        f.SetValue(to, Copy(f.GetValue(from), map, depth));
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEvent).IsAssignableFrom(t)
                || !typeof(Delegate).IsAssignableFrom(t) && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object Copy(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            if (value is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map, depth), i);
                return copy;
            }
            if (value is IList list)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Copy(item, map, depth));
                return copy;
            }
            if (value is UnityEvent e) return e.CloneFor(map);
            // From the ninth level of nested plain classes, the clone gets the original object
            // itself, so both share it, unlike Unity, whose serializer gives the clone its own
            // copies of such fields.
            if (depth > 7) return value;
            object n = RuntimeHelpers.GetUninitializedObject(value.GetType());
            if (value.GetType().GetConstructor(Type.EmptyTypes) != null) n = Activator.CreateInstance(value.GetType());
            CopyFields(value, n, map, depth + 1);
            return n;
        }
    }
}
