// Stand-in for UnityEngine.Application, SystemInfo, Screen, Input and Random: values the host sets or the machine gives (own code).
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        ChineseSimplified = 40,
        ChineseTraditional = 41
    }

    public static class Application
    {
        private static string _persistentDataPath = Path.Combine(Path.GetTempPath(), "persistent");

        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;

        public static string persistentDataPath
        {
            get { return Directory.CreateDirectory(_persistentDataPath).FullName; }
            internal set { _persistentDataPath = value; }
        }

        /// <summary>
        /// Fixed here; Unity reads both from the player settings.
        /// </summary>
        public static string version => "1.0";
        public static string productName => "Game";
        public static int targetFrameRate { get; set; } = -1;

        public static bool isEditor
        {
            get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor; }
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("[url] " + url);
        }

        /// <summary>
        /// Calls back with an error yet returns true; Unity returns false on platforms without
        /// advertising id support and does not call the delegate.
        /// </summary>
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            delegateMethod("", false, "advertising identifier not supported on " + platform);
            return true;
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                var seed = PlayerPrefs.Path ?? Environment.MachineName;
                return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(seed))).ToLowerInvariant();
            }
        }

        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription; }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1080 by 1920 screen, unlike Unity, which reports the actual display.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public enum KeyCode
    {
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    public static class Input
    {
        internal static Touch[] Touches = new Touch[0];

        public static int touchCount => Touches.Length;

        public static Touch GetTouch(int index)
        {
            return Touches[index];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            // Always false, so no key ever reads as pressed, unlike Unity, which reports the
            // keyboard.
            return false;
        }
    }

    public static class Random
    {
        private static readonly System.Random _random = new System.Random();

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)_random.NextDouble() * (maxInclusive - minInclusive);
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : _random.Next(minInclusive, maxExclusive);
        }
    }
}
