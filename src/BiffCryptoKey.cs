using System;
using System.Security.Cryptography;
using System.Text;

namespace Docs.Excel
{
    /// <summary>
    /// Key of RC4 binary document encryption ([MS-OFFCRYPTO] 2.3.6.2), derived from the FILEPASS
    /// salt and the password. Only its first 5 bytes (40 bits) are used: with the block number they
    /// give the RC4 key of each 1024-byte block.
    /// </summary>
    internal class BiffCryptoKey
    {
        private const int KEY_SIZE = 5;

        /// <summary>
        /// The truncated hash: MD5 over 16 copies of (first 5 bytes of MD5(password), salt).
        /// </summary>
        public byte[] CryptoKey;

        public BiffCryptoKey(byte[] salt, string password)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] passwordHash = md5.ComputeHash(Encoding.Unicode.GetBytes(password));

                int unitSize = KEY_SIZE + salt.Length;
                byte[] buffer = new byte[16 * unitSize];
                for (int i = 0; i < 16; i++)
                {
                    Array.Copy(passwordHash, 0, buffer, i * unitSize, KEY_SIZE);
                    Array.Copy(salt, 0, buffer, i * unitSize + KEY_SIZE, salt.Length);
                }

                CryptoKey = new byte[KEY_SIZE];
                Array.Copy(md5.ComputeHash(buffer), CryptoKey, KEY_SIZE);
            }
        }
    }
}
