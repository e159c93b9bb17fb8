/*
 * Loads and releases the asset bundles the match result screen needs. PreloadCoroutine opens five
 * bundles one after another, waiting for each, then calls mPreloadCallback. UnloadCoroutine closes
 * the same names without waiting.
 */
using System.Collections;
using BelmeZa;

/// <summary>
/// MatchResult screen preloader.
/// </summary>
public class MatchResultPreloader : Preloader {

    #region Base Class Implementation (Preloader)

    protected override IEnumerator PreloadCoroutine() {
        yield return MonoSingleton<ResourcesLoader>.Instance.OpenBundle(@"MultiSpriteMatchResultHD");
        // Four names end with the retina manager's current definition, so they select the bundle
        // for the active resolution. UnloadCoroutine builds the same names, so that value must not
        // change between load and unload or other bundles would be closed.
        yield return MonoSingleton<ResourcesLoader>.Instance.OpenBundle(@"AtlasLevelUp" + MonoSingleton<NGUIRetinaManager>.Instance.CurrentDefUsed);
        yield return MonoSingleton<ResourcesLoader>.Instance.OpenBundle(@"CharacterMatchSentJoker" + MonoSingleton<NGUIRetinaManager>.Instance.CurrentDefUsed);
        yield return MonoSingleton<ResourcesLoader>.Instance.OpenBundle(@"CharacterLevelUpCherrub" + MonoSingleton<NGUIRetinaManager>.Instance.CurrentDefUsed);
        yield return MonoSingleton<ResourcesLoader>.Instance.OpenBundle(@"CharacterLevelUpJoker" + MonoSingleton<NGUIRetinaManager>.Instance.CurrentDefUsed);
        // Signals completion only after every bundle has been opened.
        mPreloadCallback();
    }

    protected override IEnumerator UnloadCoroutine() {
        MonoSingleton<ResourcesLoader>.Instance.CloseBundle(@"MultiSpriteMatchResultHD");
        MonoSingleton<ResourcesLoader>.Instance.CloseBundle(@"AtlasLevelUp" + MonoSingleton<NGUIRetinaManager>.Instance.CurrentDefUsed);
        MonoSingleton<ResourcesLoader>.Instance.CloseBundle(@"CharacterMatchSentJoker" + MonoSingleton<NGUIRetinaManager>.Instance.CurrentDefUsed);
        MonoSingleton<ResourcesLoader>.Instance.CloseBundle(@"CharacterLevelUpCherrub" + MonoSingleton<NGUIRetinaManager>.Instance.CurrentDefUsed);
        MonoSingleton<ResourcesLoader>.Instance.CloseBundle(@"CharacterLevelUpJoker" + MonoSingleton<NGUIRetinaManager>.Instance.CurrentDefUsed);
        // Closing is synchronous here; yield break only makes this an iterator that finishes at
        // once.
        yield break;
    }

    #endregion
}
