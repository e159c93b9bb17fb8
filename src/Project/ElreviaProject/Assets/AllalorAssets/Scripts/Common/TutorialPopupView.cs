/*
 * Sets up the on-screen tutorial step when the popup starts. It takes the first active tutorial
 * from the popup data, initializes it, and builds the blocker, the press areas, the character, the
 * pointer hand and the text bubble in that order, handing each created object back to the
 * tutorial. Presses on the four panels around the action area cancel the tutorial, and Destroy
 * unhooks them. Screen-space rectangles from the tutorial become world positions through the
 * controller's first screen camera.
 */
using UnityEngine;
using System.Collections.Generic;
using BelmeZa;
using ObreVik;

[ RequireComponent( typeof( TutorialPopupController ) ) ]
public class TutorialPopupView : BasePopupView
{
    public UISprite                 m_BlockerHole;
    public Transform                m_ActionContainer;
    public Transform                m_CharacterContainer;
    public GameObject               m_BlockerWithHole;
    public GameObject               m_BlockerNoHole;

    private TutorialPopupData       mPopupData;
    private AbstractTutorial        mCurrentTutorial;
    /// <summary>
    /// Colliders built for the current step's actions.
    /// </summary>
    private List<GameObject>        mActionCollider;

    public GameObject               m_TopPanel;
    public GameObject               m_BotPanel;
    public GameObject               m_LeftPanel;
    public GameObject               m_RightPanel;

    protected override void OnStart()
    {
        mPopupData = TypedController.TypedPopupData;
        ShowTutorial();
    }

    public void ShowTutorial()
    {
        // Only the first entry is shown, so the list must hold at least one tutorial.
        mCurrentTutorial = mPopupData.ActiveTutorialList[0];
        mCurrentTutorial.Init();

        // CreateBlocker must come before CreateHand, which places some hands from the hole's
        // position.
        CreateBlocker();
        CreateUserAction();
        CreateCharacter();
        CreateHand();
        CreateTextBubble();
    }

    protected override void Destroy()
    {
        if ( m_TopPanel != null )
        {
            UIEventListener.Get( m_TopPanel ).onPress -= OnCancel;
        }
        
        if ( m_BotPanel != null )
        {
            UIEventListener.Get( m_BotPanel ).onPress -= OnCancel;
        }

        if ( m_LeftPanel != null )
        {
            UIEventListener.Get( m_LeftPanel ).onPress -= OnCancel;
        }

        if ( m_RightPanel != null )
        {
            UIEventListener.Get( m_RightPanel ).onPress -= OnCancel;
        }
    
        // Drops the references to the action colliders and tutorial data.
        mActionCollider.Clear();
        mActionCollider     = null;
        mPopupData          = null;
        mCurrentTutorial    = null;
        m_BlockerHole       = null;
    }
    
    private TutorialPopupController TypedController
    {
        get
        {
            return mController as TutorialPopupController;
        }
    }

    protected override void Localize()
    {
    }

    private void CreateBlocker()
    {
        if ( mCurrentTutorial.BlockerWithHole() == true )
        {
            Rect target                 = mCurrentTutorial.BlockerHoleTarget;
            m_BlockerHole.width         = (int)target.width;
            m_BlockerHole.height        = (int)target.height;
            // The target's x and y are screen coordinates converted to a world position for the
            // hole.
            m_BlockerHole.transform.position  = mController.m_ScreenCameras[ 0 ].ScreenToWorldPoint( new Vector3(target.x, target.y, 0 ) );

            // Local rectangle of the hole from its position minus half its size; a 200 by 100 hole
            // at local (0, 50) gives (-100, 0, 200, 100), and integer division drops half a unit
            // on odd sizes.
            float x                         = m_BlockerHole.transform.localPosition.x - m_BlockerHole.width / 2;
            float y                         = m_BlockerHole.transform.localPosition.y - m_BlockerHole.height / 2;
            mCurrentTutorial.mHoleTargetLocalPosition = new Rect( x, y, m_BlockerHole.width, m_BlockerHole.height );
        }
        else
        {
            // Steps without a hole show the plain blocker instead.
            m_BlockerNoHole.SetActive( true );
            m_BlockerWithHole.SetActive( false );
        }
    }

    private void CreateUserAction()
    {
        // Each entry maps a screen rectangle to a press handler, and one collider is built per
        // entry; a null list builds none.
        Dictionary<Rect, UIEventListener.BoolDelegate> actionList   = mCurrentTutorial.GetActionList;
        mActionCollider                                             = new List<GameObject>();
        if ( actionList != null )
        {
            foreach ( var action in actionList )
            {
                Rect target         = action.Key;

                GameObject pressObj                 = new GameObject( "ActionCollider" );
                pressObj.transform.parent           = m_ActionContainer;
                pressObj.transform.localScale       = Vector3.one;
                pressObj.layer                      = 9;
                pressObj.transform.position         = mController.m_ScreenCameras[ 0 ].ScreenToWorldPoint( new Vector3( target.x, target.y, 0 ) );
                
                BoxCollider boxCol                  = pressObj.AddComponent< BoxCollider >() as BoxCollider;
                // The widget sizes the trigger collider to the target rectangle through
                // autoResizeBoxCollider.
                boxCol.isTrigger                    = true;
                UIWidget widget                     = pressObj.AddComponent< UIWidget >() as UIWidget;
                widget.depth                        = 2;
                widget.autoResizeBoxCollider        = true;
                widget.SetDimensions( (int)target.width, (int)target.height ); 

                if ( mCurrentTutorial.HasPressableButton() == true )
                {
                    // Plain assignment puts the tutorial's own press handler first, and the
                    // entry's handler added below runs after it.
                    UIEventListener.Get( pressObj ).onPress     = mCurrentTutorial.OnButtonPress;
                }
                UIEventListener.Get( pressObj ).onPress         += action.Value;
                mActionCollider.Add( pressObj );
            }
        }
        // Panels are hooked even when there are no actions.
        UIEventListener.Get( m_TopPanel ).onPress += OnCancel;
        UIEventListener.Get( m_BotPanel ).onPress += OnCancel;
        UIEventListener.Get( m_LeftPanel ).onPress += OnCancel;
        UIEventListener.Get( m_RightPanel ).onPress += OnCancel;
    }

    private void CreateCharacter()
    {
        ETutorialCharacter charType                 = mCurrentTutorial.GetCharacterType;
        // The enum value's attribute supplies the prefab path and name, instantiated from the
        // popup pool under the character container.
        TutorialCharacterAttribute charAttribute    = charType.GetAttribute< TutorialCharacterAttribute >();

        RData data = SlingoPoolManager.Instance.GetRData( charAttribute.CharacterPath, charAttribute.CharacterName, typeof( GameObject ) );
        GameObject charObject   = SlingoPoolManager.Instance.PopupPool.GetInstance( data, m_CharacterContainer );
        mCurrentTutorial.SetCharacter( charObject );
    }
    
    private void CreateHand()
    {
        ETutorialPointer handType       = mCurrentTutorial.GetPointerType;
        // A None pointer creates no hand.
        if ( handType != ETutorialPointer.None )
        {
            TutorialPointerAttribute attribute = handType.GetAttribute< TutorialPointerAttribute >();
            RData data = SlingoPoolManager.Instance.GetRData( attribute.HandPath, attribute.HandName, typeof( GameObject ) );
            GameObject handObject  = SlingoPoolManager.Instance.PopupPool.GetInstance( data, m_CharacterContainer );
            handObject.layer       = 10;
            mCurrentTutorial.SetTutorialHand( handObject );

            switch ( mCurrentTutorial.TutorialType )
            {
            case ETutorial.Daub:
                DaubTutorial tutorial = mCurrentTutorial as DaubTutorial;
                // Daub hands take the hole's world position.
                tutorial.SetHandPosition( m_BlockerHole.transform.position );
                break;

            case ETutorial.MatchReceived:
                // Match-received hands use the hole's local position raised 110 units, so a hole
                // at local y -40 puts the hand at 70.
                Vector3 pos = m_BlockerHole.transform.localPosition;
                pos.y += 110.0f;
                MatchReceivedTutorial match = mCurrentTutorial as MatchReceivedTutorial;
                match.SetHandPosition( pos );
                break;
            }
        }
    }

    private void CreateTextBubble()
    {
        ETutorialBubble bubbleType      = mCurrentTutorial.GetBubbleType;
        if ( bubbleType != ETutorialBubble.None )
        {
            TutorialBubbleAttribute attribute = bubbleType.GetAttribute< TutorialBubbleAttribute >();
            RData data = SlingoPoolManager.Instance.GetRData( attribute.Path, attribute.Name, typeof( GameObject ) );
            GameObject bubbleObj  = SlingoPoolManager.Instance.PopupPool.GetInstance( data, m_CharacterContainer );
            // The bubble prefab needs a TutorialBubble component for the tutorial to receive one.
            mCurrentTutorial.SetTextBubble( bubbleObj.GetComponent< TutorialBubble >() );
        }
    }

    public void OnCancel( GameObject target, bool isDown )
    {
        // Only press-down cancels; the release that follows is ignored.
        if ( isDown == true )
        {
            mCurrentTutorial.Cancel();
        }
    }
}
