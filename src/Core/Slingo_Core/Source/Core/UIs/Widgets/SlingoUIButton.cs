using BelmeZa;
using UnityEngine;

/// <summary>
/// Project custom UI button.
/// Use DefaultClickSoundId to define the default sound to be used when a button has no sound.
/// Use SetCustomClickSoundId if a button should needs to play a specific sound but is not supposed to use DefaultClickSoundId.
/// </summary>
public class SlingoUIButton : UIButton
{
    /// <summary>
    /// The default sound id played on this button (if mCustomClickSoundId has a value of ESoundId.None).
    /// </summary>
	public static ESoundId DefaultClickSoundId = ESoundId.None;
    /// <summary>
    /// Custom sound id.
    /// </summary>
	private ESoundId mCustomClickSoundId = ESoundId.GenericClick;
    
    /// <summary>
    /// Sets the custom click sound identifier.
    /// </summary>
    public void SetCustomClickSoundId(ESoundId aSoundId)
    {
        mCustomClickSoundId = aSoundId;
    }
    
    #region NGUI Data Model
    /// <summary>
    /// Raises the click event.
    /// </summary>
    protected override void OnClick()
	{
        // current is set while a click is executing, so clicks raised from inside a handler are
        // ignored. Disabled buttons neither sound nor raise onClick.
        if (current == null && isEnabled)
        {
            //Execute Click Sound
            ESoundId lSoundId = (mCustomClickSoundId != ESoundId.None) ? mCustomClickSoundId : DefaultClickSoundId;
            if (lSoundId != ESoundId.None)
            {
                MonoSingleton<AudioManager>.Instance.PlaySound(lSoundId, 1);
            }
            
            //Execute OnClick Event
            current = this;
            EventDelegate.Execute(onClick);
            current = null;
        }
    }
	#endregion
}
