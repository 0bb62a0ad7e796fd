using System;
using System.Collections;
using System.Collections.Generic;


namespace CiphersLibrary
{
	/// <summary>
	/// Counts characters for cipher analysis and keeps the index of coincidence and estimated
	/// period from the last UpdateStatistics call.
	/// </summary>
	public class FrequencyAnalysis
	{
		private Hashtable charSet;
		private SortedList charSetSorted;

        private double indexOfCoincidence;
        private double periodOfCiphertext;
        public double IndexOfCoincidence
        {
            get { return indexOfCoincidence; }
        }
        public double PeriodOfCiphertext
        {
            get { return periodOfCiphertext; }
        }

        /// <summary>
        /// Upper-cases and strips non-letters first, so the denominators below count only letters A
        /// to Z.
        /// </summary>
        public void UpdateStatistics(string ct)
        {
            ct = ct.ToUpper();
            ct = CryptographicFormating.RemoveNonAlpha(ct);

            SortedList<char, double> freqs = new SortedList<char, double>();

            foreach (char c in ct)
            {
                if (c >= 'A' && c <= 'Z')
                {
                    if (freqs.ContainsKey(c))
                        freqs[c] += 1;
                    else
                        freqs.Add(c, 1);
                }
            }

            // For an empty or one-letter text, c1 - 1 is zero, so the index is left at 0.
            double c1 = ct.Length;
            indexOfCoincidence = 0;
            foreach (KeyValuePair<char, double> kvp in freqs)
            {
                // Sum of n(n-1) / (N(N-1)). For example, "AAB" gives 2/3 * 1/2 for A plus 0 for B,
                // so 1/3.
                indexOfCoincidence += c1 > 1 ? kvp.Value / c1 * ((kvp.Value - 1) / (c1 - 1)) : 0;
            }

            // A text of zero or one letter gives a period of 0 rather than an estimate.
            if (ct.Length > 1)
            {
                double c = ct.Length;
                // Abs keeps the estimate positive when the denominator goes negative. With N = 100
                // and an index of 0.065, the value is 2.7 / (6.435 + 0.065 - 3.8) = 1.0.
                periodOfCiphertext = Math.Abs((0.027 * c) / (((c - 1) * indexOfCoincidence) + 0.065 - (0.038 * c)));
            }
            else
                periodOfCiphertext = 0;

        }

        /// <summary>
        /// Uses the stored index of coincidence from the last UpdateStatistics call together with
        /// this string's length, and overwrites the stored period.
        /// </summary>
        public double GetPeriodOfCiphertext(string ct)
        {
            if (ct.Length > 1)
            {
                double c = ct.Length;
                periodOfCiphertext = Math.Abs((0.027 * c) / (((c - 1) * indexOfCoincidence) + 0.065 - (0.038 * c)));
            }
            else
                periodOfCiphertext = 0;

            return periodOfCiphertext;
        }

        /// <summary>
        /// Counts the occurence of each character in string s.
        /// If there are occurences of a character that isn't in the expected characters, 
        /// then those occurences will not be counted.
        /// The result is returned in a Hashtable.
        /// It is up to the calling program to determine how the Hashtable should be sorted.
        /// </summary>
        /// <param name="s">string to be analyzed.</param>
        /// <param name="set">set of characters to analyze.</param>
        /// <returns>a Hashtable with the count of each character.</returns>
		public Hashtable Analyze(string s, CipherDataCharacterSet set)
		{
			charSet = new Hashtable();
			switch (set)
			{
				case CipherDataCharacterSet.Alphabet:
					s = CryptographicFormating.RemoveNonAlpha(s);
					break;
				case CipherDataCharacterSet.Alphanumeric:
					s = CryptographicFormating.RemoveNonAlphanumeric(s);
					break;
				default:
					break;
			}
			// Counts are case-sensitive, so lower-case letters get their own keys and the alphabet
			// tables below never read them.
			analyze(s);

			switch(set)
			{
				case CipherDataCharacterSet.Alphabet:
					return analysisAlpha(s);
				case CipherDataCharacterSet.Alphanumeric:
					return analysisAlphanumeric(s);
				// Any set other than Alphabet or Alphanumeric returns null after counting.
				default:
					return null;
			}
		}

        /// <summary>
        /// Counts the occurence of each character in string s.
        /// If there are occurences of a character that isn't in the expected characters, 
        /// then those occurences will not be counted.
        /// The result is returned in a SortedList keyed by the count of each character.
        /// </summary>
        /// <param name="s">string to be analyzed.</param>
        /// <param name="set">set of characters to analyze.</param>
        /// <returns>a SortedList of the characters keyed by their count.</returns>
        public SortedList AnalyzeSorted(string s, CipherDataCharacterSet set)
        {
            charSetSorted = new SortedList(26);
            switch (set)
            {
                case CipherDataCharacterSet.Alphabet:
                    s = CryptographicFormating.RemoveNonAlpha(s);
                    break;
                case CipherDataCharacterSet.Alphanumeric:
                    s = CryptographicFormating.RemoveNonAlphanumeric(s);
                    break;
                default:
                    break;
            }
            analyzeSorted(s);

            switch (set)
            {
                case CipherDataCharacterSet.Alphabet:
                    return analysisAlphaSorted(s);
                // Only the Alphabet set yields a result, and every other set returns null.
                default:
                    return null;
            }
        }

		private void analyze(string s)
		{
			foreach(char c in s)
			{
				if (charSet.ContainsKey(c))
				{
					charSet[c] = 1 + Convert.ToInt32(charSet[c]);
				}
				else
				{
					charSet.Add(c, 1);
				}
			}
		}

        private void analyzeSorted(string s)
        {
            foreach (char c in s)
            {
                if (charSetSorted.ContainsKey(c))
                {
                    charSetSorted[c] = 1 + Convert.ToInt32(charSetSorted[c]);
                }
                else
                {
                    charSetSorted.Add(c, 1);
                }
            }
        }

        /// <summary>
        /// Returns a Hashtable containing all alphabetic characters with number of occurrences in string s.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
		private Hashtable analysisAlpha(string s)
		{
			Hashtable caseAnalysis = new Hashtable(26);
            // Seeds all 26 upper-case letters with 0 so that absent letters still appear in the
            // result.
            foreach(char c in "ABCDEFGHIJKLMNOPQRSTUVWXYZ")
			{
				caseAnalysis.Add(c, 0);
			}
			foreach (char c in s)
			{
				if(charSet.ContainsKey(c))
				{
					caseAnalysis[c] = charSet[c];
				}
			}
			
			foreach(DictionaryEntry de in caseAnalysis)
			{
				de.ToString();
			}

			return caseAnalysis;
		}

        /// <summary>
        /// Returns a SortedList containing all alphabetic characters keyed by their number of occurrences in string s.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private SortedList analysisAlphaSorted(string s)
        {
            SortedList anal = new SortedList(26);
            // Letters that never occur get small negative keys, so they sort below every counted
            // letter and their keys stay distinct.
            double dec = -.0000001;
            foreach (char c in "ABCDEFGHIJKLMNOPQRSTUVWXYZ")
            {
                if (charSetSorted.ContainsKey(c))
                {
                    double val = Convert.ToDouble(charSetSorted[c]);
                    // The list is keyed by count, so ties must be broken. Each clash lowers the
                    // key by 1e-7, so two letters with count 3 get 3 and 2.9999999.
                    while (anal.ContainsKey(val) && val > 0)
                        val -= .0000001;

                    // A value pushed to zero or below by repeated clashes is dropped here, and the
                    // loop after this one then re-adds that letter with a negative key.
                    if (val > 0)
                        anal.Add(val, c);
                }
            }
            foreach(char c in "ABCDEFGHIJKLMNOPQRSTUVWXYZ")
            {
                if (!anal.ContainsValue(c))
                {
                    anal.Add(dec, c);
                    dec -= .0000001;
                }
            }
            return anal;
        }

		private Hashtable analysisAlphanumeric(string s)
		{
			Hashtable caseAnalysis = new Hashtable(26);
            // The capacity hint of 26 is below the 36 keys added, so the table simply grows.
            foreach (char c in "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789")
			{
				caseAnalysis.Add(c, 0);
			}
			foreach (char c in s)
			{
				if(charSet.ContainsKey(c))
				{
					caseAnalysis[c] = charSet[c];
				}
			}

			return caseAnalysis;

		}

	}
}
