/*
 * Supplies the email address last saved in local login data as a prefill value, keeps the address
 * accepted on sign-in, and checks addresses against a pattern.
 */
using UnityEngine;
using System;
using BelmeZa;
using System.Text.RegularExpressions;


public class EmailLoginPanelModel : BaseModel
{
	#region private vars ------------------------------------------------------
	private string mDefaultEmailAddress;
	private string mInputEmailAddress;
	private const string VALID_EMAIL_REGEX =	@"^[\w!#$%&'*+\-/=?\^_`{|}~]+(\.[\w!#$%&'*+\-/=?\^_`{|}~]+)*" +
												"@((([\\-\\w]+\\.)+[a-zA-Z]{2,})|(([0-9]{1,3}\\.){3}[0-9]{1,3}))$";
	#endregion ----------------------------------------------------------------
	
	protected override void Destroy()
	{
		
	}
	
	public override void Initialize()
	{
		// fetch default input email address from model
		mDefaultEmailAddress = LocalSaveManager.Instance.LoginData.EmailAddress;
	}
	
	public string DefaultEmailAddress
	{
		get { return mDefaultEmailAddress; }
	}
	
	public string InputEmailAddress
	{
		get { return mInputEmailAddress; }
	}
	
	public void UpdateEmailAddress(string aEmailAddress)
	{
		mInputEmailAddress = aEmailAddress;
	}

	public bool IsEmailAddressValid(string aEmailAddress)
	{
		// A new Regex is built on every call, and the pattern must match the whole string because
		// it is anchored at both ends.
		Regex lRegex = new Regex (VALID_EMAIL_REGEX);
		return lRegex.IsMatch (aEmailAddress);
	}
}
