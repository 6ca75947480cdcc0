// Stand-in for the ToolShed Android vibration plugin: prints the vibration it is asked for.
using UnityEngine;

namespace ToolShed.Android.OS
{
    public static class Vibrator
    {
        public static void Vibrate(long milliseconds, int amplitude)
        {
            Debug.Log($"[vibrate] {milliseconds} ms amplitude {amplitude}");
        }
    }
}
