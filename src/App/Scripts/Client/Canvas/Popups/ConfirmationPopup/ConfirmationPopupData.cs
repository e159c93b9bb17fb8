/*
 * Holds the texts for a confirmation popup with okay and cancel buttons, opened as
 * ConfirmationPopupScreen.
 */
using com.garrarel.snowstorm.template;
using allalor.localization.driver.messaging;

public class ConfirmationPopupData : AbstractPopupData
{        
        public LocalizationId TitleLocalizationId;
        public LocalizationId MessageLocalizationId;
        public LocalizationId ButtonOkayLocalizationId;
        public LocalizationId ButtonCancelLocalizationId;
        public string SpecificMessage;

        /// <summary>
        /// Holds the same value GetPopupType returns, though GetPopupType does not read this field.
        /// </summary>
        public readonly EScreens.Popup DefaultPopupType = EScreens.Popup.ConfirmationPopupScreen;



        public override EScreens.Popup GetPopupType()
        {
            return EScreens.Popup.ConfirmationPopupScreen;
        }
    }
