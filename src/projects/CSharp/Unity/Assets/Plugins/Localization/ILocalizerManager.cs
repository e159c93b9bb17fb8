using allalor.localization.driver.messaging;

namespace allalor.localization.driver {
	/// <summary>
	/// Gives the localized strings of the loaded sections in the active language.
	/// </summary>
	public interface ILocalizerManager {
		
		/// <summary>
		/// A language code; the profile view tests it against "fr".
		/// </summary>
		string Language { get; set; }
		
		void Init(string resourcePath);
		
		bool LoadAllSection(string fileName);
		
		bool LoadSection(string sectionName);
		
		string GetString(LocalizationId localizationId);
	}
}
