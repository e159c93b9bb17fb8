using System;

namespace allalor.localization.driver.replacement {
	public class StringReplacementTag : AbstractReplacementTag {

		protected string tagToReplace;
		
		///<summary>
		///Contructor of the class
		///</summary>
		///<param name="tagToReplace">Tag to replace in the string</param>
		///<param name="replacement">Replacement String</param>
		public StringReplacementTag(string tagToReplace, string replacement) : base(replacement) {
			this.tagToReplace = tagToReplace;
		}
		
		///<see cref="AbstractReplacementTag.Execute()"/>
		public override string Execute(string stringToReplace) {
			// Replaces every occurrence, with ordinal, case-sensitive matching.
			return stringToReplace.Replace(tagToReplace, this.replacement);		
		}
		
		///<see cref="AbstractReplacementTag.RequiresExecutionOn()"/>
		public override bool RequiresExecutionOn(string stringToReplace) {
			// IndexOf(string) compares using the current culture, while Replace above matches
			// ordinally.
			return stringToReplace.IndexOf(tagToReplace) != -1;
		}

		public string TagToReplace {
			get {
				return tagToReplace;
			}
		}
	}
}
