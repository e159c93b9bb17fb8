/*
 * Immutable bundle of one score row's UI pieces, its score and its point-burst position; every
 * property is set only by the constructor.
 */
using UnityEngine;

internal class ScoreWidgetElements
{
    public ScoreWidgetElements(UIWidget aWidget, int aScore, UICounterLabel aScoreLabel, UILabel aNameLabel, UISprite aProfileBackground, UISprite aBackground, Vector3 aPointBurstPosition)
    {
        m_Widget = aWidget;
        // A plain copy of the score, not read from or tied to m_ScoreLabel.
        m_Score = aScore;
        m_ScoreLabel = aScoreLabel;
        m_NameLabel = aNameLabel;
        m_ProfileBackground = aProfileBackground;
        m_Background = aBackground;
        m_PointBurstPosition = aPointBurstPosition;
    }

    public UIWidget m_Widget
    {
        get;
        private set;
    }

    public int m_Score
    {
        get;
        private set;
    }

    public UICounterLabel m_ScoreLabel
    {
        get;
        private set;
    }

    public UILabel m_NameLabel
    {
        get;
        private set;
    }
	
    public UISprite m_ProfileBackground
    {
        get;
        private set;
    }

    public UISprite m_Background
    {
        get;
        private set;
    }

    /// <summary>
    /// Vector3 is a struct, so this holds a copy taken at construction, unaffected by later moves
    /// of the source.
    /// </summary>
    public Vector3 m_PointBurstPosition
    {
        get;
        private set;
    }
}
