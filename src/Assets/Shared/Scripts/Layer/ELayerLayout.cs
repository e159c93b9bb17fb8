/// <summary>
/// Byte-backed layer slots, from None at 0 through FirstCamera at 13, in declaration order.
/// </summary>
public enum ELayers : byte
{
	None,
	Background,
	Main,
	ScreenPopup,
	HUD,
    FXOverlay,
	Dialog,
	Popups,
	Tooltips,
	Transitions,
    InputBlocker,
	Cheats,
	Notifications,
    FirstCamera,
}
