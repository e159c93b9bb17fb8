/// <summary>
/// Folder path constants; the grid and reel enums pass IN_GAME_ANIMATIONS to AnimRData.
/// </summary>
public static class EAnimationPath
{
    public const string IN_GAME_ANIMATIONS = "MultiSprite/Slingo_Anim_VFX/Anims";
    public const string MATCH_RESULT_ANIMATIONS = "MultiSprite/PVP_Screen/Anims";
    public const string FX_ANIMATIONS = "MultiSprite/FX/Anims";
}
