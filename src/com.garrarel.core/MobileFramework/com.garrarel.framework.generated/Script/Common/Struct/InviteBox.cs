/*
 * Serializable pair of a profile icon and a Check GameObject.
 */
using System;
using UnityEngine;

[Serializable]
internal struct InviteBox
{
    public ProfileIcon Icon;

    public GameObject Check;
}
