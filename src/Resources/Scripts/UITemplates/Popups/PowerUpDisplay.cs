/*
 * Holds the Inspector references for one power-up slot: its container, button and quantity label.
 * The quantity label is not an Inspector field and is assigned through QuantityLabel.
 */
using UnityEngine;
using BelmeZa;

public class PowerUpDisplay : UnityBehaviour
{
    public Transform m_Container;
	public UIButton  m_Button;

	private UILabel mQuantityLabel;

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	private void Start() 
	{

	}

	private void Update() 
	{

	}
	
    public Transform Container
	{
		get
		{
			return m_Container;
		}
	}

	/// <summary>
	/// Returns the button's GameObject rather than the UIButton component.
	/// </summary>
	public GameObject Button
	{
		get
		{
			return m_Button.gameObject;
		}
	}

	public UILabel QuantityLabel
	{
		get
		{
			return mQuantityLabel;
		}
		set
		{
			mQuantityLabel = value;
		}
    }
}
