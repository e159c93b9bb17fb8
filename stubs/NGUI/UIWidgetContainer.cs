// Stand-in for NGUI's UIWidgetContainer: the base NGUI gives its interactive containers (buttons, toggles, bars).
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour { }
