/*
 * Animates a popup's background and content panel in and out. OnAwake makes both fully
 * transparent, and the controller then calls OnPopupModelUpdated, which records the panel's
 * resting anchors and starts the matching coroutine. The slide-in shifts the anchors by a
 * configured offset and fades the background to BackgroundAlpha, then after a delay fades the
 * panel in while moving the anchors back. The slide-out fades the panel and moves it past its
 * resting spot by the same offset, then fades the background. Each coroutine ends by firing its
 * completion action, which the controller listens to.
 */
using System;
using System.Collections;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public abstract class PopupSlideView : BasePopupView
{
    /// <summary>
    /// Fired at the end of the slide-in and slide-out coroutines; when nothing is subscribed the
    /// call is skipped.
    /// </summary>
    public System.Action OnTweenInComplete;
    public System.Action OnTweenOutComplete;
    #region UI members
    public UISprite m_Background;
    public UIWidget m_Container;
    #endregion
    #region members
    /// <summary>
    /// Names of the properties HOTween animates on the widget and the anchors; they must match
    /// those members.
    /// </summary>
    private const string COLOR_PROPERTY_NAME = "color";
    private const string RELATIVE_PROPERTY_NAME = "relative";
    /// <summary>
    /// Timing, easing and offset settings shared by every slide animation, fetched in OnAwake.
    /// </summary>
    private PopupGameConfiguration mPopupGameConfiguration;
    private float mAnchorTopPos;
    private float mAnchorBottomPos;
    #endregion
    #region private
      #region MonoBehaviour
    #endregion
    #endregion
    #region protected
      #region BaseView
    protected override void OnAwake()
    {
        base.OnAwake();
        mPopupGameConfiguration = ScriptableConfiguration<PopupGameConfiguration>.Instance;

        // Init background transparency
        Color color = m_Background.color;
        color.a = 0;
        m_Background.color = color;

        // Init popout transparency
        color = m_Container.color;
        color.a = 0;
        m_Container.color = color;
    }
    #endregion
    #endregion
    #region public
      #region unity
    /// <summary>
    /// Anchors are captured on every state change, so in TweenIn they hold the resting layout and
    /// in TweenOut the layout the slide-in left; states other than these two start no animation.
    /// </summary>
    public void OnPopupModelUpdated(PopupSlideModel aModel)
    {
        // Backup anchors values
        mAnchorTopPos = m_Container.topAnchor.relative;
        mAnchorBottomPos = m_Container.bottomAnchor.relative;

        if(aModel.SlideState == PopupSlideModel.ESlideState.TweenIn)
        {
            StartCoroutine(TweenIn());
        }
        else if(aModel.SlideState == PopupSlideModel.ESlideState.TweenOut)
        {
            StartCoroutine(TweenOut());
        }
    }
    #endregion
    #region private
    private IEnumerator TweenIn()
    {
        // Init container anchors values with offset
        m_Container.topAnchor.relative += mPopupGameConfiguration.m_ContainerInitialOffset;
        m_Container.bottomAnchor.relative += mPopupGameConfiguration.m_ContainerInitialOffset;

        // Change background alpha
        TweenParms parameters = new TweenParms();
        Color color = m_Background.color;
        color.a = BackgroundAlpha;
        parameters.Prop(COLOR_PROPERTY_NAME, color);
        parameters.Ease(mPopupGameConfiguration.m_BackgroundInEaseType);
        HOTween.To(m_Background, mPopupGameConfiguration.m_BackgroundFadeDuration, parameters);
        
        // Wait before starting popout animation
        yield return new WaitForSeconds(mPopupGameConfiguration.m_ContainerFadeDelay);

        // Change container alpha
        parameters = new TweenParms();
        color = m_Container.color;
        color.a = 1;
        parameters.Prop(COLOR_PROPERTY_NAME, color);
        parameters.Ease(mPopupGameConfiguration.m_ContainerInEaseType);
        HOTween.To(m_Container, mPopupGameConfiguration.m_ContainerFadeDuration, parameters);

        // Make container popout
        parameters = new TweenParms();
        parameters.Prop(RELATIVE_PROPERTY_NAME, mAnchorTopPos);
        parameters.Ease(mPopupGameConfiguration.m_ContainerInEaseType);
        HOTween.To(m_Container.topAnchor, mPopupGameConfiguration.m_ContainerFadeDuration, parameters);

        parameters = new TweenParms();
        parameters.Prop(RELATIVE_PROPERTY_NAME, mAnchorBottomPos);
        parameters.Ease(mPopupGameConfiguration.m_ContainerInEaseType);
        HOTween.To(m_Container.bottomAnchor, mPopupGameConfiguration.m_ContainerFadeDuration, parameters);
        
        // Wait for the popout animation to end
        yield return new WaitForSeconds(mPopupGameConfiguration.m_ContainerFadeDuration);

        if(OnTweenInComplete != null)
        {
            OnTweenInComplete();
        }
    }
    private IEnumerator TweenOut()
    {
        // Make container popout
        TweenParms parameters = new TweenParms();
        Color color = m_Container.color;
        color.a = 0;
        parameters.Prop(COLOR_PROPERTY_NAME, color);
        parameters.Ease(mPopupGameConfiguration.m_ContainerOutEaseType);
        HOTween.To(m_Container, mPopupGameConfiguration.m_ContainerFadeDuration, parameters);

        parameters = new TweenParms();
        parameters.Prop(RELATIVE_PROPERTY_NAME, mAnchorTopPos - mPopupGameConfiguration.m_ContainerInitialOffset);
        parameters.Ease(mPopupGameConfiguration.m_ContainerOutEaseType);
        HOTween.To(m_Container.topAnchor, mPopupGameConfiguration.m_ContainerFadeDuration, parameters);

        parameters = new TweenParms();
        parameters.Prop(RELATIVE_PROPERTY_NAME, mAnchorBottomPos - mPopupGameConfiguration.m_ContainerInitialOffset);
        parameters.Ease(mPopupGameConfiguration.m_ContainerOutEaseType);
        HOTween.To(m_Container.bottomAnchor, mPopupGameConfiguration.m_ContainerFadeDuration, parameters);


        // Wait before closing popup
        yield return new WaitForSeconds(mPopupGameConfiguration.m_ContainerFadeDuration);

		parameters = new TweenParms();
		color = m_Background.color;
		color.a = 0;
		parameters.Prop(COLOR_PROPERTY_NAME, color);
		parameters.Ease(mPopupGameConfiguration.m_BackgroundOutEaseType);
		HOTween.To(m_Background, mPopupGameConfiguration.m_BackgroundFadeDuration, parameters);

		yield return new WaitForSeconds(mPopupGameConfiguration.m_BackgroundFadeDuration);
        if(OnTweenOutComplete != null)
        {
            OnTweenOutComplete();
        }
    }
    #endregion
    #endregion
    #region protected
    /// <summary>
    /// Target background opacity for the slide-in; subclasses override it to dim more or less.
    /// </summary>
    protected virtual float BackgroundAlpha
    {
        get { return 0.5f; }
    }
    #endregion
}
