using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One leaderboard row showing rank, name, score and profile picture. When it is the player's row
/// and sits below the top slots, it hands its data to m_PanelYourPosition and hides itself.
/// </summary>
public class LeaderboardEntryScreen : MonoBehaviour, IDestroyable
{
    public UILabel m_RankLabel;
    public UILabel m_NameLabel;
    public UILabel m_ScoreLabel;
    
    public UITexture m_ProfilePictureTexture;
    public UISprite m_GlowYourPositionTop3;
    
    public GameObject m_PanelYourPosition;
    
    private ProfilePicture m_ProfilePicture = null;
    private FacebookPlayer m_User = null;

    /// <summary>
    /// Clears the serialized label and texture references; m_ProfilePicture and m_User are left
    /// unchanged.
    /// </summary>
    public void Destroy()
    {
        m_RankLabel = null;
        m_NameLabel = null;
        m_ScoreLabel = null;
        m_ProfilePictureTexture = null;
    }

	/// <summary>
	/// aPosition is the zero-based slot index. Slots 0 to 2 show a placeholder rank of aPosition +
	/// 1 (slot 0 shows rank 1) and a default picture; later slots are blanked and their picture
	/// object is deactivated.
	/// </summary>
	public void DisplayDefault(int aPosition)
	{
        m_NameLabel.text = string.Empty;
        m_ScoreLabel.text = string.Empty;

		// If the rank is the top 3, we display
		if (aPosition < 3) 
		{
			// Displaying rank 
			m_RankLabel.text = LocalizationUtil.FormatRank(aPosition + 1);
			
			// Getting the profile picture component if it wasn't already available
			if (m_ProfilePicture == null)
			{
				// ProfilePicture is looked up once on the texture object and cached for later
				// calls.
				m_ProfilePicture = m_ProfilePictureTexture.GetComponent<ProfilePicture>();
			}
			
			// Displaying default profile picture
			m_ProfilePicture.Display(string.Empty, 0, string.Empty);
		}
		// Otherwise we display nothing at all
		else
		{
			m_RankLabel.text = string.Empty;
			m_ProfilePictureTexture.gameObject.SetActive(false);
		}
	}
    
    /// <summary>
    /// aRank is the one-based rank to show and aPosition the zero-based slot. If aIsPlayer is set
    /// and aPosition is above 3, the row is drawn on m_PanelYourPosition at this row's local
    /// position instead. Slots 0 to 3 stay here and get the glow.
    /// </summary>
    public void Display(string aFacebookId, long aUserId, string aLevel, int aRank, int aPosition, string aName, int aScore, bool aIsPlayer = false)
    {
        // Displaying a special screen if the player is the user.
        if (aIsPlayer)
        {
            // If the player is in the three first positions, he is already at the good place.
            if (aPosition > 3)
            {
                // We display the fourth slot for the user with dedicated values.
                LeaderboardEntryScreen yourPositionScreen = m_PanelYourPosition.GetComponent<LeaderboardEntryScreen>();
                // aIsPlayer keeps its default of false here, so the panel's screen draws the row
                // itself rather than redirecting again.
                yourPositionScreen.Display(aFacebookId, aUserId, aLevel, aRank, aPosition, aName, aScore);

                // Moving the panel at the right position
                m_PanelYourPosition.transform.localPosition = transform.localPosition;
                
                // Displaying the screen
                m_PanelYourPosition.gameObject.SetActive(true);

                // Hiddinw own screen.
                gameObject.SetActive(false);

                // Returns before this row's picture and labels are filled, because the row is now
                // hidden.
                return;
            }
            else
            {
                // Displaying a different background for the user if he is displayed.
                m_GlowYourPositionTop3.gameObject.SetActive(true);
            }
        }

        // Getting the profile picture component if it wasn't already available
        if (m_ProfilePicture == null)
		{
			m_ProfilePicture = m_ProfilePictureTexture.GetComponent<ProfilePicture>();
		}
        
        // Loading the profile picture
        m_ProfilePicture.Display(aFacebookId, aUserId, aLevel);
        
        // Setting rank and score labels
        m_RankLabel.text = LocalizationUtil.FormatRank(aRank); 
        m_NameLabel.text = aName;
        m_ScoreLabel.text = LocalizationUtil.Format(aScore);
    }
    
    /// <summary>
    /// Friends variant. No name is passed in; the name label is filled later from a Facebook Graph
    /// request. It uses the same redirect rule as Display.
    /// </summary>
    public void DisplayFacebook(string aFacebookId, int aRank, int aPosition, string aLevel, int aScore, bool aIsPlayer = false)
    {
        // Displaying a special screen if the player is the user.
        if (aIsPlayer)
        {
            // If the player is in the three first positions, he is already at the good place.
            if (aPosition > 3)
            {
                // We display the fourth slot for the user with dedicated values.
                LeaderboardEntryScreen yourPositionScreen = m_PanelYourPosition.GetComponent<LeaderboardEntryScreen>();
                yourPositionScreen.DisplayFacebook(aFacebookId, aRank, aPosition, aLevel, aScore);

                // Moving the panel at the right position
                m_PanelYourPosition.transform.localPosition = transform.localPosition;
                
                // Displaying the screen
                m_PanelYourPosition.gameObject.SetActive(true);

                // Hiddinw own screen.
                gameObject.SetActive(false);

                return;
            }
            else
            {
                // Displaying a different background for the user if he is displayed.
                m_GlowYourPositionTop3.gameObject.SetActive(true);
            }
        }

        // Setting labels values
        m_RankLabel.text = LocalizationUtil.FormatRank(aRank); 
        m_ScoreLabel.text = LocalizationUtil.Format(aScore);
        
        // Getting the profile picture component if it wasn't already available
        if (m_ProfilePicture == null)
		{
			// The labels are set before this lookup, so they are already updated if it fails.
			m_ProfilePicture = m_ProfilePictureTexture.GetComponent<ProfilePicture>();
		}
        
        // We start by loading the user's profile picture.
		// The name will be load only when the facebook information will be retrieved.
		if (!string.IsNullOrEmpty(aFacebookId))
		{
			// Loading user profile picture.
			m_ProfilePicture.Display(aFacebookId, 0, string.Empty);
            //Display the level of the player
            m_ProfilePicture.setLevel(aLevel);
            
			// Now we have to retrieve the user name from Facebook with an asynchonous call.
			GetFacebookUserInformation(aFacebookId);	
		}
		else
		{
			// We don't values to show.
			m_ProfilePicture.Display(string.Empty, 0, string.Empty);
            // With no id, no request is made, so the name is cleared here. With an id, the label
            // keeps its old text until the reply arrives.
            m_NameLabel.text = string.Empty;			
		}	
    }

    /// <summary>
    /// The call is asynchronous; OnFacebookUserInformationReceived writes m_NameLabel when the
    /// reply comes back.
    /// </summary>
    private void GetFacebookUserInformation(string aUserID)
    {
        // Retrieving user information to get his name.
		BelmeZa.MonoSingleton<FacebookModule>.Instance.GetFacebookUserInformation(aUserID, OnFacebookUserInformationReceived);
    }

    /// <summary>
    /// A failed call and a Graph error are both logged and return early, leaving the name label as
    /// it was.
    /// </summary>
    private void OnFacebookUserInformationReceived(FacebookAPICall aFacebookAPICall)
    {
		// Check that the request wasn't timed out.
		if (!aFacebookAPICall.IsSuccessful)
		{
			Logger.Log(ELogCategory.Facebook, "Facebook User could not be retrieved (timeout)", ELogLevel.Error, false);
			return;
		}

		// Getting result.
        Facebook.Unity.IGraphResult graphResult = aFacebookAPICall.Result;
        
        // Checking if the call worked.
        if (graphResult.Error != null)
        {
			Logger.Log(ELogCategory.Facebook, "Facebook User could not be retrieved (" + graphResult.Error + ")", ELogLevel.Error, false);
			return;
        }
        
        // Generating object from request.
        IDictionary<string, object> resultDictionary = graphResult.ResultDictionary;

        // Creating the new user.
        FacebookPlayer newPlayer = FacebookPlayer.FromAPIResult(resultDictionary);

		// Displaying user name.
        m_NameLabel.text = newPlayer.FullName;
	}

}
