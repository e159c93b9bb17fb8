using System;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeZa
{
    /// <summary>
    /// A uGUI selectable others can follow: its colors, its object and its state changes
    /// (int = UGUISelectionState, bool = instant).
    /// </summary>
    public interface ISelectable
    {
        ColorBlock colors { get; }
        GameObject gameObject { get; }
        event Action<int, bool> StateUpdated;
    }
}
