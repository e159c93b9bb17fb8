/*
 * Holds the title, message and button texts for a one-button message popup, opened as
 * GenericMessagePopupScreen.
 */
using allalor.localization.driver.messaging;

public class GenericMessagePopupData : AbstractPopupData
{        
        public LocalizationId TitleLocalizationId;
        public LocalizationId MessageLocalizationId;
        public LocalizationId ButtonLocalizationId;
        public string SpecificMessage;
        /// <summary>
        /// Changes how okay closes the popup and, when no button text is given, hides the button.
        /// </summary>
        public bool KeepPopupOpen;

        public override EScreens.Popup GetPopupType()
        {
            return EScreens.Popup.GenericMessagePopupScreen;
        }
    }
