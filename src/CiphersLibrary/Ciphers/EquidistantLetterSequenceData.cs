/*
 * Holds the inputs for an equidistant letter sequence: the text with every non-letter removed, the
 * block size, the padding flag, and a step interval limited to 1 through 1024.
 */
namespace CiphersLibrary.Ciphers
{
  using System;

  public class EquidistantLetterSequenceData : CipherData
  {
    private static readonly int IntervalMax = 1024;
    private static readonly int IntervalMin = 1;

    private int m_interval;

    public int Interval
    {
      get
      {
        return m_interval;
      }
      set
      {
        // Example: 0 or 1025 throws ArgumentOutOfRangeException and leaves the previous interval
        // in place.
        if (value > IntervalMax || value < IntervalMin)
          throw new ArgumentOutOfRangeException("value", value,
            string.Format("Value must be between {0} and {1} (inclusive)", IntervalMin, IntervalMax));
        m_interval = value;
      }
    }

    public EquidistantLetterSequenceData(CipherDataDirection cd, string s, int blocks, bool pad, int interval)
    {
      m_cipherDirection = cd;
      switch (cd)
      {
        case CipherDataDirection.Decrypt:
          m_ciphertext = CryptographicFormating.RemoveNonAlpha(s);
          break;
        case CipherDataDirection.Encrypt:
          m_plaintext = CryptographicFormating.RemoveNonAlpha(s);
          break;
        // Any direction other than Decrypt or Encrypt is rejected.
        default:
          throw new ArgumentOutOfRangeException(
              "Expected CipherDataDirection to be either Decrypt or Encrypt", (Exception) null);
      }
      m_blockSize = blocks;
      m_pad = pad;
      // The interval is assigned through the property so that the range check applies. An
      // out-of-range interval throws after the other fields are already set.
      Interval = interval;
    }
  }
}
