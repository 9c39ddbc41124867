using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The save text's encryption: AES with a key and IV derived from the key string, Base64 text out.
/// </summary>
public class Etc {
    public static string EncryptText(string text, string key) {
        using (Aes aes = CreateAes(key)) {
            byte[] plain = Encoding.UTF8.GetBytes(text);
            return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));
        }
    }

    /// <summary>
    /// Throws on text that is not Base64 or was not encrypted with this key.
    /// </summary>
    public static string DecryptText(string text, string key) {
        using (Aes aes = CreateAes(key)) {
            byte[] cipher = Convert.FromBase64String(text);
            return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(cipher, 0, cipher.Length));
        }
    }

    static Aes CreateAes(string key) {
        byte[] keyBytes = Encoding.UTF8.GetBytes(key);
        Aes aes = Aes.Create();
        using (SHA256 sha = SHA256.Create()) {
            aes.Key = sha.ComputeHash(keyBytes);
        }
        using (MD5 md5 = MD5.Create()) {
            aes.IV = md5.ComputeHash(keyBytes);
        }
        return aes;
    }
}
