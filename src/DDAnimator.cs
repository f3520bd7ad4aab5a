/// <summary>
/// The events that the game's animations report to their callers.
/// </summary>
public static class DDAnimator
{
    /// <summary>
    /// How an animation ended.
    /// </summary>
    public enum AnimationEventType
    {
        AnimationFinished,
        AnimationCancelled
    }

    /// <summary>
    /// Called when an animation ends.
    /// </summary>
    public delegate void DDAnimationEvent(AnimationEventType type);
}
