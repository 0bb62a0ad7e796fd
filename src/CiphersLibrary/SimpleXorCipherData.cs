/*
 * Adds a settable key string to CipherData for the XOR cipher. SimpleXorCipher.DeriveKey writes
 * the derived key back through Key.
 */
namespace CiphersLibrary
{
  public class SimpleXorCipherData : CipherData
  {
    #region Private Fields

    private string m_keyString;

    #endregion

    #region Public Properties

    public string Key
    {
      get
      {
        return m_keyString;
      }
      set
      {
        m_keyString = value;
      }
    }

    #endregion

    #region Ctor

    /// <summary>
    /// Takes a single text for the given direction, while the other overload takes both plaintext
    /// and ciphertext.
    /// </summary>
    public SimpleXorCipherData(CipherDataDirection cd, string text, int blocks, bool pad, string key)
      : base(cd, text, blocks, pad)
    {
      m_keyString = key;
    }

    public SimpleXorCipherData(CipherDataDirection cd, string plaintext, string ciphertext, int blocks, bool pad, string key)
      : base(cd, plaintext, ciphertext, blocks, pad)
    {
      m_keyString = key;
    }

    #endregion
  }
}
