/// <summary>
/// Cheat console sections, from Application at 0 through Technical at 5.
/// </summary>
public enum ECheatSection
{
	Application,
	Miscellaneous,
	User,
	Inventory,
	Game,
	Technical
}
