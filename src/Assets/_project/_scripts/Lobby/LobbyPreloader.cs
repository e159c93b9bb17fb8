/*
 * Loads the lobby's characters resource, converted for the current display definition, then
 * reports preloading done before opening a sound bundle.
 */
using BelmeZa;
using System.Collections;

public class LobbyPreloader : Preloader
{
	protected override IEnumerator PreloadCoroutine()
	{
		RData charactersRData = GetComponent<LobbyView>().m_CharactersRData;
		charactersRData = NGUIRetinaManager.ConvertRDataToCurrenDef(charactersRData);
		
		yield return charactersRData.Load();

		mPreloadCallback();
		yield return MonoSingleton<ResourcesLoader>.Instance.OpenBundle("SoundSFX_FB_Rewards");
	}
}
