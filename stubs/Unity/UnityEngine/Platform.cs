// Stand-in for the Unity engine (UnityEngine.CoreModule): the player's static services (log, clock,
// screen, application paths, input, location, device info, screenshots) and the two attributes.
using System;
using System.IO;
using UnityStandIn;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("ERROR " + message);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    public static class Time
    {
        public static float time
        {
            get { return Engine.FrameTime; }
        }

        public static float deltaTime
        {
            get { return Engine.DeltaTime; }
        }

        /// <summary>
        /// Same as deltaTime, as there is no time scale here, unlike Unity, where deltaTime follows
        /// Time.timeScale and this does not.
        /// </summary>
        public static float unscaledDeltaTime
        {
            get { return Engine.DeltaTime; }
        }

        public static float realtimeSinceStartup
        {
            get { return Engine.Now; }
        }
    }

    public static class Screen
    {
        public static int width
        {
            get { return 1920; }
        }

        public static int height
        {
            get { return 1080; }
        }

        public static Resolution currentResolution
        {
            get { return new Resolution { width = width, height = height }; }
        }

        public static int sleepTimeout { get; set; }

        /// <summary>
        /// Only logs; width and height stay fixed at 1920 by 1080, unlike Unity, which changes the
        /// resolution.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Debug.Log("Screen.SetResolution " + width + "x" + height);
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get { return Engine.PersistentDataPath; }
        }

        public static string streamingAssetsPath
        {
            get { return Engine.StreamingAssetsPath; }
        }

        public static NetworkReachability internetReachability
        {
            get { return Engine.NetworkOn ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }
    }

    public static class Input
    {
        public static bool backButtonLeavesApp { get; set; }

        public static Vector3 mousePosition
        {
            get { return Engine.PointerPosition; }
        }

        public static LocationService location { get; } = new LocationService();

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && Engine.PointerUp;
        }
    }

    public enum LocationServiceStatus
    {
        Stopped,
        Initializing,
        Running,
        Failed,
    }

    public struct LocationInfo
    {
        public float latitude { get; set; }
        public float longitude { get; set; }
    }

    /// <summary>The phone's location service; this device has none, so it stays off.</summary>
    public class LocationService
    {
        public bool isEnabledByUser
        {
            get { return false; }
        }

        public LocationServiceStatus status
        {
            get { return LocationServiceStatus.Stopped; }
        }

        public LocationInfo lastData
        {
            get { return new LocationInfo(); }
        }

        public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters)
        {
        }

        public void Stop()
        {
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel
        {
            get { return "GameHost"; }
        }

        /// <summary>One id a device: the machine with its data folder.</summary>
        public static string deviceUniqueIdentifier
        {
            get { return CommonHash.Md5Hex(Environment.MachineName + "|" + Engine.PersistentDataPath); }
        }
    }

    public static class ScreenCapture
    {
        /// <summary>Writes a blank screen-sized PNG; a relative name lands in persistentDataPath.</summary>
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(Engine.PersistentDataPath, filename);
            File.WriteAllBytes(path, Png.Blank(Screen.width, Screen.height));
        }
    }

    public static class GUILayout
    {
        /// <summary>
        /// Draws nothing and always gives false, unlike Unity, which draws a button and gives true
        /// when it is clicked.
        /// </summary>
        public static bool Button(string text)
        {
            return false;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored, unlike Unity, which adds the required component when the script is
        /// added.
        /// </summary>
        public RequireComponent(Type requiredComponent)
        {
        }
    }

    /// <summary>The Android bridge; there is no Android here, so a call is logged and does nothing.</summary>
    public class AndroidJavaObject : IDisposable
    {
        private readonly string className;

        public AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("AndroidJavaObject " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        public T GetStatic<T>(string fieldName)
        {
            return (T)(object)new AndroidJavaObject(className + "." + fieldName);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
