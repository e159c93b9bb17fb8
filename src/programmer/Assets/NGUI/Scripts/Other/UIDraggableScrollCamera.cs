/*
 * Scrolls a UIScrollList by moving this camera's own transform. UIDragScrollCamera forwards press,
 * drag and wheel input to Press, Drag and Scroll, which shift the local position and build
 * momentum; Update turns that momentum into motion and damps it every frame.
 * CalculateConstrainOffset measures how far the position lies past the first or last child, and
 * ConstrainToBounds either snaps back or springs back through a SpringPosition. With CenterOnChild
 * set, a release springs the camera toward the child nearest the position that momentum projects.
 * ScrollRef must be assigned; without it, Press and constraining do nothing.
 */
using UnityEngine;

/// <summary>
/// Camera that scrolls the contents of a scroll list when dragged, with momentum and spring constraints.
/// </summary>
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/Interaction/Draggable Scroll Camera")]
public class UIDraggableScrollCamera : MonoBehaviour
{
    protected UIScrollList m_Scroll;

    /// <summary>
    /// A positive x selects horizontal constraining and centering; otherwise the y axis is used.
    /// Drag moves by the delta times the negated scale.
    /// </summary>
    public Vector2 scale = Vector2.one;
    /// <summary>
    /// Multiplies wheel deltas; at the default of 0, the wheel adds nothing.
    /// </summary>
    public float scrollWheelFactor = 0;
    public UIDragObject.DragEffect dragEffect = UIDragObject.DragEffect.MomentumAndSpring;
    public bool smoothDragStart = true;
    /// <summary>
    /// Each drag step adds 0.67 × 0.01 × momentumAmount of its movement to the momentum, which is
    /// about 0.23 at 35.
    /// </summary>
    public float momentumAmount = 35f;
    /// <summary>
    /// Clearing either flag drops the constrain offset on that axis, so the camera can leave the
    /// list bounds there.
    /// </summary>
    public bool FitInCamX = true;
    public bool FitInCamY = true;
    /// <summary>
    /// When true, Press and Drag return at once. In the constraint check, the far-end limit then
    /// applies only when the view is smaller than the scroll size.
    /// </summary>
    public bool FreezeDrag = false;

    bool mPressed = false;

    // because velocity is affected by the amount of delta, this is used in the SpringPosition script to indicate the proper strength of the velocity to use
    Vector2 mMomentum = Vector2.zero;
    bool mDragStarted = false;
    bool m_CenterOnChild;
    Transform mTrans;
    float mScroll = 0f;
    UIRoot mRoot;

    public Vector2 currentMomentum { get { return mMomentum; } set { mMomentum = value; } }

    public bool CenterOnChild { get { return m_CenterOnChild; } set { if (m_CenterOnChild != value) { m_CenterOnChild = value; } } }

    public UIScrollList ScrollRef
    {
        get { return m_Scroll; }
        set
        {
            if (value != m_Scroll)
            {
                m_Scroll = value;
            }
        }
    }

    void Awake ()
    {
        mTrans = transform;
    }

    void Start ()
    {
        mRoot = NGUITools.FindInParents<UIRoot>(gameObject);
    }

    void Update ()
    {
        float dt = RealTime.deltaTime;

        // While the list is held, wheel input is cleared and any spring is turned off, so only the
        // drag moves the camera.
        if (mPressed)
        {
            // Disable the spring movement

            SpringPosition sp = GetComponent<SpringPosition>();
			if (sp != null)
				sp.enabled = false;

            mScroll = 0f;
        }
        else if(!CenterOnChild)
        {
            // Apply momentum

            mMomentum += scale * (mScroll * 20f);
            // Wheel input decays toward zero each frame, while 20 times its scaled value is added
            // to the momentum above.
            mScroll = NGUIMath.SpringLerp(mScroll, 0f, 20f, dt);

            // Below 0.1 the momentum counts as spent: the wheel residue is cleared and the final
            // damping still runs.
            if (mMomentum.magnitude > 0.1f)
            {
                mTrans.localPosition += (Vector3)NGUIMath.SpringDampen(ref mMomentum, 9f, dt);

                // When the position is already inside the bounds, any running spring is disabled;
                // when it is not, the snap or the new spring does the correction.
                if (!ConstrainToBounds(dragEffect == UIDragObject.DragEffect.None))
                {
                    SpringPosition sp = GetComponent<SpringPosition>();
                    if (sp != null) sp.enabled = false;
                }
                return;
            }
            else mScroll = 0f;
        }

        // Dampen the momentum
        NGUIMath.SpringDampen(ref mMomentum, 9f, dt);
    }

    /// <summary>
    /// Calculate the distance by which the widget must be dragged to be pulled within the panel's constraints.
    /// </summary>
    Vector3 CalculateConstrainOffset()
    {
        // With no list or no children there are no limits, so the offset is zero.
        if(m_Scroll == null || m_Scroll.Children.Count == 0)
            return Vector3.zero;

        float l_Min = float.MaxValue;
        float l_Max = float.MaxValue;

        var l_ConstrainOffset = Vector3.zero;
        // With IgnoreConstraint set, the offset stays zero and the camera moves freely.
        if (!m_Scroll.IgnoreConstraint)
        {
            var l_First = m_Scroll.FirstRenderer;
            var l_Last = m_Scroll.LastRenderer;

            if (scale.x > 0)
            {
                // In Border alignment, the limit is shifted by half the view minus the child's
                // extent. For example, a first child at x 0 with extent 50 in a 400-pixel view
                // gives a minimum of 0 + 200 - 50 = 150. Other alignments use the child's position
                // as it is.
                l_Min = m_Scroll.m_Alignment == UIScrollList.Alignment.Border ? l_First.m_Position.x + m_Scroll.SizePixelView / 2.0f - l_First.m_Bounds.extents.x : l_First.m_Position.x;
                l_Max = m_Scroll.m_Alignment == UIScrollList.Alignment.Border ? l_Last.m_Position.x - m_Scroll.SizePixelView / 2.0f + l_Last.m_Bounds.extents.x : l_Last.m_Position.x;

                // The offset is the signed overshoot: a position of 100 against a minimum of 150
                // gives -50, and subtracting it lands the camera on 150.
                if (mTrans.localPosition.x < l_Min)
                    l_ConstrainOffset.x = (mTrans.localPosition.x - l_Min);
                else if (m_Scroll.SizePixelView < m_Scroll.SizePixelScroll || !FreezeDrag)
                {
                    if (mTrans.localPosition.x > l_Max)
                        l_ConstrainOffset.x = (mTrans.localPosition.x - l_Max);
                }
            }
            else
            {
                // On the y axis, the first child's limit is the upper bound, so the comparisons
                // are reversed.
                l_Min = m_Scroll.m_Alignment == UIScrollList.Alignment.Border ? l_First.m_Position.y - m_Scroll.SizePixelView / 2.0f + l_First.m_Bounds.extents.y : l_First.m_Position.y;
                l_Max = m_Scroll.m_Alignment == UIScrollList.Alignment.Border ? l_Last.m_Position.y + m_Scroll.SizePixelView / 2.0f - l_Last.m_Bounds.extents.y : l_Last.m_Position.y;

                if (mTrans.localPosition.y > l_Min)
                    l_ConstrainOffset.y = (mTrans.localPosition.y - l_Min);
                else if (m_Scroll.SizePixelView < m_Scroll.SizePixelScroll || !FreezeDrag)
                {
                    if (mTrans.localPosition.y < l_Max)
                        l_ConstrainOffset.y = (mTrans.localPosition.y - l_Max);
                }
            }
        }

        return l_ConstrainOffset;
    }

    /// <summary>
    /// Constrain the current target position to be within panel bounds.
    /// </summary>

    public bool ConstrainToBounds (bool immediate)
    {
        if (mTrans != null && m_Scroll != null)
        {
            Vector3 constrainOffset = CalculateConstrainOffset();

            constrainOffset.x = !FitInCamX ? 0 : constrainOffset.x;
            constrainOffset.y = !FitInCamY ? 0 : constrainOffset.y;
            if (constrainOffset.magnitude > 0f)
            {
                if (immediate)
                {
                    mTrans.localPosition -= constrainOffset;
                }
                else
                {
                    // Non-immediate correction uses a SpringPosition with strength 13 that runs in
                    // unscaled time and local space.
                    SpringPosition sp = SpringPosition.Begin(gameObject, mTrans.localPosition - constrainOffset, 13f);
                    sp.ignoreTimeScale = true;
                    sp.worldSpace = false;
                }
                // True means a correction was needed; Drag uses this to cancel momentum.
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Check to see if there is anything to drag first.
    /// </summary>
    public virtual void Press(bool isPressed)
    {
        if(FreezeDrag) return;

        // Each press re-arms smoothDragStart, so the first Drag after it is swallowed.
        if (isPressed)
            mDragStarted = false;

        if (m_Scroll != null)
        {
            mPressed = isPressed;

            if (isPressed)
            {
                // Remove all momentum on press

                mMomentum = Vector2.zero;
                mScroll = 0f;

                // Disable the spring movement

                SpringPosition sp = GetComponent<SpringPosition>();
                if (sp != null) sp.enabled = false;
            }
            else if (dragEffect == UIDragObject.DragEffect.MomentumAndSpring)
            {
                // On release with MomentumAndSpring, the camera springs back; the other effects
                // already clamp immediately during Drag.
                ConstrainToBounds(false);
            }
            // Centering runs after the spring-back, so its SpringPosition.Begin on this same
            // object sets the final target.
            if (enabled && NGUITools.GetActive(gameObject) && CenterOnChild && !isPressed)
                SetCenterScroll();
        }
    }

    /// <summary>
    /// Drag the object along the plane.
    /// </summary>

    public virtual void Drag(Vector2 delta)
    {
        if (FreezeDrag) return;
        if (smoothDragStart && !mDragStarted)
        {
            mDragStarted = true;
            return;
        }
        UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;

        // Adjust the momentum
        if (mRoot != null)
            delta *= mRoot.pixelSizeAdjustment;

        // Negating scale moves the camera opposite to the finger, so the content follows the
        // finger.
        Vector2 absoluteMove = Vector2.Scale(delta, -scale);

        mTrans.localPosition += (Vector3)absoluteMove;
        mMomentum = Vector2.Lerp(mMomentum, mMomentum + absoluteMove * (0.01f * momentumAmount), 0.67f);

        // Constrain the UI to the bounds, and if it's immediate, cancel the momentum
        if (dragEffect != UIDragObject.DragEffect.MomentumAndSpring && ConstrainToBounds(true))
        {
            // This is reached only for effects other than MomentumAndSpring, once a bound was hit;
            // clearing momentum and wheel input keeps Update from pushing further past the edge.
            mMomentum = Vector2.zero;
            mScroll = 0f;
        }
    }
    /// <summary>
    /// Scroll the object.
    /// </summary>

    public void Scroll (float delta)
    {
        if (enabled && NGUITools.GetActive(gameObject))
        {
            // A wheel turn in the opposite direction discards the built-up amount instead of
            // cancelling it gradually.
            if (Mathf.Sign(mScroll) != Mathf.Sign(delta))
                mScroll = 0f;

            mScroll += delta * scrollWheelFactor;
        }
    }


    protected virtual void SetCenterScroll()
    {
        if (m_Scroll == null || m_Scroll.Children.Count <= 0)
            return;

        int l_Count = 0;
        float l_Min = float.MaxValue;
        float l_Scroll = 0.0f;
        // The search point leads the current position by momentum × momentumAmount × 0.2 on each
        // axis; at 35, a momentum of 10 leads by 70 units.
        var l_MomentumOffset = transform.localPosition + new Vector3((currentMomentum * (momentumAmount * 0.1f)).x * 2, (currentMomentum * (momentumAmount * 0.1f)).y *2);
        for (int i = 0; i < m_Scroll.Children.Count; i++)
        {
            l_Scroll = scale.x > 0 ?  Mathf.Abs(l_MomentumOffset.x - m_Scroll.Children[i].m_Position.x)  : Mathf.Abs(l_MomentumOffset.y - m_Scroll.Children[i].m_Position.y);

            // The strict comparison keeps the first child on ties.
            if (l_Min > l_Scroll)
            {
                l_Min = l_Scroll;
                l_Count = i;
            }
        }

        var l_PositionSpring = m_Scroll.Children[l_Count].m_Position;


        // Only the scrolling axis takes the child's position; the other axis keeps its current
        // value.
        if (scale.x > 0)
        {
            l_PositionSpring.y = transform.localPosition.y;
        }
        else
        {
            l_PositionSpring.x = transform.localPosition.x;
        }

        SpringPosition sp = SpringPosition.Begin(gameObject, l_PositionSpring, 8);
        sp.worldSpace = false;
    }


}
