/*
 * A WorkbookWriter that encrypts record bodies. Each Write converts its value to bytes and passes
 * them through the encrypter. Each NotCryptedWrite writes plainly but first calls Skip with the
 * same byte count, so the encrypter's keystream position stays level with the stream. PendingWrite
 * reserves space and keeps the keystream bytes for that spot, so WritePended can fill in an
 * encrypted value later without disturbing the order of everything written in between.
 */
using System;
using System.IO;
using System.Text;

namespace Docs.Excel
{
    class CryptoWriter : WorkbookWriter
    {
        /// <summary>
        /// Shared with whoever builds the records; its position must track every byte written
        /// through this writer.
        /// </summary>
        private BiffEncrypter encrypter;

        public CryptoWriter(Stream baseStream, BiffEncrypter encrypter)
            : base(baseStream)
        {
            this.encrypter = encrypter;
        }

        public override void NotCryptedWrite(int value)
        {
            // Without this Skip, every encrypted byte after these 4 plain bytes would use a
            // keystream offset 4 bytes too early.
            encrypter.Skip(4);
            base.NotCryptedWrite(value);
        }

        public override void NotCryptedWrite(short value)
        {
            encrypter.Skip(2);
            base.NotCryptedWrite(value);
        }

        public override void NotCryptedWrite(byte[] buffer)
        {
            encrypter.Skip(buffer.Length);
            // Calling base.Write skips the encrypting override, so the buffer is written as is.
            base.Write(buffer);
        }

        public override void PendingWrite(int length)
        {
            // The bytes kept for this slot are what WritePended XORs into the value. The zero
            // placeholder goes straight to BaseStream, so it is not encrypted.
            pendingWrites.Enqueue(new Pending((int)base.BaseStream.Position, encrypter.GetBytesForEncript(length)));
            base.BaseStream.Write(new byte[length], 0, length);
        }

        public override void WritePended(int value)
        {
            Pending p = pendingWrites.Dequeue();
            base.BaseStream.Seek(p.offset, SeekOrigin.Begin);
            byte[] bytes = BitConverter.GetBytes(value);

            // XOR with the stored bytes gives the same result as encrypting the value at its
            // original position. WritePended writes all 4 bytes of the int, so the reserved length
            // must be at least 4.
            for (int i = 0; i < bytes.Length; ++i)
                base.BaseStream.WriteByte( (byte)(bytes[i] ^ p.encryptBytes[i]) );
            
            // Returning to the end makes the next writes append after everything already written.
            base.BaseStream.Seek(0, SeekOrigin.End);
        }

        public override void Write(bool value)
        {
            base.Write(GetEncryptedBytes(value));
        }

        public override void Write(byte value)
        {
            base.Write(GetEncryptedBytes(value));
        }

        public override void Write(char ch)
        {
            base.Write(GetEncryptedBytes(ch));
        }

        public override void Write(byte[] buffer)
        {
            base.Write(GetEncryptedBytes(buffer));
        }
  
        public override void Write(double value)
        {
            base.Write(GetEncryptedBytes(value));
        }
 
        public override void Write(char[] chars)
        {
            base.Write(GetEncryptedBytes(chars));
        }
    
        public override void Write(short value)
        {
            base.Write(GetEncryptedBytes(value));
        }

        public override void Write(int value)
        {
            base.Write(GetEncryptedBytes(value));
        }

        public override void Write(long value)
        {
            base.Write(GetEncryptedBytes(value));
        }

        public override void Write(sbyte value)
        {
            base.Write(GetEncryptedBytes(value));
        }

        public override void Write(float value)
        {
            base.Write(GetEncryptedBytes(value));
        }

        public override void Write(string value)
        {
            base.Write(GetEncryptedBytes(value));
        }

        public override void Write(ushort value)
        {
            base.Write(GetEncryptedBytes(value));
        }

        public override void Write(uint value)
        {
            base.Write(GetEncryptedBytes(value));
        }

        public override void Write(ulong value)
        {
            base.Write(GetEncryptedBytes(value));
        }

       /// <summary>
       /// Primitives become their BitConverter bytes. Strings and char arrays become only their
       /// encoded bytes, with no length prefix, unlike BinaryWriter.Write(string). Any other type
       /// gives an empty array, so nothing is written.
       /// </summary>
       private byte[] GetBytes(object value)
        {
            if (value is byte)
            {
                return new byte[] { (byte)value };
            }
            else if (value is sbyte)
            {
                return new byte[] { (byte)(sbyte)value };
            }
            else if(value is bool)
            {
                return BitConverter.GetBytes((bool)value);
            }
            else if (value is char)
            {
                return BitConverter.GetBytes((char)value);
            }
            else if (value is double)
            {
                return BitConverter.GetBytes((double)value);
            }
            else if (value is float)
            {
                return BitConverter.GetBytes((float)value);
            }
            else if (value is int)
            {
                return BitConverter.GetBytes((int)value);
            }
            else if (value is long)
            {
                return BitConverter.GetBytes((long)value);
            }
            else if (value is short)
            {
                return BitConverter.GetBytes((short)value);
            }
            else if (value is uint)
            {
                return BitConverter.GetBytes((uint)value);
            }
            else if (value is ulong)
            {
                return BitConverter.GetBytes((ulong)value);
            }
            else if (value is ushort)
            {
                return BitConverter.GetBytes((ushort)value);
            }
            else if (value is string)
            {
                return encoding.GetBytes(value as string);
            }
            else if (value is char[])
            {
                return encoding.GetBytes(value as char[]);
            }
            else if (value is byte[])
            {
                return (byte[])value;
            }
            else
            {
                return new byte[0];
            }
        }

        /// <summary>
        /// Every encrypted Write funnels through here, so the encrypter's position moves forward by
        /// exactly the bytes produced.
        /// </summary>
        private byte[] GetEncryptedBytes(object value)
        {
            return encrypter.CryptoProcess(GetBytes(value));
        }
    }
}
