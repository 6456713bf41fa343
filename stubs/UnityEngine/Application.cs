// Stand-in for the Unity engine (not rebuilt): the player's settings, log, clock, input, screen,
// random numbers, loaded assets, the inspector's attributes and the plain value types.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RuntimePlatform { LinuxEditor, OSXEditor, Android, IPhonePlayer }

    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

    public static class Application
    {
        // Set by the host, as the build would.
        public static RuntimePlatform platform = RuntimePlatform.LinuxEditor;
        public static string version = "1.0";

        /// <summary>The last URL opened (stand-in only).</summary>
        public static string openedURL;

        /// <summary>
        /// Nothing is opened here. The URL is only logged and kept in openedURL, while Unity hands
        /// it to the system to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
            openedURL = url;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Writes to standard output. Unity sends messages to its console and player log with a log
        /// type, not a text prefix.
        /// </summary>
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }

        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class Time
    {
        public static float timeScale = 1;
        internal static float time;

        public static float deltaTime { get; private set; }

        public static float realtimeSinceStartup { get; internal set; }

        internal static void Advance(float realDelta)
        {
            deltaTime = realDelta * timeScale;
            time += deltaTime;
            realtimeSinceStartup += realDelta;
        }
    }

    // The device's state, set by the host.
    public static class Input
    {
        public static DeviceOrientation deviceOrientation = DeviceOrientation.Portrait;
    }

    public static class Screen
    {
        /// <summary>
        /// A default the host may overwrite. In Unity this is read-only and reports the real screen
        /// height.
        /// </summary>
        public static int height = 1920;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : random.Next(minInclusive, maxExclusive);
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            Object asset;
            assets.TryGetValue(path, out asset);
            return asset;
        }

        /// <summary>
        /// The asset pipeline's part (stand-in only): keeps a prefab under its path and takes it out of
        /// the scene, so it gets no frames and is not found.
        /// </summary>
        public static void Add(string path, GameObject prefab)
        {
            assets[path] = prefab;
            TakeOutOfScene(prefab);
        }

        static void TakeOutOfScene(GameObject gameObject)
        {
            GameObject.all.Remove(gameObject);
            foreach (Transform child in gameObject.transform)
            {
                TakeOutOfScene(child.gameObject);
            }
        }
    }

    public class SerializeField : Attribute { }

    public class HideInInspector : Attribute { }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 one { get { return new Vector3(1, 1, 1); } }

        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>
        /// The rect and pivot are ignored here. Unity cuts the sprite from that rect of the texture
        /// and places its origin at the pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
    }
}
