// Stand-in for Unity's serializer: which fields are "serialized", default-filling them (empty arrays/lists/strings), Instantiate's deep copy, and scene placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
#pragma warning disable SYSLIB0050 // IsSerializable / IsNotSerialized: Unity's [Serializable] and [NonSerialized] rules

namespace UnityEngine
{
    internal static class Serialization
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> s_data = new Dictionary<Type, FieldInfo[]>(), s_copy = new Dictionary<Type, FieldInfo[]>();

        static bool IsStop(Type t)
        {
            return t == null || t == typeof(object) || t == typeof(ValueType) || t == typeof(Object) || t == typeof(Component)
                || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
        }
        static bool IsDeclaredData(FieldInfo f) { return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)); }

        /// <summary>Public or [SerializeField] instance fields (not [NonSerialized]) of the class and its bases, private ones of bases included.</summary>
        internal static FieldInfo[] DataFields(Type type)
        {
            FieldInfo[] r;
            if (s_data.TryGetValue(type, out r)) return r;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; !IsStop(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Declared)) if (IsDeclaredData(f)) list.Add(f);
            return s_data[type] = list.ToArray();
        }

        /// <summary>What Instantiate copies: the data fields of serializable type; in engine/stub classes every field of serializable type.</summary>
        static FieldInfo[] CopiedFields(Type type)
        {
            FieldInfo[] r;
            if (s_copy.TryGetValue(type, out r)) return r;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; !IsStop(t); t = t.BaseType)
            {
                bool stub = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(Declared))
                    if ((stub ? !f.IsStatic && !f.IsInitOnly && !f.IsLiteral : IsDeclaredData(f)) && IsSerializable(f.FieldType)) list.Add(f);
            }
            return s_copy[type] = list.ToArray();
        }

        static bool IsFramework(Assembly a)
        {
            string n = a.GetName().Name;
            return a == typeof(object).Assembly || n.StartsWith("System") || n.StartsWith("Microsoft") || n.StartsWith("Newtonsoft") || n == "netstandard";
        }
        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
        static bool IsPlain(Type t) { return t.IsClass && !t.IsGenericType && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t) && !IsFramework(t.Assembly); }
        internal static bool IsSerializable(Type t)
        {
            // In this stub every value type counts as serializable, DateTime, decimal and Nullable
            // included; Unity needs [Serializable] on a custom struct and does not serialize those
            // framework structs.
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // This stub lets nested containers such as int[][] or List<int[]> pass this check and
            // the list check below; Unity does not serialize nested containers.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (IsList(t)) return IsSerializable(t.GetGenericArguments()[0]);
            return IsPlain(t);
        }

        internal static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        /// <summary>As Unity leaves a freshly made component or asset: serialized strings "", arrays and lists empty, plain serializable classes made.</summary>
        internal static void InitFields(object obj, int depth)
        {
            foreach (FieldInfo f in DataFields(obj.GetType()))
            {
                Type t = f.FieldType;
                if (f.GetValue(obj) != null || !(IsSerializable(t) || t.IsArray || IsList(t))) continue;
                if (t == typeof(string)) f.SetValue(obj, "");
                else if (t.IsArray) f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
                else if (IsList(t)) f.SetValue(obj, Activator.CreateInstance(t));
                else if (IsPlain(t) && !t.IsAbstract && depth < 7)
                {
                    object v = New(t);
                    InitFields(v, depth + 1);
                    f.SetValue(obj, v);
                }
            }
        }

        internal static ScriptableObject NewScriptable(Type t)
        {
            if (t == null || !typeof(ScriptableObject).IsAssignableFrom(t) || t.IsAbstract) { Debug.LogError("ScriptableObject: cannot create " + t); return null; }
            ScriptableObject so = (ScriptableObject)New(t);
            InitFields(so, 0);
            return so;
        }
        internal static void WakeScriptable(ScriptableObject so) { Engine.Send(so, "Awake", null); Engine.Send(so, "OnEnable", null); }

        internal static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            Object o = v as Object;
            if (o != null) { Object c; return map != null && map.TryGetValue(o, out c) ? c : o; }
            Type t = v.GetType();
            if (t.IsValueType || v is string || depth > 10) return v;
            Array a = v as Array;
            if (a != null)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (IsList(t))
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) n.Add(CloneValue(e, map, depth + 1));
                return n;
            }
            if (IsPlain(t))
            {
                object n = New(t);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return v;
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (FieldInfo f in CopiedFields(src.GetType())) f.SetValue(dst, CloneValue(f.GetValue(src), map, depth));
            if (src is Behaviour) ((Behaviour)dst).m_enabled = ((Behaviour)src).m_enabled;
        }

        internal static Object CloneAsset(Object original)
        {
            Object copy = (Object)New(original.GetType());
            CopyFields(original, copy, new Dictionary<Object, Object> { { original, copy } });
            if (copy is ScriptableObject) WakeScriptable((ScriptableObject)copy);
            return copy;
        }

        /// <summary>Scene stand-in: every null GameObject / non-abstract Component data field of c (and of its plain serializable members)
        /// gets a blank, active placeholder child named after the field; the guard stops at depth 4 and at a component type already on the path.</summary>
        internal static void FillPlaceholders(Component c, List<Type> path)
        {
            Fill(c, c.transform, path, 0);
        }

        static void Fill(object obj, Transform owner, List<Type> path, int depth)
        {
            foreach (FieldInfo f in DataFields(obj.GetType()))
            {
                Type t = f.FieldType;
                object v = f.GetValue(obj);
                if (v == null && t == typeof(GameObject))
                    f.SetValue(obj, NewPlaceholder(owner, f.Name));
                else if (v == null && Engine.CanBlank(t) && owner.gameObject.Own(t) != null)
                    f.SetValue(obj, owner.gameObject.Own(t));
                else if (v == null && t == typeof(Camera) && SceneCamera(owner) != null)
                    f.SetValue(obj, SceneCamera(owner).GetComponent<Camera>());
                else if (v == null && Engine.CanBlank(t) && path.Count < 4 && !path.Contains(t))
                {
                    GameObject go = NewPlaceholder(owner, f.Name);
                    f.SetValue(obj, t == typeof(Transform) ? go.transform : Engine.AddComponent(go, t, new List<Type>(path) { t }));
                }
                else if (v != null && IsPlain(t) && depth < 4)
                    Fill(v, owner, path, depth + 1);
            }
        }

        /// <summary>The scene's "#MainCamera" placeholder, when the scene table lists it before the components: their null Camera fields take it.</summary>
        static GameObject SceneCamera(Transform owner)
        {
            Transform camera = owner.root.m_children.Find(c => c.m_go.m_placeholder && c.m_go.tag == "MainCamera");
            return camera == null ? null : camera.m_go;
        }

        static GameObject NewPlaceholder(Transform parent, string name)
        {
            GameObject go = new GameObject(name);
            go.m_placeholder = true;
            go.m_transform.SetParent(parent, false);
            return go;
        }
    }
}
