// Stand-in of the iOS haptic feedback asset for running the game headless; not the asset. It prints each haptic.
using UnityEngine;

public class iOSHapticFeedback
{
    public enum iOSFeedbackType { SelectionChange, ImpactLight, ImpactMedium, ImpactHeavy, Success, Warning, Failure, None }

    static iOSHapticFeedback instance;

    public static iOSHapticFeedback Instance => instance ??= new iOSHapticFeedback();

    public void Trigger(iOSFeedbackType feedbackType)
    {
        EngineHost.Print("[Haptic] " + feedbackType);
    }
}
