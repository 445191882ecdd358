/*
 * Holds a compound file's mini FAT as a list of 32-bit entries, where each entry gives the next
 * mini-sector of a chain or a negative marker from Sector. One constructor loads it from the FAT
 * sectors the header points to. FindChain follows the links from a start index, and GetStream
 * serializes the list back into whole 512-byte sectors.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
namespace Docs.Excel
{
    internal class MiniFatTable
    {
        /// <summary>
        /// 128 entries of 4 bytes fill one 512-byte sector.
        /// </summary>
        private const byte EntriesInSector = 128;

        public List<int> miniFatTable;

        public MiniFatTable()
        {
            this.miniFatTable = new List<int>();
        }

        public MiniFatTable(CompoundFile CompoundFile)
        {
            XlsHeader header = CompoundFile.Header;
            FatTable fat = CompoundFile.FAT;
            SectorCollection sectors = CompoundFile.Sectors;

            this.miniFatTable = new List<int>();

            ArrayList miniFatChain = fat.FindChain(header.sectMiniFatStart);

            //  Montar o array miniFAT a partir dos setores.
            for (int i = 0; i < miniFatChain.Count; i++)
            {
                //  Recuperar o setor
                Sector sector = sectors[(int)miniFatChain[i]];

                for (int j = 0; j < MiniFatTable.EntriesInSector; j++)
                {
                    // Entry j is the int32 at byte offset 4*j of the sector.
                    this.miniFatTable.Add(BitConverter.ToInt32(sector.data, 4 * j));
                }
            }
        }

        public int this[int number]
        {
            get
            {
                return this.miniFatTable[number];
            }
            set
            {
                this.miniFatTable[number] = value;
            }
        }

        public void Add(int Value)
        {
            this.miniFatTable.Add(Value);
        }

        public int Count
        {
            get
            {
                return this.miniFatTable.Count;
            }
        }

        public ArrayList FindChain(int StartNumber)
        {
            ArrayList chain = new ArrayList();

            int i = StartNumber;

            // Non-negative entries are links, and the loop stops at the first negative marker. The
            // count check stops a cyclic chain from looping forever.
            while (this.miniFatTable[i] >= 0)
            {
                if (chain.Count >= this.miniFatTable.Count)
                {
                    throw new ExcelDataFormatException("Invalid MiniFAT sector chain.", null);
                }

                chain.Add(i);

                i = this.miniFatTable[i];
            }

            // Example: entries [1, -2] from start 0 add 0, move to 1 and stop, then add 1 as the
            // end, giving [0, 1]. A start whose entry is another negative marker, such as
            // FREESECT, yields an empty chain.
            switch (this.miniFatTable[i])
            {
                case Sector.ENDOFCHAIN:
                    {
                        chain.Add(i);

                        break;
                    }
            }

            return chain;
        }

        public MemoryStream GetStream()
        {
            int bytesAmount = this.Count * 4;
            MemoryStream miniFatStream = new MemoryStream(bytesAmount);
            BinaryWriter miniFatWriter = new System.IO.BinaryWriter(miniFatStream);
            for (int i = 0; i < miniFatTable.Count; i++)
            {
                miniFatWriter.Write(this.miniFatTable[i]);
            }

            if ((miniFatStream.Length % Sector.SECTOR_SIZE) != 0)
            {
                //  Caso o comprimento do miniFAT não seja múltiplo de 512, 
                //  completar com bytes "ff"
                int sectorNumber = bytesAmount / Sector.SECTOR_SIZE;
                // Rounds up to the next whole sector: 130 entries make 520 bytes, so sectorNumber
                // is 1 and the length becomes 1024.
                miniFatStream.SetLength(Sector.SECTOR_SIZE * (sectorNumber + 1));
            }

            // SetLength fills with zeros. After the writes Position sits at bytesAmount, so this
            // loop overwrites the padding with 0xFF. Each padded entry then reads back as -1
            // (FREESECT).
            for (int i = bytesAmount; i < miniFatStream.Length; i++)
            {
                miniFatStream.WriteByte(0xff);
            }

            // Rewound so callers read from the first entry.
            miniFatStream.Position = 0;

            return miniFatStream;
        }
    }
}
