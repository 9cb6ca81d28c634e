// Stand-in for the Unity engine (not Unity itself): cameras, meshes, renderers, materials and
// textures. Nothing is drawn on a display; the camera projects with a real perspective so that
// the host can list where things are and rays can pick them. Renderer.material copies the
// material for its renderer, as Unity does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// In-memory imitation of Unity's rendering classes, in which textures hold plain colour arrays
    /// and materials keep named colours and floats in dictionaries. The camera's projection and ray
    /// math give screen positions without drawing anything.
    /// </summary>
    public enum TextureFormat { RGB24, ARGB32 }
    public enum RenderTextureFormat { ARGB32 }

    public class Shader : Object
    {
        /// <summary>
        /// Every name gives a new shader here, even one that exists nowhere, whereas Unity's
        /// Shader.Find returns null for an unknown shader.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// The format and mipmap arguments are ignored; only the size is kept.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
        public Color GetPixel(int x, int y) { return pixels == null ? Color.white : pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
        public void Apply() { }
        // Nothing is rendered, so the read leaves the texture as it is.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        /// <summary>
        /// Each call makes a new texture and ReleaseTemporary frees nothing, whereas Unity hands
        /// temporary textures out of a pool and takes them back.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            return new RenderTexture { width = width, height = height };
        }
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Shader shader;
        public Texture mainTexture;
        public Vector2 mainTextureScale = new Vector2(1, 1);
        public Vector2 mainTextureOffset;
        // The renderer whose Renderer.material made this copy.
        internal Renderer owner;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : string.Empty;
            colors["_Color"] = Color.white;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            mainTexture = source.mainTexture;
            mainTextureScale = source.mainTextureScale;
            mainTextureOffset = source.mainTextureOffset;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
        public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : new Color(0, 0, 0, 0); }
        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
        public float GetFloat(string propertyName) { float f; return floats.TryGetValue(propertyName, out f) ? f : 0f; }

        // Blends the colours and floats of two materials into this one.
        public void Lerp(Material start, Material end, float t)
        {
            HashSet<string> colorKeys = new HashSet<string>(start.colors.Keys);
            colorKeys.UnionWith(end.colors.Keys);
            foreach (string key in colorKeys) colors[key] = Color.Lerp(start.GetColor(key), end.GetColor(key), t);
            HashSet<string> floatKeys = new HashSet<string>(start.floats.Keys);
            floatKeys.UnionWith(end.floats.Keys);
            foreach (string key in floatKeys) floats[key] = Mathf.Lerp(start.GetFloat(key), end.GetFloat(key), t);
        }
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        public Vector2[] uv = new Vector2[0];

        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }

        public Bounds bounds
        {
            get
            {
                if (verts.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
                Bounds b = new Bounds(verts[0], Vector3.zero);
                foreach (Vector3 v in verts) b.Encapsulate(v);
                return b;
            }
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
        internal override void CopyTo(GameObject target) { target.AddComponent<MeshFilter>().mesh = mesh; }
    }

    public class Renderer : Component
    {
        Material[] mats = new Material[0];
        public bool enabled = true;

        public Material[] materials { get { return (Material[])mats.Clone(); } set { mats = (Material[])value.Clone(); } }

        // The first material, as in Unity made this renderer's own copy when first read, so that
        // changing it changes no other renderer; a renderer without one gets a default material.
        public Material material
        {
            get
            {
                if (mats.Length == 0) mats = new Material[] { new Material(Shader.Find("Diffuse")) { owner = this } };
                if (mats[0] != null && mats[0].owner != this) mats[0] = new Material(mats[0]) { owner = this };
                return mats[0];
            }
            set { sharedMaterial = value; }
        }

        // The first material as assigned, without a copy.
        public Material sharedMaterial
        {
            get { return mats.Length == 0 ? null : mats[0]; }
            set
            {
                if (mats.Length == 0) mats = new Material[1];
                mats[0] = value;
            }
        }

        // The world box of the mesh on the same object.
        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                if (filter == null || filter.mesh == null) return new Bounds(transform.position, Vector3.zero);
                Bounds local = filter.mesh.bounds;
                Bounds world = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
                foreach (Vector3 corner in Corners(local)) world.Encapsulate(transform.TransformPoint(corner));
                return world;
            }
        }

        internal static IEnumerable<Vector3> Corners(Bounds b)
        {
            for (int i = 0; i < 8; i++)
                yield return new Vector3((i & 1) == 0 ? b.min.x : b.max.x, (i & 2) == 0 ? b.min.y : b.max.y, (i & 4) == 0 ? b.min.z : b.max.z);
        }

        internal override void CopyTo(GameObject target)
        {
            Renderer copy = (Renderer)target.AddComponent(GetType());
            copy.mats = (Material[])mats.Clone();
            copy.enabled = enabled;
        }
    }

    public class MeshRenderer : Renderer { }

    public class Light : Behaviour
    {
        internal override void CopyTo(GameObject target) { target.AddComponent<Light>(); }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public RenderTexture targetTexture;

        public Camera() { Engine.cameras.Add(this); }

        // The first live camera the host made.
        public static Camera main
        {
            get
            {
                // Unlike Unity's Camera.main, which takes the first enabled camera tagged
                // MainCamera, no tag is checked: the earliest-made camera that is not destroyed,
                // is enabled and sits on a live object wins.
                foreach (Camera c in Engine.cameras)
                    if (!c.destroyed && c.enabled && c.gameObject.Live) return c;
                return null;
            }
        }

        // Draws nothing.
        public void Render() { }

        float TanHalf { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5); } }
        float Aspect { get { return (float)Screen.width / Screen.height; } }

        // Pixels from the bottom-left; z is the distance along the camera's forward axis.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float depth = Math.Abs(c.z) < 1e-6f ? 1e-6f : c.z;
            float nx = c.x / (depth * TanHalf * Aspect), ny = c.y / (depth * TanHalf);
            return new Vector3((nx + 1) * 0.5f * Screen.width, (ny + 1) * 0.5f * Screen.height, c.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float nx = position.x / Screen.width * 2 - 1, ny = position.y / Screen.height * 2 - 1;
            Vector3 direction = new Vector3(nx * TanHalf * Aspect, ny * TanHalf, 1);
            return new Ray(transform.position, transform.rotation * direction);
        }
    }
}
