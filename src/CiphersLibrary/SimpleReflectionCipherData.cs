/*
 * Extends CipherData with a crib, a filename and a thread-pool WaitCallback for the reflection
 * cipher. DisplaySolutions is a local alias for CipherData.UpdateCipher.
 */
namespace CiphersLibrary
{
  using System.Threading;
  using DisplaySolutions = CipherData.UpdateCipher;

  public class SimpleReflectionCipherData : CipherData
  {
    #region Private Fields

    private string m_crib;
    private string m_filename;
    /// <summary>
    /// Neither constructor sets this field; it is only assigned through ThreadTarget.
    /// </summary>
    private WaitCallback m_waitCallback;

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets and sets the crib
    /// </summary>
    public string Crib
    {
      get
      {
        return m_crib;
      }
      set
      {
        m_crib = value;
      }
    }

    /// <summary>
    /// Gets and sets the filename
    /// </summary>
    public string Filename
    {
      get
      {
        return m_filename;
      }
      set
      {
        m_filename = value;
      }
    }

    /// <summary>
    /// Gets and sets the WaitCallback function when used with the ThreadPool
    /// </summary>
    public WaitCallback ThreadTarget
    {
      get
      {
        return m_waitCallback;
      }
      set
      {
        m_waitCallback = value;
      }
    }

    #endregion

    /// <summary>
    /// Leaves the filename and ThreadTarget null and passes no callback to the base constructor.
    /// </summary>
    public SimpleReflectionCipherData(CipherDataDirection cd, string pt, string ct, int blocks, bool pad,
        string crib)
      : base(cd, pt, ct, blocks, pad)
    {
      m_crib = crib;
    }

    /// <summary>
    /// Passes the callback to the base constructor and also keeps the filename.
    /// </summary>
    public SimpleReflectionCipherData(CipherDataDirection cd, string pt, string ct, int blocks, bool pad,
        string crib, string filename, DisplaySolutions callback)
      : base(cd, pt, ct, blocks, pad, callback)
    {
      m_crib = crib;
      m_filename = filename;
    }
  }
}
