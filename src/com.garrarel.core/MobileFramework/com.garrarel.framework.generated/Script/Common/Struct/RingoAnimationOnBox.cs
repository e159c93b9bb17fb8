/*
 * Serializable Ringos object, animator, animation name and minimum coin threshold for one box.
 */
using System;
using UnityEngine;

[Serializable]
internal struct RingoAnimationBox
{
    public GameObject Ringos;
    public Animator RingoAnimator;
    public string AnimationName;
    public int MinimumCoinThreshold;
}
