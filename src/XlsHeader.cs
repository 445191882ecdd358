using System;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// The 512-byte header of a compound file ([MS-CFB] version 3): where the directory, the mini
    /// FAT and the DIFAT start, and the first 109 FAT sector numbers.
    /// </summary>
    internal class XlsHeader
    {
        #region Constants

        /// <summary>
        /// Size of the header, which is also the size of one sector in version 3.
        /// </summary>
        public const int HEADER_SIZE = 512;

        /// <summary>
        /// FAT sector numbers held in the header itself; more go to DIFAT sectors.
        /// </summary>
        public const int FAT_SECT_IN_HEADER = 109;

        private static readonly byte[] Signature = { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };

        private const ushort MINOR_VERSION = 0x003E;
        private const ushort MAJOR_VERSION = 0x0003;
        private const ushort BYTE_ORDER = 0xFFFE;
        private const ushort SECTOR_SHIFT = 9;
        private const ushort MINI_SECTOR_SHIFT = 6;

        #endregion

        #region Fields

        /// <summary>
        /// Number of FAT sectors.
        /// </summary>
        public int numSectFat;

        /// <summary>
        /// First sector of the directory chain.
        /// </summary>
        public int sectDirStart;

        /// <summary>
        /// Streams shorter than this are kept in the mini stream (4096).
        /// </summary>
        public int miniSectorCutoff = 4096;

        /// <summary>
        /// First sector of the mini FAT chain, ENDOFCHAIN when there is none.
        /// </summary>
        public int sectMiniFatStart = Sector.ENDOFCHAIN;

        /// <summary>
        /// Number of mini FAT sectors.
        /// </summary>
        public int numSectMiniFat;

        /// <summary>
        /// First DIFAT sector, ENDOFCHAIN when the 109 entries of the header suffice.
        /// </summary>
        public int sectDif = Sector.ENDOFCHAIN;

        /// <summary>
        /// Number of DIFAT sectors.
        /// </summary>
        public int numSectDif;

        /// <summary>
        /// The first 109 FAT sector numbers; unused ones are FREESECT (-1).
        /// </summary>
        public int[] sectFat;

        #endregion

        #region Methods

        public XlsHeader()
        {
            sectFat = new int[FAT_SECT_IN_HEADER];
            for (int i = 0; i < sectFat.Length; i++)
                sectFat[i] = Sector.FREESECT;
        }

        /// <summary>
        /// Reads the header from the current position of the stream.
        /// </summary>
        public XlsHeader(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            byte[] signature = reader.ReadBytes(Signature.Length);
            for (int i = 0; i < Signature.Length; i++)
            {
                if (signature.Length != Signature.Length || signature[i] != Signature[i])
                    throw new ExcelDataFormatException("The stream is not an OLE2 compound file.");
            }
            reader.ReadBytes(16);   // CLSID
            reader.ReadUInt16();    // minor version
            reader.ReadUInt16();    // major version
            reader.ReadUInt16();    // byte order
            if (reader.ReadUInt16() != SECTOR_SHIFT)
                throw new ExcelDataFormatException("Only compound files with 512-byte sectors are supported.");
            reader.ReadUInt16();    // mini sector shift
            reader.ReadBytes(6);    // reserved
            reader.ReadInt32();     // number of directory sectors (0 in version 3)
            numSectFat = reader.ReadInt32();
            sectDirStart = reader.ReadInt32();
            reader.ReadInt32();     // transaction signature
            miniSectorCutoff = reader.ReadInt32();
            sectMiniFatStart = reader.ReadInt32();
            numSectMiniFat = reader.ReadInt32();
            sectDif = reader.ReadInt32();
            numSectDif = reader.ReadInt32();
            sectFat = new int[FAT_SECT_IN_HEADER];
            for (int i = 0; i < FAT_SECT_IN_HEADER; i++)
                sectFat[i] = reader.ReadInt32();
        }

        /// <summary>
        /// Writes the 512 bytes of the header.
        /// </summary>
        public void WriteTo(BinaryWriter writer)
        {
            writer.Write(Signature);
            writer.Write(new byte[16]);
            writer.Write(MINOR_VERSION);
            writer.Write(MAJOR_VERSION);
            writer.Write(BYTE_ORDER);
            writer.Write(SECTOR_SHIFT);
            writer.Write(MINI_SECTOR_SHIFT);
            writer.Write(new byte[6]);
            writer.Write(0);
            writer.Write(numSectFat);
            writer.Write(sectDirStart);
            writer.Write(0);
            writer.Write(miniSectorCutoff);
            writer.Write(sectMiniFatStart);
            writer.Write(numSectMiniFat);
            writer.Write(sectDif);
            writer.Write(numSectDif);
            for (int i = 0; i < FAT_SECT_IN_HEADER; i++)
                writer.Write(sectFat[i]);
        }

        #endregion
    }
}
