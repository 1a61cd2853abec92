// Stand-in of the engine's rendering classes, written from the callers and the engine's documented behaviour.
// Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] mats = new Material[0];
        bool own;

        public Material sharedMaterial
        {
            get { return mats.Length > 0 ? mats[0] : null; }
            set { mats = new[] { value }; own = false; }
        }

        // The first read gives the renderer its own copies of its materials.
        public Material material
        {
            get
            {
                Own();
                if (mats.Length == 0) mats = new[] { new Material(Shader.Find("Standard")) };
                return mats[0];
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])mats.Clone(); }
        }

        public Material[] materials
        {
            get { Own(); return (Material[])mats.Clone(); }
        }

        void Own()
        {
            if (own) return;
            own = true;
            mats = Array.ConvertAll(mats, m => m == null ? null : new Material(m) { name = m.name + " (Instance)" });
        }

        public Bounds bounds
        {
            get
            {
                MeshFilter mf = GetComponent<MeshFilter>();
                Bounds b = mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
                Matrix4x4 m = transform.localToWorldMatrix;
                Vector3 e = b.extents, w = Vector3.zero;
                for (int i = 0; i < 3; i++)
                {
                    w[i] = Mathf.Abs(m[i, 0]) * e.x + Mathf.Abs(m[i, 1]) * e.y + Mathf.Abs(m[i, 2]) * e.z;
                }
                return new Bounds(m.MultiplyPoint3x4(b.center), w * 2);
            }
        }

        public bool isVisible
        {
            get
            {
                Camera cam = Camera.main;
                // Only the main camera's frustum counts here; in Unity a renderer is also visible
                // when any other camera, including the scene view, renders it, or when its shadows
                // must be drawn.
                return enabled && gameObject.activeInHierarchy && cam != null
                    && GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(cam), bounds);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Mesh : Object
    {
        public Bounds bounds;
    }

    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            // Any name, known or not, gives a new shader here, where Unity returns null for a
            // shader it cannot find.
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        public Shader shader;
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { Texture t; return textures.TryGetValue("_MainTex", out t) ? t : null; } set { textures["_MainTex"] = value; } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public Color GetColor(string name)
        {
            Color c;
            return colors.TryGetValue(name, out c) ? c : Color.white;
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            offsets[name] = value;
        }

        public Vector2 GetTextureOffset(string name)
        {
            Vector2 v;
            return offsets.TryGetValue(name, out v) ? v : Vector2.zero;
        }
    }

    public enum TextureFormat
    {
        RGBA32 = 4
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public static Texture2D CreateExternalTexture(int width, int height, TextureFormat format, bool mipmap, bool linear, IntPtr nativeTex)
        {
            // Only the size is kept; format, mipmap, linear and the native pointer are ignored, so
            // the texture wraps nothing, whereas Unity wraps the given native texture.
            return new Texture2D(width, height);
        }

        /// <summary>
        /// Does nothing, where Unity points the texture at the new native texture.
        /// </summary>
        public void UpdateExternalTexture(IntPtr nativeTex)
        {
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class GUITexture : Behaviour
    {
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000;
        public float orthographicSize = 5;
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled) return cam;
                }
                return null;
            }
        }

        public int pixelWidth { get { return (int)(Screen.width * rect.width); } }
        public int pixelHeight { get { return (int)(Screen.height * rect.height); } }
        public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1; } }
        /// <summary>
        /// Always a perspective projection and orthographicSize plays no part, while a Unity camera
        /// set to orthographic projects with it.
        /// </summary>
        public Matrix4x4 projectionMatrix { get { return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane); } }

        // Camera space looks down -z, as the engine's is.
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
                for (int c = 0; c < 4; c++) m[2, c] = -m[2, c];
                return m;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = worldToCameraMatrix.MultiplyPoint3x4(position);
            Vector3 ndc = projectionMatrix.MultiplyPoint(v);
            return new Vector3(rect.x * Screen.width + (ndc.x + 1) * 0.5f * pixelWidth,
                rect.y * Screen.height + (ndc.y + 1) * 0.5f * pixelHeight, -v.z);
        }
    }

    public static class GeometryUtility
    {
        // Left, right, bottom, top, near, far, with normals pointing inwards.
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Matrix4x4 m = camera.projectionMatrix * camera.worldToCameraMatrix;
            var planes = new Plane[6];
            for (int i = 0; i < 6; i++)
            {
                int row = i / 2;
                float s = i % 2 == 0 ? 1 : -1;
                var n = new Vector3(m[3, 0] + s * m[row, 0], m[3, 1] + s * m[row, 1], m[3, 2] + s * m[row, 2]);
                float d = (m[3, 3] + s * m[row, 3]) / n.magnitude;
                n = n.normalized;
                planes[i] = new Plane(n, -d * n);
            }
            return planes;
        }

        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            Vector3 e = bounds.extents;
            foreach (Plane p in planes)
            {
                Vector3 n = p.normal;
                float r = Mathf.Abs(n.x) * e.x + Mathf.Abs(n.y) * e.y + Mathf.Abs(n.z) * e.z;
                if (p.GetDistanceToPoint(bounds.center) + r < 0) return false;
            }
            return true;
        }
    }

    public static class RenderSettings
    {
        public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1);
        public static Color fogColor = Color.grey;
        public static float fogEndDistance = 300;
    }

    public class LightmapData
    {
        public Texture2D lightmapColor;
        public Texture2D lightmapDir;
    }

    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps = new LightmapData[0];
    }

    public class ReflectionProbe : Behaviour
    {
        public Rendering.ReflectionProbeMode mode;
        public Texture bakedTexture;
        public Texture customBakedTexture;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        // A file under Host.ResourcesRoot with that path and any extension loads once, as a blank texture named after it;
        // each load is written to the log.
        public static Object Load(string path)
        {
            Host.Print("[resource] " + path);
            string full = Path.Combine(Host.ResourcesRoot, path);
            if (loaded.TryGetValue(full, out Object asset)) return asset;
            string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (string f in Directory.GetFiles(dir))
            {
                // Whatever the file holds, the asset is a 1x1 texture, where Unity gives the type
                // of asset stored, such as a prefab or an audio clip.
                if (Path.GetFileNameWithoutExtension(f) == file || Path.GetFileName(f) == file) return loaded[full] = new Texture2D(1, 1) { name = file };
            }
            return null;
        }
    }

    public static class GL
    {
        /// <summary>
        /// Does nothing; Unity passes the event to native plugins on the render thread.
        /// </summary>
        public static void IssuePluginEvent(int eventID)
        {
        }
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ReflectionProbeMode
    {
        Baked,
        Realtime,
        Custom
    }
}
