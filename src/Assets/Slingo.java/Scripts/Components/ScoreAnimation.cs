/*
 * Shows a pooled "+score" label that rises and fades, then returns itself to the pool. Create
 * takes an instance through the static pool fields, which must be assigned first, and DisplayScore
 * resets the label and starts the PlayAnimation coroutine.
 */
using UnityEngine;
using BelmeZa;
using System.Collections;

public class ScoreAnimation : UnityBehaviour
{
    public UILabel m_Label;
    public float m_Duration;
    public int m_UpSpeed;

    private IEnumerator mCoroutine;
    private RData mRData;

    public static PoolGroup AnimationPoolGroup;
    public static RData AnimationRData;
	
	private void Start()
	{
	}

    public static void Create(int aScore, GameObject aContainer)
    {
        GameObject obj = AnimationPoolGroup.GetInstance(AnimationRData, aContainer.transform);
        ScoreAnimation anim = obj.GetComponent<ScoreAnimation>();

        anim.DisplayScore(aScore);
    }

    public void DisplayScore(int aScore)
    {
        m_Label.text = "+" + LocalizationUtil.Format(aScore);
        m_Label.alpha = 1;
        // The reset is needed because a pooled instance keeps whatever state its last run left.
        m_Label.transform.localPosition = Vector3.zero;

        mCoroutine = PlayAnimation();

        StartCoroutine(mCoroutine);
    }

    private IEnumerator PlayAnimation()
    {
        float elapsed = 0;

        while(elapsed < m_Duration)
        {
            yield return null;

            elapsed += Time.deltaTime;

            // With m_Duration 1, alpha is 0.75 after 0.25 s; a zero duration skips the loop and
            // releases the object at once.
            m_Label.alpha = 1 - elapsed / m_Duration;
            m_Label.transform.localPosition += Vector3.up * m_UpSpeed;
        }

        m_Label.alpha = 0;
        AnimationPoolGroup.ReleaseInstance(gameObject);
    }
}
