using System;
using System.Collections;
using System.IO;

namespace Docs.Excel
{
    /// <summary>
    /// OLE2 compound file ([MS-CFB] version 3: 512-byte sectors, 64-byte mini sectors, streams
    /// under 4096 bytes in the mini stream). Reads the named streams of an existing file, or
    /// writes a new file holding given streams.
    /// </summary>
    internal class CompoundFile
    {
        #region Constants

        /// <summary>
        /// FAT or DIFAT entries that fit in one sector.
        /// </summary>
        private const int EntriesInSector = Sector.SECTOR_SIZE / 4;

        #endregion

        #region Fields

        public XlsHeader Header;

        public FatTable FAT;

        public MiniFatTable MiniFAT;

        /// <summary>
        /// The sectors after the header, by sector number.
        /// </summary>
        public SectorCollection Sectors;

        /// <summary>
        /// The mini stream cut into 64-byte mini sectors, by mini sector number.
        /// </summary>
        public SectorCollection MiniSectors;

        private Directory directory;

        #endregion

        #region Methods

        /// <summary>
        /// An empty compound file, to be written by Save.
        /// </summary>
        public CompoundFile()
        {
            Header = new XlsHeader();
            FAT = new FatTable();
            MiniFAT = new MiniFatTable();
            Sectors = new SectorCollection();
            MiniSectors = new SectorCollection();
        }

        /// <summary>
        /// Reads the compound file held in stream: header, DIFAT and FAT, mini FAT, directory and
        /// the data of its streams.
        /// </summary>
        public CompoundFile(Stream stream)
        {
            MemoryStream file = new MemoryStream();
            stream.CopyTo(file);
            file.Position = 0;

            Header = new XlsHeader(file);

            file.Position = XlsHeader.HEADER_SIZE;
            Sectors = new SectorCollection();
            while (file.Position < file.Length)
            {
                Sectors.Add(new Sector(file));
            }

            FAT = new FatTable(this);
            MiniFAT = Header.sectMiniFatStart >= 0 ? new MiniFatTable(this) : new MiniFatTable();

            directory = new Directory(this);
            MiniSectors = ReadMiniSectors(directory.RootStorage);
            directory.ReadStreamData();
        }

        /// <summary>
        /// The mini stream is the data of the root entry, kept in ordinary sectors.
        /// </summary>
        private SectorCollection ReadMiniSectors(DirectoryEntry root)
        {
            SectorCollection miniSectors = new SectorCollection();
            if (root.FirstSectorID < 0 || root.StreamLength <= 0)
                return miniSectors;

            ArrayList chain = FAT.FindChain(root.FirstSectorID);
            MemoryStream miniStream = new MemoryStream(chain.Count * Sector.SECTOR_SIZE);
            for (int i = 0; i < chain.Count; i++)
            {
                Sector sector = Sectors[(int)chain[i]];
                miniStream.Write(sector.data, 0, sector.data.Length);
            }

            long length = Math.Min(root.StreamLength, miniStream.Length);
            miniStream.Position = 0;
            while (miniStream.Position < length)
            {
                miniSectors.Add(new Sector(miniStream, Sector.SECTOR_SIZE_MINI));
            }
            return miniSectors;
        }

        /// <summary>
        /// The bytes of the stream named streamName. The callers read the result at once, so a
        /// missing or unreadable stream raises an ExcelDataFormatException.
        /// </summary>
        public MemoryStream FindStream(string streamName)
        {
            DirectoryEntry entry = directory.FindDirectoryEntry(directory.RootStorage, streamName);
            if (entry == null || entry.EntryType != (byte)DirectoryEntry.StgType.STGTY_STREAM)
                throw new ExcelDataFormatException("The file holds no stream named \"" + streamName + "\".");
            if (entry.StreamLength == 0)
                return new MemoryStream();
            if (entry.Data == null)
                throw new ExcelDataFormatException("The stream \"" + streamName + "\" of the file is damaged.");
            return new MemoryStream(entry.Data, false);
        }

        /// <summary>
        /// Writes a compound file that holds streams[i] under streamNames[i]. Streams shorter than
        /// the cut-off go to the mini stream. Sector order: streams, mini stream, mini FAT,
        /// directory, FAT, DIFAT.
        /// </summary>
        public MemoryStream Save(MemoryStream[] streams, string[] streamNames)
        {
            directory = new Directory();
            FAT = new FatTable();
            MiniFAT = new MiniFatTable();
            Header = new XlsHeader();

            DirectoryEntry[] entries = new DirectoryEntry[streams.Length];
            for (int i = 0; i < streams.Length; i++)
            {
                DirectoryEntry entry = directory.AddDirectoryEntry(streamNames[i]);
                entry.EntryType = (byte)DirectoryEntry.StgType.STGTY_STREAM;
                entry.Data = streams[i].ToArray();
                entry.StreamLength = entry.Data.Length;
                entries[i] = entry;
            }

            MemoryStream body = new MemoryStream();

            // Large streams, each in its own FAT chain.
            foreach (DirectoryEntry entry in entries)
            {
                if (entry.StreamLength >= Header.miniSectorCutoff)
                    entry.FirstSectorID = AppendChain(body, entry.Data);
            }

            // Small streams, each in its own mini FAT chain inside the mini stream.
            MemoryStream miniStream = new MemoryStream();
            foreach (DirectoryEntry entry in entries)
            {
                if (entry.StreamLength > 0 && entry.StreamLength < Header.miniSectorCutoff)
                {
                    entry.FirstSectorID = MiniFAT.Count;
                    int count = (entry.StreamLength + Sector.SECTOR_SIZE_MINI - 1) / Sector.SECTOR_SIZE_MINI;
                    for (int i = 1; i < count; i++)
                        MiniFAT.Add(MiniFAT.Count + 1);
                    MiniFAT.Add(Sector.ENDOFCHAIN);
                    miniStream.Write(entry.Data, 0, entry.StreamLength);
                    miniStream.SetLength(MiniFAT.Count * Sector.SECTOR_SIZE_MINI);
                    miniStream.Position = miniStream.Length;
                }
                else if (entry.StreamLength == 0)
                {
                    entry.FirstSectorID = Sector.ENDOFCHAIN;
                }
            }

            DirectoryEntry root = directory.RootStorage;
            if (miniStream.Length > 0)
            {
                root.FirstSectorID = AppendChain(body, miniStream.ToArray());
                root.StreamLength = (int)miniStream.Length;
                MemoryStream miniFatStream = MiniFAT.GetStream();
                Header.numSectMiniFat = (int)(miniFatStream.Length / Sector.SECTOR_SIZE);
                Header.sectMiniFatStart = AppendChain(body, miniFatStream.ToArray());
            }
            else
            {
                root.FirstSectorID = Sector.ENDOFCHAIN;
                root.StreamLength = 0;
            }

            MemoryStream directoryStream = directory.SaveStreamData();
            MarkFreeEntries(directoryStream, directory.DirectoryEntries.Count);
            Header.sectDirStart = AppendChain(body, directoryStream.ToArray());

            // The FAT and DIFAT sectors follow and are counted in the FAT themselves.
            int dataSectors = FAT.Count;
            int fatSectors = 0;
            int difSectors = 0;
            while (true)
            {
                int needFat = (dataSectors + fatSectors + difSectors + EntriesInSector - 1) / EntriesInSector;
                int needDif = needFat > XlsHeader.FAT_SECT_IN_HEADER
                    ? (needFat - XlsHeader.FAT_SECT_IN_HEADER + EntriesInSector - 2) / (EntriesInSector - 1)
                    : 0;
                if (needFat == fatSectors && needDif == difSectors)
                    break;
                fatSectors = needFat;
                difSectors = needDif;
            }

            int firstFat = dataSectors;
            for (int i = 0; i < fatSectors; i++)
                FAT.Add(Sector.FATSECT);
            int firstDif = dataSectors + fatSectors;
            for (int i = 0; i < difSectors; i++)
                FAT.Add(Sector.DIFSECT);

            Header.numSectFat = fatSectors;
            for (int i = 0; i < fatSectors && i < XlsHeader.FAT_SECT_IN_HEADER; i++)
                Header.sectFat[i] = firstFat + i;
            Header.numSectDif = difSectors;
            Header.sectDif = difSectors > 0 ? firstDif : Sector.ENDOFCHAIN;

            MemoryStream result = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(result);
            Header.WriteTo(writer);
            body.WriteTo(result);
            FAT.GetStream().WriteTo(result);

            // DIFAT sectors: 127 FAT sector numbers each, then the next DIFAT sector.
            int fatIndex = XlsHeader.FAT_SECT_IN_HEADER;
            for (int i = 0; i < difSectors; i++)
            {
                for (int j = 0; j < EntriesInSector - 1; j++, fatIndex++)
                    writer.Write(fatIndex < fatSectors ? firstFat + fatIndex : Sector.FREESECT);
                writer.Write(i + 1 < difSectors ? firstDif + i + 1 : Sector.ENDOFCHAIN);
            }
            writer.Flush();

            result.Position = 0;
            return result;
        }

        /// <summary>
        /// Appends data to body in whole sectors, chains them in the FAT and returns the first
        /// sector number.
        /// </summary>
        private int AppendChain(MemoryStream body, byte[] data)
        {
            int first = FAT.Count;
            int count = (data.Length + Sector.SECTOR_SIZE - 1) / Sector.SECTOR_SIZE;
            for (int i = 1; i < count; i++)
                FAT.Add(FAT.Count + 1);
            FAT.Add(Sector.ENDOFCHAIN);

            body.Write(data, 0, data.Length);
            body.SetLength((long)(first + count) * Sector.SECTOR_SIZE);
            body.Position = body.Length;
            return first;
        }

        /// <summary>
        /// Unused entries that pad the directory to whole sectors have no siblings and no child.
        /// </summary>
        private static void MarkFreeEntries(MemoryStream directoryStream, int usedEntries)
        {
            for (long offset = (long)usedEntries * DirectoryEntry.ENTRY_SIZE + 68; offset < directoryStream.Length; offset += DirectoryEntry.ENTRY_SIZE)
            {
                directoryStream.Position = offset;
                for (int i = 0; i < 12; i++)
                    directoryStream.WriteByte(0xFF);
            }
            directoryStream.Position = 0;
        }

        #endregion
    }
}
