/*
 * Shows or hides a cell's blocker by toggling its own GameObject, which Awake hides at start.
 */
using BelmeZa;
using UnityEngine;

public class GridCaseBlocker : UnityBehaviour
{

    private void Awake()
    {
        gameObject.SetActive(false);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public void SetVisibility(bool aIsVisible)
    {
        gameObject.SetActive(aIsVisible);
    }
}
