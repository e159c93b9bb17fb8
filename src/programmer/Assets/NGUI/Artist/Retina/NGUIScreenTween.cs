/*
 * Plays a screen's intro or outro animation. Each coroutine restarts every non-null tween in its
 * list from the beginning, in that entry's configured direction. It then waits as long as the
 * longest duration among those tweens, so a caller that yields on it resumes after that span. Null
 * tween entries are skipped and do not count toward the wait.
 */
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class NGUIScreenTween : UnityBehaviour, IUIScreenAnimation
{
    [System.Serializable]
    public class NGUIScreenTweenInfos
    {
        public UITweener m_Tween;
        public bool m_PlayForward = true;
    }
    public List<NGUIScreenTweenInfos> m_IntroTweens = new List<NGUIScreenTweenInfos>();

    public List<NGUIScreenTweenInfos> m_OutroTweens = new List<NGUIScreenTweenInfos>();

    public IEnumerator PlayIntro()
    {
        // Because this starts at zero, an empty list, or one holding only null tweens, gives a
        // zero-second wait.
        var l_TweenTime = 0.0f;
        foreach (var l_TweenInfos in m_IntroTweens)
        {
            if (l_TweenInfos.m_Tween != null)
            {
                if (l_TweenInfos.m_Tween.duration > l_TweenTime)
                    l_TweenTime = l_TweenInfos.m_Tween.duration;

                // Resetting before Play makes a tween that has already run start over from its
                // start values.
                l_TweenInfos.m_Tween.ResetToBeginning();
                l_TweenInfos.m_Tween.Play(l_TweenInfos.m_PlayForward);
            }
        }
        // WaitForSeconds counts scaled game time.
        yield return new WaitForSeconds(l_TweenTime);
    }
    public IEnumerator PlayOutro()
    {
        var l_TweenTime = 0.0f;

        foreach (var l_TweenInfos in m_OutroTweens)
        {
            if (l_TweenInfos.m_Tween != null)
            {
                if (l_TweenInfos.m_Tween.duration > l_TweenTime)
                    l_TweenTime = l_TweenInfos.m_Tween.duration;

                l_TweenInfos.m_Tween.ResetToBeginning();
                l_TweenInfos.m_Tween.Play(l_TweenInfos.m_PlayForward);
            }
        }
        yield return new WaitForSeconds(l_TweenTime);
    }
}
