/*
 * States an atlas generation can end in: normal, outdated, failed or missing content.
 */
using UnityEngine;

namespace BelmeZa
{
    public enum AtlasGenerationState
    {
        Normal,

        Outdated,

        Failed,

        MissingContent,
    }
}
