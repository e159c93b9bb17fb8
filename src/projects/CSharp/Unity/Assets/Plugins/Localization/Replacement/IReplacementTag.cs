namespace allalor.localization.driver.replacement {
	/// <summary>
	/// A tag replaced in the localized strings that hold it.
	/// </summary>
	public interface IReplacementTag {
		
		string Execute(string stringToReplace);
		
		bool RequiresExecutionOn(string stringToReplace);
	}
}
