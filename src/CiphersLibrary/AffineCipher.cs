/*
 * Performs an affine substitution on letters: the letter at position i (A=1 to Z=26) is replaced
 * by the letter at (multiplier*i + shift) mod 26. Encrypt and Decrypt both rebuild the shared
 * cipher alphabet from the key in the AffineCipherData first. They then pass the text through
 * CryptographicFormating, the letter mapping and CryptographicFormating again, and write the
 * result back into the same object. Because the alphabets are instance state, calls on one
 * instance must not overlap.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace CiphersLibrary
{
    public class AffineCipher
    {
        private char[] pAlphabet;
        private char[] cAlphabet;

        /// <summary>
        /// Lists built from the arrays; plaintextAlphabet stays fixed while ciphertextAlphabet is
        /// overwritten for each key.
        /// </summary>
        private List<char> plaintextAlphabet;
        private List<char> ciphertextAlphabet;

        public AffineCipher()
        {

            pAlphabet = new char[]{'\0', 'A', 'B', 'C','D','E','F','G','H','I','J','K','L','M',
											'N','O','P','Q','R','S','T','U','V','W','X','Y','Z'};
            // Slot 0 carries the count 26, which multiplyShiftAlphabet reads as its loop bound; as
            // char 26 it is not a letter, so lookups for A..Z always land on indexes 1..26.
            pAlphabet[0] = (char)(pAlphabet.Length - 1);

            cAlphabet = new char[]{ '\0', 'A', 'B', 'C','D','E','F','G','H','I','J','K','L','M',
											 'N','O','P','Q','R','S','T','U','V','W','X','Y','Z'};
            cAlphabet[0] = (char)(cAlphabet.Length - 1);

            plaintextAlphabet = new List<char>(pAlphabet);
            ciphertextAlphabet = new List<char>(cAlphabet);

        }

		public AffineCipherData Encrypt(AffineCipherData acd)
		{
            // The alphabet must be rebuilt before encrypt runs, since encrypt reads
            // ciphertextAlphabet.
            multiplyShiftAlphabet(acd.AffineMultiplier, acd.AffineShift);

            acd.Ciphertext = CryptographicFormating.RemovePunctuation(acd.Plaintext);

			acd.Ciphertext = encrypt(acd.Ciphertext);

			acd.Ciphertext = CryptographicFormating.Format(acd.Ciphertext,acd.BlockSize,acd.Pad);

			return acd;
		}

        public AffineCipherData Decrypt(AffineCipherData acd)
        {
            multiplyShiftAlphabet(acd.AffineMultiplier, acd.AffineShift);

            acd.Plaintext = CryptographicFormating.RemovePunctuation(acd.Ciphertext);

            acd.Plaintext = decrypt(acd.Plaintext);

            acd.Plaintext = CryptographicFormating.Format(acd.Plaintext, acd.BlockSize, acd.Pad);

            return acd;
        }

        /// <summary>
        /// Rebuilds the cipher alphabet for each call, so the same AffineCipher can run different
        /// keys one after another. The remainder is taken into 0..25, so a negative multiplier or
        /// shift counts as its positive equivalent, and a result of 0 is read as 26, keeping
        /// indexes within 1..26.
        /// Example: multiplier 3 and shift 1 give A(1) -&gt; 4 -&gt; D, and I(9) -&gt; 28 % 26 = 2
        /// -&gt; B.
        /// </summary>
        private void multiplyShiftAlphabet(int multiplier, int shift)
        {
            for (int i = 1; i <= System.Convert.ToInt32(ciphertextAlphabet[0]); i++)
            {
                int c;
                c = ((multiplier * i + shift) % 26 + 26) % 26;
                if (c == 0)
                {
                    c = 26;
                }
                ciphertextAlphabet[i] = plaintextAlphabet[c];

            }
        }

        private string encrypt(string s)
        {
            System.Text.StringBuilder sc = new System.Text.StringBuilder(s.Length);
            s = s.ToUpper();
            foreach (char ch in s)
            {
                // Characters outside A..Z after upper-casing are copied through unchanged.
                if (ch >= 'A' && ch <= 'Z')
                {
                    // IndexOf gives 1..26 for A..Z, and the keyed alphabet at that index is the
                    // cipher letter; with multiplier 3 and shift 1, C(3) gives 10, which is J.
                    sc.Append(ciphertextAlphabet[plaintextAlphabet.IndexOf(ch)]);
                }
                else
                    sc.Append(ch);
            }
            return sc.ToString();
        }

        private string decrypt(string s)
        {
            System.Text.StringBuilder sc = new System.Text.StringBuilder(s.Length);
            s = s.ToUpper();
            foreach (char ch in s)
            {
                if (ch >= 'A' && ch <= 'Z')
                {
                    // This inverts the mapping only when the multiplier is coprime to 26; with
                    // multiplier 2 and shift 0, A and N both become B and IndexOf returns the
                    // first, A, while a letter absent from the keyed alphabet, such as A, gives -1
                    // and the indexer throws.
                    sc.Append(plaintextAlphabet[ciphertextAlphabet.IndexOf(ch)]);
                }
                else
                    sc.Append(ch);
            }
            // Decrypted text comes back in lower case, while encrypt returns upper case.
            return sc.ToString().ToLower();
        }
    }
}
