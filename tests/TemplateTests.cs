/*
 * Fetches the census response over HTTP and deserializes it with FullSerializer. Loads the census
 * file through a UnityJSONLoader, then hands every cached census entry to a TemplateLoader. Checks
 * that all 30 templates reach TemplateManager with their expected field values. The one loader and
 * its holder object serve both load steps and are released at the end.
 */
using System;
using System.Threading;
using com.garrarel.slingo.templates;
using com.garrarel.snowstorm.template;
using com.garrarel.snowstorm.template.loaders;
using com.garrarel.snowstorm.versioning;
using com.garrarel.snowstorm.versioning.census;
using com.garrarel.snowstorm.versioning.unity.loaders;
using com.garrarel.snowstorm.versioning.unity.loaders.scripts;
using FullSerializer;
using UnityEngine;
using Xunit;

// The template census and files, fetched from the game-server stand-in and loaded by the game's TemplateLoader.
public class TemplateTests
{

	[Fact]
	public void LoadsEveryTemplateOfTheCensus()
	{
		LocalizationTests.UseRepositoryResources();
		using (GameServer.GameServerHost server = new GameServer.GameServerHost())
		{
			server.TemplatesFolder = System.IO.Path.Combine(UnityStubs.Assets.Root, "Templates");
			WWW www = new WWW(server.Url + EResourceURL.Template);
			Engine.RunUntil(() => www.isDone);
			GetTemplateCensusResponse census = null;
			// AssertSuccess throws if the text does not deserialize into
			// GetTemplateCensusResponse, so census is set for the steps below.
			new fsSerializer().TryDeserialize(fsJsonParser.Parse(www.text), ref census).AssertSuccess();

			GameObject holder = new GameObject("Templates");
			UnityJSONLoader<JSONLoadingScript> jsonLoader = new UnityJSONLoader<JSONLoadingScript>(census.TemplatesFilesPath, holder);
			bool? isCensusLoaded = null;
			// The path is built from the census version, so version 3 would give
			// versioning/V3/census.json. isCensusLoaded starts as null so the wait can tell "not
			// answered yet" from "failed".
			CensusLoadingUtils.Load("versioning/V" + census.CensusVersion + "/census.json", census.CensusVersion, jsonLoader, aLoaded => isCensusLoaded = aLoaded);
			Engine.RunUntil(() => isCensusLoaded != null);
			Assert.True(isCensusLoaded.Value);
			Assert.Equal(30, CensusCache.Instance.Cache.Count);

			int loaded = 0;
			bool isComplete = false;
			// loaded counts only non-null templates, so a file that fails to load leaves the count
			// under 30.
			new TemplateLoader(5).Load(CensusCache.Instance.Cache.Values, jsonLoader, aState => isComplete = true, (aItem, aTemplate) => { if (aTemplate != null) loaded++; });
			Engine.RunUntil(() => isComplete);

			Assert.Equal(30, loaded);
			Assert.Equal(30, TemplateManager.Instance.TemplateCache.Count);
			Assert.Equal(70.0, TemplateManager.Instance.GetFirstTemplate<ReelMathConfig>().numberSetWeight);
			Assert.Equal(4, TemplateManager.Instance.GetFirstTemplate<TierCellConfig>().tier.Count);
			Assert.Equal(6, TemplateManager.Instance.GetFirstTemplate<LoginConfig>().minimalPasswordLength);
			Assert.Equal(2, TemplateManager.Instance.GetFirstTemplate<CherubsArrowsConfig>().arrowsPerSpin);

			jsonLoader.Dispose();
			UnityEngine.Object.Destroy(holder);
			Engine.Frames(1);
		}
	}
}
