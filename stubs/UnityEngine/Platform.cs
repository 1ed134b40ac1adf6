// Engine stand-in: input, time, the data folder, asset bundles and the Android bridge. The example, as
// host, sets the touches, the keys and the activity that the scripts talk to.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { Escape }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        /// <summary>Since the last frame.</summary>
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        /// <summary>This frame's fingers, set by the host before each frame.</summary>
        public static Touch[] touches = new Touch[0];
        /// <summary>Keys released this frame, set by the host before each frame.</summary>
        public static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
    }

    public static class Time
    {
        /// <summary>Game time at the start of this frame.</summary>
        public static float time => (float)Engine.now;
    }

    public static class Application
    {
        public static string persistentDataPath = "";
    }

    /// <summary>
    /// The bundle stand-in: a text file, one asset a line, "GameObject NAME SX SY SZ" (a box model with z up,
    /// its pivot at the middle of its base, turned -90 degrees about x as an imported model is) or
    /// "Material NAME R G B" (a material of that colour whose mainTexture is named NAME).
    /// </summary>
    public class AssetBundle
    {
        internal static bool loading;
        readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        Stream stream;

        /// <summary>As in Unity, the bundle reads its assets from the stream later, so the stream must stay open.</summary>
        public static AssetBundle LoadFromStream(Stream stream) => new AssetBundle { stream = stream };

        void Read()
        {
            loading = true;
            try
            {
                foreach (string line in new StreamReader(stream).ReadToEnd().Split('\n'))
                {
                    string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if (w.Length < 5) continue;
                    float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
                    if (w[0] == "GameObject")
                    {
                        GameObject model = new GameObject(w[1]);
                        model.AddComponent<MeshFilter>().sharedMesh = Mesh.Box(w[1], new Vector3(0, 0, F(4) / 2), new Vector3(F(2), F(3), F(4)));
                        model.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = w[1], color = new Color(0.6f, 0.45f, 0.3f) };
                        model.transform.rotation = Quaternion.Euler(-90, 0, 0);
                        assets[w[1]] = model;
                    }
                    else if (w[0] == "Material")
                        assets[w[1]] = new Material(Shader.Find("Standard")) { name = w[1], color = new Color(F(2), F(3), F(4)), mainTexture = new Texture { name = w[1] } };
                }
                stream = null;
            }
            finally
            {
                loading = false;
            }
        }

        /// <summary>The same asset each time; null for a name the bundle lacks.</summary>
        public T LoadAsset<T>(string name) where T : Object
        {
            if (stream != null) Read();
            return assets.TryGetValue(name, out Object asset) ? asset as T : null;
        }

        public void Unload(bool unloadAllLoadedObjects) => assets.Clear();
    }

    /// <summary>The Android side: the host sets the activity in statics, under "CLASS.FIELD".</summary>
    public class AndroidJavaObject
    {
        public virtual T Get<T>(string fieldName) => default;
        public virtual void Call(string methodName, params object[] args) { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public static readonly Dictionary<string, object> statics = new Dictionary<string, object>();
        readonly string className;

        public AndroidJavaClass(string className) { this.className = className; }

        public T GetStatic<T>(string fieldName) => (T)statics[className + "." + fieldName];
    }
}
