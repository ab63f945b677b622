// Stand-in for Unity rendering, particles and audio: Camera maps screen points orthographically (100 px per unit, 1280x720); renderers, materials, meshes, particles and audio only hold their values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{

    public class Camera : Behaviour
    {
        public float depth { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

        static Camera[] Enabled()
        {
            List<Camera> list = new List<Camera>();
            foreach (GameObject go in Engine.s_objects)
                if (go.activeInHierarchy) foreach (Component c in go.m_components) if (c is Camera && ((Camera)c).m_enabled && !c.m_destroyed) list.Add((Camera)c);
            return list.ToArray();
        }
        /// <summary>The first enabled camera tagged MainCamera, else a blank one on an active placeholder tagged MainCamera, else the first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                Camera[] all = Enabled();
                Camera tagged = Array.Find(all, c => c.m_go.tag == "MainCamera");
                if (tagged != null) return tagged;
                GameObject ph = Engine.s_objects.Find(go => go.m_placeholder && go.tag == "MainCamera" && go.activeInHierarchy && go.Own(typeof(Camera)) == null);
                if (ph != null) return ph.GetComponent<Camera>();
                // When no enabled camera is tagged MainCamera and there is no placeholder, this
                // stub falls back to any enabled camera; Unity returns null in that case.
                return all.Length > 0 ? all[0] : null;
            }
        }
        /// <summary>
        /// In this stub current is always the main camera; in Unity it is the camera being rendered
        /// at that moment.
        /// </summary>
        public static Camera current { get { return main; } }

        Vector3 Right { get { return transform.rotation * Vector3.right; } }
        Vector3 Up { get { return transform.rotation * Vector3.up; } }
        Vector3 Forward { get { return transform.rotation * Vector3.forward; } }

        /// <summary>Orthographic: leaves the camera plane at the point's offset from the screen centre, one unit per 100 pixels.</summary>
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(PlanePoint(p), Forward); }
        Vector3 PlanePoint(Vector3 p) { return transform.position + Right * ((p.x - Screen.width / 2f) / 100f) + Up * ((p.y - Screen.height / 2f) / 100f); }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 d = w - transform.position;
            return new Vector3(Screen.width / 2f + Vector3.Dot(d, Right) * 100, Screen.height / 2f + Vector3.Dot(d, Up) * 100, Vector3.Dot(d, Forward));
        }
    }


    public class Renderer : Component
    {
        Material[] m_materials = new Material[0];
        bool m_instanced;
        public bool enabled { get; set; } = true;
        /// <summary>
        /// In this stub, being enabled and active is enough; Unity's isVisible also needs some
        /// camera to be rendering the object.
        /// </summary>
        public bool isVisible { get { return enabled && m_go != null && m_go.activeInHierarchy; } }
        public bool castShadows { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        /// <summary>
        /// This stub gives a box at the position, sized by the lossy scale, whatever the mesh;
        /// Unity gives the world-space box around the rendered geometry.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
        public Material sharedMaterial { get { return m_materials.Length > 0 ? m_materials[0] : null; } set { m_materials = new[] { value }; m_instanced = false; } }
        public Material[] sharedMaterials { get { return (Material[])m_materials.Clone(); } set { m_materials = value == null ? new Material[0] : (Material[])value.Clone(); m_instanced = false; } }
        /// <summary>As Unity: the first read makes this renderer its own copies of the shared materials.</summary>
        public Material material { get { return materials.Length > 0 ? materials[0] : null; } set { sharedMaterial = value; m_instanced = true; } }
        public Material[] materials
        {
            get
            {
                if (!m_instanced)
                {
                    m_materials = m_materials.Length == 0 ? new[] { new Material((Shader)null) } : Array.ConvertAll(m_materials, m => m == null ? null : new Material(m));
                    m_instanced = true;
                }
                return (Material[])m_materials.Clone();
            }
            set { sharedMaterials = value; m_instanced = true; }
        }
    }
    public class MeshRenderer : Renderer { }

    public class Shader : Object
    {
        /// <summary>
        /// In this stub every name gives a new shader carrying that name; Unity returns null for a
        /// shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { Shader s = new Shader(); s.m_name = name; return s; }
    }

    public class Material : Object
    {
        Dictionary<string, object> m_props = new Dictionary<string, object>();
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Material(Shader shader) { this.shader = shader; m_name = shader == null ? "Default-Material" : shader.name; }
        public Material(Material source) { CopyPropertiesFromMaterial(source); shader = source.shader; renderQueue = source.renderQueue; m_name = source.m_name; }
        /// <summary>
        /// This stub ignores the shader source text, and the shader stays null.
        /// </summary>
        public Material(string contents) { m_name = ""; }
        Material() { }
        public void CopyPropertiesFromMaterial(Material m) { m_props = new Dictionary<string, object>(m.m_props); }
        T Get<T>(string n, T dflt) { object v; return m_props.TryGetValue(n, out v) && v is T ? (T)v : dflt; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string name, Color c) { m_props[name] = c; }
        public Color GetColor(string name) { return Get(name, Color.white); }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    /// <summary>Keeps vertices and per-submesh triangles; CombineMeshes concatenates them.</summary>
    public class Mesh : Object
    {
        List<int[]> m_subMeshes = new List<int[]> { new int[0] };
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Bounds bounds { get; set; }
        public int vertexCount { get { return vertices.Length; } }
        public int subMeshCount
        {
            get { return m_subMeshes.Count; }
            set { while (m_subMeshes.Count < value) m_subMeshes.Add(new int[0]); if (value >= 1 && m_subMeshes.Count > value) m_subMeshes.RemoveRange(value, m_subMeshes.Count - value); }
        }
        public int[] triangles
        {
            get { List<int> all = new List<int>(); foreach (int[] s in m_subMeshes) all.AddRange(s); return all.ToArray(); }
            set { m_subMeshes = new List<int[]> { value == null ? new int[0] : (int[])value.Clone() }; }
        }
        public int[] GetTriangles(int submesh) { return (int[])m_subMeshes[submesh].Clone(); }
        public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; m_subMeshes = new List<int[]> { new int[0] }; }
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(); return; }
            Bounds b = new Bounds(vertices[0], Vector3.zero);
            foreach (Vector3 v in vertices) b.Encapsulate(v);
            bounds = b;
        }

        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
        {
            List<Vector3> verts = new List<Vector3>(), norms = new List<Vector3>();
            List<Vector2> uvs = new List<Vector2>();
            List<int[]> subs = new List<int[]>();
            List<int> merged = new List<int>();
            foreach (CombineInstance ci in combine)
            {
                if (ci.mesh == null) continue;
                int offset = verts.Count;
                Matrix4x4 m = ci.transform;
                foreach (Vector3 v in ci.mesh.vertices) verts.Add(useMatrices ? m.MultiplyPoint3x4(v) : v);
                Vector3[] n = ci.mesh.normals;
                for (int i = 0; i < ci.mesh.vertices.Length; i++) norms.Add(i < n.Length ? (useMatrices ? m.MultiplyVector(n[i]).normalized : n[i]) : Vector3.zero);
                Vector2[] u = ci.mesh.uv;
                for (int i = 0; i < ci.mesh.vertices.Length; i++) uvs.Add(i < u.Length ? u[i] : Vector2.zero);
                int[] tris = ci.subMeshIndex < ci.mesh.subMeshCount ? ci.mesh.GetTriangles(ci.subMeshIndex) : new int[0];
                int[] shifted = Array.ConvertAll(tris, t => t + offset);
                if (mergeSubMeshes) merged.AddRange(shifted); else subs.Add(shifted);
            }
            vertices = verts.ToArray();
            normals = norms.ToArray();
            uv = uvs.ToArray();
            m_subMeshes = mergeSubMeshes ? new List<int[]> { merged.ToArray() } : (subs.Count > 0 ? subs : new List<int[]> { new int[0] });
            RecalculateBounds();
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
    }

    /// <summary>Plays for duration + startLifetime (or until stopped when looping); keeps its settings; emits nothing.</summary>
    public class ParticleSystem : Component, IFrameTicker
    {
        bool m_playing, m_paused;
        public bool playOnAwake { get; set; } = true;
        public bool loop { get; set; } = true;
        public float duration { get; set; } = 5;
        public float time { get; set; }
        public float startLifetime { get; set; } = 5;
        public float startRotation { get; set; }
        public float playbackSpeed { get; set; } = 1;
        public bool isPlaying { get { return m_playing && !m_paused; } }

        void Each(bool withChildren, Action<ParticleSystem> a)
        {
            if (!withChildren) { a(this); return; }
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) a(p);
        }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { Each(withChildren, p => { if (!p.m_playing) p.time = 0; p.m_playing = true; p.m_paused = false; }); }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { Each(withChildren, p => { p.m_playing = false; p.m_paused = false; }); }
        public void Pause(bool withChildren = true) { Each(withChildren, p => p.m_paused = p.m_playing); }
        public void Clear(bool withChildren = true) { }
        /// <summary>
        /// This stub only sets or advances time; Unity's Simulate also leaves the system paused
        /// afterwards.
        /// </summary>
        public void Simulate(float t, bool withChildren = true, bool restart = true) { Each(withChildren, p => p.time = restart ? t : p.time + t); }

        internal override void EngineEnable() { if (playOnAwake) Play(false); }
        internal override void EngineDisable() { m_playing = false; }
        void IFrameTicker.Tick(float dt)
        {
            if (!m_playing || m_paused) return;
            time += dt * playbackSpeed;
            if (!loop && time >= duration + startLifetime) m_playing = false;
        }
    }

    /// <summary>Legacy particle emitter: settings kept, nothing emitted.</summary>
    public class ParticleEmitter : Component
    {
        public bool enabled { get; set; } = true;
        public bool emit { get; set; } = true;
        public float minEmission { get; set; } = 50;
        public float maxEmission { get; set; } = 50;
        public void Simulate(float deltaTime) { }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// In this stub every clip reports one second unless it is set; in Unity length is
        /// read-only and comes from the audio data.
        /// </summary>
        public float length { get; set; } = 1;
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
        public static bool pause { get; set; }
    }
}
