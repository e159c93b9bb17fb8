/*
 * Flips an arrow vertically to show the sort direction. Ascending sets the Y scale to 1 and
 * descending to -1. The scale is applied on Start and on every change made through IsAscending,
 * SetAscending or SetDescending.
 */
using UnityEngine;

public class ArrowButton : BelmeZa.UnityBehaviour
{
	public Transform m_ArrowTransform;
	public bool m_IsAscending;

	protected override void OnDestroy()
	{
		m_ArrowTransform = null;
		base.OnDestroy();
	}

	private void Start()
	{
		UpdateDirection();
	}

	public bool IsAscending
	{
		get { return m_IsAscending; }
		set
		{
			m_IsAscending = value;
			UpdateDirection();
		}
	}

	public void SetAscending()
	{
		m_IsAscending = true;
		UpdateDirection();
	}

	public void SetDescending()
	{
		m_IsAscending = false;
		UpdateDirection();
	}

	private void UpdateDirection()
	{
		float aYDirection = m_IsAscending ? 1 : -1;
		m_ArrowTransform.localScale = new Vector3(1, aYDirection, 1);
	}
}
