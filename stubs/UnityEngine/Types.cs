// Stand-in for the Unity engine's value types, static services and attributes: only what the
// project calls. Application.persistentDataPath is set by the host.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
        {
            float dx = target.x - current.x, dy = target.y - current.y;
            float distance = MathF.Sqrt(dx * dx + dy * dy);
            if (distance <= maxDistanceDelta || distance == 0)
                return target;
            return new Vector2(current.x + dx / distance * maxDistanceDelta, current.y + dy / distance * maxDistanceDelta);
        }

        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        public static int width => 1080;
    }

    public enum RuntimePlatform { Android }

    public enum KeyCode { Escape }

    public static class Application
    {
        /// <summary>The app's only platform.</summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;

        /// <summary>Set by the host: the folder the app keeps its files in.</summary>
        public static string persistentDataPath { get; set; }

        /// <summary>The device's browser or store would open the address; here it is printed.</summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();

        public static bool GetKeyUp(KeyCode key) => released.Contains(key);

        /// <summary>The stand-in's own: the host releases a key, seen in the next frame.</summary>
        public static void QueueKeyUp(KeyCode key) => queued.Add(key);

        internal static void BeginFrame()
        {
            released.UnionWith(queued);
            queued.Clear();
        }

        internal static void EndFrame() => released.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    /// <summary>Calls into the Android device: printed, and answered as the device would.</summary>
    public class AndroidJavaObject
    {
        internal AndroidJavaObject() { }

        public T Call<T>(string methodName, params object[] args)
        {
            Console.WriteLine("Android: {0}({1})", methodName, string.Join(", ", args));
            return (T)(object)true;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }

        public T GetStatic<T>(string fieldName) => (T)(object)new AndroidJavaObject();
    }

    public class Sprite : Object { }

    public class Texture2D : Object { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Only here so that the namespace exists for MainMenu's using.</summary>
    public static class SceneManager { }
}
