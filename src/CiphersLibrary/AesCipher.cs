/*
 * Encrypts and decrypts with AES in CBC mode with PKCS7 padding, on either a string or a whole
 * file, as chosen by the mode of an AesCipherData. Encrypt and Decrypt first set the direction on
 * the data object, then rebuild the cipher from its key, IV and salt materials, then hand the
 * matching transform to Transform, which dispatches on the mode. The cipher and both transforms
 * are instance fields replaced on every call, so one instance should not serve concurrent calls.
 * Strings are converted as UTF-16 bytes, and ciphertext strings as Base64.
 */
namespace CiphersLibrary
{
  using System;
  using System.IO;
  using System.Security.Cryptography;
  using System.Text;

  public class AesCipher
  {
    /// <summary>
    /// All three fields are null until the first Encrypt or Decrypt. The two transforms are created
    /// from this cipher after its key and IV are set.
    /// </summary>
    private RijndaelManaged m_RijndaelManaged; // An instance of RijndaelManaged.
    private ICryptoTransform m_Decryptor; // An instance of Decryptor.
    private ICryptoTransform m_Encryptor; // An instance of Encryptor.

    public AesCipher()
    {
    }

    public string Decrypt(AesCipherData aesCipherData)
    {
      // The direction must be set before Transform runs, because string mode uses it to choose
      // between Base64 decoding and encoding. The caller's object keeps this value.
      aesCipherData.CipherDirection = CipherDataDirection.Decrypt;
      InitializeRijndael(aesCipherData.KeyMaterial, aesCipherData.IvMaterial, aesCipherData.SaltMaterial);
      return Transform(aesCipherData, m_Decryptor);
    }

    public string Encrypt(AesCipherData aesCipherData)
    {
      aesCipherData.CipherDirection = CipherDataDirection.Encrypt;
      InitializeRijndael(aesCipherData.KeyMaterial, aesCipherData.IvMaterial, aesCipherData.SaltMaterial);
      return Transform(aesCipherData, m_Encryptor);
    }

    /// <summary>
    /// Returns null in file mode, since the result is written to the output file. String mode
    /// returns the transformed text, and any other mode throws CryptographicException.
    /// </summary>
    public string Transform(AesCipherData aesCipherData, ICryptoTransform iCryptoTransform)
    {
      switch (aesCipherData.Mode)
      {
        case AesCipherData.OperationalMode.File:
          TransformFile(aesCipherData, iCryptoTransform);
          return null;
        case AesCipherData.OperationalMode.String:
          return TransformString(aesCipherData, iCryptoTransform);
      }
      throw new CryptographicException("Invalid operational mode.");
    }

    /// <summary>
    /// Runs the bytes through the transform in memory and returns the output, or null when bytes is
    /// null. FlushFinalBlock writes the last, padded block; for example, 4 input bytes encrypt to
    /// one 16-byte block.
    /// </summary>
    private static byte[] TransformBytes(byte[] bytes, ICryptoTransform iCryptoTransform)
    {
      byte[] result = null;
      // An empty input is transformed too: its ciphertext is one block of padding.
      if ((bytes != null) && (bytes.LongLength == bytes.Length))
      {
        using (MemoryStream ms = new MemoryStream())
        {
          using (CryptoStream cs = new CryptoStream(ms, iCryptoTransform, CryptoStreamMode.Write))
          {
            cs.Write(bytes, 0, bytes.Length);
            cs.FlushFinalBlock();
            cs.Close();
          }
          result = ms.ToArray();
        }
      }
      return result;
    }

    /// <summary>
    /// Reads the whole input file into memory, then writes the transformed bytes through a
    /// CryptoStream to the output file, which File.Create creates or overwrites. A missing input
    /// file throws FileNotFoundException before any output file is touched.
    /// </summary>
    private static void TransformFile(AesCipherData aesCipherData, ICryptoTransform iCryptoTransform)
    {
      if (File.Exists(aesCipherData.InputFilename))
      {
        byte[] fileData = File.ReadAllBytes(aesCipherData.InputFilename);
        if ((fileData != null) && (fileData.LongLength == fileData.Length))
        {
          // 1 << 14 is a 16384-byte file buffer.
          const int bufferSize = 1 << 14;
          using (FileStream fs = File.Create(aesCipherData.OutputFilename, bufferSize, FileOptions.SequentialScan))
          {
            using (CryptoStream cs = new CryptoStream(fs, iCryptoTransform, CryptoStreamMode.Write))
            {
              cs.Write(fileData, 0, fileData.Length);
              cs.FlushFinalBlock();
              cs.Close();
            }
          }
        }
      }
      else
      {
        throw new FileNotFoundException("The input file does not exist.", aesCipherData.InputFilename);
      }
    }

    private string TransformString(AesCipherData aesCipherData, ICryptoTransform iCryptoTransform)
    {
      switch (aesCipherData.CipherDirection)
      {
        case CipherDataDirection.Decrypt:
          return DecryptString(aesCipherData, iCryptoTransform);
        case CipherDataDirection.Encrypt:
          return EncryptString(aesCipherData, iCryptoTransform);
      }
      throw new CryptographicException("Invalid cipher data direction.");
    }

    /// <summary>
    /// Reverses EncryptString: Base64 text becomes bytes, and the decrypted bytes are read back as
    /// UTF-16, so the text must have been produced with the same key materials. Text that is not
    /// valid Base64 makes Convert throw FormatException.
    /// </summary>
    private string DecryptString(AesCipherData aesCipherData, ICryptoTransform iCryptoTransform)
    {
      byte[] dataBytesDecTrans = Convert.FromBase64String(aesCipherData.Ciphertext);
      byte[] dataBytesPlaintext = TransformBytes(dataBytesDecTrans, iCryptoTransform);
      return Encoding.Unicode.GetString(dataBytesPlaintext);
    }

    /// <summary>
    /// Example: "Hi" becomes 4 UTF-16 bytes, PKCS7 pads them to one 16-byte block, and Base64 turns
    /// that block into 24 characters.
    /// </summary>
    private string EncryptString(AesCipherData aesCipherData, ICryptoTransform iCryptoTransform)
    {
      byte[] dataBytesPlaintext = Encoding.Unicode.GetBytes(aesCipherData.Plaintext);
      byte[] dataBytesEncTrans = TransformBytes(dataBytesPlaintext, iCryptoTransform);
      return Convert.ToBase64String(dataBytesEncTrans);
    }

    private void InitializeRijndael(string keyMaterial, string ivMaterial, string saltMaterial)
    {
      InitializeRijndael(keyMaterial, ivMaterial, saltMaterial, Encoding.Unicode);
    }

    /// <summary>
    /// BlockSize and KeySize are set before IV and Key are assigned, because changing a size
    /// afterwards discards the assigned IV or key. The same salt feeds both derivations. The IV
    /// gets 16 bytes to match the 128-bit block, and the key gets 32 bytes for the 256-bit key
    /// size.
    /// </summary>
    private void InitializeRijndael(string keyMaterial, string ivMaterial, string saltMaterial, Encoding encoding)
    {
      if (m_RijndaelManaged != null)
      {
        // The cipher and transforms of an earlier call are released before they are replaced.
        m_RijndaelManaged.Dispose();
        m_Decryptor.Dispose();
        m_Encryptor.Dispose();
      }
      m_RijndaelManaged = new RijndaelManaged();

      m_RijndaelManaged.BlockSize = 128; // The block size is in bits. AES must have a block size of 128 bits.
      m_RijndaelManaged.KeySize = 256; // The key size in bits.
      m_RijndaelManaged.Mode = CipherMode.CBC;
      m_RijndaelManaged.Padding = PaddingMode.PKCS7;
      byte[] cryptographicSalt = Rfc2898DeriveBytesHelper.GetCryptographicSalt(32, saltMaterial, encoding);

      m_RijndaelManaged.IV = Rfc2898DeriveBytesHelper.GetCryptographicBytes(16, ivMaterial, cryptographicSalt);
      m_RijndaelManaged.Key = Rfc2898DeriveBytesHelper.GetCryptographicBytes(32, keyMaterial, cryptographicSalt);

      // The transforms are created last so that they use the key and IV just assigned.
      m_Decryptor = m_RijndaelManaged.CreateDecryptor();
      m_Encryptor = m_RijndaelManaged.CreateEncryptor();
    }
  }
}
