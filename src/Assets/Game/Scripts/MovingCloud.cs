/*
 * Scrolls a cloud leftward at a random speed and wraps it back to the right side once it passes
 * beyond the limit widget, repeating until the object is destroyed.
 */
using UnityEngine;
using System.Collections;
using BelmeZa;

public class MovingCloud : UnityBehaviour {

	public float m_MinimumSpeed = 0.5f;
	public float m_MaximumSpeed = 2f;

	public UIWidget m_CloudSprite;
	public UIWidget m_LimitWidget;
	
	private IEnumerator mCoroutine;

	private float mCloudSpeed;
	private float mDistancePerSecond;
	private float mLeftLimit;
	private float mRightLimit;

	protected override void OnDestroy() {
		if (mCoroutine != null)
		{
			StopCoroutine(mCoroutine);
			mCoroutine = null;
		}

		base.OnDestroy();
	}

	void Start () {

		mCloudSpeed = Random.Range(m_MinimumSpeed, m_MaximumSpeed);
		// The speed acts as a per-frame distance at the target FPS: 1.0 at 60 FPS gives 60 units
		// per second.
		mDistancePerSecond =  mCloudSpeed * AppManager.Instance.m_TargetFPS;

		// Each limit sits half a cloud width plus 50 units past an edge. A limit width of 800 and
		// a cloud width of 200 give -550 and 550, so the cloud wraps only once it is fully outside
		// the limit widget.
		mLeftLimit = - (m_LimitWidget.localSize.x /2f) - (m_CloudSprite.localSize.x /2f) -50;
		mRightLimit = (m_LimitWidget.localSize.x /2f) + (m_CloudSprite.localSize.x /2f) +50;


		mCoroutine = MoveSlowly();
		StartCoroutine(mCoroutine);

	}
		
		
	IEnumerator MoveSlowly()
	{
		while (true)
		{
			float moveDistance = mDistancePerSecond * Time.deltaTime;
			transform.localPosition -= new Vector3(moveDistance, 0f, 0f);
			if (transform.localPosition.x < mLeftLimit) 
			{
				Vector3 vect = transform.localPosition;
				vect.x = mRightLimit;
				transform.localPosition = vect;
			}

			yield return null;
		}
	}
		
}
