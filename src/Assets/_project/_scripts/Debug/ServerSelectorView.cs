/*
 * View for the debug server selector: it exposes a localization configuration and a label whose
 * text callers replace with the selected server name.
 */
using BelmeZa;

public class ServerSelectorView : UIScreen
{
	public LocalizationConfiguration m_LocalizationConfiguration;
    public UILabel m_ServerNameLabel;

	protected override void OnDestroy()
	{
		m_LocalizationConfiguration = null;
		
		base.OnDestroy();
	}

    public void UpdateServerNameLabelText(string aText)
    {
        m_ServerNameLabel.text = aText;
    }
}
