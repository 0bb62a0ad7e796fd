/*
 * Carries the inputs for AesCipher: either a text with its direction, or a pair of input and
 * output file paths, together with the key, IV and salt materials. The constructor chosen fixes
 * the mode as String or File. The shorter overloads chain to the full ones and pass empty IV and
 * salt materials.
 */
namespace CiphersLibrary
{
  public class AesCipherData : CipherData
  {
    /// <summary>
    /// AesCipher.Transform dispatches on this value. File returns no text and writes the output
    /// file instead.
    /// </summary>
    public enum OperationalMode
    {
      File,
      String,
    }

    private OperationalMode m_Mode;
    private readonly string m_InputPathFilename;
    private readonly string m_OutputPathFilename;
    private readonly string m_IvMaterial;
    private readonly string m_KeyMaterial;
    private readonly string m_SaltMaterial;

    public string InputFilename
    {
      get
      {
        return m_InputPathFilename;
      }
    }

    public OperationalMode Mode
    {
      get
      {
        return m_Mode;
      }
    }

    public string OutputFilename
    {
      get
      {
        return m_OutputPathFilename;
      }
    }

    public string IvMaterial
    {
      get
      {
        return m_IvMaterial;
      }
    }

    public string KeyMaterial
    {
      get
      {
        return m_KeyMaterial;
      }
    }

    public string SaltMaterial
    {
      get
      {
        return m_SaltMaterial;
      }
    }

    public AesCipherData(CipherDataDirection cd, string s, string key)
      : this(cd, s, key, string.Empty, string.Empty, (UpdateCipher)null)
    {
    }

    public AesCipherData(CipherDataDirection cd, string s, string key, string iv, string salt)
      : this(cd, s, key, iv, salt, (UpdateCipher)null)
    {
    }
    
    /// <summary>
    /// The text and direction go to the base constructor, and the file paths stay null in this
    /// mode.
    /// </summary>
    public AesCipherData(CipherDataDirection cd, string s, string key, string iv, string salt, UpdateCipher callback)
      : base(cd, s, 0, false, callback)
    {
      m_Mode = OperationalMode.String;
      m_KeyMaterial = key;
      m_IvMaterial = iv;
      m_SaltMaterial = salt;
    }

    public AesCipherData(CipherDataDirection cd, string inputFile, string outputFile, string key)
      : this(cd, inputFile, outputFile, key, string.Empty, string.Empty)
    {
    }

    public AesCipherData(CipherDataDirection cd, string inputFile, string outputFile, string key, string iv, string salt)
      : this(cd, inputFile, outputFile, key, iv, salt, null)
    {
    }

    /// <summary>
    /// The base constructor gets no text here, and the callback is assigned through
    /// CallbackUpdateCipher instead of being passed to the base.
    /// </summary>
    public AesCipherData(CipherDataDirection cd, string inputFile, string outputFile, string key, string iv, string salt,
        UpdateCipher callback)
      : base(cd, 0, false)
    {
      m_Mode = OperationalMode.File;

      m_InputPathFilename = inputFile;
      m_OutputPathFilename = outputFile;
      m_KeyMaterial = key;
      m_IvMaterial = iv;
      m_SaltMaterial = salt;
      CallbackUpdateCipher = callback;
    }
  }
}
