/*
 * Reads and writes the FILEPASS record. Only RC4 encryption with the standard header is accepted:
 * type 1, info 1 and minor version 1. Every other combination throws with a message naming the
 * case. The salt, verifier and verifier hash are 16 bytes each and are kept for password checking
 * and for writing.
 */
using System.Security.Cryptography;
using System.IO;

namespace Docs.Excel
{
    class FilePassRecord
    {
        private const int ENCRYPTION_XOR = 0;
        private const int ENCRYPTION_RC4 = 1;

        private const int RC4_ENCRYPTION_HEADER = 1;
        private const int RC4_CRYPTO_API_2 = 2;
        private const int RC4_CRYPTO_API_3 = 3;

        private const int ENCRYPTION_STANDART = 1;
        private const int ENCRYPTION_STRONG = 2;

        public int _encryptionType;
        public int _encryptionInfo;
        public int _minorVersionNo;

        //3.10.1 : HEADER RC4
        public byte[] salt;
        public byte[] encryptedVerifier;
        public byte[] encryptedVerifierHash;

        public FilePassRecord()
        {
        }

        public FilePassRecord(GenericBiff biff)
        {
            BinaryReader reader = new BinaryReader(biff.GetDataStream());
            // The checks run in order, type, then info, then minor version, so the first field
            // that does not match decides the exception.
            _encryptionType = reader.ReadUInt16();

            if (_encryptionType == ENCRYPTION_XOR)
            {
                throw new ExcelException("Excel component does not currently support XOR obfuscation");
            }

            if (_encryptionType != ENCRYPTION_RC4)
            {
                throw new ExcelException("Unknown encryption type " + _encryptionType);
            }

            _encryptionInfo = reader.ReadUInt16();

            if (_encryptionInfo == RC4_CRYPTO_API_2 || _encryptionInfo == RC4_CRYPTO_API_3)
            {
                throw new ExcelException("Excel component does not currently support CryptoAPI encryption");
            }

            if (_encryptionInfo != RC4_ENCRYPTION_HEADER)
            {
                throw new ExcelException("Unknown encryption info " + _encryptionInfo);
            }

            _minorVersionNo = reader.ReadUInt16();
            if (_minorVersionNo == ENCRYPTION_STRONG)
            {
                throw new ExcelException("Strong encryption does not currently support CryptoAPI encryption");
            }

            if (_minorVersionNo != ENCRYPTION_STANDART)
            {
                throw new ExcelException("Unexpected VersionInfo number for RC4Header " + _minorVersionNo);
            }

            salt = reader.ReadBytes(16);
            encryptedVerifier = reader.ReadBytes(16);
            encryptedVerifierHash = reader.ReadBytes(16);
        }

        public void WriteTo(WorkbookWriter writer)
        {
            writer.NotCryptedWrite((short)RecordTypes.FilePass);
            // 54 = three 2-byte fields + three 16-byte arrays. The whole record is written plain.
            writer.NotCryptedWrite((short)54); //length - 4

            //Encryption type
            writer.NotCryptedWrite((short)ENCRYPTION_RC4);

            //Encryption Header
            writer.NotCryptedWrite((short)RC4_ENCRYPTION_HEADER);
            writer.NotCryptedWrite((short)ENCRYPTION_STANDART);

            // The length field above holds only if each of these arrays is exactly 16 bytes.
            writer.NotCryptedWrite(salt);
            writer.NotCryptedWrite(encryptedVerifier);
            writer.NotCryptedWrite(encryptedVerifierHash);
        }
    }
}
