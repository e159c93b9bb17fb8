/*
 * Holds the password length limits read from the first LoginConfig template and keeps the password
 * accepted by the panel.
 */
using UnityEngine;
using BelmeZa;

using com.garrarel.slingo.templates;
using allalor.common.patterns;
using com.garrarel.snowstorm.template;

public class CreatePasswordLoginPanelModel : BaseModel
{
	#region private vars ------------------------------------------------------
	private string mInputPassword;
	private int mMinimumPasswordLength;
	private int mMaximumPasswordLength;
	#endregion ----------------------------------------------------------------
	
	protected override void Destroy()
	{
	}
	
	/// <summary>
	/// Until this runs both limits stay 0, and every password would pass IsPasswordValid.
	/// </summary>
	public override void Initialize()
	{
		LoginConfig loginConfig = TemplateManager.Instance.GetFirstTemplate<LoginConfig>();

		mMinimumPasswordLength = loginConfig.minimalPasswordLength;
		mMaximumPasswordLength = loginConfig.maximalPasswordLength;
	}
	
	public string InputPassword
	{
		get{ return mInputPassword; }
	}
	
	public int MinimumPasswordLength
	{
		get { return mMinimumPasswordLength; }
	}
	
	public int MaximalPasswordLength
	{
		get { return mMaximumPasswordLength; }
	}
	
	public void UpdatePassword(string aPassword)
	{
		mInputPassword = aPassword;
	}

	/// <summary>
	/// Only the minimum is checked; the maximum is not. With a minimum of 6, "abcde" gives false
	/// and "abcdef" gives true.
	/// </summary>
	public bool IsPasswordValid(string aPassword)
	{
		return aPassword.Length >= mMinimumPasswordLength;
	}
}
