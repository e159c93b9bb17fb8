/*
 * Sound kits, each tagged with an ERData that gives the SoundKits path, a name equal to the member
 * name, and the GameObject type.
 */
using UnityEngine;
using BelmeZa;

/// <summary>
/// List of every Sound Kits.
/// </summary>
public enum SoundPrefab
{
    [ERData("ArtExport/GenericSound/SoundKits", "BasicMusicKit", typeof(GameObject))]
    BasicMusicKit,

    [ERData("ArtExport/GenericSound/SoundKits", "BasicUIKit", typeof(GameObject))]
    BasicUIKit,

    [ERData("ArtExport/GenericSound/SoundKits", "IntroKit", typeof(GameObject))]
    IntroKit,
}
