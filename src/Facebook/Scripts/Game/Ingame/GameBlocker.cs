/*
 * Shows this game object while at least one named blocker is held and hides it once all are
 * released. Several sources can block at once without one hiding another's block.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BelmeZa;

public class GameBlocker : UnityBehaviour
{
    public const string ANIMATION_BLOCKER = "Animation";
    public const string SPECIAL_TILE_BLOCKER = "SpecialTile";

    private List<string> mBlockerList;

    public GameBlocker()
    {
    }

    protected override void OnDestroy()
    {
    	base.OnDestroy();
    }

    void Start()
    {
    	gameObject.SetActive(false);
        // The list is created here, so ShowBlocker and HideBlocker rely on Start having run.
        mBlockerList = new List<string>();
    }

    public void ShowBlocker(string aType)
    {
        mBlockerList.AddUnique(aType);

        if (!gameObject.activeSelf)
        {
        	gameObject.SetActive(true);
        }
    }

    public void HideBlocker(string aType)
    {
        // Removing a type that is not held changes nothing, but the object still hides if the list
        // is empty.
        mBlockerList.Remove(aType);

        if (mBlockerList.Count <= 0)
        {
        	if (gameObject.activeSelf)
        	{
    			gameObject.SetActive(false);
        	}
        }
    }

    public void RemoveAllBlocker()
    {
        mBlockerList.Clear();

        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }
}
