/*
 * Holds the tuning values for popup show and hide tweens: fade durations, a container delay and
 * starting offset, and HOTween ease types for the background and the container in each direction.
 */
using UnityEngine;

using Holoville.HOTween;

public class PopupGameConfiguration : ScriptableConfiguration<PopupGameConfiguration>
{
	//-----------------------------------
	// Inspector fields
	//-----------------------------------
    public float m_BackgroundFadeDuration = 0.2f;
	public float m_ContainerFadeDelay = 0.3f;
	public float m_ContainerFadeDuration = 0.25f;
	public float m_ContainerInitialOffset = 0.75f;
	
	/// <summary>
	/// These ease fields have no initializer, so each holds the enum's default value until it is
	/// set in the Inspector.
	/// </summary>
	public EaseType m_BackgroundInEaseType;
	public EaseType m_ContainerInEaseType;
	public EaseType m_BackgroundOutEaseType;
	public EaseType m_ContainerOutEaseType;

	//-----------------------------------
	// Constructor
	//-----------------------------------
	private PopupGameConfiguration(){}

	//-----------------------------------
	// Public Methods
	//-----------------------------------
	public override void Initialize(){}
}
