/*
 * Describes one asset bundle for download and checking: its path, version, byte size and MD5, the
 * size and MD5 of a linked streamed scene, and the BundleData entries it carries. Every
 * constructor with arguments ends in the seven-argument one, which starts with an empty BundleData
 * list; the eight-argument form then fills that list. The private valid flag is serialized with
 * the other fields, so a bundle's validity survives a write and a read.
 */
using OptimizedSerialization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;

namespace BelmeZa
{
	/// <summary>
	/// [Design] AssetsBundle Data / Infos
	/// - Contains exclusively AssetsBundle infos
	/// </summary>
	[Serializable]
	public class BundleInfos : IOptzSerializable
	{
		public string m_Path;
		public int m_Version;
		public int m_Size;
		public string m_MD5;

		public bool m_LinkedToStreamedScene;
		/// <summary>
		/// AssetBundleData.ComputeSize adds this to m_Size.
		/// </summary>
		public int m_StreamedSceneSize;
		public string m_SceneMD5;

		private bool m_IsValid;

		[IgnoreDataMember]
		public int CurVersion
		{
			get { return 0; }
		}
		
		public List<BundleData> m_BundleData = new List<BundleData>();

		public BundleInfos()
		{

		}

		/// <summary>
		/// Bundles without a streamed scene get a scene size of 0 and a null scene MD5.
		/// </summary>
		public BundleInfos(string a_Path, int a_Version, int a_Size, string a_MD5, bool a_LinkedToStreamedScene) : this(a_Path, a_Version, a_Size, a_MD5, a_LinkedToStreamedScene, 0, null)
		{
		}

		public BundleInfos(string a_Path, int a_Version, int a_Size, string a_MD5, bool a_LinkedToStreamedScene, int a_StreamedSceneSize, string a_SceneMD5)
		{
			m_Path = a_Path;
			m_Version = a_Version;
			m_Size = a_Size;
			m_MD5 = a_MD5;

			m_LinkedToStreamedScene = a_LinkedToStreamedScene;
			m_StreamedSceneSize = a_StreamedSceneSize;
			m_SceneMD5 = a_SceneMD5;

			m_BundleData = new List<BundleData>();
		}

		public BundleInfos (string a_Path, int a_Version, int a_Size, string a_MD5, bool a_LinkedToStreamedScene, int a_StreamedSceneSize, string a_SceneMD5, List<BundleData> a_BundleDataList) : this(a_Path, a_Version, a_Size, a_MD5, a_LinkedToStreamedScene, a_StreamedSceneSize, a_SceneMD5)
		{
			SetBundleDataList(a_BundleDataList);
		}

		public void SetBundleDataList (List<BundleData> aBundleDataList)
		{
			// Replaces the whole list and drops null entries, so a list of three with one null
			// keeps two.
			m_BundleData.Clear ();
			foreach (BundleData lBundleData in aBundleDataList)
			{
				if(lBundleData != null)
					m_BundleData.Add (lBundleData);
			}
		}

		/// <summary>
		/// Rebuilds the path without its last dash-separated part, so m_Path must contain at least
		/// one dash.
		/// </summary>
		public string GetKeyName()
		{
			string[] split = m_Path.Split (new string[]{"-"}, StringSplitOptions.None);
			StringBuilder builder = new StringBuilder ();
			for (int i = 0; i < split.Length-2; i++) {
				builder.Append (split [i]);
				builder.Append ("-");
			}
			// For "ui-main-3" the loop appends "ui-" and this line adds "main", which gives
			// "ui-main".
			builder.Append (split [split.Length - 2]);
			return builder.ToString ();
		}

		public bool Valid 
		{
			get
			{
				return m_IsValid;
			}
			set
			{
				m_IsValid = value;
			}
		}

		IOptzSerializable IOptzSerializable.ReadBinary(BinaryReader aInput, int aVersion)
		{
			OptzSerializer<string>.Read(aInput, out m_Path);
			OptzSerializer<int>.Read(aInput, out m_Version);
			OptzSerializer<int>.Read(aInput, out m_Size);
			OptzSerializer<string>.Read(aInput, out m_MD5);
			OptzSerializer<bool>.Read(aInput, out m_LinkedToStreamedScene);
			// The valid flag sits between the scene-link flag and the scene size; WriteBinary must
			// keep the same order.
			OptzSerializer<bool>.Read(aInput, out m_IsValid);
			OptzSerializer<int>.Read(aInput, out m_StreamedSceneSize);
			OptzSerializer<string>.Read(aInput, out m_SceneMD5);
			OptzSerializerClass<List<BundleData>, BundleData>.Read(aInput, out m_BundleData);

			return this;
		}

		void IOptzSerializable.WriteBinary(BinaryWriter aOutput)
		{
			OptzSerializer<string>.Write(aOutput, m_Path);
			OptzSerializer<int>.Write(aOutput, m_Version);
			OptzSerializer<int>.Write(aOutput, m_Size);
			OptzSerializer<string>.Write(aOutput, m_MD5);
			OptzSerializer<bool>.Write(aOutput, m_LinkedToStreamedScene);
			OptzSerializer<bool>.Write(aOutput, m_IsValid);
			OptzSerializer<int>.Write(aOutput, m_StreamedSceneSize);
			OptzSerializer<string>.Write(aOutput, m_SceneMD5);
			OptzSerializerClass<List<BundleData>, BundleData>.Write(aOutput, m_BundleData);
		}
	}
}
