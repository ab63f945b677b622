// Stand-in for UnityEngine.Resources: assets are JSON files under <app>/Resources/<path>.json (keys = serialized field names, "$type" = subclass), cached one instance per file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        internal static void ClearCache() { s_assets.Clear(); s_prefabs.Clear(); }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new Object[0];
            List<Object> found = new List<Object>();
            IEnumerable<string> files = Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories)
                .Select(f => Path.GetRelativePath(Root, f).Replace('\\', '/')).OrderBy(f => f, StringComparer.Ordinal);
            foreach (string rel in files)
            {
                Object a = LoadAsset(rel.Substring(0, rel.Length - 5), systemTypeInstance);
                if (a != null && systemTypeInstance.IsInstanceOfType(a)) found.Add(a);
            }
            return found.ToArray();
        }
        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object a = LoadAsset(path, systemTypeInstance);
            return a != null && systemTypeInstance.IsInstanceOfType(a) ? a : null;
        }

        /// <summary>The asset at a path relative to Resources/ without ".json"; made once, then the same instance.</summary>
        static Object LoadAsset(string path, Type type)
        {
            path = path.Replace('\\', '/').Trim('/');
            if (path.EndsWith(".json")) path = path.Substring(0, path.Length - 5);
            Object asset;
            if (s_assets.TryGetValue(path, out asset)) return asset;
            string file = Path.Combine(Root, path + ".json");
            if (!File.Exists(file)) return null;
            JObject jo;
            try { jo = JObject.Parse(File.ReadAllText(file)); }
            catch (Exception e) { Debug.LogError("Resources: " + path + ": " + e.Message); return null; }
            // In this stub every file becomes a ScriptableObject, so Load(path) or Load with
            // another type and no fitting "$type" logs an error and gives null; Unity also loads
            // prefabs, textures, audio and other asset kinds.
            ScriptableObject so = Serialization.NewScriptable(Resolve(jo, type, path));
            if (so == null) return null;
            so.m_name = Path.GetFileName(path);
            s_assets[path] = so;
            Populate(so, jo, path);
            Serialization.WakeScriptable(so);
            return so;
        }

        static Type Resolve(JObject jo, Type declared, string where)
        {
            JToken tn = jo["$type"];
            if (tn == null) return declared;
            Type t = Engine.FindType((string)tn);
            if (t != null && declared.IsAssignableFrom(t)) return t;
            Debug.LogWarning("Resources: " + where + ": $type " + tn + " is not a " + declared.Name);
            return declared;
        }

        static void Populate(object target, JObject jo, string where)
        {
            Type type = target.GetType();
            FieldInfo[] fields = Serialization.DataFields(type);
            foreach (JProperty p in jo.Properties())
            {
                if (p.Name == "$type") continue;
                FieldInfo f = Array.Find(fields, x => x.Name == p.Name);
                try
                {
                    if (f != null) { f.SetValue(target, Convert(p.Value, f.FieldType, where + "." + p.Name)); continue; }
                    PropertyInfo pi = type.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public);
                    if (pi != null && pi.CanWrite) pi.SetValue(target, Convert(p.Value, pi.PropertyType, where + "." + p.Name));
                    else Debug.LogWarning("Resources: " + where + ": " + type.Name + " has no field " + p.Name);
                }
                catch (Exception e) { Debug.LogError("Resources: " + where + "." + p.Name + ": " + e.Message); }
            }
        }

        static object Convert(JToken tok, Type type, string where)
        {
            if (tok == null || tok.Type == JTokenType.Null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsEnum)
                return tok.Type == JTokenType.String ? Enum.Parse(type, (string)tok, true) : Enum.ToObject(type, (long)tok);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                return Prefab(tok, type, where);
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (tok.Type == JTokenType.String) return LoadAsset((string)tok, type);
                JObject inline = (JObject)tok;
                ScriptableObject so = Serialization.NewScriptable(Resolve(inline, type, where));
                if (so == null) return null;
                Populate(so, inline, where);
                Serialization.WakeScriptable(so);
                return so;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (type.IsAbstract) return null;
                // In this stub a texture, material, clip or other engine-object field gets a new
                // blank object that carries only the given string as its name; Unity would
                // reference the loaded asset.
                Object o = (Object)Serialization.New(type);
                o.m_name = tok.Type == JTokenType.String ? (string)tok : "";
                return o;
            }
            if (type.IsArray)
            {
                JArray arr = (JArray)tok;
                Array a = Array.CreateInstance(type.GetElementType(), arr.Count);
                for (int i = 0; i < arr.Count; i++) a.SetValue(Convert(arr[i], type.GetElementType(), where + "[" + i + "]"), i);
                return a;
            }
            if (type.IsGenericType && typeof(IDictionary).IsAssignableFrom(type))
            {
                Type[] kv = type.GetGenericArguments();
                IDictionary d = (IDictionary)Activator.CreateInstance(type);
                foreach (JProperty p in ((JObject)tok).Properties())
                    d[Convert(new JValue(p.Name), kv[0], where)] = Convert(p.Value, kv[1], where + "." + p.Name);
                return d;
            }
            if (type.IsGenericType && typeof(IList).IsAssignableFrom(type))
            {
                Type et = type.GetGenericArguments()[0];
                IList l = (IList)Activator.CreateInstance(type);
                int i = 0;
                foreach (JToken e in (JArray)tok) l.Add(Convert(e, et, where + "[" + i++ + "]"));
                return l;
            }
            JObject jo = tok as JObject;
            if (jo != null && !type.IsPrimitive && type != typeof(string))
            {
                Type rt = Resolve(jo, type, where);
                object o = rt.IsValueType ? Activator.CreateInstance(rt) : Serialization.New(rt);
                if (!rt.IsValueType) Serialization.InitFields(o, 0);
                Populate(o, jo, where);
                return o;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>)) type = type.GetGenericArguments()[0];
            return tok.ToObject(type);
        }

        /// <summary>A data prefab: an object named after the component class it carries (default field values, or those given inline),
        /// with the host's content for that class (Engine.Content).</summary>
        static object Prefab(JToken tok, Type type, string where)
        {
            JObject jo = tok as JObject;
            string cls = jo != null ? (string)jo["$type"] ?? type.Name : (string)tok;
            if (string.IsNullOrEmpty(cls)) return null;
            GameObject go;
            if (jo != null || !s_prefabs.TryGetValue(cls, out go))
            {
                // This stub builds an object holding one component of the named class, not the
                // prefab asset Unity would load; a name given as a string is made once and shared,
                // while an inline object is made anew each time.
                go = new GameObject(cls);
                go.m_asset = true;
                Type ct = Engine.FindType(cls);
                if (ct == null || !Engine.CanBlank(ct)) ct = type != typeof(GameObject) && Engine.CanBlank(type) ? type : null;
                if (ct == null) Debug.LogWarning("Resources: " + where + ": no component class " + cls);
                Component c = ct == null ? null : Engine.AddComponent(go, ct);
                if (jo != null && c != null) Populate(c, jo, where);
                // an object given inline in a prefab is a part of it (a child, as a muzzle or spawn point is)
                if (jo != null && c != null)
                    foreach (FieldInfo f in Serialization.DataFields(c.GetType()))
                        if (jo[f.Name] is JObject && f.GetValue(c) is Object && !(f.GetValue(c) is ScriptableObject))
                            (f.GetValue(c) is GameObject ? ((GameObject)f.GetValue(c)).transform : ((Component)f.GetValue(c)).transform).SetParent(go.transform, false);
                Engine.AddContent(cls, go);
                if (jo == null) s_prefabs[cls] = go;
            }
            if (type == typeof(GameObject)) return go;
            Component comp = go.Own(type);
            if (comp == null) Debug.LogWarning("Resources: " + where + ": prefab " + cls + " has no " + type.Name);
            return comp;
        }
    }
}
