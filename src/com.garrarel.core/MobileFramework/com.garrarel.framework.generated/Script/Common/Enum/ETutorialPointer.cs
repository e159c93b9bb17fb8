public enum ETutorialPointer
{
    // TOP PRIORITY : KEEP COMMENT FOR DEBUGGER

    None,

    /// <summary>
    /// None is zero and has no prefab. Only Touch and Show load one.
    /// </summary>
    [TutorialPointer("Prefabs/Common/Tutorial", "TutorialHandTouch")]
    Touch,

    [TutorialPointer("Prefabs/Common/Tutorial", "TutorialHandShow")]
    Show,
}
