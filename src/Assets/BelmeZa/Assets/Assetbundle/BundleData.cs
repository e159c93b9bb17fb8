/*
 * Pairs an RData reference with the name of a streamed scene file, which is empty when there is
 * none. BundleInfos keeps a list of these entries, and both fields are written in binary under
 * version 0.
 */
using OptimizedSerialization;
using System;
using System.IO;
using System.Runtime.Serialization;

namespace BelmeZa
{
	/// <summary>
	/// [Design]
	/// - Enable some nested prefabs (MeshCollider on a nested child node)
	/// - Need some specific infos when injecting RData
	/// </summary>
	[Serializable]
	public class BundleData : IOptzSerializable
	{
		public RData m_RData;
		public string m_StreamedSceneFile = string.Empty;

		[IgnoreDataMember]
		public int CurVersion
		{
			get { return 0; }
		}

		public BundleData()
		{
		}

		public BundleData (RData aRData)
		{
			m_RData = aRData;
		}

		public BundleData(RData aRData, string aStreamedSceneFile)
		{
			m_RData = aRData;
			m_StreamedSceneFile = aStreamedSceneFile;
		}

		IOptzSerializable IOptzSerializable.ReadBinary(BinaryReader aInput, int aVersion)
		{
			// The read order must match WriteBinary: the RData first, then the scene file name.
			OptzSerializerClass<RData>.Read(aInput, out m_RData);
			OptzSerializer<string>.Read(aInput, out m_StreamedSceneFile);
			return this;
		}

		void IOptzSerializable.WriteBinary(BinaryWriter aOutput)
		{
			OptzSerializerClass<RData>.Write(aOutput, m_RData);
			OptzSerializer<string>.Write(aOutput, m_StreamedSceneFile);
		}
	}
}
