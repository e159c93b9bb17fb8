/*
 * Defines a fixed set of named log categories as static instances, which Logger asks for the
 * levels to write. Each instance adds itself to a static list when it is built. The level filter
 * is global: one static switch turns detailed logs on or off for every category at once, so no
 * category can be tuned alone.
 */
using System.Collections.Generic;

/// <summary>
/// Log category: a name and the levels it writes.
/// By default a category writes warnings and errors; detailed logs make every category write all levels.
/// </summary>
public sealed class ELogCategory
{
	/// <summary>
	/// Logger writes a message only when its level shares a bit with this mask, so Info passes only
	/// with detailed logs on or a forced write.
	/// </summary>
	private const ELogLevel DEFAULT_LEVELS = ELogLevel.Warning | ELogLevel.Error;

	/// <summary>
	/// Static initializers run in text order, so this list must be created before the category
	/// fields below, or their constructors would add to null.
	/// </summary>
	private static readonly List<ELogCategory> sCategories = new List<ELogCategory>();
	private static bool sDetailedLogs = false;

	public static readonly ELogCategory Ads = new ELogCategory("Ads");
	public static readonly ELogCategory BI = new ELogCategory("BI");
	public static readonly ELogCategory Challenge = new ELogCategory("Challenge");
	public static readonly ELogCategory Facebook = new ELogCategory("Facebook");
	public static readonly ELogCategory Friends = new ELogCategory("Friends");
	public static readonly ELogCategory Inventory = new ELogCategory("Inventory");
	public static readonly ELogCategory Loading = new ELogCategory("Loading");
	public static readonly ELogCategory Localization = new ELogCategory("Localization");
	public static readonly ELogCategory Notification = new ELogCategory("Notification");
	public static readonly ELogCategory Purchase = new ELogCategory("Purchase");
	public static readonly ELogCategory Rewards = new ELogCategory("Rewards");
	public static readonly ELogCategory Server = new ELogCategory("Server");
	public static readonly ELogCategory ServerCom = new ELogCategory("ServerCom");
	public static readonly ELogCategory Templates = new ELogCategory("Templates");
	public static readonly ELogCategory UI = new ELogCategory("UI");
	public static readonly ELogCategory Utils = new ELogCategory("Utils");

	private readonly string mName;

	private ELogCategory(string aName)
	{
		mName = aName;
		sCategories.Add(this);
	}

	public string Name
	{
		get { return mName; }
	}

	/// <summary>
	/// The levels this category writes.
	/// </summary>
	public ELogLevel Levels
	{
		get { return sDetailedLogs ? ELogLevel.All : DEFAULT_LEVELS; }
	}

	public static void EnableDetailedLogs()
	{
		sDetailedLogs = true;
	}

	public static void DisableDetailedLogs()
	{
		sDetailedLogs = false;
	}

	public override string ToString()
	{
		return mName;
	}
}
