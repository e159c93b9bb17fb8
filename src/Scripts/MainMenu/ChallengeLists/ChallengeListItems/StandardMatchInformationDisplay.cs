/*
 * Holds the username and expiration labels of a match row and writes the given text to them as it
 * is.
 */
using UnityEngine;

using BelmeZa;

public class StandardMatchInformationDisplay : BelmeZa.UnityBehaviour
{
	public UILabel m_UsernameLabel;	
	public UILabel m_ExpirationLabel;	
	
	public void UpdateUsername(string aUsername)
	{
		m_UsernameLabel.text = aUsername;
	}
	
	public void UpdateExpirationLabel(string aExpirationText)
	{
		m_ExpirationLabel.text = aExpirationText;
	}
}
