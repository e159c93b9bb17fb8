/*
 * Serializable description of one sprite in an atlas: its pixel rectangle, pivot, nine-slice
 * border, padding, name, identifier and rotation. The setters and copy methods change these fields
 * in groups. IsEqual compares every field one by one.
 */
using UnityEngine;

namespace BelmeZa
{
    [System.Serializable]
    public class SpriteData
    {
        public int m_UVPosX;
        public int m_UVPosY;
        public int m_UVWidth;
        public int m_UVHeight;
        public int m_PivotX;
        public int m_PivotY;
        public int m_BorderBottom;
        public int m_BorderLeft;
        public int m_BorderRight;
        public int m_BorderTop;
        public int m_PaddingBottom;
        public int m_PaddingLeft;
        public int m_PaddingRight;
        public int m_PaddingTop;
        public string m_Name = string.Empty;
        public string m_GUIDSprite = string.Empty;
        public Vector3 m_Rotation = Vector3.zero;

        /// <summary>
        /// ORing the four sides is nonzero when any side is nonzero, e.g. left 0 and right 3 gives
        /// true; negative sides count as well.
        /// </summary>
        public bool HasBorder { get { return (m_BorderLeft | m_BorderRight | m_BorderTop | m_BorderBottom) != 0; } }
        public bool HasPadding { get { return (m_PaddingLeft | m_PaddingRight | m_PaddingTop | m_PaddingBottom) != 0; } }
        /// <summary>
        /// Rectangle width plus both paddings, e.g. 2 + 10 + 3 = 15.
        /// </summary>
        public int TotalWidth { get { return m_PaddingLeft + m_UVWidth + m_PaddingRight; } }
        public int TotalHeight { get { return m_PaddingTop + m_UVHeight + m_PaddingBottom; } }

        public Rect UVRect
        {
            // The int casts truncate toward zero, so an x of 3.7 is stored as 3.
            set { SetRect((int)value.x, (int)value.y, (int)value.width, (int)value.height); }
            get { return new Rect(m_UVPosX, m_UVPosY, m_UVWidth, m_UVHeight); }
        }

        public Vector4 Border
        {
            // Order is left, bottom, right, top, which matches the argument order of SetBorder and
            // SetPadding but not the field declaration order.
            get { return new Vector4(m_BorderLeft, m_BorderBottom, m_BorderRight, m_BorderTop); }
        }

        public void SetRect(int aPosX, int aPosY, int aWidth, int aHeight)
        {
            m_UVPosX = aPosX;
            m_UVPosY = aPosY;
            m_UVWidth = aWidth;
            m_UVHeight = aHeight;
        }

        public void SetPadding(int aLeft, int aBottom, int aRight, int aTop)
        {
            m_PaddingLeft = aLeft;
            m_PaddingBottom = aBottom;
            m_PaddingRight = aRight;
            m_PaddingTop = aTop;
        }

        public void SetBorder(int aLeft, int aBottom, int aRight, int aTop)
        {
            m_BorderLeft = aLeft;
            m_BorderBottom = aBottom;
            m_BorderRight = aRight;
            m_BorderTop = aTop;
        }

        /// <summary>
        /// Copies each of the 17 fields that IsEqual compares, so afterwards IsEqual with the
        /// source returns true.
        /// </summary>
        public void CopyFrom(SpriteData aSpriteData)
        {
            m_Name = aSpriteData.m_Name;
            m_GUIDSprite = aSpriteData.m_GUIDSprite;

            m_PivotX = aSpriteData.m_PivotX;
            m_PivotY = aSpriteData.m_PivotY;
            m_Rotation = aSpriteData.m_Rotation;

            m_UVPosX = aSpriteData.m_UVPosX;
            m_UVPosY = aSpriteData.m_UVPosY;
            m_UVWidth = aSpriteData.m_UVWidth;
            m_UVHeight = aSpriteData.m_UVHeight;

            m_BorderLeft = aSpriteData.m_BorderLeft;
            m_BorderRight = aSpriteData.m_BorderRight;
            m_BorderTop = aSpriteData.m_BorderTop;
            m_BorderBottom = aSpriteData.m_BorderBottom;

            m_PaddingLeft = aSpriteData.m_PaddingLeft;
            m_PaddingRight = aSpriteData.m_PaddingRight;
            m_PaddingTop = aSpriteData.m_PaddingTop;
            m_PaddingBottom = aSpriteData.m_PaddingBottom;
        }

        public void CopyBorderFrom(SpriteData aSpriteData)
        {
            m_BorderLeft = aSpriteData.m_BorderLeft;
            m_BorderRight = aSpriteData.m_BorderRight;
            m_BorderTop = aSpriteData.m_BorderTop;
            m_BorderBottom = aSpriteData.m_BorderBottom;
        }

        /// <summary>
        /// Scales each side and rounds it; Mathf.RoundToInt rounds halves to even, e.g. ratio 0.5
        /// turns 5 into 2 (from 2.5) and 7 into 4 (from 3.5).
        /// </summary>
        public void CopyBorderFrom(SpriteData aSpriteData, float aRatio)
        {
            m_BorderLeft = Mathf.RoundToInt(aSpriteData.m_BorderLeft * aRatio);
            m_BorderRight = Mathf.RoundToInt(aSpriteData.m_BorderRight * aRatio);
            m_BorderTop = Mathf.RoundToInt(aSpriteData.m_BorderTop * aRatio);
            m_BorderBottom = Mathf.RoundToInt(aSpriteData.m_BorderBottom * aRatio);
        }

        public bool IsEqual(SpriteData aSpriteData)
        {
            // Rotation uses Unity's Vector3 ==, which treats nearly equal vectors as equal, while
            // the other fields must match exactly.
            return m_Name == aSpriteData.m_Name &&
                m_GUIDSprite == aSpriteData.m_GUIDSprite &&
                m_UVPosX == aSpriteData.m_UVPosX &&
                m_UVPosY == aSpriteData.m_UVPosY &&
                m_UVWidth == aSpriteData.m_UVWidth &&
                m_UVHeight == aSpriteData.m_UVHeight &&
                m_PivotX == aSpriteData.m_PivotX &&
                m_PivotY == aSpriteData.m_PivotY &&
                m_BorderBottom == aSpriteData.m_BorderBottom &&
                m_BorderLeft == aSpriteData.m_BorderLeft &&
                m_BorderRight == aSpriteData.m_BorderRight &&
                m_BorderTop == aSpriteData.m_BorderTop &&
                m_PaddingBottom == aSpriteData.m_PaddingBottom &&
                m_PaddingLeft == aSpriteData.m_PaddingLeft &&
                m_PaddingRight == aSpriteData.m_PaddingRight &&
                m_PaddingTop == aSpriteData.m_PaddingTop && 
                m_Rotation == aSpriteData.m_Rotation;
        }
    }
}
