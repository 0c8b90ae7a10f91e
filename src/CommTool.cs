/*
 * Provides the message helpers: JSON parsing and writing through Newtonsoft.Json, DES encryption
 * and decryption of text carried as Base64, and MD5 signatures over an object's fields.
 * SerializeObject chains JSON writing into Encode, and Decode reverses Encode, so both ends must
 * share KEY_64 and IV_64. SetSign and CheckSign build the same signing string, so a sign made by
 * one is accepted by the other while the fields are unchanged.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.IO;
using BridaNo.Model;
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

class CommTool
{
    public CommTool()
    {
    }

    /// <summary>
    /// KEY_64
    /// </summary>
    private const string KEY_64 = "KEY_PLCH";
    /// <summary>
    /// The DES initialisation vector, also 8 ASCII characters, used by both Encode and Decode.
    /// </summary>
    private const string IV_64 = "00100a!4";
    /// <summary>
    /// 解析json
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="str"></param>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static bool ReadObj<T>(string str, out T obj)
    {
        // Returns false with obj left at default when the text is null or empty, or when
        // deserialization throws. The exception is swallowed.
        obj = default(T);
        if (!string.IsNullOrEmpty(str))
        {
            try
            {
                obj = JsonConvert.DeserializeObject<T>(str);
                return true;
            }
            catch (Exception ex)
            {
                string err = ex.Message;
            }
            finally
            {

            }
        }
        return false;
    }

    public static string ObjtoString(object obj)
    {
        return JsonConvert.SerializeObject(obj);
    }

    /// <summary>
    /// Serializes to JSON, then encrypts, giving Base64 text ready to send.
    /// </summary>
    public static string SerializeObject(object obj)
    {
        return Encode(JsonConvert.SerializeObject(obj));
    }

    /// <summary>
    /// 加密
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static string Encode(string data)
    {
        byte[] byKey = System.Text.ASCIIEncoding.ASCII.GetBytes(KEY_64);
        byte[] byIV = System.Text.ASCIIEncoding.ASCII.GetBytes(IV_64);

        DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
        int i = cryptoProvider.KeySize;
        MemoryStream ms = new MemoryStream();
        CryptoStream cst = new CryptoStream(ms, cryptoProvider.CreateEncryptor(byKey, byIV), CryptoStreamMode.Write);

        StreamWriter sw = new StreamWriter(cst);
        sw.Write(data);
        sw.Flush();
        // The writer must be flushed before FlushFinalBlock so every character reaches the cipher.
        // FlushFinalBlock then pads and writes the last block.
        cst.FlushFinalBlock();
        sw.Flush();
        // GetBuffer can return unused capacity past the data, so only ms.Length bytes are encoded.
        return Convert.ToBase64String(ms.GetBuffer(), 0, (int)ms.Length);
    }

    /// <summary>
    /// Each top-level property except sign and empty values becomes name plus value. The pieces are
    /// sorted with the default string comparer, joined, suffixed with KEY_64 and MD5-hashed into
    /// lowercase hex. Example: {b:2, a:"x"} gives the pieces "b2" and "ax", sorted to "ax","b2", so
    /// "axb2" plus the key is hashed.
    /// </summary>
    public static string SetSign<T>(T model)
    {
        List<string> a = new List<string>();

        JToken myObject = JToken.FromObject(model);
        foreach (JProperty j in myObject)
        {
            if (j.Name == "sign" || string.IsNullOrEmpty(j.Value.ToString())) continue;
            a.Add(string.Format("{0}{1}", j.Name, j.Value));
        }
        a.Sort();
        string key = string.Join(string.Empty, a.ToArray()) + KEY_64;
        return EncodingToMD5(key).ToLower();
    }

    /// <summary>
    /// Rebuilds the signing string the same way from a JSON round trip and compares the hashes
    /// case-insensitively. A model with no sign field leaves sign null, and ToLower then throws.
    /// </summary>
    public static bool CheckSign<T>(T model)
    {
        List<string> a = new List<string>();
        JToken myObject = ((JToken)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(model)));
        string sign = myObject.Value<string>("sign");
        foreach (JProperty j in myObject)
        {
            if (j.Name == "sign" || string.IsNullOrEmpty(j.Value.ToString())) continue;
            a.Add(string.Format("{0}{1}", j.Name, j.Value));
        }
        a.Sort();
        string key = string.Join(string.Empty, a.ToArray()) + KEY_64;
        return EncodingToMD5(key).ToLower() == sign.ToLower();
    }

    /// <summary>
    /// Reads the top-level type field that names the message, giving null if the field is absent.
    /// </summary>
    public static string GetCommand(string jsonStr)
    {
        JToken o = ((JToken)JsonConvert.DeserializeObject(jsonStr));
        return o.Value<string>("type");
    }

    /// <summary>
    /// Returns 32 uppercase hex digits with the hyphens removed. The signing callers lowercase the
    /// result.
    /// </summary>
    public static string EncodingToMD5(string Sourcein)
    {
        MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();
        byte[] data = md5Hasher.ComputeHash(System.Text.Encoding.UTF8.GetBytes(Sourcein));
        return BitConverter.ToString(data).Replace("-", string.Empty);
    }

    /// <summary>
    /// 解密
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static string Decode(string data)
    {
        byte[] byKey = System.Text.ASCIIEncoding.ASCII.GetBytes(KEY_64);
        byte[] byIV = System.Text.ASCIIEncoding.ASCII.GetBytes(IV_64);

        byte[] byEnc;
        try
        {
            // Input that isn't valid Base64 yields null rather than an exception. A wrong key or
            // bad padding still throws during ReadToEnd.
            byEnc = Convert.FromBase64String(data);
        }
        catch
        {
            return null;
        }

        DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
        MemoryStream ms = new MemoryStream(byEnc);
        CryptoStream cst = new CryptoStream(ms, cryptoProvider.CreateDecryptor(byKey, byIV), CryptoStreamMode.Read);
        StreamReader sr = new StreamReader(cst);
        return sr.ReadToEnd();
    }
}
