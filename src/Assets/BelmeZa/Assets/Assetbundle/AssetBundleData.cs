/*
 * Describes a published set of asset bundles and round-trips it through the OptimizedSerialization
 * binary format. It holds the bundle list, the minimum app version, the bundle-set version, the
 * names of removed bundles and a stored total size. m_TotalSize is read back as stored, not
 * recomputed, so ComputeSize must be called after the list changes. FromBytes wraps a byte array
 * in a reader and passes it to FromStream, which returns null when reading fails.
 */
using ObreVik;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using OptimizedSerialization;

namespace BelmeZa
{
	/// <summary>
	/// [Design] AssetsBundle Data / Infos
	/// - Contains global info + AssetsBundle List
	/// </summary>
	[Serializable]
	public class AssetBundleData : IOptzSerializable
	{
		public int m_MinimumAppVersion;
		public List<BundleInfos> m_AssetBundleInfos = new List<BundleInfos>();

		public int m_TotalSize;
		public int m_BundleVersion;
		public List<string> m_RemovedBundles = new List<string>();

		[IgnoreDataMember]
		public int CurVersion
		{
			get { return 1; }
		}
		public AssetBundleData()
		{}

		public void ComputeSize()
		{
			// Adds each bundle's bytes and its streamed-scene bytes: bundles of 100+0 and 50+30
			// give 180.
			m_TotalSize = 0;
			for(int i=0;i<m_AssetBundleInfos.Count;i++)
			{
				m_TotalSize += m_AssetBundleInfos[i].m_Size + m_AssetBundleInfos[i].m_StreamedSceneSize;
			}
		}

		IOptzSerializable IOptzSerializable.ReadBinary(BinaryReader aInput, int aVersion)
		{
			// Fields are read in exactly the order WriteBinary writes them; changing one side
			// alone shifts every value read after it.
			OptzSerializer<int>.Read(aInput, out m_TotalSize);
			OptzSerializerClass<List<BundleInfos>, BundleInfos>.Read(aInput, out m_AssetBundleInfos);
			OptzSerializer<int>.Read(aInput, out m_MinimumAppVersion);
			OptzSerializer<int>.Read(aInput, out m_BundleVersion);

			// @Version = 1
			if (aVersion >= 1)
			{
				// Data written before version 1 has no removed-bundle list, so the else branch
				// empties the list instead.
				OptzSerializer<List<string>, string>.Read(aInput, out m_RemovedBundles);
			}
			else
			{
				m_RemovedBundles.Clear();
			}
			
			return this;
		}

		void IOptzSerializable.WriteBinary(BinaryWriter aOutput)
		{
			OptzSerializer<int>.Write(aOutput, m_TotalSize);
			OptzSerializerClass<List<BundleInfos>, BundleInfos>.Write(aOutput, m_AssetBundleInfos);
			OptzSerializer<int>.Write(aOutput, m_MinimumAppVersion);
			OptzSerializer<int>.Write(aOutput, m_BundleVersion);
			OptzSerializer<List<string>, string>.Write(aOutput, m_RemovedBundles);
		}

		public static AssetBundleData FromBytes(byte[] a_Data)
		{
			using(MemoryStream lMemoryStream = new MemoryStream(a_Data))
			{
				using(BinaryReader lReader = new BinaryReader(lMemoryStream))
				{
					return FromStream(lReader);
				}
			}
		}

		public static AssetBundleData FromStream(BinaryReader aStream)
		{
			AssetBundleData lAssetbundleData = null;

			try
			{
				OptzSerializerClass<AssetBundleData>.Read(aStream, out lAssetbundleData);
			}
			catch
			{
				// The exception is discarded, so callers must check for null.
				return null;
			}

			return lAssetbundleData;
		}
	}
}
