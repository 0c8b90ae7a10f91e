/*
 * Hashes text or a file's contents with MD5 and returns the digest as 32 uppercase hex digits
 * without hyphens.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;
public sealed class EncryptUtil
{
    public static string Md5(string value)
    {
        // Null or empty input returns null instead of the hash of an empty string.
        if (string.IsNullOrEmpty(value))
        {
            return null;
        }

        MD5 md5 = new MD5CryptoServiceProvider();

        // compute hash from the bytes of text 
        byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(value));
        string enText = BitConverter.ToString(hash);
        enText = enText.Replace("-", string.Empty);
        // Get hash result after compute it 
        return enText;
    }

    public static string GetFileMD5(string filePath)
    {
        // Returns null for an empty path, a missing file or any exception while reading, so
        // callers can't tell these cases apart. The using block closes the stream either way.
        if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
        {
            return null;
        }

        try
        {
            using (FileStream fStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                MD5 md5 = new MD5CryptoServiceProvider();
                byte[] hash = md5.ComputeHash(fStream);
                string value = BitConverter.ToString(hash);
                value = value.Replace("-", string.Empty);
                return value;
            }
        }
        catch (Exception)
        {
            return null;
        }
    }
}
