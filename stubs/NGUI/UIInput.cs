// Stand-in for NGUI's UIInput: a text field (the player's `type` sets its value, `submit` presses return); its label shows the text.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum InputType
	{
		Standard,
		AutoCorrect,
		Password,
	}

	public enum KeyboardType
	{
		Default = 0,
		ASCIICapable = 1,
		NumbersAndPunctuation = 2,
		URL = 3,
		NumberPad = 4,
		PhonePad = 5,
		NamePhonePad = 6,
		EmailAddress = 7,
	}

	public enum OnReturnKey
	{
		Default,
		Submit,
		NewLine,
	}

	static public UIInput current;

	public UILabel label;
	public InputType inputType = InputType.Standard;
	public OnReturnKey onReturnKey = OnReturnKey.Default;
	public KeyboardType keyboardType = KeyboardType.Default;
	public int characterLimit = 0;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected string mValue;
	[System.NonSerialized] protected string mDefaultText = "";
	[System.NonSerialized] protected bool mDoInit = true;

	public string defaultText
	{
		get
		{
			if (mDoInit) Init();
			return mDefaultText;
		}
		set
		{
			if (mDoInit) Init();
			mDefaultText = value;
			UpdateLabel();
		}
	}

	public string value
	{
		get
		{
			if (mDoInit) Init();
			return mValue ?? "";
		}
		set
		{
			if (mDoInit) Init();
			value = value ?? "";
			if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
			if (mValue != value)
			{
				mValue = value;
				UpdateLabel();
				ExecuteOnChange();
			}
		}
	}

	public bool isSelected
	{
		get { return UICamera.selectedObject == gameObject; }
		set
		{
			if (!value) { if (isSelected) UICamera.selectedObject = null; }
			else UICamera.selectedObject = gameObject;
		}
	}

	protected void Init()
	{
		if (mDoInit && label != null)
		{
			mDoInit = false;
			mDefaultText = label.text;
		}
		else if (mDoInit) mDoInit = false;
	}

	protected virtual void Start() { UpdateLabel(); }

	/// <summary>
	/// Gaining or losing the focus only redraws the label here, whereas NGUI's field also opens the
	/// device keyboard when it gains the focus.
	/// </summary>
	protected virtual void OnSelect(bool isSelected)
	{
		UpdateLabel();
	}

	// Return pressed: the field's onSubmit runs.
	public void Submit()
	{
		if (NGUITools.GetActive(this))
		{
			if (current == null)
			{
				current = this;
				EventDelegate.Execute(onSubmit);
				current = null;
			}
		}
	}

	protected void ExecuteOnChange()
	{
		if (current == null && EventDelegate.IsValid(onChange))
		{
			current = this;
			EventDelegate.Execute(onChange);
			current = null;
		}
	}

	// The label shows the default text when the field is empty and not being edited, stars for a password.
	protected void UpdateLabel()
	{
		if (label == null) return;
		if (mDoInit) Init();
		string text = mValue ?? "";
		if (string.IsNullOrEmpty(text) && !isSelected) label.text = mDefaultText;
		else if (inputType == InputType.Password) label.text = new string('*', text.Length);
		else label.text = text;
	}

	internal override string DescribeForScreen()
	{
		string text = value;
		if (inputType == InputType.Password) text = new string('*', text.Length);
		return "[input \"" + text + "\"]";
	}
}
