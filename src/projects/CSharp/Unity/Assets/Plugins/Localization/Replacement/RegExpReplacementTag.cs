using System.Text.RegularExpressions;
using System;

namespace allalor.localization.driver.replacement {
	public class RegExpReplacementTag : AbstractReplacementTag {
	
		protected Regex tagToReplace;
	
		///<summary>
		///Contructor of the class
		///</summary>
		///<param name="tagToReplace">Tag to replace in the string via regular expression</param>
		///<param name="replacement">Replacement String</param>
		public RegExpReplacementTag(Regex tagToReplace, string replacement) : base(replacement) {
			this.tagToReplace = tagToReplace;
		}
	
        ///<see cref="AbstractReplacementTag.Execute()"/>
		public override string Execute(string stringToReplace) {
			// The replacement follows Regex substitution syntax, so "$1" or "$$" in it refers to a
			// group or a dollar sign, not literal text.
			return tagToReplace.Replace(stringToReplace, this.replacement);		
		}
		
        ///<see cref="AbstractReplacementTag.RequiresExecutionOn()"/>
		public override bool RequiresExecutionOn(string stringToReplace) {
			// Lets the manager skip Execute when the pattern does not occur.
			return tagToReplace.IsMatch(stringToReplace);
		}
		
		public Regex TagToReplace {
			get {
				return tagToReplace;
			}
		}
	}
}
