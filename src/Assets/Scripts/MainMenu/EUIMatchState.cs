/// <summary>
/// The challenge tabs of the main menu, by the number MainMenuView opens them with (0: none open).
/// </summary>
public enum EUIMatchState
{
    /// <summary>
    /// Values also index MainMenuController.m_ScreenCameras; renumbering changes tutorial cameras.
    /// </summary>
    None = 0,

    Received = 1,

    Sent = 2,

    Completed = 3,
}
