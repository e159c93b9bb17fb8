/// <summary>
/// The match screen's cameras, by depth: index into its camera list.
/// </summary>
public enum ECameraDepth
{
	/// <summary>
	/// These values index m_ScreenCameras, so they must follow the order of the screen's camera
	/// list.
	/// </summary>
	Main = 0,
	GUI = 1,
}
