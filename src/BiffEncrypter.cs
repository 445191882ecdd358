using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace Docs.Excel
	{
	internal class BiffEncrypter : BiffCrypter
		{
		/// <summary>
		/// Constructor
		/// </summary>
		public BiffEncrypter() : base ( )
			{
			}

		/// <summary>
		/// Create Random Array of byte.
		/// </summary>
		private byte[] CreateRandomArray()
			{
			byte[] Result = new byte[16];
			using( RandomNumberGenerator rng = RandomNumberGenerator.Create() )
				rng.GetBytes(Result);

			return Result;
			}

		/// <summary>
		/// Create EncryptedVerifierHash.
		/// </summary>
		private byte[] CreateEncryptedVerifierHash(byte[] verifier)
			{
			MD5 md5 = MD5.Create();
			return md5.ComputeHash(verifier);
			}

		/// <summary>
		/// The salt must exist before the key is built, because the key is derived from salt and
		/// password. The verifier hash is taken from the plain verifier before either is encrypted.
		/// </summary>
		public void CreateFilePassRecord(string password)
			{
			//Create FilePassRecord
			filePass = new FilePassRecord();
			filePass.salt = CreateRandomArray();	//Create Random 16 bytes array(Salt)	
			cryptoKey = new BiffCryptoKey(filePass.salt, password);	//Create CryptoKey from salt & password			

			filePass.encryptedVerifier = CreateRandomArray();		//Create Encrypted Verifier
			filePass.encryptedVerifierHash = CreateEncryptedVerifierHash(filePass.encryptedVerifier);	//Create Hash array of Verifier			

			//Encrypting Verifier and VerifierHash
			EncryptingVerifier(filePass);
			}

		private void EncryptingVerifier(FilePassRecord filePass)
			{
			MD5 md5 = MD5.Create();
			// Five key bytes followed by four zero bytes, hashed to seed the stream for block 0.
			byte[] blockKey = new byte[9];
			Array.Copy(cryptoKey.CryptoKey, blockKey, 5);
			byte[] hash = md5.ComputeHash(blockKey);

			rc4 = new RC4(hash);

			// Verifier and hash share one stream, so order matters: the verifier takes bytes 0-15
			// of the keystream and the hash takes 16-31.
			filePass.encryptedVerifier = rc4.Encode(filePass.encryptedVerifier);
			filePass.encryptedVerifierHash = rc4.Encode(filePass.encryptedVerifierHash);
			}

		/// <summary>
		/// Returns keystream bytes, not ciphertext; the caller XORs them in. Every byte returned
		/// advances the block position.
		/// </summary>
		public byte[] GetBytesForEncript(int count)
			{
			byte[] result = new byte[count];
			for( int i = 0; i < count; i++ )
				{
				if( blockPos == SIZE_OF_ENCRYPTED_BLOCK ) //new block
					InitRC4(++blockNumber);
				result[i] = rc4.KeyItem();
				blockPos++;
				}
			return result;
			}
		}
	}
