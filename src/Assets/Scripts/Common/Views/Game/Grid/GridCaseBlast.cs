/*
 * Shows a grid cell's blast overlays (horizontal, vertical and two diagonals), one child object
 * per direction, driven by a combined flag value in mCurrentBlast. ShowBlastTile replaces the
 * flags and AddBlastTile merges new ones in, and both then switch each child on or off to match
 * its flag. SetAdjustment passes a render-queue adjustment to the MultiSpriteBehavior components
 * found under this object.
 */
using BelmeZa;
using UnityEngine;

public class GridCaseBlast : UnityBehaviour
{
    public GameObject m_HorizontalBlast;
    public GameObject m_VerticalBlast;
    public GameObject m_LeftdiagonaleBlast;
    public GameObject m_RightDiagonaleBlast;

    /// <summary>
    /// Bitwise combination of blast flags, where each flag set here makes one of the four child
    /// objects visible.
    /// </summary>
    private EBlastTile mCurrentBlast;
    private MultiSpriteBehavior[] mMultiSprites;

    /// <summary>
    /// Starts with every direction hidden and no flags, so a cell shows no blast until a Show or
    /// Add call.
    /// </summary>
    private void Awake()
    {
        m_HorizontalBlast.SetActive(false);
        m_VerticalBlast.SetActive(false);
        m_LeftdiagonaleBlast.SetActive(false);
        m_RightDiagonaleBlast.SetActive(false);

        mCurrentBlast = EBlastTile.None;
    }

    protected override void OnDestroy()
    {
        m_HorizontalBlast = null;
        m_VerticalBlast = null;
        m_LeftdiagonaleBlast = null;
        m_RightDiagonaleBlast = null;

        base.OnDestroy();
    }

    #region Public Methods

    /// <summary>
    /// Does nothing when no MultiSpriteBehavior is found under this object.
    /// </summary>
    public void SetAdjustment(int adjustment)
    {
        if (DoesMultispriteExist())
        {
            for (int i = 0; i < mMultiSprites.Length; i++)
                mMultiSprites[i].RenderQueueAdjustment = adjustment;
        }
    }

    private bool DoesMultispriteExist()
    {
        // Searched again on each call, so sprites added under the object since the last call are
        // included.
        mMultiSprites = GetComponentsInChildren<MultiSpriteBehavior>();
        return mMultiSprites.Length > 0;
    }


    /// <summary>
    /// Overwrites the flags. For example, Horizontal combined with Vertical shows those two
    /// children and hides both diagonals.
    /// </summary>
    public void ShowBlastTile(EBlastTile aType)
    {
        mCurrentBlast = aType;
        m_HorizontalBlast.SetActive(IsSet(EBlastTile.Horizontal));
        m_VerticalBlast.SetActive(IsSet(EBlastTile.Vertical));
        m_LeftdiagonaleBlast.SetActive(IsSet(EBlastTile.Left));
        m_RightDiagonaleBlast.SetActive(IsSet(EBlastTile.Right));
    }

    /// <summary>
    /// Unlike ShowBlastTile, keeps the directions already set. For example, adding Left to an
    /// existing Horizontal leaves both visible.
    /// </summary>
    public void AddBlastTile(EBlastTile aType)
    {
        Set(aType);

        m_HorizontalBlast.SetActive(IsSet(EBlastTile.Horizontal));
        m_VerticalBlast.SetActive(IsSet(EBlastTile.Vertical));
        m_LeftdiagonaleBlast.SetActive(IsSet(EBlastTile.Left));
        m_RightDiagonaleBlast.SetActive(IsSet(EBlastTile.Right));
    }

    private bool IsSet(EBlastTile flag)
    {
        return (mCurrentBlast & flag) != 0;
    }

    /// <summary>
    /// Only changes the flags; the children's visibility stays the same until ShowBlastTile or
    /// AddBlastTile runs.
    /// </summary>
    public void Set(EBlastTile flag)
    {
        mCurrentBlast |= flag;
    }
     
    #endregion
}
