// Engine stand-in: meshes, materials, textures, cameras and the screen. There is no renderer: a capture
// colours each pixel by the material of what Physics.Raycast hits through it from Camera.main.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];

        public Bounds bounds => Bounds.FromPoints(vertices);

        /// <summary>A box; each face's triangles turn so that Cross(b - a, c - a) points out.</summary>
        internal static Mesh Box(string name, Vector3 center, Vector3 size)
        {
            var v = new List<Vector3>();
            var t = new List<int>();
            for (int axis = 0; axis < 3; axis++)
                for (int sign = -1; sign <= 1; sign += 2)
                {
                    Vector3 n = Axis(axis) * sign, u = Axis((axis + 1) % 3), w = Axis((axis + 2) % 3);
                    if (sign < 0) (u, w) = (w, u);
                    int i = v.Count;
                    foreach (var (a, b) in new[] { (-1, -1), (1, -1), (1, 1), (-1, 1) })
                        v.Add(center + Vector3.Scale(n + u * a + w * b, size) * 0.5f);
                    t.AddRange(new[] { i, i + 1, i + 2, i, i + 2, i + 3 });
                }
            return new Mesh { name = name, vertices = v.ToArray(), triangles = t.ToArray() };
        }

        static Vector3 Axis(int i) => new Vector3(i == 0 ? 1 : 0, i == 1 ? 1 : 0, i == 2 ? 1 : 0);
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        public Mesh mesh { set => sharedMesh = value; }
    }

    public class Renderer : Behaviour
    {
        public Material sharedMaterial;
        [NonSerialized] bool ownsMaterial;

        /// <summary>The first read gives this renderer its own copy, named "NAME (Instance)".</summary>
        public Material material
        {
            get
            {
                if (!ownsMaterial && sharedMaterial != null) sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
                ownsMaterial = true;
                return sharedMaterial;
            }
            set { sharedMaterial = value; ownsMaterial = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            if (!shaders.TryGetValue(name, out Shader shader)) shaders[name] = shader = new Shader { name = name };
            return shader;
        }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureScale = new Vector2(1, 1);

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            color = source.color;
            mainTexture = source.mainTexture;
            mainTextureScale = source.mainTextureScale;
        }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    /// <summary>Pixels from the bottom left, as Unity keeps them; JPEG and PNG through StbImageSharp.</summary>
    public class Texture2D : Texture
    {
        internal Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public bool LoadImage(byte[] data)
        {
            ImageResult image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            width = image.Width;
            height = image.Height;
            pixels = new Color[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int i = ((height - 1 - y) * width + x) * 4;
                    byte[] d = image.Data;
                    pixels[y * width + x] = new Color(d[i] / 255f, d[i + 1] / 255f, d[i + 2] / 255f, d[i + 3] / 255f);
                }
            // Returns true whenever FromMemory returns, whereas Unity returns false for data it
            // cannot decode.
            return true;
        }

        public Color GetPixel(int x, int y)
        {
            x = Math.Clamp(x, 0, width - 1);
            y = Math.Clamp(y, 0, height - 1);
            return pixels[y * width + x];
        }

        internal void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;

        /// <summary>
        /// Quality is fixed at 100 here, whereas Unity's EncodeToJPG with no argument uses 75.
        /// </summary>
        public byte[] EncodeToJPG() => Encode(false);

        internal byte[] Encode(bool png)
        {
            byte[] data = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    int i = ((height - 1 - y) * width + x) * 4;
                    for (int k = 0; k < 4; k++) data[i + k] = (byte)(Mathf.Clamp01(c[k]) * 255f + 0.5f);
                }
            using var stream = new MemoryStream();
            var writer = new ImageWriter();
            if (png) writer.WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
            else writer.WriteJpg(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, 100);
            return stream.ToArray();
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>
        /// The rect, pivot and pixels-per-unit are ignored and the sprite keeps only the texture,
        /// unlike Unity, where they set the sprite's area, origin and size.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { texture = texture };
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed, settable values here, whereas Unity's Screen.width and height are
        /// read-only and report the actual display or window in pixels.
        /// </summary>
        public static int width = 1280, height = 720;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;

        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main => Array.Find(allCameras, c => c.gameObject.tag == "MainCamera");

        public static Camera[] allCameras
        {
            get
            {
                var cameras = new List<Camera>();
                foreach (GameObject go in Engine.objects)
                    if (go.activeInHierarchy && go.GetComponent<Camera>() is Camera c && c.enabled) cameras.Add(c);
                return cameras.ToArray();
            }
        }

        /// <summary>A screen point as camera-space offsets at distance 1 (perspective) or in world units (orthographic).</summary>
        Vector3 ViewOffset(Vector3 screen)
        {
            float nx = 2f * screen.x / Screen.width - 1f, ny = 2f * screen.y / Screen.height - 1f;
            float half = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            return new Vector3(nx * half * aspect, ny * half, 0);
        }

        public Ray ScreenPointToRay(Vector3 screen)
        {
            Vector3 offset = ViewOffset(screen);
            Quaternion r = transform.rotation;
            if (orthographic) return new Ray(transform.position + r * offset, r * new Vector3(0, 0, 1));
            return new Ray(transform.position, r * new Vector3(offset.x, offset.y, 1));
        }

        /// <summary>The world point at screen (x, y) and z units along the view.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Vector3 offset = ViewOffset(screen);
            if (!orthographic) offset = offset * screen.z;
            return transform.position + transform.rotation * new Vector3(offset.x, offset.y, screen.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            float half = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f) * v.z;
            return new Vector3((v.x / (half * aspect) + 1f) * Screen.width / 2f, (v.y / half + 1f) * Screen.height / 2f, v.z);
        }
    }

    public static class ScreenCapture
    {
        /// <summary>Writes the renderer stand-in's picture; a relative file goes under persistentDataPath, a .png name as PNG.</summary>
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename);
            Texture2D picture = new Texture2D(Screen.width, Screen.height);
            Camera camera = Camera.main;
            var colliders = Physics.Prepare();
            System.Threading.Tasks.Parallel.For(0, Screen.height, y =>
            {
                for (int x = 0; x < Screen.width; x++)
                {
                    Ray ray = camera.ScreenPointToRay(new Vector3(x + 0.5f, y + 0.5f, 0));
                    List<RaycastHit> hits = Physics.All(colliders, ray);
                    Renderer r = hits.Count > 0 ? hits[0].collider.GetComponent<Renderer>() : null;
                    picture.SetPixel(x, y, r != null && r.sharedMaterial != null ? r.sharedMaterial.color : Color.black);
                }
            });
            // This stub encodes JPEG unless the name ends in .png and writes the file at once,
            // whereas Unity always writes PNG and only after the frame has finished rendering.
            File.WriteAllBytes(path, picture.Encode(path.EndsWith(".png", StringComparison.OrdinalIgnoreCase)));
        }
    }
}
