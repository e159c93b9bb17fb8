using System.Collections.Generic;
using System.IO;
using BelmeZa;
using OptimizedSerialization;
using Xunit;

// The asset-bundle manifest (AssetBundleData) the boot download reads from "AssetsBundle-Android.bytes".
public class AssetBundleManifestTests
{
	[Fact]
	public void ManifestReadBackWithSizesAndKeys()
	{
		var manifest = new AssetBundleData { m_MinimumAppVersion = 12, m_BundleVersion = 3 };
		manifest.m_AssetBundleInfos.Add(new BundleInfos("Sound-SFX-v3", 3, 1000, "abc", false));
		manifest.m_AssetBundleInfos.Add(new BundleInfos("Levels-Game-v2", 2, 500, "def", true, 250, "ghi"));
		manifest.m_RemovedBundles.Add("Old-v1");
		// m_TotalSize is filled here, before the write; the read only gives back what was written.
		manifest.ComputeSize();
		var stream = new MemoryStream();
		OptzSerializerClass<AssetBundleData>.Write(new BinaryWriter(stream), manifest);

		AssetBundleData read = AssetBundleData.FromBytes(stream.ToArray());
		// 1750 = 1000 + 500 + 250: the second bundle's scene size counts too.
		Assert.Equal(1750, read.m_TotalSize);
		Assert.Equal(12, read.m_MinimumAppVersion);
		Assert.Equal(new List<string> { "Old-v1" }, read.m_RemovedBundles);
		Assert.Equal("ghi", read.m_AssetBundleInfos[1].m_SceneMD5);
		// A bundle's key drops the last part of its path (the version).
		Assert.Equal("Sound-SFX", read.m_AssetBundleInfos[0].GetKeyName());

		// A cut file gives no manifest.
		Assert.Null(AssetBundleData.FromBytes(stream.ToArray()[..20]));
	}
}
