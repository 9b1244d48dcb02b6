// Stand-in for the RFMS library (Rfms.Crypto): AES decryption of what a client sends encrypted (a merchant's
// user name and password). The key is the SHA-256 hash of the key text; AES-256 in CBC mode with PKCS7 padding, UTF-8
// text.
using System.Security.Cryptography;
using System.Text;

namespace Rfms.Crypto
{
    public static class Aes
    {
        public static string Decrypt(byte[] cipherText, string key, byte[] iv)
        {
            using (SHA256 sha = SHA256.Create())
            using (System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipherText, 0, cipherText.Length));
                }
            }
        }
    }
}
