/*
 * Holds lobby state: a friend-button behaviour, set to Disabled by Initialize and exposed
 * read-only, and a Facebook login flag read live from FacebookModule on each access.
 * DisplayErrorPopup shows a generic message popup with an OK button, an error title and an
 * interrupt message; closing it with any result changes back to the lobby screen.
 */
using BelmeZa;

public class LobbyModel : BaseModel
{
	public enum EFriendButtonBehavior : byte
	{
		Active,
		Disabled,
		RequiresLogin
	}

	private LobbyModel.EFriendButtonBehavior mFriendButtonBehavior;

	public LobbyModel ()
	{

	}

	protected override void Destroy(){}

	public override void Initialize()
	{
		// No other member of this class assigns the field, so it stays Disabled.
		mFriendButtonBehavior = EFriendButtonBehavior.Disabled;
	}

	public bool IsLoggedInUsingFacebook
	{
		get
		{
			return MonoSingleton<FacebookModule>.Instance.IsLoggedAsFacebookUser;
		}
	}
	
	public LobbyModel.EFriendButtonBehavior FriendButtonBehavior
	{
		get
		{
			return mFriendButtonBehavior;
		}
	}

    public void DisplayErrorPopup()
    {
        GenericMessagePopupData messagePopupData = new GenericMessagePopupData();
        messagePopupData.ButtonLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_BTN_OK);
        messagePopupData.MessageLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_LABEL_INTERRUPTMESSAGE7);
        messagePopupData.TitleLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_TITLE_ERROR);
        messagePopupData.PopupClosedCallback = OnErrorPopupClosed;

        MonoSingleton<PopupManager>.Instance.ShowPopup(messagePopupData);
    }

    private void OnErrorPopupClosed(EPopupResult aResult)
    {
        SlingoScreenManager.Instance.ChangeScreen(EScreens.Game.LobbyScreen);
    }
}
