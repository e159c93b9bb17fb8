// Stand-in for the game's REST server: the template census (GET /template) and the census and template files it
// points at, read from the data the game ships (Resources/Templates: census.json and one JSON file per template).
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class GameServerHost
	{
		private string m_TemplatesFolder;

		// The folder of census.json and the template files; found above the running program unless set.
		public string TemplatesFolder
		{
			get
			{
				if (m_TemplatesFolder != null) return m_TemplatesFolder;
				string dir = AppContext.BaseDirectory;
				while (dir != null && !File.Exists(Path.Combine(dir, "Resources", "Templates", "census.json")))
					dir = Directory.GetParent(dir)?.FullName;
				m_TemplatesFolder = dir == null ? Path.Combine("Resources", "Templates") : Path.Combine(dir, "Resources", "Templates");
				return m_TemplatesFolder;
			}
			set { m_TemplatesFolder = value; }
		}

		private void RegisterTemplateRoutes()
		{
			// Where the files are and which census version is current.
			Route("GET", "/template", c => new JObject { ["path"] = Url + "/templates/", ["version"] = CensusVersion() });
			// versioning/V{n}/census.json: the census of version n; any other name: that template file.
			Route("GET", "/templates/{0}", c =>
			{
				string file = c.Query["{0}"];
				string[] parts = file.Split('/');
				if (parts.Length == 3 && parts[0] == "versioning" && parts[2] == "census.json")
				{
					JObject census = ReadTemplateFile("census.json");
					if (parts[1] != "V" + (int)census["version"]) throw new HttpError(404, "No census " + parts[1]);
					return census;
				}
				if (parts.Length != 1 || file == "census.json") throw new HttpError(404, "No template file " + file);
				return ReadTemplateFile(file);
			});
		}

		private int CensusVersion()
		{
			return (int)ReadTemplateFile("census.json")["version"];
		}

		private JObject ReadTemplateFile(string name)
		{
			string path = Path.Combine(TemplatesFolder, name);
			if (name != Path.GetFileName(name) || !File.Exists(path)) throw new HttpError(404, "No template file " + name);
			return JObject.Parse(File.ReadAllText(path));
		}
	}
}
