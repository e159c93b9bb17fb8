using UnityEngine;
using BelmeZa;
/// <summary>
/// This class helps represent the views resource by class/model, working with ScrollableRenderer
/// </summary>
public class DataModelScroll
{
    public RData m_PanelScrollRef;
    public object m_InfoModel;
    /// <summary>
    /// Initializes a new instance of the <see cref="DataModelScroll"/> class.
    /// </summary>
    public DataModelScroll()
    {
        m_PanelScrollRef = null;
        m_InfoModel = null;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DataModelScroll"/> class.
    /// </summary>
    /// <param name="a_RData"><c>RData</c> class that will contains the path to the views.</param>
    /// <param name="a_InfoModel">The model that represent the view.</param>
    public DataModelScroll(RData a_RData, object a_InfoModel)
    {
        m_PanelScrollRef = a_RData;
        m_InfoModel = a_InfoModel;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DataModelScroll"/> class.
    /// </summary>
    /// <param name="a_DataModelScroll">Create a copy of the <see cref="DataModelScroll"/>.</param>
    public DataModelScroll(DataModelScroll a_DataModelScroll)
    {
        // Shallow copy: both fields refer to the same objects as the source, so a change to the
        // shared model shows in both. A null argument throws NullReferenceException.
        m_PanelScrollRef = a_DataModelScroll.m_PanelScrollRef;
        m_InfoModel = a_DataModelScroll.m_InfoModel;
    }
}
