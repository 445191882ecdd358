using System;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// Decrypts an OOXML package kept as the EncryptionInfo and EncryptedPackage streams of a
    /// compound file (ECMA-376 standard encryption).
    /// </summary>
    internal class PackageDecrypter
    {
        private const int BLOCK_SIZE = 16;

        private EncryptionInfo encryptionInfo;

        private Stream encryptedPackage;

        public PackageDecrypter(Stream encryptionInfo, Stream encryptedPackage)
        {
            this.encryptionInfo = new EncryptionInfo(encryptionInfo);
            this.encryptedPackage = encryptedPackage;
        }

        /// <summary>
        /// The zipped package. A password that does not match the verifier raises an
        /// ExcelException.
        /// </summary>
        public Stream Decrypt(string password)
        {
            byte[] key = encryptionInfo.GenerateKey(password);
            if (!encryptionInfo.VerifyKey(key))
                throw new ExcelException("The password you supplied is not correct.");

            encryptedPackage.Position = 0;
            BinaryReader reader = new BinaryReader(encryptedPackage);
            long packageLength = reader.ReadInt64();
            long available = encryptedPackage.Length - encryptedPackage.Position;
            byte[] data = reader.ReadBytes((int)(available / BLOCK_SIZE * BLOCK_SIZE));
            byte[] package = EncryptionInfo.Decrypt(key, data);

            if (packageLength < 0 || packageLength > package.Length)
                throw new ExcelDataFormatException("The encrypted package is shorter than its stated length.");

            return new MemoryStream(package, 0, (int)packageLength);
        }
    }
}
