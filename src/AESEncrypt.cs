/*
 * Encrypts and decrypts UTF-8 text with AES in ECB mode and PKCS7 padding, and carries the
 * ciphertext as Base64. Both directions build a fresh Aes from the key through Create and dispose
 * it after one call.
 */
using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES-128 ECB PKCS7，Base64
/// </summary>
public static class AESEncrypt
{
    public static string Encrypt(string text, string key)
    {
        using (Aes aes = Create(key))
        {
            byte[] plain = Encoding.UTF8.GetBytes(text);
            return Convert.ToBase64String(aes.EncryptEcb(plain, PaddingMode.PKCS7));
        }
    }

    public static string Decrypt(string text, string key)
    {
        using (Aes aes = Create(key))
        {
            byte[] cipher = Convert.FromBase64String(text);
            return Encoding.UTF8.GetString(aes.DecryptEcb(cipher, PaddingMode.PKCS7));
        }
    }

    private static Aes Create(string key)
    {
        Aes aes = Aes.Create();
        // The key's UTF-8 byte count must be 16, 24 or 32, or this setter throws.
        aes.Key = Encoding.UTF8.GetBytes(key);
        return aes;
    }
}
