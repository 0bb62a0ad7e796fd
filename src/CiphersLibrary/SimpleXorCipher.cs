namespace CiphersLibrary
{
  using System;
  using System.Diagnostics;
  using System.Text;

  /// <summary>
  /// The key length should be shorter than the text (message) length
  /// </summary>
  public class SimpleXorCipher
  {
    #region Public Static Methods

    /// <summary>
    /// Encrypt the plaintext using the supplied key (string) 
    ///         --> does not pad or block output
    /// </summary>
    /// <param name="plaintext">string to encrypt</param>
    /// <param name="key">key (different from the (text) message)</param>
    public static string Encrypt(string plaintext, string key)
    {
      return processStrings(plaintext, key);
    }

    public SimpleXorCipherData Encrypt(SimpleXorCipherData cd)
    {
      int HIGH_NUM = cd.Plaintext.Length;
      StringBuilder sbPlaintext = new StringBuilder(cd.Plaintext);
      StringBuilder sbKeytext = new StringBuilder(HIGH_NUM);
      StringBuilder sbXorText = new StringBuilder(HIGH_NUM);

      int count = HIGH_NUM/cd.Key.Length;
      int remainder = HIGH_NUM%cd.Key.Length;

      // scale the secret key to the plaintext length, even if the plaintext is
      // not a multiple of the key (string).  Remainder is resolved at the end.
      for (int i = 0; i < count; ++i)
      {
        sbKeytext.Append(cd.Key);
      }

      for (int i = 0; i < remainder; ++i)
      {
        sbKeytext.Append(cd.Key[i]);
      }

      Debug.Assert(sbKeytext.Length == sbPlaintext.Length, "length mismatch",
          "sbKeytext.Length should be equal to sbPlaintext.Length");

      for (int i = 0; i < sbPlaintext.Length; i++)
      {
        sbXorText.Append((char) (sbPlaintext[i] ^ sbKeytext[i]));
      }

      cd.Ciphertext = sbXorText.ToString();
      return cd;
    }

    public static string DeriveKey(string plaintext, string ciphertext)
    {
      return processStrings(plaintext, ciphertext);
    }

    public SimpleXorCipherData DeriveKey(SimpleXorCipherData cd)
    {
      cd.Key = processStrings(cd.Plaintext, cd.Ciphertext);
      return cd;
    }

    public static string Decrypt(string ciphertext, string key)
    {
      return processStrings(ciphertext, key);
    }

    public SimpleXorCipherData Decrypt(SimpleXorCipherData cd)
    {
      int HIGH_NUM = cd.Ciphertext.Length;
      StringBuilder sbCiphertext = new StringBuilder(cd.Ciphertext);
      StringBuilder sbKeytext = new StringBuilder(HIGH_NUM);
      StringBuilder sbXorText = new StringBuilder(HIGH_NUM);

      int count = HIGH_NUM/cd.Key.Length;
      int remainder = HIGH_NUM%cd.Key.Length;

      // scale the secret key to the ciphertext length, even if the ciphertext is
      // not a multiple of the key (string).  Remainder is resolved at the end.
      for (int i = 0; i < count; ++i)
      {
        sbKeytext.Append(cd.Key);
      }

      for (int i = 0; i < remainder; ++i)
      {
        sbKeytext.Append(cd.Key[i]);
      }

      Debug.Assert(sbKeytext.Length == sbCiphertext.Length, "length mismatch",
          "sbKeytext.Length should be equal to sbCiphertext.Length");

      for (int i = 0; i < sbCiphertext.Length; i++)
      {
        sbXorText.Append((char) (sbCiphertext[i] ^ sbKeytext[i]));
      }

      cd.Plaintext = sbXorText.ToString();
      return cd;
    }
    #endregion

    #region Private Static Methods

    private static string processStrings(string text1, string text2)
    {
      int HIGH_NUM = Math.Max(text1.Length, text2.Length);
      StringBuilder sbText1 = new StringBuilder(text1);
      StringBuilder sbText2 = new StringBuilder(text2);
      StringBuilder sbXorText = new StringBuilder(HIGH_NUM);
      int count;
      int remainder;

      // an empty message gives an empty result, as nothing can be scaled up to the key
      if (text1.Length == 0)
      {
        return string.Empty;
      }

      // scale the user supplied text (message) if necessary
      if (text1.Length >= text2.Length)
      {
        count = text1.Length/text2.Length;
        remainder = text1.Length%text2.Length;
        sbText2 = new StringBuilder(HIGH_NUM);

        for (int i = 0; i < count; ++i)
        {
          sbText2.Append(text2);
        }

        for (int i = 0; i < remainder; ++i)
        {
          sbText2.Append(text2[i]);
        }
      }
      else
      {
        count = text2.Length/text1.Length;
        remainder = text2.Length%text1.Length;
        sbText1 = new StringBuilder(HIGH_NUM);

        for (int i = 0; i < count; ++i)
        {
          sbText1.Append(text1);
        }

        for (int i = 0; i < remainder; ++i)
        {
          sbText1.Append(text1[i]);
        }
      }

      Debug.Assert(sbText1.Length == sbText2.Length, "length mismatch",
          "sbText1.Length should be equal to sbText2.Length");

      for (int i = 0; i < sbText1.Length; i++)
      {
        sbXorText.Append((char) (sbText1[i] ^ sbText2[i]));
      }

      // return string
      return sbXorText.ToString();
    }

    #endregion

    /* NOTES
         * -----
         * Requires non-zero strings (keys)
         * There is no ASCII verification
         */
  }
}
