using UnityEngine;

/// <summary>
/// Scrolls a view at a steady speed: moves this transform (the camera or panel looking at the content)
/// on Y from where it starts to m_EndScrollPosition, then stops.
/// </summary>
public class AutoScrolling : MonoBehaviour
{
	/// <summary>
	/// Scroll speed, in units per second.
	/// </summary>
	public float m_ScrollSpeed = 100f;

	/// <summary>
	/// Local Y position where the scrolling ends.
	/// </summary>
	public float m_EndScrollPosition;

	private float mStartScrollPosition;

	private bool mIsScrolling;

	private void Awake()
	{
		mStartScrollPosition = transform.localPosition.y;
	}

	/// <summary>
	/// Starts scrolling from the start position.
	/// </summary>
	public void StartScrolling()
	{
		Vector3 lPosition = transform.localPosition;
		lPosition.y = mStartScrollPosition;
		transform.localPosition = lPosition;
		mIsScrolling = true;
	}

	/// <summary>
	/// Stops scrolling where the view is.
	/// </summary>
	public void StopScrolling()
	{
		mIsScrolling = false;
	}

	private void Update()
	{
		if (!mIsScrolling)
			return;

		Vector3 lPosition = transform.localPosition;
		float lLeft = m_EndScrollPosition - lPosition.y;
		float lStep = m_ScrollSpeed * Time.deltaTime;

		if (Mathf.Abs(lLeft) <= lStep)
		{
			lPosition.y = m_EndScrollPosition;
			mIsScrolling = false;
		}
		else
		{
			lPosition.y += Mathf.Sign(lLeft) * lStep;
		}

		transform.localPosition = lPosition;
	}
}
