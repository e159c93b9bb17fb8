using System;

/// <summary>
/// Manages the spritesheet for idle, start, loop and end anim for a given Reel Special Tile.
/// </summary>
public class ReelSpecialTileAttribute : Attribute
{
    public enum ELoopType : byte
    {
        Once = 0,
        Loop,
        SlowLoop,
    }

	/// <summary>
	/// Path to reference the resources containing the specific ReelSpecialTile sprites.
	/// </summary>
    public static string Path = "MultiSprite/Slingo_Anim_VFX/Anims";

	/// <summary>
	/// Name of the Idle anim.
	/// </summary>
    public string Idle = string.Empty;
    /// <summary>
    /// Each Has flag is true only when the matching name was given non-empty.
    /// </summary>
    public bool HasIdle;

	/// <summary>
	/// Name of the Start anim.
	/// </summary>
    public string Start = string.Empty;
    public bool HasStart;

	/// <summary>
	/// Name of the End anim.
	/// </summary>
	public string End = string.Empty;
    public bool HasEnd;


	/// <summary>
	/// Name of the Complete anim (after special tile has been removed through bomb/rocket).
	/// </summary>
	public string Complete = string.Empty;
	public bool HasComplete;

	public ELoopType LoopType;

	/// <summary>
	/// Constructor.
	/// </summary>
    public ReelSpecialTileAttribute(string aIdle, string aStart, string aEnd, string aComplete, ELoopType aLoopType)
    {
        // Names left unset stay string.Empty, never null, so callers can test the Has flags
        // instead of the strings.
        if (!string.IsNullOrEmpty(aIdle))
        {
            Idle    = aIdle;
            HasIdle = true;
        }
        if (!string.IsNullOrEmpty(aStart))
        {
            Start   = aStart;
            HasStart = true;
        }
        if (!string.IsNullOrEmpty(aEnd))
        {
            End     = aEnd;
            HasEnd  = true;
        }
        if (!string.IsNullOrEmpty(aComplete))
        {
            Complete = aComplete;
            HasComplete = true;
        }

        // The loop type is always stored as given. Once is 0, the enum default.
        LoopType = aLoopType;
    }
}
