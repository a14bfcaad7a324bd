using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Save-file obfuscation: AES-256 (CBC, PKCS7) of the UTF-8 text, stored as base64. Empty text
/// stays empty both ways, so a new empty file reads as no save.
/// </summary>
public class TextCrypt
{
    static readonly byte[] s_key = Encoding.UTF8.GetBytes("HexBlockSaveDataKey0123456789abc");
    static readonly byte[] s_iv = Encoding.UTF8.GetBytes("HexBlockSaveIV01");

    public static string AESEncrypt256(string text)
    {
        if (string.IsNullOrEmpty(text))
            return string.Empty;
        using (Aes aes = CreateAes())
        {
            byte[] plain = Encoding.UTF8.GetBytes(text);
            return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));
        }
    }

    public static string AESDecrypt256(string text)
    {
        if (string.IsNullOrEmpty(text))
            return string.Empty;
        using (Aes aes = CreateAes())
        {
            byte[] cipher = Convert.FromBase64String(text);
            return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(cipher, 0, cipher.Length));
        }
    }

    static Aes CreateAes()
    {
        Aes aes = Aes.Create();
        aes.KeySize = 256;
        aes.Key = s_key;
        aes.IV = s_iv;
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;
        return aes;
    }
}
