/*
 * Base for tags that LocalizerManager applies to looked-up strings. Subclasses decide through
 * RequiresExecutionOn whether to run, and Execute returns the rewritten text using the stored
 * replacement.
 */
namespace allalor.localization.driver.replacement {
	public abstract class AbstractReplacementTag : IReplacementTag {
		
		protected string replacement;
		
		public abstract string Execute(string stringToReplace);
		
		public abstract bool RequiresExecutionOn(string stringToReplace);
		
		///<summary>
		///Contructor of the class
		///</summary>
		///<param name="replacement">Replacement string</param>
		public AbstractReplacementTag(string replacement) {
			this.replacement = replacement;
		}
		
		public string Replacement {
			get {
				return this.replacement;
			}
		}
	}
}
