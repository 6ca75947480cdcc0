/*
 * Turns a force value into device feedback: on iOS one of three impact strengths, on Android a
 * vibration with amplitude scaled to 0–255. Other platforms get nothing.
 */
using ToolShed.Android.OS;
using UnityEngine;

public static class DeviceVibration
{
    public static void Vibrate(float force)
    {
        if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            TriggerHaptic(force);
        }
        
        if (Application.platform == RuntimePlatform.Android)
        {
            TriggerAndroidVibration(force);
        }
    }

    private static void TriggerHaptic(float force)
    {
        var hapticFeedBackType = iOSHapticFeedback.iOSFeedbackType.ImpactLight;
        
        // Thresholds: below 0.33 is light, below 0.66 is medium, anything else is heavy, e.g. 0.5
        // gives medium and 1.0 gives heavy.
        if (force < 0.33f)
        {
            hapticFeedBackType = iOSHapticFeedback.iOSFeedbackType.ImpactLight;
        }
        else if(force < 0.66f)
        {
            hapticFeedBackType = iOSHapticFeedback.iOSFeedbackType.ImpactMedium;
        }
        else
        {
            hapticFeedBackType = iOSHapticFeedback.iOSFeedbackType.ImpactHeavy;
        }
        
        iOSHapticFeedback.Instance.Trigger(hapticFeedBackType);
    }
    
    private static void TriggerAndroidVibration(float force)
    {
        // Amplitude is force scaled to 0–255 and rounded, e.g. 0.4 × 255 = 102.
        Vibrator.Vibrate(1, Mathf.RoundToInt(force * 255f));
    }
}
