/*
 * Answers lookups against one deserialized LocalizationSection. Strings and guids sit in byte
 * arrays as UTF-8 records with a 2-byte big-endian length prefix, read by
 * StringConvertion.ReadUTF. The section's index lists hold offsets into those arrays sorted by
 * guid, by resource id and by text, so each lookup is a binary search that decodes the record at
 * every probed position. Prefix searches remember their last result, so a longer prefix typed next
 * searches only inside the previous bounds. Init must run before any lookup; after Dispose,
 * lookups log and return fallbacks or throw.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using allalor.localization.driver.messaging;
using allalor.localization.driver.utils;
using allalor.common.log;

namespace allalor.localization.driver {
	public class StringSection : IDisposable {
	
		#region Fields

		private LocalizationSection section;
		/// <summary>
		/// Inclusive bounds in sortedByUTF of the last successful prefix search, with its
		/// lowercased prefix below; an empty prefix means nothing is cached.
		/// </summary>
		private int lastSearchStart;
		private int lastSearchEnd;
		private string lastSearch = string.Empty;

		/// <summary>
		/// Results of CompareWithOldSearch: the same prefix, a longer prefix that extends the
		/// cached one, or an unrelated prefix.
		/// </summary>
		private const int SEARCH_IDENTICAL = 0;
		private const int SEARCH_SIMILAR = 1;
		private const int SEARCH_DIFFERENT = -1;
		#endregion Fields

		/// <summary>
		/// section constructor.
		/// </summary>

		public StringSection() {
		}

		/// <summary>
		/// Lowercases the shared section's name in place; LocalizerManager.GetSection relies on
		/// this for case-insensitive matching.
		/// </summary>
		public void Init(LocalizationSection section) {
			this.section = section;
			this.section.sectionName = this.section.sectionName.ToLower();
		}
		
		/// <summary>
		/// Only drops the reference, so later lookups take their no-section branch.
		/// </summary>
		public void Dispose() {
			section = null;
		}

		public LocalizationSection SectionData {
			get {
				return section;
			}
		}

		/// <summary>
		/// Classifies a new prefix against the cached one. With "ca" cached, "ca" gives 0, "cat"
		/// gives 1, and "c" or "cb" give -1. A longer prefix can reuse the old bounds because every
		/// string starting with "cat" also starts with "ca".
		/// </summary>
		protected int CompareWithOldSearch(string search)
		{
			int hasSearchResult = SEARCH_DIFFERENT;
			if (lastSearch == string.Empty) {
				return hasSearchResult;
			}
			
			int searchCompareValue = 0;
			string comparableSearch;
			int currentSearchStringLength = search.Length;
			int oldSearchStringLength = lastSearch.Length;
			// A shorter new prefix may match strings outside the cached range, so it is treated as
			// different.
			if (oldSearchStringLength <= currentSearchStringLength) {
				comparableSearch = search.Substring(0, oldSearchStringLength);
				searchCompareValue = string.CompareOrdinal(lastSearch, comparableSearch);
				if (searchCompareValue == 0) {
					if (oldSearchStringLength == currentSearchStringLength) {
						hasSearchResult = 0;		// Same!
					} else {
						hasSearchResult = 1;		// Smaller!
					}
				}
			}
			
			return hasSearchResult;
		}


		/// <summary>
		/// Returns the string defined by the given stringGuid
		/// </summary>
		/// <param name="stringGuid">Id of the accessed String</param>
		/// <returns>The localized string with the given StringId</returns>
		public string GetString(string stringGuid) {
			// Each sortedByGuid entry pairs a guid offset with a string offset, ordered by ordinal
			// guid, and the search decodes the guid at each probe. An unknown guid returns the
			// guid itself.
			if (section == null) {
				Log.Error("StringSection::GetString --> No Section to search in");
				return stringGuid;
			}
			
			string returnedString = stringGuid;
			
			byte[] guids = section.guids;
			List<List<int>> sortedByGuid = section.sortedByGuid;

			BinarySearchCompare bcs = (middle) => {
				string currentGuid = StringConvertion.ReadUTF(guids, sortedByGuid[middle][0]);
				return string.CompareOrdinal(stringGuid, currentGuid);
			};
			
			int index = BinarySearch(sortedByGuid, bcs);
			
			if (index != -1) {
				returnedString = StringConvertion.ReadUTF(section.strings, sortedByGuid[index][1]);
			} else {
				Log.Info("StringSection::GetString --> String not found for aStringGuid:'" + stringGuid + "'");
			}
					
			return returnedString;
		}
		
		/// <summary>
		/// sortedByResourceId entries pair an id with a string offset, ordered by id, and the sign
		/// of the id difference steers the search. An unknown id returns its decimal text.
		/// </summary>
		public string GetString(long resourceId) {
			if (section == null) {
				Log.Error("StringSection::GetStringByResourceId --> No Section to search in");
				return resourceId.ToString();
			}
			
			string returnedString = resourceId.ToString();
			
			List<List<long>> sortedByResourceId = section.sortedByResourceId;

			BinarySearchCompare bcs = (middle) => {
				long currentResourceId = sortedByResourceId[middle][0];
				return resourceId - currentResourceId;
			};
			
			int index = BinarySearch(sortedByResourceId, bcs);
			
			if (index != -1) {
				returnedString = StringConvertion.ReadUTF(section.strings, Convert.ToInt32(sortedByResourceId[index][1]));
			} else {
				Log.Info("StringSection::GetString --> String not found for resourceId:'" + resourceId + "'");
			}
					
			return returnedString;
		}
		/// <summary>
		/// Returns the index range located by the given startString
		/// </summary>
		/// <param name="startString">The string to use when searching for the index range.</param>
		/// <returns>The LocalizerIndexRange representing the indexes of the found string</returns>
		public LocalizerIndexRange GetStringIndexRange(string startString) {
			// Finds the inclusive run of sortedByUTF entries whose text starts with startString,
			// ignoring case. Null or empty input returns a range carrying only the section name,
			// and a missing section returns null.
			if (section == null) {
				Log.Error("StringSection::GetStringIndexRange --> No Section to search in");
				return null;
			}
			
			LocalizerIndexRange index = new LocalizerIndexRange();
			index.SectionName = section.sectionName;
			if (string.IsNullOrEmpty(startString)) {
				return index;
			}

			startString = startString.ToLower();
			List<int> sortedByUTF = section.sortedByUTF;
			
			int minIndex = 0;
			int maxIndex = sortedByUTF.Count - 1;
			
			int searchCompareValue = CompareWithOldSearch(startString);
			// The same prefix as last time is answered from the cache with no search.
			if (searchCompareValue == SEARCH_IDENTICAL) {
				index.IsFound = true;
				index.Start = lastSearchStart;
				index.End = lastSearchEnd;
				return index;
			} else if (searchCompareValue == SEARCH_SIMILAR) {
				// A longer prefix is searched only inside the previous bounds.
				minIndex = lastSearchStart;
				maxIndex = lastSearchEnd;
			}
			
			byte[] bytes = section.strings;

			 // Each candidate is cut to the prefix length before lowercasing, so "ca" against "Cat
			 // food" compares "ca" with "ca" and counts as a match. The index must order texts so
			 // that all matches for a prefix sit next to each other.
			 BinarySearchCompare bcu = (middle) => {
				string currentString = StringConvertion.ReadUTF(bytes, sortedByUTF[middle]);
				
				int stringlength = startString.Length < currentString.Length ? startString.Length : currentString.Length;
				currentString = currentString.Substring(0, stringlength);
				currentString = currentString.ToLower();
				
				return string.CompareOrdinal(startString, currentString);
			};
			
			// The first search finds the leftmost match within the bounds. The second starts there
			// and runs to the end of the list to find the rightmost, so matches at 4..6 give Start
			// 4 and End 6.
			int firstMatch = BinarySearch(sortedByUTF, bcu, minIndex, maxIndex, true);
			
			if (firstMatch == -1) {
				return index;
			}

			index.Start = firstMatch;
			index.End = BinarySearch(sortedByUTF, bcu, firstMatch, sortedByUTF.Count - 1, false);
			index.IsFound = true;
			
			// The cache is updated only when something was found.
			lastSearch = startString;
			lastSearchStart = index.Start;
			lastSearchEnd = index.End;
			return index;
		}

		
		/// <summary>
		/// Returns the string defined by the given indexRange.
		/// </summary>
		/// <param name="aIndexRange">The index range, generated by methods like GetStringIndexRange(), of the strings to return</param>
		/// <returns>A list containing all the strings with the corresponding given indexRange.</returns>
		public List<string> GetString(LocalizerIndexRange aIndexRange) {
			// Returns null when the section is gone, the range was not found, or its bounds fail
			// IsValid against the index size. LocalizerManager applies replacements afterwards.
			if (section == null) {
				Log.Error("StringSection::GetStringFromIndexRange --> No Section to search in");
				return null;
			}
			
			if (!aIndexRange.IsFound) {
				Log.Error("StringSection::GetStringFromIndexRange --> Item was not found");
				return null;
			}
			
			if (!aIndexRange.IsValid(section.sortedByUTF.Count)) {
				Log.Error("StringSection::GetStringFromIndexRange --> The index are invalid : " + aIndexRange.Start + " " + aIndexRange.End);
				return null;
			}
			
			// Bounds are inclusive, so Start 3 and End 5 yield three strings.
			int numberOfStrings = aIndexRange.End - aIndexRange.Start + 1;
			List<string> strings = new List<string>(numberOfStrings);
			
			byte[] sourceBytes = section.strings;
			List<int> sortedByUTF = section.sortedByUTF;
			int offset = aIndexRange.Start;
			
			for (int i = 0; i < numberOfStrings; i++) {
				strings.Add(StringConvertion.ReadUTF(sourceBytes, sortedByUTF[offset]));
				offset++;
			}

			return strings;
		}
		
		/// <summary>
		/// Returns the guid associated with the string content.
		/// </summary>
		/// <param name="localizedString">The string to find the guid of.</param>
		/// <returns>The GUID corresponding to the given string.</returns>
		public string GetStringGuid(string localizedString) {
			// Runs an exact, case-sensitive ordinal search over sortedByUTF, then scans
			// sortedByGuid for the entry pointing at the same string offset. Returns an empty
			// string when nothing is found.
			if (section == null) {
				throw new System.InvalidOperationException("StringSection::GetStringGuid --> No Section to search in");
			}
			
			string returnedString = string.Empty;
			
			List<int> sortedByUTF = section.sortedByUTF;
			byte[] bytes = section.strings;
			
			BinarySearchCompare bcv = (middle) => {
				string currentString = StringConvertion.ReadUTF(bytes, sortedByUTF[middle]);
				return string.CompareOrdinal(localizedString, currentString);
			};
			
			int firstMatch = BinarySearch(sortedByUTF, bcv);
			
			if (firstMatch != -1) {
				int utf = sortedByUTF[firstMatch];
				foreach(List<int> localizedGuid in section.sortedByGuid) {
					if(localizedGuid[1] == utf) {
						returnedString = StringConvertion.ReadUTF(section.guids, localizedGuid[0]);
						break;
					}
				}
			} else {
				Log.Info("StringSection::GetStringGuid --> Guid not found for localizedString:'" + localizedString + "'");
			}
			
			return returnedString;
		}
		
		/// <summary>
		/// resourceIdSortedByUTF runs parallel to sortedByUTF, and stringIndex counts from the
		/// range start, so Start 10 with stringIndex 2 reads element 12. Invalid input logs an
		/// error and returns 0.
		/// </summary>
		public long GetResourceId(LocalizerIndexRange indexRange, int stringIndex) {
			if (section == null) {
				throw new System.InvalidOperationException("StringSection::GetResourceId --> No Section to search in");
			}
			
			long resourceId = 0;  
			
			if (!indexRange.IsValid(section.resourceIdSortedByUTF.Count) || !indexRange.IsFound) {
				Log.Error("StringSection::GetResourceId --> IndexRange is invalid.");
				return resourceId;
			}
			
			if (stringIndex < 0 || stringIndex >= indexRange.Length) {
				Log.Error("StringSection::GetResourceId --> string index is invalid.");
				return resourceId;
			}
			 
			resourceId = section.resourceIdSortedByUTF[stringIndex + indexRange.Start];
						
			return resourceId;
		} 
		
		/// <summary>
		/// Collects Length ids from Start onward in text order; invalid input gives an empty list.
		/// </summary>
		public List<long> GetResourceIds(LocalizerIndexRange indexRange) {
			if (section == null) {
				throw new System.InvalidOperationException("StringSection::GetResourceId --> No Section to search in");
			}
					
			List<long> resourceIds = new List<long>();
			if (!indexRange.IsValid(section.resourceIdSortedByUTF.Count) || !indexRange.IsFound) {
				Log.Error("StringSection::GetResourceId --> IndexRange is invalid.");
				return resourceIds;
			}
			
			int end = indexRange.Start + indexRange.Length;
			for(int i = indexRange.Start; i < end; ++i) {
				resourceIds.Add(section.resourceIdSortedByUTF[i]);
			}
						
			return resourceIds;
		}	
		
		/// <summary>
		/// Returns all strings in this section
		/// </summary>
		internal List<string> GetStrings() {
			// Decodes every string in sortedByUTF order, and throws after Dispose.
			if (section == null) {
				throw new System.InvalidOperationException("StringSection::GetStrings --> No Section to search in");
			}
			
			List<string> returnedStrings = new List<string>();
			
			List<int> sortedByUTF = section.sortedByUTF;
			for(int i = 0, l = sortedByUTF.Count; i < l; ++i) {
				returnedStrings.Add(StringConvertion.ReadUTF(section.strings, sortedByUTF[i]));
			}
			
			return returnedStrings;
		}
		 
		/// <summary>
		/// A positive value means the target lies after the probed index, a negative one before it,
		/// and zero is a match. The long return type holds resource id differences.
		/// </summary>
		protected delegate long BinarySearchCompare(int middle);
		
		/// <summary>
		/// Plain binary search that returns any matching index or -1; an empty list returns -1 at
		/// once.
		/// </summary>
		protected int BinarySearch(IList list, BinarySearchCompare compareMethod) {
			int start = 0;
			int end = list.Count - 1;

			while (start <= end) {
				int middle = (start + end) / 2;
				long compareValue = compareMethod(middle);
				
				if (compareValue == 0) {
					return middle;
				} else if (compareValue > 0) {
					start = middle + 1;
				} else if (compareValue < 0) {
					end   = middle - 1;
				}
			}

			return -1;
		}
		
		/// <summary>
		/// Bounded search that keeps going after a match, leftward when findFirst is set and
		/// rightward otherwise, so it returns the leftmost or rightmost match in start..end, or -1.
		/// With matches at 4..6 in 0..9 and findFirst set, it hits 4, narrows to 0..3, finds
		/// nothing more and returns 4.
		/// </summary>
		protected int BinarySearch(IList list, BinarySearchCompare compareMethod, int start, int end, bool findFirst) {
			int result = -1;
		
			while (start <= end) {
				int middle = (start + end) / 2;
				long compareValue = compareMethod(middle);
				
				if (compareValue == 0) {//We found a string that matches
					if (findFirst) {
						end = middle - 1;
					} else {
						start = middle + 1;
					}
					
					if (middle == result) {
						break;
					}
					
					result = middle;
				} else if (compareValue > 0) {
					start = middle + 1;
				} else if (compareValue < 0) {
					end = middle - 1;
				}
			}
			
			return result;
		}
	}
}
