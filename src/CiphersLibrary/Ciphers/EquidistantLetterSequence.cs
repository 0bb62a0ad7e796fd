namespace CiphersLibrary.Ciphers
{
  using System;
  using System.Text;

  public class EquidistantLetterSequence
  {
    private EquidistantLetterSequenceData m_data;
    private static readonly System.Security.Cryptography.RNGCryptoServiceProvider s_random;

    static EquidistantLetterSequence()
    {
      s_random = new System.Security.Cryptography.RNGCryptoServiceProvider();
    }

    public EquidistantLetterSequence(EquidistantLetterSequenceData data)
    {
      m_data = data;
    }

    public static string Decrypt(string ciphertext, int interval)
    {
      if (0 >= interval)
        return ciphertext;

      string s = CryptographicFormating.RemoveNonAlpha(ciphertext);

      StringBuilder sb = new StringBuilder(1 + s.Length/interval);
      for (int i = 0; i < s.Length; i += interval)
      {
        sb.Append(char.ToLower(s[i]));
      }

      return sb.ToString();
    }

    /// <summary>
    /// Encrypts a plaintext using an equidistant letter sequence transformation. 
    /// </summary>
    /// <param name="plaintext">The plaintext.</param>
    /// <param name="interval">The interval or step size.</param>
    /// <param name="blockSize">The blocking factor.</param>
    /// <param name="pad">Pad the last block.</param>
    /// <returns>A string representing the ciphertext.</returns>
    public static string Encrypt(string plaintext, int interval, int blockSize = 0, bool pad = false)
    {
      if (0 >= interval)
        return plaintext;

      string p = CryptographicFormating.RemoveNonAlpha(plaintext);
      // A plaintext with no letters gives an empty ciphertext.
      int outputLength = Math.Max(0, interval*(p.Length - 1) + 1);
      StringBuilder sb = new StringBuilder(outputLength);
      for (int i = 0; i < outputLength; ++i)
      {
        if (0 == i%interval)
          sb.Append(char.ToUpper(p[i/interval]));
        else
          sb.Append((char) ('A' + NextRandomLetterIndex()));
      }
      return CryptographicFormating.Format(sb.ToString(), blockSize, pad);
    }

    private static int NextRandomLetterIndex()
    {
      byte[] buffer = new byte[1];
      do
      {
        s_random.GetBytes(buffer);
      } while (buffer[0] >= 234); // 234 = 9 * 26, keeps the distribution uniform
      return buffer[0]%26;
    }
  }
}
