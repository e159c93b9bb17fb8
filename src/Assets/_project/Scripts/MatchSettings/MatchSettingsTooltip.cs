/*
 * Shows a tooltip by setting its header, its description and the localized tap-to-close text, then
 * activating its GameObject; Hide deactivates it again.
 */
using UnityEngine;

public class MatchSettingsTooltip : MonoBehaviour
{
    public UILabel m_HeaderLabel;
    public UILabel m_DescriptionLabel;
    public UILabel m_CloseLabel;

    public void Show(string aHeaderText, string aDescriptionText)
    {
        m_HeaderLabel.text = aHeaderText;
        m_DescriptionLabel.text = aDescriptionText;
        m_CloseLabel.text = EGeneralStringId.GetString(EGeneralStringId.GENERAL_TAPTOCLOSE);
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
