/*
 * Holds four fixed tables of English text statistics in static SortedList fields, filled once by
 * the static constructor and exposed through get-only static properties. The letter table is keyed
 * by each letter's frequency, so its natural order runs from the rarest letter to the most common.
 * The word, trigram and bigram tables are keyed by integer rank starting at 1. Every entry is
 * lowercase, so callers comparing against uppercase text, such as the counts FrequencyAnalysis
 * builds, must fold case first. The properties return the live shared lists, so a change made by
 * one caller is seen by every other caller.
 */
using System.Collections;

namespace CiphersLibrary
{
	public class EnglishFrequencies
	{
        /// <summary>
        /// Maps a frequency (double) to its letter (char). Keys are compared numerically, so the 26
        /// frequencies must all differ or Add throws during type initialization.
        /// </summary>
        private static SortedList englishFrequencies1Letter;
		/// <summary>
		/// Maps a rank (int) to a word, with ranks 1 through 116 added in order.
		/// </summary>
		private static SortedList englishFrequenciesCommonWords;
		/// <summary>
		/// Maps a rank (int) to a three-letter string, with ranks 1 to 13.
		/// </summary>
		private static SortedList englishFrequenciescommonTrigrams;
		/// <summary>
		/// Maps a rank (int) to a two-letter string, with ranks 1 to 27.
		/// </summary>
		private static SortedList englishFrequenciescommonBigrams;

		/// <summary>
		/// Returns the shared list itself, not a copy. Because SortedList orders by key,
		/// GetByIndex(0) yields 'z' (.0007836) and GetByIndex(25) yields 'e' (.1041442).
		/// </summary>
		public static SortedList SingleLetterFrequencies 
		{
			get 
			{
				return englishFrequencies1Letter; 
			}
		}
		/// <summary>
		/// Lookup is by int rank, so CommonWords[1] is "the". An absent rank such as 0 returns null
		/// rather than throwing.
		/// </summary>
		public static SortedList CommonWords 
		{
			get 
			{
				return englishFrequenciesCommonWords; 
			}
		}
		/// <summary>
		/// Uses the same rank keying as CommonWords: Trigrams[1] is "the" and Count is 13.
		/// </summary>
		public static SortedList Trigrams
		{
			get 
			{
				return englishFrequenciescommonTrigrams; 
			}
		}
		/// <summary>
		/// Bigrams[1] is "th", and the ranks run from 1 to 27 with no gaps.
		/// </summary>
		public static SortedList Bigrams
		{
			get 
			{
				return englishFrequenciescommonBigrams; 
			}
		}

		/// <summary>
		/// The runtime runs this once, before the first use of any property, so callers only ever
		/// see complete tables. An exception here, such as one from a duplicate key, would make
		/// every later access to the class fail with a type initialization error.
		/// </summary>
		static EnglishFrequencies()
		{
			// Capacity 26 matches the entry count, so the list never grows. Because the letter is
			// the value and the frequency is the key, finding a given letter needs IndexOfValue or
			// ContainsValue; for example, IndexOfValue('e') is 25 and IndexOfValue('t') is 24.
			englishFrequencies1Letter = new SortedList(26);
			englishFrequencies1Letter.Add(.0651738, 'a');
			englishFrequencies1Letter.Add(.0124248, 'b');
			englishFrequencies1Letter.Add(.0217339, 'c');
			englishFrequencies1Letter.Add(.0349835, 'd');
			englishFrequencies1Letter.Add(.1041442, 'e');
			englishFrequencies1Letter.Add(.0197881, 'f');
			englishFrequencies1Letter.Add(.0158610, 'g');
			englishFrequencies1Letter.Add(.0492888, 'h');
			englishFrequencies1Letter.Add(.0558094, 'i');
			englishFrequencies1Letter.Add(.0009033, 'j');
			englishFrequencies1Letter.Add(.0050529, 'k');
			englishFrequencies1Letter.Add(.0331490, 'l');
			englishFrequencies1Letter.Add(.0202124, 'm');
			englishFrequencies1Letter.Add(.0564513, 'n');
			englishFrequencies1Letter.Add(.0596302, 'o');
			englishFrequencies1Letter.Add(.0137645, 'p');
			englishFrequencies1Letter.Add(.0008606, 'q');
			englishFrequencies1Letter.Add(.0497563, 'r');
			englishFrequencies1Letter.Add(.0515760, 's');
			englishFrequencies1Letter.Add(.0729357, 't');
			englishFrequencies1Letter.Add(.0225134, 'u');
			englishFrequencies1Letter.Add(.0082903, 'v');
			englishFrequencies1Letter.Add(.0171272, 'w');
			englishFrequencies1Letter.Add(.0013682, 'x');
			englishFrequencies1Letter.Add(.0145984, 'y');
			englishFrequencies1Letter.Add(.0007836, 'z');

			// No capacity is given, so the list grows as entries are added. The keys are
			// consecutive ranks, so a rank's position is the rank minus 1; for example, rank 1
			// "the" sits at index 0. Values are not checked for uniqueness, so "than" is stored
			// under both 63 and 102, and IndexOfValue("than") returns 62.
			englishFrequenciesCommonWords = new SortedList();
			englishFrequenciesCommonWords.Add(1, "the");
			englishFrequenciesCommonWords.Add(2, "of");
			englishFrequenciesCommonWords.Add(3, "and");
			englishFrequenciesCommonWords.Add(4, "to");
			englishFrequenciesCommonWords.Add(5, "in");
			englishFrequenciesCommonWords.Add(6, "is");
			englishFrequenciesCommonWords.Add(7, "that");
			englishFrequenciesCommonWords.Add(8, "be");
			englishFrequenciesCommonWords.Add(9, "it");
			englishFrequenciesCommonWords.Add(10, "by");
			englishFrequenciesCommonWords.Add(11, "are");
			englishFrequenciesCommonWords.Add(12, "for");
			englishFrequenciesCommonWords.Add(13, "was");
			englishFrequenciesCommonWords.Add(14, "as");
			englishFrequenciesCommonWords.Add(15, "he");
			englishFrequenciesCommonWords.Add(16, "with");
			englishFrequenciesCommonWords.Add(17, "on");
			englishFrequenciesCommonWords.Add(18, "his");
			englishFrequenciesCommonWords.Add(19, "at");
			englishFrequenciesCommonWords.Add(20, "which");
			englishFrequenciesCommonWords.Add(21, "but");
			englishFrequenciesCommonWords.Add(22, "from");
			englishFrequenciesCommonWords.Add(23, "has");
			englishFrequenciesCommonWords.Add(24, "this");
			englishFrequenciesCommonWords.Add(25, "will");
			englishFrequenciesCommonWords.Add(26, "one");
			englishFrequenciesCommonWords.Add(27, "have");
			englishFrequenciesCommonWords.Add(28, "not");
			englishFrequenciesCommonWords.Add(29, "were");
			englishFrequenciesCommonWords.Add(30, "or");
			englishFrequenciesCommonWords.Add(31, "all");
			englishFrequenciesCommonWords.Add(32, "their");
			englishFrequenciesCommonWords.Add(33, "an");
			englishFrequenciesCommonWords.Add(34, "there");
			englishFrequenciesCommonWords.Add(35, "been");
			englishFrequenciesCommonWords.Add(36, "many");
			englishFrequenciesCommonWords.Add(37, "more");
			englishFrequenciesCommonWords.Add(38, "so");
			englishFrequenciesCommonWords.Add(39, "when");
			englishFrequenciesCommonWords.Add(40, "had");
			englishFrequenciesCommonWords.Add(41, "may");
			englishFrequenciesCommonWords.Add(42, "today");
			englishFrequenciesCommonWords.Add(43, "who");
			englishFrequenciesCommonWords.Add(44, "would");
			englishFrequenciesCommonWords.Add(45, "time");
			englishFrequenciesCommonWords.Add(46, "we");
			englishFrequenciesCommonWords.Add(47, "about");
			englishFrequenciesCommonWords.Add(48, "after");
			englishFrequenciesCommonWords.Add(49, "dollars");
			englishFrequenciesCommonWords.Add(50, "if");
			englishFrequenciesCommonWords.Add(51, "my");
			englishFrequenciesCommonWords.Add(52, "other");
			englishFrequenciesCommonWords.Add(53, "some");
			englishFrequenciesCommonWords.Add(54, "them");
			englishFrequenciesCommonWords.Add(55, "being");
			englishFrequenciesCommonWords.Add(56, "its");
			englishFrequenciesCommonWords.Add(57, "no");
			englishFrequenciesCommonWords.Add(58, "only");
			englishFrequenciesCommonWords.Add(59, "very");
			englishFrequenciesCommonWords.Add(60, "you");
			englishFrequenciesCommonWords.Add(61, "into");
			englishFrequenciesCommonWords.Add(62, "most");
			englishFrequenciesCommonWords.Add(63, "than");
			englishFrequenciesCommonWords.Add(64, "they");
			englishFrequenciesCommonWords.Add(65, "day");
			englishFrequenciesCommonWords.Add(66, "even");
			englishFrequenciesCommonWords.Add(67, "made");
			englishFrequenciesCommonWords.Add(68, "out");
			englishFrequenciesCommonWords.Add(69, "first");
			englishFrequenciesCommonWords.Add(70, "must");
			englishFrequenciesCommonWords.Add(71, "these");
			englishFrequenciesCommonWords.Add(72, "can");
			englishFrequenciesCommonWords.Add(73, "every");
			englishFrequenciesCommonWords.Add(74, "found");
			englishFrequenciesCommonWords.Add(75, "her");
			englishFrequenciesCommonWords.Add(76, "here");
			englishFrequenciesCommonWords.Add(77, "last");
			englishFrequenciesCommonWords.Add(78, "new");
			englishFrequenciesCommonWords.Add(79, "now");
			englishFrequenciesCommonWords.Add(80, "public");
			englishFrequenciesCommonWords.Add(81, "said");
			englishFrequenciesCommonWords.Add(82, "since");
			englishFrequenciesCommonWords.Add(83, "still");
			englishFrequenciesCommonWords.Add(84, "such");
			englishFrequenciesCommonWords.Add(85, "under");
			englishFrequenciesCommonWords.Add(86, "up");
			englishFrequenciesCommonWords.Add(87, "war");
			englishFrequenciesCommonWords.Add(88, "ware");
			englishFrequenciesCommonWords.Add(89, "well");
			englishFrequenciesCommonWords.Add(90, "while");
			englishFrequenciesCommonWords.Add(91, "before");
			englishFrequenciesCommonWords.Add(92, "good");
            englishFrequenciesCommonWords.Add(93, "him");
            englishFrequenciesCommonWords.Add(94, "large");
            englishFrequenciesCommonWords.Add(95, "like");
            englishFrequenciesCommonWords.Add(96, "our");
            englishFrequenciesCommonWords.Add(97, "take");
            englishFrequenciesCommonWords.Add(98, "upon");
            englishFrequenciesCommonWords.Add(99, "what");
            englishFrequenciesCommonWords.Add(100, "make");
		    englishFrequenciesCommonWords.Add(101, "long");
            englishFrequenciesCommonWords.Add(102, "than");

            // Entries 103 to 116 continue the same consecutive ranking. Any code that iterates the
            // whole list or reads Count (116) therefore includes them along with the general words
            // above.
            englishFrequenciesCommonWords.Add(103, "kentucky");
            englishFrequenciesCommonWords.Add(104, "qvx");
            englishFrequenciesCommonWords.Add(105, "crypto");
            englishFrequenciesCommonWords.Add(106, "cipher");
            englishFrequenciesCommonWords.Add(107, "class");
            englishFrequenciesCommonWords.Add(108, "bengal");
            englishFrequenciesCommonWords.Add(109, "ohio");
            englishFrequenciesCommonWords.Add(110, "transposition");
            englishFrequenciesCommonWords.Add(111, "caesar");
            englishFrequenciesCommonWords.Add(112, "column");
            englishFrequenciesCommonWords.Add(113, "key");
            englishFrequenciesCommonWords.Add(114, "keyword");
            englishFrequenciesCommonWords.Add(115, "math");
            englishFrequenciesCommonWords.Add(116, "nsa");

			// Every key here is an int, as in the other rank tables. Mixing key types within one
			// SortedList would make its key comparisons throw.
			englishFrequenciescommonTrigrams= new SortedList();
			englishFrequenciescommonTrigrams.Add(1, "the");
			englishFrequenciescommonTrigrams.Add(2, "and");
			englishFrequenciescommonTrigrams.Add(3, "tha");
			englishFrequenciescommonTrigrams.Add(4, "ent");
			englishFrequenciescommonTrigrams.Add(5, "ion");
			englishFrequenciescommonTrigrams.Add(6, "tio");
			englishFrequenciescommonTrigrams.Add(7, "for");
			englishFrequenciescommonTrigrams.Add(8, "nde");
			englishFrequenciescommonTrigrams.Add(9, "has");
			englishFrequenciescommonTrigrams.Add(10, "nce");
			englishFrequenciescommonTrigrams.Add(11, "tis");
			englishFrequenciescommonTrigrams.Add(12, "oft");
			englishFrequenciescommonTrigrams.Add(13, "men");

			// The values are two lowercase letters each, keyed 1 to 27. Matching them against
			// uppercase text, such as the letters FrequencyAnalysis counts, needs case folding
			// first.
			englishFrequenciescommonBigrams= new SortedList();
			englishFrequenciescommonBigrams.Add(1, "th");
			englishFrequenciescommonBigrams.Add(2, "he");
			englishFrequenciescommonBigrams.Add(3, "an");
			englishFrequenciescommonBigrams.Add(4, "in");
			englishFrequenciescommonBigrams.Add(5, "er");
			englishFrequenciescommonBigrams.Add(6, "on");
			englishFrequenciescommonBigrams.Add(7, "re");
			englishFrequenciescommonBigrams.Add(8, "ed");
			englishFrequenciescommonBigrams.Add(9, "nd");
			englishFrequenciescommonBigrams.Add(10, "ha");
			englishFrequenciescommonBigrams.Add(11, "at");
			englishFrequenciescommonBigrams.Add(12, "en");
			englishFrequenciescommonBigrams.Add(13, "es");
			englishFrequenciescommonBigrams.Add(14, "of");
			englishFrequenciescommonBigrams.Add(15, "nt");
			englishFrequenciescommonBigrams.Add(16, "ea");
			englishFrequenciescommonBigrams.Add(17, "ti");
			englishFrequenciescommonBigrams.Add(18, "to");
			englishFrequenciescommonBigrams.Add(19, "io");
			englishFrequenciescommonBigrams.Add(20, "le");
			englishFrequenciescommonBigrams.Add(21, "is");
			englishFrequenciescommonBigrams.Add(22, "ou");
			englishFrequenciescommonBigrams.Add(23, "ar");
			englishFrequenciescommonBigrams.Add(24, "as");
			englishFrequenciescommonBigrams.Add(25, "de");
			englishFrequenciescommonBigrams.Add(26, "rt");
			englishFrequenciescommonBigrams.Add(27, "ve");
		}
	}
}
