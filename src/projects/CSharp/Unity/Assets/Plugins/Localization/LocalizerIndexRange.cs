namespace allalor.localization.driver {
	/// <summary>
	/// The indexes, first and last, of the strings of a section found by a search.
	/// </summary>
	public class LocalizerIndexRange {
		
		public string SectionName { get; set; }
		
		public int Start { get; set; }
		
		public int End { get; set; }
		
		public bool IsFound { get; set; }
		
		public int Length {
			get {
				// Both ends count: Start 4 and End 6 give a Length of 3.
				return End - Start + 1;
			}
		}
		
		/// <summary>
		/// Whether the range lies within a list of the given count.
		/// </summary>
		public bool IsValid(int count) {
			// For a count of 7, End may be at most 6.
			return Start >= 0 && End >= Start && End < count;
		}
	}
}
