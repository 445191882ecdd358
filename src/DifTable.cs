using System;
using System.Collections.Generic;

namespace Docs.Excel
{
    /// <summary>
    /// FAT sector numbers kept in the DIFAT sectors, i.e. those beyond the 109 of the header. Each
    /// DIFAT sector holds 127 numbers and, in its last 4 bytes, the next DIFAT sector.
    /// </summary>
    internal class DifTable
    {
        private const int EntriesInSector = 127;

        private List<int> difTable;

        public DifTable(CompoundFile compoundFile)
        {
            XlsHeader header = compoundFile.Header;
            SectorCollection sectors = compoundFile.Sectors;

            difTable = new List<int>();
            int remaining = header.numSectFat - XlsHeader.FAT_SECT_IN_HEADER;
            int sectorID = header.sectDif;

            while (remaining > 0 && sectorID >= 0)
            {
                Sector sector = sectors[sectorID];
                for (int j = 0; j < EntriesInSector && remaining > 0; j++, remaining--)
                {
                    difTable.Add(BitConverter.ToInt32(sector.data, 4 * j));
                }
                sectorID = BitConverter.ToInt32(sector.data, 4 * EntriesInSector);
            }
        }

        public int Count
        {
            get { return difTable.Count; }
        }

        public int this[int index]
        {
            get { return difTable[index]; }
        }
    }
}
