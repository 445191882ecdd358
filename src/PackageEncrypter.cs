using System;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// Encrypts a zipped OOXML package with a password (ECMA-376 standard encryption). The result
    /// is the EncryptedPackage stream; encryptionInfo gives the EncryptionInfo stream to store
    /// beside it in a compound file.
    /// </summary>
    internal class PackageEncrypter
    {
        private const int BLOCK_SIZE = 16;

        private byte[] package;

        public EncryptionInfo encryptionInfo;

        public PackageEncrypter(Stream packageStream)
        {
            MemoryStream copy = new MemoryStream();
            packageStream.Position = 0;
            packageStream.CopyTo(copy);
            package = copy.ToArray();
            encryptionInfo = new EncryptionInfo();
        }

        /// <summary>
        /// The EncryptedPackage stream: the package length (8 bytes), then the package, padded to
        /// whole 16-byte blocks, encrypted with AES in ECB mode.
        /// </summary>
        public MemoryStream Encrypt(string password)
        {
            byte[] key = encryptionInfo.GenerateKey(password);
            encryptionInfo.CreateVerifier(key);

            byte[] padded = new byte[(package.Length + BLOCK_SIZE - 1) / BLOCK_SIZE * BLOCK_SIZE];
            Array.Copy(package, padded, package.Length);

            MemoryStream result = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(result);
            writer.Write((long)package.Length);
            writer.Write(EncryptionInfo.Encrypt(key, padded));
            writer.Flush();

            result.Position = 0;
            return result;
        }
    }
}
