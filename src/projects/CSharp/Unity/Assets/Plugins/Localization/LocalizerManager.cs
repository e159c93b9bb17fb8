/*
 * Loads localized string sections from zlib-compressed AMF3 resources found at
 * resourcePath/language/name, and answers lookups by guid, resource id, text prefix or text. Init
 * must run first, because it creates the section and tag lists the rest relies on. Sections come
 * either from one combined file (LoadAllSection) or from one file each (LoadSection), and the two
 * modes exclude each other until the sections are cleared. Strings found by the GetString
 * overloads pass through the registered replacement tags, and changing Language reloads whatever
 * is loaded in the new language.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Ionic.Zlib;

using allalor.localization.driver.utils;
using allalor.localization.driver.messaging;
using allalor.common.log;
using allalor.common.resources;
using allalor.localization.driver.replacement;

namespace allalor.localization.driver {
	public class LocalizerManager : ILocalizerManager, IDisposable {
	
				#region Fields
		// Flag to know which initialization mode have been used (Loading all/A single section)
		protected bool m_LoadedAllSection;
		
		// Language defined in the config file. Equal to the locale name
		protected string m_Language = "en";
		
		// Location of the localization XML file.
		protected string m_ResourcePath = "Localization";
		
		/// <summary>
		/// Combined file name used by LoadAllSection; each successful call overwrites it, and a
		/// language change reuses it.
		/// </summary>
		protected string m_AllSectionFileName = "localization_section";
		
		// List of loaded string sections
		protected List<StringSection> m_SectionList;
		
		/// <summary>
		/// Tags that ExecuteReplacement applies in registration order.
		/// </summary>
		protected List<allalor.localization.driver.replacement.IReplacementTag> m_ReplacementTagList;
		
		#endregion
		
		#region static constructor
		/// <summary>
		/// Shared instance created eagerly; it still needs Init before use.
		/// </summary>
		public static ILocalizerManager Instance = new LocalizerManager();
		#endregion //static constructor
		
		/// <summary>
		/// This init method is mandatory after a creation of the LocalizerManager in order for the LocalizerManager to properly work
		/// </summary>
		public LocalizerManager() {
		}
		
		/// <summary>
		/// Sets the resource root and creates empty section and tag lists. Until this runs both
		/// lists are null, so loading, lookups and tag registration throw.
		/// </summary>
		public void Init(string resourcePath) {
			m_ResourcePath = resourcePath;
			m_SectionList  = new List<StringSection>();
			m_ReplacementTagList = new List<allalor.localization.driver.replacement.IReplacementTag>();
		}
		
		/// <summary>
		/// This method MUST be called to correctly dispose of the class.
		/// </summary>
		public void Dispose() {
			// The null checks make a second Dispose call do nothing.
			if(m_SectionList != null) {
				ClearSection();
				m_SectionList=null;
			}
			if(m_ReplacementTagList != null) {
				m_ReplacementTagList.Clear();
				m_ReplacementTagList=null;
			}
		}
		#region Language & Section acquisitions

		/// <summary>
		/// Language of the application
		/// Changes the language for the localized element.
		/// Also changes the language for all the sections. If using LoadAllSection, It will reload the XML file with the new language
		/// If using LoadSection, It will unload all previous section and reloaded them with the new language. 
		/// </summary>
		public string Language {
			get {
            	return m_Language;
			}
			set {
				// Setting the current language again skips the reload.
				if (value == m_Language) {
					return;
				}
				
				m_Language = value;			
				ApplyChangeLanguage();
			}
		} // Language
		
		/// <summary>
		/// Changes all cached string for the new language. 
		/// </summary>
		protected void ApplyChangeLanguage() {
			// Combined mode reloads the same file name, so switching from "en" to "fr" reads
			// Localization/fr/localization_section by default.
			if (m_LoadedAllSection) {
				LoadAllSection(m_AllSectionFileName);
			}
			else {
				// Names are copied first because ClearSection disposes the sections and empties
				// the list. StringSection.Init lowercased them, so the reload requests lowercased
				// resource names.
				List<string> loadedSectionList = new List<string>();
				
				foreach (StringSection section in m_SectionList) {
					loadedSectionList.Add(section.SectionData.sectionName);
				}
				
				// ClearSection also resets the combined-mode flag, which is what lets the
				// LoadSection calls below run.
				ClearSection();
                
				foreach (string sectionName in loadedSectionList) {
					LoadSection(sectionName);
				}
			} // Else
		} // ApplyChangeLanguage
		
		public bool LoadAllSection(string fileName) {
			// Clearing first also resets the mode flag, so a missing resource leaves no sections
			// loaded and the manager in per-section mode.
			ClearSection();
			
			string resourcePath =  m_ResourcePath + "/" + m_Language + "/" + fileName;
			
			TextAsset binary = IglooResourceLoadingWrapper.Load<TextAsset>(resourcePath);
			if (binary == null) {
				Log.Error("LocalizerManager::LoadAllSection --> Resource not found: " + resourcePath);
				return false;
			}
			
			// The payload is zlib-compressed AMF3 holding a list of sections. Any element that is
			// not a LocalizationSection makes the cast throw before anything is added.
			byte[] decompressedData = ZlibStream.UncompressBuffer(binary.bytes);
			List<object> sections = (List<object>) AllalorAMFSerializer.AMF3.deserialize(decompressedData);
			List<LocalizationSection> localizationSectionList = Enumerable.ToList(Enumerable.Cast<LocalizationSection>(sections));
			
			foreach (LocalizationSection localizationSection in localizationSectionList) {
				AddSection(localizationSection);
			}
			
			// Recorded only after success, for use by ApplyChangeLanguage.
			m_AllSectionFileName = fileName;
			m_LoadedAllSection = true;
			
			return true;
		} // LoadAllSection

		public bool LoadSection(string sectionName) {
			// Mixing modes is refused, and only ClearSection resets the flag.
			if (m_LoadedAllSection) {
				throw new System.InvalidOperationException("You should not use LoadSection if you used LoadAllSection");
			}
			
			// A repeat load is logged and reported as success; the name check ignores case.
			if (IsSectionLoaded(sectionName)) {
				Log.Warning("LocalizerManager::LoadSection --> Section is already loaded.");
				return true;
			}
			
			//Loading of the section
			string resourcePath =  m_ResourcePath + "/" + m_Language + "/" + sectionName;
			
			TextAsset binary = IglooResourceLoadingWrapper.Load<TextAsset>(resourcePath);
			if (binary == null){
				Log.Error("LocalizerManager::LoadSection --> Resource not found: " + resourcePath);
				return false;
			}
			
			byte[] decompressedData = ZlibStream.UncompressBuffer(binary.bytes);
			// A per-section file holds a single section rather than a list.
			LocalizationSection localizationSection = (LocalizationSection) AllalorAMFSerializer.AMF3.deserialize(decompressedData);
			
			AddSection(localizationSection);
			
			return true;
		} // LoadSection

		#endregion //Language & Section acquisitions
		
		#region Section Management
		
		public bool IsSectionLoaded(string sectionName) {
			StringSection section = GetSection(sectionName);
			return (section != null);
		}
		
		/// <summary>
		/// There is no duplicate check: a combined file that repeats a name adds both sections, and
		/// GetSection then returns the first.
		/// </summary>
		protected void AddSection(LocalizationSection localizationSection) {
			StringSection stringSection = new StringSection();
			stringSection.Init(localizationSection);
			
			m_SectionList.Add(stringSection);
		}

		/// <summary>
		/// Removing an unknown name only logs an error.
		/// </summary>
		public void RemoveSection(string sectionName) {
            StringSection stringSection = GetSection(sectionName);
			if (stringSection == null) {
     			Log.Error("LocalizerManager::RemoveSection --> Section not found: " + sectionName);
				return;
			}

			m_SectionList.Remove(stringSection);
			stringSection.Dispose();
			stringSection = null;
        } // RemoveSection

		/// <summary>
		/// Disposes every section, empties the list and leaves per-section mode active.
		/// </summary>
		protected void ClearSection() {
			foreach(StringSection section in m_SectionList) {
				section.Dispose();
			}
			m_SectionList.Clear();
			m_LoadedAllSection = false;
		} // ClearSection

		/// <summary>
		/// Lowercases the query and scans the list in order. It matches because StringSection.Init
		/// lowercased the stored names, and a null name throws on ToLower.
		/// </summary>
		protected StringSection GetSection(string sectionName) {
			sectionName = sectionName.ToLower();
		
			foreach(StringSection section in m_SectionList) {
				if(section.SectionData.sectionName == sectionName) {
					return section;
				}
			}
			return null;
		}
		
		#endregion
		#region  Localized String acquisition
	
		public string GetString(LocalizationId localizationId) {
			return GetString(localizationId.sectionName, localizationId.stringGuid);
		}
		
		/// <summary>
		/// A missing section yields the guid itself as the text, so callers still get a displayable
		/// string; found text goes through the replacement tags.
		/// </summary>
		public string GetString(string sectionName, string stringGuid) {
			StringSection section = GetSection(sectionName);
			if (section == null) {
				Log.Error("LocalizerManager::GetString --> Section not found: " + sectionName);
				return stringGuid;
			}

			string stringToReplace = section.GetString(stringGuid);		

			return ExecuteReplacement(stringToReplace);
		}
		
		/// <summary>
		/// Works like the guid overload but falls back to the id's decimal text, so 42 becomes
		/// "42".
		/// </summary>
		public string GetString(string sectionName, long resourceId) {
			StringSection section = GetSection(sectionName);
			if (section == null) {
				Log.Error("LocalizerManager::GetString --> Section not found: " + sectionName);
				return resourceId.ToString();
			}

			string stringToReplace = section.GetString(resourceId);		

			return ExecuteReplacement(stringToReplace);
		}
		
		/// <summary>
		/// Returns the strings defined by the given indexRange.
		/// </summary>
		/// <param name="indexRange">The index range, generated by GetStringIndexRange(), of the strings to return.</param>
		/// <returns>A list containing all strings defined by the given indexRange.</returns>
		public List<string> GetString(LocalizerIndexRange indexRange) {
			// A missing section gives an empty list. A null from the section (range not found or
			// out of bounds) is passed through as is, and replacements are applied in place.
			StringSection section = GetSection(indexRange.SectionName);
			if (section == null) {
				Log.Error("LocalizerManager::GetString --> String Section to not exist: " + indexRange.SectionName);
				return new List<string>();
			}
			
			List<string> stringList = section.GetString(indexRange);
			if (stringList != null) {
				for (int i = 0, l = stringList.Count; i < l; i++) {
					stringList[i] = ExecuteReplacement(stringList[i]);
				}
			}

			return stringList;
		}
		
		/// <summary>
		/// A missing section yields a not-found range of -1..-1 that still carries the requested
		/// section name.
		/// </summary>
		public LocalizerIndexRange GetStringIndexRange(string sectionName, string start) {
			StringSection section = GetSection(sectionName);
			if (section == null) {
				Log.Error("LocalizerManager::GetStringIndexRange --> String Section to not exist");
				LocalizerIndexRange invalidIndexRange = new LocalizerIndexRange() { Start = -1, End = -1, IsFound = false, SectionName = sectionName };
				return invalidIndexRange;
			}
			
			LocalizerIndexRange localizedString = section.GetStringIndexRange(start);
			return localizedString;
		}
		
		/// <summary>
		/// Unlike GetString, an unknown section throws here instead of falling back.
		/// </summary>
		public string GetStringGuid(string sectionName, string localizedString) {
			StringSection section = GetSection(sectionName);
			if (section == null) {
				throw new System.InvalidOperationException("LocalizerManager::GetStringGuid --> Section not found: " + sectionName);
			}

			string guid = section.GetStringGuid(localizedString);		

			return guid;
		}
		
		/// <summary>
		/// indexRange is applied to the section named by sectionName, whatever its own SectionName
		/// says.
		/// </summary>
		public long GetResourceId(string sectionName, LocalizerIndexRange indexRange, int stringIndex) {
			StringSection section = GetSection(sectionName);
			if (section == null) {
				throw new System.InvalidOperationException("LocalizerManager::GetResourceId --> Section not found: " + sectionName);
			}

			long resourceId = section.GetResourceId(indexRange, stringIndex);		
			return resourceId;
		}
		
		public List<long> GetResourceIds(string sectionName, LocalizerIndexRange indexRange) {
			StringSection section = GetSection(sectionName);
			if (section == null) {
				throw new System.InvalidOperationException("LocalizerManager::GetResourceIds --> Section not found: " + sectionName);
			}

			List<long> resourceIds = section.GetResourceIds(indexRange);		
			return resourceIds;
		}
		#endregion //Localized String acquisition

		#region Replacement Tags
		
		/// <summary>
		/// Each tag sees the output of the tags before it. For example, tags "{n}"-&gt;"Bob" then
		/// "Bob"-&gt;"Rob" turn "Hi {n}" into "Hi Bob" and then into "Hi Rob".
		/// </summary>
		protected string ExecuteReplacement(string stringToReplace) {
			string replacedString = stringToReplace;
			foreach(allalor.localization.driver.replacement.IReplacementTag tag in m_ReplacementTagList){
				if(tag.RequiresExecutionOn(replacedString)) {
					replacedString = tag.Execute(replacedString);
				}
			}
			return replacedString;
		}

		/// <summary>
		/// An equal tag is registered only once.
		/// </summary>
		public void RegisterReplacementTag(IReplacementTag tag) {
			if(m_ReplacementTagList.IndexOf(tag) == -1){
				m_ReplacementTagList.Add(tag);
			}
		}
		
		public void UnregisterReplacementTag(IReplacementTag tag) {
			if(m_ReplacementTagList.Contains(tag)) {
				m_ReplacementTagList.Remove(tag);
			}
		}

		/// <summary>
		/// Returns a shallow copy, so changing the returned list does not change the registrations.
		/// </summary>
		public List<IReplacementTag> GetReplacementTagList() {
			return m_ReplacementTagList.GetRange(0, m_ReplacementTagList.Count);
		}

		#endregion Replacement Tags
	}
}
