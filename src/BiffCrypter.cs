using System;
using System.Security.Cryptography;

namespace Docs.Excel
{
    /// <summary>
    /// RC4 keystream of an encrypted workbook stream, kept in step with the byte offset in the
    /// stream: a new RC4 key for every 1024-byte block, made from the key and the block number.
    /// </summary>
    internal class BiffCrypter
    {
        protected const int SIZE_OF_ENCRYPTED_BLOCK = 1024;

        protected BiffCryptoKey cryptoKey;

        public FilePassRecord filePass;

        protected RC4 rc4;

        /// <summary>
        /// Number of the current 1024-byte block.
        /// </summary>
        protected int blockNumber;

        /// <summary>
        /// Keystream bytes used in the current block.
        /// </summary>
        protected int blockPos;

        public BiffCrypter()
        {
        }

        /// <summary>
        /// Starts the keystream of block blockNumber: RC4 keyed with the MD5 of the 5 key bytes
        /// followed by the block number (4 bytes, little-endian).
        /// </summary>
        public void InitRC4(int blockNumber)
        {
            byte[] blockKey = new byte[9];
            Array.Copy(cryptoKey.CryptoKey, blockKey, 5);
            Array.Copy(BitConverter.GetBytes(blockNumber), 0, blockKey, 5, 4);

            using (MD5 md5 = MD5.Create())
            {
                rc4 = new RC4(md5.ComputeHash(blockKey));
            }
            this.blockNumber = blockNumber;
            blockPos = 0;
        }

        /// <summary>
        /// Passes over count bytes of the stream that are not encrypted.
        /// </summary>
        public void Skip(int count)
        {
            for (int i = 0; i < count; i++)
                NextKeyByte();
        }

        /// <summary>
        /// XORs data with the keystream; the same call encrypts and decrypts.
        /// </summary>
        public byte[] CryptoProcess(byte[] data)
        {
            byte[] result = new byte[data.Length];
            for (int i = 0; i < data.Length; i++)
                result[i] = (byte)(data[i] ^ NextKeyByte());
            return result;
        }

        private byte NextKeyByte()
        {
            if (blockPos == SIZE_OF_ENCRYPTED_BLOCK)
                InitRC4(blockNumber + 1);
            blockPos++;
            return rc4.KeyItem();
        }
    }
}
