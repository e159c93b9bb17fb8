public enum ETutorialBubble
{
    // TOP PRIORITY : KEEP COMMENT FOR DEBUGGER

    None,

    /// <summary>
    /// None has no prefab. Both bubbles load from the same folder.
    /// </summary>
    [TutorialBubble("Prefabs/Common/Tutorial", "TutorialBubbleLeft")]
    LeftPoint,

    [TutorialBubble("Prefabs/Common/Tutorial", "TutorialBubbleRight")]
    RightPoint,
}
