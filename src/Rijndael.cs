using System;
using System.Security.Cryptography;
using System.Text;

namespace LEGO.HeroManager.Cryptography
{
    /// <summary>
    /// The cipher of the figure upload: Encrypt gives the UTF-8 bytes of the Base64 text of the AES
    /// cipher text of the UTF-8 input, and Decrypt undoes it from that text.
    /// </summary>
    public static class Rijndael
    {
        static readonly byte[] Key = Convert.FromBase64String("q0mYc3V9Jx2LwP8tRk4sNf6hZb1GdEa5Tu7Co3Wi9lQ=");
        static readonly byte[] IV = Convert.FromBase64String("Xn2Pv8Lr4Ks6Jd1Hq9Tb3w==");

        public static byte[] Encrypt(string plainText)
        {
            using (Aes aes = Aes.Create())
            {
                byte[] plain = Encoding.UTF8.GetBytes(plainText);
                byte[] cipher = aes.CreateEncryptor(Key, IV).TransformFinalBlock(plain, 0, plain.Length);
                return Encoding.UTF8.GetBytes(Convert.ToBase64String(cipher));
            }
        }

        public static string Decrypt(string cipherText)
        {
            using (Aes aes = Aes.Create())
            {
                byte[] cipher = Convert.FromBase64String(cipherText);
                return Encoding.UTF8.GetString(aes.CreateDecryptor(Key, IV).TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }
    }
}
