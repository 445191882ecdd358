using System;
using System.Security.Cryptography;
using System.IO;

/*
///--------------------------------------------------------
///  Документация по Biff-8 Encryption/Decryption
/// [MS-OFFCRYPTO] http://msdn.microsoft.com/en-us/library/cc313071.aspx
/// -------------------------------------------------------
*/
namespace Docs.Excel
{
    /// <summary>
    /// Decrypts records of an RC4-protected workbook. Record headers are never encrypted but still
    /// use up keystream.
    /// </summary>
    class BiffDecrypter : BiffCrypter
    {   
        private const int SIZE_OF_HEADER = 4;

        public BiffDecrypter()
        {
            blockNumber = 0;
            blockPos = 0;
        }

        public BiffDecrypter(FilePassRecord filePass, string password)
        {
            this.filePass = filePass;

            cryptoKey = new BiffCryptoKey(filePass.salt, password);
        }

        /// <summary>
        /// Checks the password. A key built from the first 5 key bytes and block 0 decrypts the
        /// verifier, then the verifier hash on the same continuing keystream. The password is right
        /// when the MD5 of the decrypted verifier equals the decrypted hash.
        /// </summary>
        public bool EncryptionKeyVerification()
        {
            MD5 md5 = System.Security.Cryptography.MD5.Create();

            // Bytes 5 to 8 stay zero, which is block number 0.
            byte[] md5EncryptionKey = new byte[9];
            Array.Copy(cryptoKey.CryptoKey, md5EncryptionKey, 5);
            byte[] CryptoKeyDigest = md5.ComputeHash(md5EncryptionKey);

            rc4 = new RC4(CryptoKeyDigest);
            
            byte[] decryptedVerifier = rc4.Encode(filePass.encryptedVerifier);
            byte[] decryptedVerifierHash = rc4.Encode(filePass.encryptedVerifierHash);

            CryptoKeyDigest = md5.ComputeHash(decryptedVerifier);
         
            return KeyEquals(decryptedVerifierHash, CryptoKeyDigest);
        }

        private bool KeyEquals(byte[] key1, byte[] key2)
        {
            // Compares only key1.Length bytes, so key2 must be at least that long.
            for (int i = 0; i < key1.Length; ++i)
            {
                if (key1[i] != key2[i])
                {
                    return false;
                }
            }

            return true;
        }

        public GenericBiff Decrypt(GenericBiff biff) 
        { 
    
            // When the 4 header bytes cross a block boundary, the part before it is skipped, RC4
            // is rekeyed for the next block, and the rest is skipped. With 1 byte left in the
            // block, 1 is skipped before the rekey and 3 after.
            if (SIZE_OF_HEADER + blockPos > SIZE_OF_ENCRYPTED_BLOCK)
            {
                int bytesLeftInBlock = SIZE_OF_ENCRYPTED_BLOCK - blockPos;
                Skip(bytesLeftInBlock); 
                InitRC4(++blockNumber);
                Skip(SIZE_OF_HEADER - bytesLeftInBlock);
            }
            else
            {
                Skip(SIZE_OF_HEADER);
            }
            // The body is decrypted in place on the same record object.
            biff.Data = CryptoProcess(biff.Data);
            return biff; 
        }

        /// <summary>
        /// The CONTINUE records that follow an SST, which SSTReader reads straight from the
        /// workbook stream: taken from it, decrypted and returned as a stream of plain records.
        /// </summary>
        public MemoryStream DecryptContinues(Stream workbookStream)
        {
            return DecryptFollowing(workbookStream, false);
        }

        /// <summary>
        /// For a FORMULA whose cached result is text, the records up to and including the STRING
        /// record that FORMULA reads straight from the workbook stream, decrypted; otherwise the
        /// workbook stream itself.
        /// </summary>
        public Stream DecryptFormulaString(GenericBiff formula, Stream workbookStream)
        {
            // Text result: result type 0 in byte 6 and 0xFFFF in bytes 12-13.
            if (formula.Data.Length < 14 || formula.Data[6] != 0 || formula.Data[12] != 0xFF || formula.Data[13] != 0xFF)
                return workbookStream;
            return DecryptFollowing(workbookStream, true);
        }

        private MemoryStream DecryptFollowing(Stream workbookStream, bool untilString)
        {
            MemoryStream plain = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(plain);
            while (workbookStream.Length - workbookStream.Position >= SIZE_OF_HEADER)
            {
                long start = workbookStream.Position;
                GenericBiff biff = new GenericBiff(workbookStream);
                if (!untilString && biff.Id != Record.Continue)
                {
                    workbookStream.Position = start;
                    break;
                }
                Decrypt(biff);
                writer.Write(biff.Id);
                writer.Write(biff.Length);
                writer.Write(biff.Data);
                if (untilString && biff.Id == (short)BiffIdRecords.STRING)
                    break;
            }
            plain.Position = 0;
            return plain;
        }
    }
}
