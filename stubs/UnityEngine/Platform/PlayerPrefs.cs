// Stand-in for UnityEngine.PlayerPrefs: keys kept in a JSON file (PlayerPrefs.json) in Application.persistentDataPath,
// written on every change and on Save.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Keeps preferences in a JSON file under the current persistent data folder, reloaded when
	/// that folder changes, and rewrites the whole file through a temporary file on every set or
	/// delete, unlike Unity, which writes to disk only on Save or at quit.
	/// </summary>
	public static class PlayerPrefs
	{
		private const string FileName = "PlayerPrefs.json";
		private static Dictionary<string, object> s_Values;
		private static string s_File;

		// The values of the current data folder (read again when the player or a test changes the folder).
		private static Dictionary<string, object> Values
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, FileName);
				if (s_Values != null && s_File == file) return s_Values;
				s_File = file;
				s_Values = new Dictionary<string, object>();
				if (File.Exists(file))
				{
					foreach (KeyValuePair<string, JToken> p in JObject.Parse(File.ReadAllText(file)))
					{
						if (p.Value.Type == JTokenType.Integer) s_Values[p.Key] = (int)p.Value;
						else if (p.Value.Type == JTokenType.Float) s_Values[p.Key] = (float)p.Value;
						else s_Values[p.Key] = (string)p.Value;
					}
				}
				return s_Values;
			}
		}

		public static void SetInt(string key, int value) { Values[key] = value; Save(); }
		public static void SetFloat(string key, float value) { Values[key] = value; Save(); }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }

		public static void Save()
		{
			Dictionary<string, object> values = Values;
			JObject json = new JObject();
			foreach (KeyValuePair<string, object> p in values)
			{
				// A float keeps its decimal point so that it is read back as a float.
				if (p.Value is float) json[p.Key] = new JValue((double)(float)p.Value);
				else json[p.Key] = JToken.FromObject(p.Value);
			}
			string tmp = s_File + ".tmp";
			File.WriteAllText(tmp, json.ToString(Formatting.Indented));
			File.Move(tmp, s_File, true);
		}
	}
}
