/*
 * Replaces each letter with the one 13 places further along the alphabet, wrapping at the end.
 * Because this shift is its own inverse, encrypt and decrypt map letters the same way. The public
 * methods strip punctuation, map the letters, group the output with CryptographicFormating.Format,
 * then set the case: upper for ciphertext and lower for plaintext.
 */
namespace CiphersLibrary
{
  using System;
  using System.Text;
  using System.Collections.Generic;

  public class SimpleReflectionCipher
  {
    #region Private Static Fields

    private static readonly List<char> plaintextAlphabet;
    private static readonly List<char> ciphertextAlphabet;

    #endregion

    #region Ctor (static)

    static SimpleReflectionCipher()
    {
      plaintextAlphabet = new List<char>();
      for (int i = 0; i < 26; i++)
      {
        plaintextAlphabet.Add((char) ('A' + i));
      }

      // Position i of this list holds the letter 13 places after position i of plaintextAlphabet,
      // wrapping at the end; for example, A at index 0 pairs with N.
      string upperCiphertext = "NOPQRSTUVWXYZABCDEFGHIJKLM";
      ciphertextAlphabet = new List<char>(upperCiphertext);
    }

    #endregion

    #region Public Static Methods

    public static string Encrypt(string p, int blockSize, bool pad)
    {
      p = CryptographicFormating.RemovePunctuation(p);
      p = encrypt(p);
      p = CryptographicFormating.Format(p, blockSize, pad);
      p = p.ToUpper();
      return p;
    }

    public static string Decrypt(string c, int blockSize, bool pad)
    {
      c = CryptographicFormating.RemovePunctuation(c);
      c = decrypt(c);
      c = CryptographicFormating.Format(c, blockSize, pad);
      c = c.ToLower();
      return c;
    }

    #endregion

    #region Private Static Methods

    /// <summary>
    /// The input is upper-cased first so that lowercase letters are mapped too, and every character
    /// outside A to Z passes through unchanged. Example: "Hello" gives "URYYB".
    /// </summary>
    private static string encrypt(string s)
    {
      StringBuilder sb = new StringBuilder(s.Length);

      s = s.ToUpper();
      foreach (char x in s)
      {
        if (x < 'A' || x > 'Z')
          sb.Append(x);
        else
        {
          sb.Append(ciphertextAlphabet[plaintextAlphabet.IndexOf(x)]);
        }
      }

      return sb.ToString();
    }

    /// <summary>
    /// Finds the letter's index in the ciphertext list and appends the plaintext letter at that
    /// index. Since the shift is 13, "URYYB" gives "HELLO".
    /// </summary>
    private static string decrypt(string s)
    {
      StringBuilder sb = new StringBuilder(s.Length);

      s = s.ToUpper();
      foreach (char x in s)
      {
        if (x < 'A' || x > 'Z')
          sb.Append(x);
        else
        {
          sb.Append(plaintextAlphabet[ciphertextAlphabet.IndexOf(x)]);
        }
      }

      return sb.ToString();
    }

    #endregion

    /* NOTES
         * -----
         * NOPQRSTUVWXYZABCDEFGHIJKLM -> replace ABCDEFGHIJKLMNOPQRSTUVWXYZ
         */
  }
}
