using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Docs.Excel
{
    /// <summary>
    /// EncryptionInfo stream of an encrypted OOXML package, ECMA-376 standard encryption as Office
    /// 2007 writes it ([MS-OFFCRYPTO] 2.3.4.5): version 3.2, AES with a key from the password and
    /// the salt by 50,000 rounds of SHA-1, and an encrypted verifier and verifier hash to check
    /// the password with.
    /// </summary>
    internal class EncryptionInfo
    {
        #region Constants

        private const ushort VERSION_MAJOR = 3;
        private const ushort VERSION_MINOR = 2;

        /// <summary>
        /// fCryptoAPI (0x04) and fAES (0x20).
        /// </summary>
        private const int FLAGS = 0x24;
        private const int FLAG_AES = 0x20;

        private const int ALG_ID_AES_128 = 0x660E;
        private const int ALG_ID_HASH_SHA1 = 0x8004;
        private const int KEY_SIZE_AES_128 = 128;
        private const int PROVIDER_TYPE_AES = 0x18;
        private const string CSP_NAME = "Microsoft Enhanced RSA and AES Cryptographic Provider (Prototype)";

        private const int SPIN_COUNT = 50000;
        private const int SALT_SIZE = 16;
        private const int VERIFIER_HASH_SIZE = 20;

        #endregion

        #region Fields

        private int flags = FLAGS;
        private int algID = ALG_ID_AES_128;
        private int algIDHash = ALG_ID_HASH_SHA1;
        private int keySize = KEY_SIZE_AES_128;
        private int providerType = PROVIDER_TYPE_AES;
        private string cspName = CSP_NAME;

        private byte[] salt;
        private byte[] encryptedVerifier;
        private int verifierHashSize = VERIFIER_HASH_SIZE;
        private byte[] encryptedVerifierHash;

        #endregion

        #region Methods

        /// <summary>
        /// New encryption settings with a random salt; CreateVerifier completes them once the key
        /// is known.
        /// </summary>
        public EncryptionInfo()
        {
            salt = RandomBytes(SALT_SIZE);
        }

        /// <summary>
        /// Reads the EncryptionInfo stream. Only standard encryption with AES is accepted.
        /// </summary>
        public EncryptionInfo(Stream stream)
        {
            stream.Position = 0;
            BinaryReader reader = new BinaryReader(stream);
            ushort versionMajor = reader.ReadUInt16();
            ushort versionMinor = reader.ReadUInt16();
            if (versionMinor != VERSION_MINOR || versionMajor < 2 || versionMajor > 4)
                throw new ExcelException("Unsupported encryption of the package, version " + versionMajor + "." + versionMinor);

            reader.ReadInt32();     // flags, repeated in the header
            int headerSize = reader.ReadInt32();
            byte[] header = reader.ReadBytes(headerSize);

            BinaryReader headerReader = new BinaryReader(new MemoryStream(header));
            flags = headerReader.ReadInt32();
            headerReader.ReadInt32();   // size extra
            algID = headerReader.ReadInt32();
            algIDHash = headerReader.ReadInt32();
            keySize = headerReader.ReadInt32();
            providerType = headerReader.ReadInt32();
            headerReader.ReadInt32();   // reserved
            headerReader.ReadInt32();   // reserved
            cspName = Encoding.Unicode.GetString(header, 32, header.Length - 32).TrimEnd('\0');

            if ((flags & FLAG_AES) == 0)
                throw new ExcelException("Unsupported encryption of the package: not AES");

            int saltSize = reader.ReadInt32();
            salt = reader.ReadBytes(saltSize);
            encryptedVerifier = reader.ReadBytes(16);
            verifierHashSize = reader.ReadInt32();
            encryptedVerifierHash = reader.ReadBytes(32);
        }

        /// <summary>
        /// The key from the password ([MS-OFFCRYPTO] 2.3.4.7): H0 = SHA-1(salt + password),
        /// Hn = SHA-1(n + Hn-1) 50,000 times, Hfinal = SHA-1(Hn + block 0), then the key is taken
        /// from SHA-1(0x36-pad XOR Hfinal) + SHA-1(0x5C-pad XOR Hfinal).
        /// </summary>
        public byte[] GenerateKey(string password)
        {
            using (SHA1 sha1 = SHA1.Create())
            {
                byte[] passwordBytes = Encoding.Unicode.GetBytes(password);
                byte[] hash = sha1.ComputeHash(Concat(salt, passwordBytes));
                for (int i = 0; i < SPIN_COUNT; i++)
                    hash = sha1.ComputeHash(Concat(BitConverter.GetBytes(i), hash));
                hash = sha1.ComputeHash(Concat(hash, BitConverter.GetBytes(0)));

                byte[] buffer1 = new byte[64];
                byte[] buffer2 = new byte[64];
                for (int i = 0; i < 64; i++)
                {
                    byte value = i < hash.Length ? hash[i] : (byte)0;
                    buffer1[i] = (byte)(0x36 ^ value);
                    buffer2[i] = (byte)(0x5C ^ value);
                }
                byte[] derived = Concat(sha1.ComputeHash(buffer1), sha1.ComputeHash(buffer2));

                byte[] key = new byte[keySize / 8];
                Array.Copy(derived, key, key.Length);
                return key;
            }
        }

        /// <summary>
        /// Makes a random verifier and stores it, and its SHA-1 hash, encrypted with key.
        /// </summary>
        public void CreateVerifier(byte[] key)
        {
            byte[] verifier = RandomBytes(16);
            byte[] verifierHash = new byte[32];
            using (SHA1 sha1 = SHA1.Create())
            {
                Array.Copy(sha1.ComputeHash(verifier), verifierHash, VERIFIER_HASH_SIZE);
            }
            verifierHashSize = VERIFIER_HASH_SIZE;
            encryptedVerifier = Encrypt(key, verifier);
            encryptedVerifierHash = Encrypt(key, verifierHash);
        }

        /// <summary>
        /// True when key decrypts the verifier to a value whose SHA-1 hash is the decrypted
        /// verifier hash, i.e. when the password was right.
        /// </summary>
        public bool VerifyKey(byte[] key)
        {
            byte[] verifier = Decrypt(key, encryptedVerifier);
            byte[] verifierHash = Decrypt(key, encryptedVerifierHash);
            byte[] expected;
            using (SHA1 sha1 = SHA1.Create())
            {
                expected = sha1.ComputeHash(verifier);
            }
            for (int i = 0; i < VERIFIER_HASH_SIZE; i++)
            {
                if (expected[i] != verifierHash[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The EncryptionInfo stream: version, flags, header size, header and verifier.
        /// </summary>
        public MemoryStream GetStream()
        {
            MemoryStream header = new MemoryStream();
            BinaryWriter headerWriter = new BinaryWriter(header);
            headerWriter.Write(flags);
            headerWriter.Write(0);      // size extra
            headerWriter.Write(algID);
            headerWriter.Write(algIDHash);
            headerWriter.Write(keySize);
            headerWriter.Write(providerType);
            headerWriter.Write(0);      // reserved
            headerWriter.Write(0);      // reserved
            headerWriter.Write(Encoding.Unicode.GetBytes(cspName + "\0"));
            headerWriter.Flush();

            MemoryStream result = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(result);
            writer.Write(VERSION_MAJOR);
            writer.Write(VERSION_MINOR);
            writer.Write(flags);
            writer.Write((int)header.Length);
            writer.Write(header.ToArray());
            writer.Write(salt.Length);
            writer.Write(salt);
            writer.Write(encryptedVerifier);
            writer.Write(verifierHashSize);
            writer.Write(encryptedVerifierHash);
            writer.Flush();

            result.Position = 0;
            return result;
        }

        /// <summary>
        /// AES in ECB mode without padding; data must be a whole number of 16-byte blocks.
        /// </summary>
        public static byte[] Encrypt(byte[] key, byte[] data)
        {
            using (Aes aes = CreateAes(key))
            using (ICryptoTransform transform = aes.CreateEncryptor())
            {
                return transform.TransformFinalBlock(data, 0, data.Length);
            }
        }

        /// <summary>
        /// AES in ECB mode without padding; data must be a whole number of 16-byte blocks.
        /// </summary>
        public static byte[] Decrypt(byte[] key, byte[] data)
        {
            using (Aes aes = CreateAes(key))
            using (ICryptoTransform transform = aes.CreateDecryptor())
            {
                return transform.TransformFinalBlock(data, 0, data.Length);
            }
        }

        private static Aes CreateAes(byte[] key)
        {
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.ECB;
            aes.Padding = PaddingMode.None;
            aes.Key = key;
            return aes;
        }

        private static byte[] RandomBytes(int count)
        {
            byte[] result = new byte[count];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(result);
            }
            return result;
        }

        private static byte[] Concat(byte[] first, byte[] second)
        {
            byte[] result = new byte[first.Length + second.Length];
            Array.Copy(first, result, first.Length);
            Array.Copy(second, 0, result, first.Length, second.Length);
            return result;
        }

        #endregion
    }
}
