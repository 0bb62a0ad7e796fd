namespace CiphersLibrary
{
  using System;
  using System.Security.Cryptography;
  using System.Text;

  /// <summary>
  /// Turns text material into key, IV and salt bytes. The same material always gives the same
  /// bytes, so what one run encrypts another run can decrypt.
  /// </summary>
  public static class Rfc2898DeriveBytesHelper
  {
    /// <summary>
    /// The salt is derived from the material with the material's own bytes as seed, padded with
    /// zeros to the eight bytes that Rfc2898DeriveBytes needs at the least.
    /// </summary>
    public static byte[] GetCryptographicSalt(int size, string material, Encoding encoding)
    {
      byte[] seed = encoding.GetBytes(material);
      Array.Resize(ref seed, Math.Max(8, seed.Length));
      return GetCryptographicBytes(size, material, seed);
    }

    public static byte[] GetCryptographicBytes(int size, string material, byte[] salt)
    {
      using (Rfc2898DeriveBytes deriveBytes = new Rfc2898DeriveBytes(material, salt))
      {
        return deriveBytes.GetBytes(size);
      }
    }
  }
}
