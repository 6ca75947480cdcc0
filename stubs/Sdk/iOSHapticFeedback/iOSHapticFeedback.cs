// Stand-in for the iOS haptic feedback plugin: prints the feedback it is asked for.
using UnityEngine;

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
