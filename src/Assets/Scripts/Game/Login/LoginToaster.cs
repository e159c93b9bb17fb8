/*
 * Slides a notification panel into view, holds it there, then slides it back, using HOTween tweens
 * run from a coroutine. The label text is set once in Start from a localized string, and Show
 * starts the animation. The stored coroutine reference blocks overlapping Show calls until the
 * animation ends, and lets OnDestroy stop the animation early.
 */
using Holoville.HOTween;
using System.Collections;
using UnityEngine;

public class LoginToaster : BelmeZa.UnityBehaviour {
    // UI Components
    public UIWidget m_Container;
    public UILabel m_Label;

    // Attributes
    private IEnumerator mAnimationCoroutine;

    #region Destruction
    protected override void OnDestroy() {
        if (mAnimationCoroutine != null) {
            StopCoroutine(mAnimationCoroutine);
            mAnimationCoroutine = null;
        }

        base.OnDestroy();
    }
    #endregion

    #region UI Initialization
    #region Unity Methods
    private void Start() {
        m_Label.text = EEmailsigninStringId.GetString(EEmailsigninStringId.EMAILSIGNIN_TOASTER_NEWPASSSENT);
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Shows the toaster. Coroutine won't let the toaster be displayed if already is.
    /// </summary>
    public void Show() {
        // While an animation is running this call does nothing; the field is cleared only at the
        // end of AnimateCoroutine.
        if (mAnimationCoroutine != null) {
            return;
        }

        // start animation coroutine
        mAnimationCoroutine = AnimateCoroutine();
        StartCoroutine(mAnimationCoroutine);
    }
    #endregion
    #endregion

    private IEnumerator AnimateCoroutine() {
        TweenParms parameters = new TweenParms();
        parameters.AutoKill(true);
        parameters.Prop("localPosition", m_Container.transform.localPosition - new Vector3(0.0f, 256f, 0.0f));
        parameters.Ease(EaseType.EaseInExpo);
        
        HOTween.To(m_Container.transform, 0.5f, parameters);
        yield return new WaitForSeconds(2.5f);

        parameters = new TweenParms();
        parameters.AutoKill(true);
        // This target is computed after the wait, so it starts from the lowered position and
        // returns the container 256 units up.
        parameters.Prop("localPosition", m_Container.transform.localPosition + new Vector3(0.0f, 256f, 0.0f));
        parameters.Ease(EaseType.EaseInExpo);
        HOTween.To(m_Container.transform, 0.5f, parameters);

        yield return new WaitForSeconds(0.5f);

        mAnimationCoroutine = null;
    }
}
