// Stand-in for Unity rendering, particles and audio: Camera maps screen points orthographically (100 px per unit, 1280x720); renderers, materials, meshes, particles and audio only hold their values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 3.6f;
        public float fieldOfView { get; set; } = 60;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public int eventMask { get; set; } = -1;
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } set { } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return (float)Screen.width / Screen.height; } set { } }
        public bool useOcclusionCulling { get; set; }
        public Texture targetTexture { get; set; }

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
                return all.Length > 0 ? all[0] : null;
            }
        }
        public static Camera current { get { return main; } }
        public static Camera[] allCameras { get { return Enabled(); } }
        public static int allCamerasCount { get { return Enabled().Length; } }

        Vector3 Right { get { return transform.rotation * Vector3.right; } }
        Vector3 Up { get { return transform.rotation * Vector3.up; } }
        Vector3 Forward { get { return transform.rotation * Vector3.forward; } }

        /// <summary>Orthographic: leaves the camera plane at the point's offset from the screen centre, one unit per 100 pixels.</summary>
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(PlanePoint(p), Forward); }
        Vector3 PlanePoint(Vector3 p) { return transform.position + Right * ((p.x - Screen.width / 2f) / 100f) + Up * ((p.y - Screen.height / 2f) / 100f); }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return PlanePoint(p) + Forward * p.z; }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 d = w - transform.position;
            return new Vector3(Screen.width / 2f + Vector3.Dot(d, Right) * 100, Screen.height / 2f + Vector3.Dot(d, Up) * 100, Vector3.Dot(d, Forward));
        }
        public Vector3 WorldToViewportPoint(Vector3 w) { return ScreenToViewportPoint(WorldToScreenPoint(w)); }
        public Vector3 ViewportToWorldPoint(Vector3 v) { return ScreenToWorldPoint(ViewportToScreenPoint(v)); }
        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
        public Vector3 ViewportToScreenPoint(Vector3 v) { return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
        public Ray ViewportPointToRay(Vector3 v) { return ScreenPointToRay(ViewportToScreenPoint(v)); }
        public void Render() { }
    }

    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }

    public class Renderer : Component
    {
        Material[] m_materials = new Material[0];
        bool m_instanced;
        public bool enabled { get; set; } = true;
        public bool isVisible { get { return enabled && m_go != null && m_go.activeInHierarchy; } }
        public bool castShadows { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public int lightmapIndex { get; set; } = -1;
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
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public bool updateWhenOffscreen { get; set; }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { Shader s = new Shader(); s.m_name = name; return s; }
        public static int PropertyToID(string name) { return name.GetHashCode(); }
        public bool isSupported { get { return true; } }
        public int maximumLOD { get; set; }
    }

    public class Material : Object
    {
        Dictionary<string, object> m_props = new Dictionary<string, object>();
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Material(Shader shader) { this.shader = shader; m_name = shader == null ? "Default-Material" : shader.name; }
        public Material(Material source) { CopyPropertiesFromMaterial(source); shader = source.shader; renderQueue = source.renderQueue; m_name = source.m_name; }
        public Material(string contents) { m_name = ""; }
        Material() { }
        public void CopyPropertiesFromMaterial(Material m) { m_props = new Dictionary<string, object>(m.m_props); }
        T Get<T>(string n, T dflt) { object v; return m_props.TryGetValue(n, out v) && v is T ? (T)v : dflt; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return Get("_MainTex_ST_offset", Vector2.zero); } set { m_props["_MainTex_ST_offset"] = value; } }
        public Vector2 mainTextureScale { get { return Get("_MainTex_ST_scale", Vector2.one); } set { m_props["_MainTex_ST_scale"] = value; } }
        public bool HasProperty(string name) { return m_props.ContainsKey(name); }
        public void SetColor(string name, Color c) { m_props[name] = c; }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetFloat(string name, float v) { m_props[name] = v; }
        public float GetFloat(string name) { return Get(name, 0f); }
        public void SetInt(string name, int v) { m_props[name] = (float)v; }
        public int GetInt(string name) { return (int)Get(name, 0f); }
        public void SetVector(string name, Vector4 v) { m_props[name] = v; }
        public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
        public void SetTexture(string name, Texture t) { m_props[name] = t; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public void EnableKeyword(string k) { }
        public void DisableKeyword(string k) { }
    }

    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; } = 1;
    }
    public class Texture2D : Texture
    {
        Color[] m_pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        Texture2D() { }
        public TextureFormat format { get { return TextureFormat.RGBA32; } }
        Color[] Pixels { get { return m_pixels ?? (m_pixels = new Color[Math.Max(0, width * height)]); } }
        public Color GetPixel(int x, int y) { return x >= 0 && y >= 0 && x < width && y < height ? Pixels[y * width + x] : Color.clear; }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) Pixels[y * width + x] = c; }
        public Color[] GetPixels() { return (Color[])Pixels.Clone(); }
        public void SetPixels(Color[] colors) { Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length)); }
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
        public static Texture2D whiteTexture { get { Texture2D t = new Texture2D(4, 4); t.SetPixels(Array.ConvertAll(new Color[16], c => Color.white)); return t; } }
        public static Texture2D blackTexture { get { Texture2D t = new Texture2D(4, 4); t.SetPixels(Array.ConvertAll(new Color[16], c => Color.black)); return t; } }
    }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { m_name = name; }
        public Material material { get; set; }
        public bool dynamic { get { return true; } }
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
        public Vector4[] tangents { get; set; } = new Vector4[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Color32[] colors32 { get; set; } = new Color32[0];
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
        public int[] GetIndices(int submesh) { return GetTriangles(submesh); }
        public void SetTriangles(int[] triangles, int submesh) { subMeshCount = Math.Max(subMeshCount, submesh + 1); m_subMeshes[submesh] = (int[])triangles.Clone(); }
        public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; uv2 = new Vector2[0]; colors = new Color[0]; m_subMeshes = new List<int[]> { new int[0] }; }
        public void RecalculateNormals() { if (normals.Length != vertices.Length) normals = new Vector3[vertices.Length]; }
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(); return; }
            Bounds b = new Bounds(vertices[0], Vector3.zero);
            foreach (Vector3 v in vertices) b.Encapsulate(v);
            bounds = b;
        }
        public void Optimize() { }
        public void MarkDynamic() { }
        public void UploadMeshData(bool markNoLongerReadable) { }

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
        public float startDelay { get; set; }
        public float startLifetime { get; set; } = 5;
        public float startSpeed { get; set; } = 5;
        public float startSize { get; set; } = 1;
        public float startRotation { get; set; }
        public Color startColor { get; set; } = Color.white;
        public float gravityModifier { get; set; }
        public float emissionRate { get; set; } = 10;
        public bool enableEmission { get; set; } = true;
        public float playbackSpeed { get; set; } = 1;
        public int maxParticles { get; set; } = 1000;
        public int particleCount { get { return 0; } }
        public bool isPlaying { get { return m_playing && !m_paused; } }
        public bool isPaused { get { return m_paused; } }
        public bool isStopped { get { return !m_playing; } }
        public bool isEmitting { get { return isPlaying; } }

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
        public void Simulate(float t, bool withChildren = true, bool restart = true) { Each(withChildren, p => p.time = restart ? t : p.time + t); }
        public void Emit(int count) { }
        public bool IsAlive(bool withChildren = true) { return isPlaying; }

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
        public float minEnergy { get; set; } = 3;
        public float maxEnergy { get; set; } = 3;
        public float minSize { get; set; } = 0.1f;
        public float maxSize { get; set; } = 0.1f;
        public Vector3 worldVelocity { get; set; }
        public Vector3 localVelocity { get; set; }
        public Vector3 rndVelocity { get; set; }
        public bool useWorldSpace { get; set; }
        public int particleCount { get { return 0; } }
        public void Emit() { }
        public void Emit(int count) { }
        public void ClearParticles() { }
        public void Simulate(float deltaTime) { }
    }

    public class AudioClip : Object
    {
        public float length { get; set; } = 1;
        public int samples { get; set; }
        public int channels { get; set; } = 2;
        public int frequency { get; set; } = 44100;
    }

    /// <summary>Plays nothing; isPlaying is true from Play until Stop.</summary>
    public class AudioSource : Behaviour
    {
        bool m_playing;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;
        public bool ignoreListenerVolume { get; set; }
        public bool ignoreListenerPause { get; set; }
        public bool isPlaying { get { return m_playing; } }
        public void Play() { m_playing = true; time = 0; }
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { Play(); }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) { }
        public void Stop() { m_playing = false; }
        public void Pause() { m_playing = false; }
        public void UnPause() { m_playing = true; }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1) { }
        internal override void EngineEnable() { if (playOnAwake && clip != null) Play(); }
        internal override void EngineDisable() { m_playing = false; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
        public static bool pause { get; set; }
    }
}
