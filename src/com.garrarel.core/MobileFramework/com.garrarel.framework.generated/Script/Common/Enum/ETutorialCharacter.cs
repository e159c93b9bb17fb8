/// <summary>
/// Tutorial characters; each attribute pairs the shared path Prefabs/Common/Tutorial with a name
/// for that character.
/// </summary>
public enum ETutorialCharacter
{
    // TOP PRIORITY : KEEP COMMENT FOR DEBUGGER

    [TutorialCharacter("Prefabs/Common/Tutorial", "TutorialJoker")]
    Joker,

    [TutorialCharacter("Prefabs/Common/Tutorial", "TutorialCherub")]
    Cherub,

    [TutorialCharacter("Prefabs/Common/Tutorial", "TutorialDevil")]
    Devil,

    [TutorialCharacter("Prefabs/Common/Tutorial", "TutorialSuperJoker")]
    SuperJoker,
}
