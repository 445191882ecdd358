 /*
  * Loads and rebuilds the sector allocation table of the compound file that XLS data is stored in.
  * The table holds one int per sector, giving either the next sector of its chain or a marker. The
  * reading constructor gathers entries from the FAT sectors listed in the header and, when a DIF
  * table exists, from the sectors that table lists. FindChain follows one stream's chain through
  * these entries, and GetStream serializes the table back into whole sectors.
  */
 using System.IO;
 using System;
 using System.Collections.Generic;
 using System.Collections;

namespace Docs.Excel
{
    internal class FatTable
    {
        /// <summary>
        /// This is how many FAT sector numbers are taken from the header when a DIF table exists;
        /// the rest come from the DIF.
        /// </summary>
        const int FatSectInHead = 109;
        const byte FatRecordsInSector = 128;

        public List<int> fatTable;

        public FatTable()
        {
            fatTable = new List<int>();
        }

        public FatTable(CompoundFile compoundFile)
        {

            XlsHeader header = compoundFile.Header;
            SectorCollection sectorCollection = compoundFile.Sectors;
            DifTable sectorDif = null;

            fatTable = new List<int>();
            int FatSectNumbers = header.numSectFat;

            // With a DIF, all 109 header entries are read; without one, numSectFat entries are
            // read. Each sector adds 128 entries, so 3 FAT sectors give 3 × 128 = 384.
            if (header.sectDif > 0)
            {
                FatSectNumbers = FatSectInHead;
                sectorDif = new DifTable(compoundFile);
            }
            //Fat numbers on header
            for (int i = 0; i < FatSectNumbers; i++)
            {
                Sector sector = sectorCollection[header.sectFat[i]];
                for (int j = 0; j < FatRecordsInSector; j++)
                {
                    fatTable.Add(BitConverter.ToInt32(sector.data, 4 * j));
                }
            }

            // Fat numbers on DIF
            if (header.sectDif > 0)
            {
                for (int i = 0; i < sectorDif.Count; i++)
                {
                    Sector sector = sectorCollection[sectorDif[i]];
                    for (int j = 0; j < FatRecordsInSector; j++)
                    {
                        fatTable.Add(BitConverter.ToInt32(sector.data, 4 * j));
                    }
                }
            }
        }

        public int this[int number]
        {
            get
            {
                return fatTable[number];
            }
            set
            {
                fatTable[number] = value;
            }
        }

        public void Add(int Value)
        {
            fatTable.Add(Value);
        }

        public int Count
        {
            get
            {
                return fatTable.Count;
            }
        }

        public ArrayList FindChain(int StartNumber)
        {
            ArrayList chain = new ArrayList();
            int number = StartNumber;

            // Each sector whose entry points onward is added. The guard throws once the chain is
            // as long as the whole table, which only a loop can cause.
            while (fatTable[number] >= 0)
            {
                if (chain.Count >= fatTable.Count)
                    throw new ExcelDataFormatException("Sector chain of the compound file is circular.");
                chain.Add(number);
                number = fatTable[number];
            }

            // The final sector is added only when its entry is ENDOFCHAIN. A chain that ends on
            // any other marker leaves that sector out.
            switch (fatTable[number])
            {
                case Sector.ENDOFCHAIN:
                    chain.Add(number);
                    break;
                case Sector.DIFSECT: // Dif table sector
                    break;
                case Sector.FATSECT: // Fat table sector
                    break;
                case Sector.FREESECT: // free sector
                    break;
            }
            return chain;
        }

        public MemoryStream GetStream()
        {
            int byteCount = Count * 4;
            MemoryStream stream = new MemoryStream(byteCount);
            BinaryWriter writer = new BinaryWriter(stream);

            for (int i = 0; i < fatTable.Count; i++)
            {
                writer.Write(fatTable[i]);
            }

            //round to sector length 
            if (stream.Length % Sector.SECTOR_SIZE != 0)
            {
                int countOfSector = byteCount / Sector.SECTOR_SIZE;
                stream.SetLength(Sector.SECTOR_SIZE * (countOfSector + 1));
            }

            //Filling free sectors
            for (int i = byteCount; i < stream.Length; i++)
            {
                stream.WriteByte(0xFF);
            }

            stream.Position = 0;
            return stream;
        }
    }
}
