// Stand-ins for the NativeShare, iOS haptic feedback and ToolShed Android vibration plugins: they print what they are asked.
using UnityEngine;

public class NativeShare
{
    private string _subject;
    private string _title;
    private string _text;
    private string _file;

    public NativeShare SetSubject(string subject)
    {
        _subject = subject;
        return this;
    }

    public NativeShare SetTitle(string title)
    {
        _title = title;
        return this;
    }

    public NativeShare SetText(string text)
    {
        _text = text;
        return this;
    }

    public void AddFile(string filePath)
    {
        _file = filePath;
    }

    public void Share()
    {
        Debug.Log($"[share] subject \"{_subject}\" title \"{_title}\" text \"{_text}\" file \"{_file}\"");
    }
}

public class iOSHapticFeedback
{
    public enum iOSFeedbackType
    {
        ImpactLight,
        ImpactMedium,
        ImpactHeavy
    }

    public static iOSHapticFeedback Instance { get; } = new iOSHapticFeedback();

    public void Trigger(iOSFeedbackType feedbackType)
    {
        Debug.Log("[haptic] " + feedbackType);
    }
}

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
