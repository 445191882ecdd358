/*
 * Holds a compound file's directory as a table of entries keyed by ID, with entry 0 as the root
 * storage. The parameterless constructor starts a directory that holds only a root. The other
 * constructor follows the FAT chain from the header's directory start sector, joins those sectors
 * into one buffer, and parses the root and its member tree from it. ReadStreamData then fills each
 * stream entry's Data from mini sectors or regular sectors, so it needs CompoundFile to be set.
 * SaveStreamData rebuilds the tree and writes the entries in ID order, padded to whole sectors.
 */
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Collections;

namespace Docs.Excel
{
    class Directory
    {
        #region Fields

        /// <summary>
        /// Set only by the reading constructor, but ReadStreamData and both Read...EntryData
        /// methods dereference it.
        /// </summary>
        public CompoundFile CompoundFile;

        /// <summary>
        /// SaveStreamData looks up keys 0 to Count-1, so IDs must run from 0 with no gaps.
        /// AddDirectoryEntry keeps this by using Count as the next ID.
        /// </summary>
        public Dictionary<int, DirectoryEntry> DirectoryEntries;

        /// <summary>
        /// Holds the raw directory sectors after reading, and is reused as the output buffer by
        /// SaveStreamData.
        /// </summary>
        public MemoryStream DirectoryStream;

        #endregion

        #region Properties

        public DirectoryEntry RootStorage
        {
            // Both constructors add key 0, so this lookup succeeds unless the table is replaced.
            get { return DirectoryEntries[0]; }
        }

        #endregion

        #region Methods

        public Directory()
        {
            DirectoryEntries = new Dictionary<int, DirectoryEntry>();
            var rootStorage = new DirectoryEntry("Root Entry");
            rootStorage.EntryType = (byte)DirectoryEntry.StgType.STGTY_ROOT;
            rootStorage.NodeColor = (byte)DirectoryEntry.StgColor.STGCOLOR_BLACK;
            rootStorage.StreamLength = 0;
            DirectoryEntries.Add(0, rootStorage);
            DirectoryStream = new MemoryStream();
        }

        public Directory(CompoundFile CompoundFile)
        {
            this.CompoundFile = CompoundFile;

            this.DirectoryEntries = new Dictionary<int, DirectoryEntry>();

            int currSecID = CompoundFile.Header.sectDirStart;
            ArrayList fatChain = CompoundFile.FAT.FindChain(currSecID);

            // The capacity is preset to the exact size of the chain, since every sector is copied
            // whole.
            this.DirectoryStream = new MemoryStream(fatChain.Count * Sector.SECTOR_SIZE);

            for (int i = 0; i < fatChain.Count; i++)
            {
                Sector sector = CompoundFile.Sectors[(int)fatChain[i]];
                this.DirectoryStream.Write(sector.data, 0, Sector.SECTOR_SIZE);
            }

            // UTF-16 encoding is used for the entry names inside the directory records.
            var reader = new BinaryReader(DirectoryStream, Encoding.Unicode);
            reader.BaseStream.Position = 0;
            var rootStorage = new DirectoryEntry(reader);

            rootStorage.ID = 0;

            DirectoryEntries.Add(0, rootStorage);
            // Starting from the root's member tree node and sharing the table means the remaining
            // entries are read from the same buffer into DirectoryEntries.
            rootStorage.ReadDirectoryEntry(reader, rootStorage.MembersTreeNodeDID, rootStorage, DirectoryEntries);
        }

        public DirectoryEntry AddDirectoryEntry(string StreamName)
        {
            DirectoryEntry entry = RootStorage;
            // Only the root's direct members are checked. A name that already exists returns its
            // entry without using a new ID.
            if (!entry.Members.ContainsKey(StreamName))
            {
                var CurEntry = new DirectoryEntry(StreamName);
                CurEntry.ID = DirectoryEntries.Count;
                DirectoryEntries.Add(CurEntry.ID, CurEntry);
                entry.AddChild(CurEntry);
            }
            entry = entry.Members[StreamName];
            return entry;
        }

        public void ReadStreamData()
        {
            foreach (DirectoryEntry direntry in DirectoryEntries.Values)
            {
                // Only stream entries with a non-negative first sector are loaded. Storages and
                // the root keep their Data as it was.
                if (direntry.EntryType == (byte)DirectoryEntry.StgType.STGTY_STREAM && direntry.FirstSectorID >= 0)
                {
                    // A length below the header cutoff is read through the MiniFAT. A length equal
                    // to or above the cutoff is read through the FAT.
                    if (direntry.StreamLength < CompoundFile.Header.miniSectorCutoff)
                    {
                        ReadMiniStreamEntryData(direntry);
                    }
                    else
                    {
                        ReadStreamEntryData(direntry);
                    }
                }
            }
        }

        public void ReadMiniStreamEntryData(DirectoryEntry entry)
        {
            entry.Data = null;
            try
            {
                ArrayList miniChain = this.CompoundFile.MiniFAT.FindChain(entry.FirstSectorID);
                long capacity = 0;
                for (int i = 0; i < miniChain.Count; i++)
                {
                    capacity += this.CompoundFile.MiniSectors[(int)miniChain[i]].data.Length;
                }
                // If the length is negative or larger than the chain can hold, the method returns
                // with Data still null, so no partial buffer is left.
                if (entry.StreamLength < 0 || entry.StreamLength > capacity)
                {
                    return;
                }
                entry.Data = new byte[entry.StreamLength];
                var data = new MemoryStream(entry.Data);
                int bytesRemaining = entry.StreamLength;
                for (int i = 0; i < miniChain.Count; i++)
                {
                    var sector = this.CompoundFile.MiniSectors[(int)miniChain[i]];
                    // For example, with StreamLength 100 and 64-byte mini sectors, the first
                    // sector writes 64 bytes and leaves 36, and the second writes 36. Any further
                    // sectors write 0.
                    int bytes = Math.Min(sector.data.Length, bytesRemaining);
                    data.Write(sector.data, 0, bytes);
                    bytesRemaining -= bytes;
                }
            }
            catch (Exception)
            {
                // Any failure, such as a chain index outside Sectors, leaves Data null instead of
                // partly filled.
                entry.Data = null;
            }
        }

        public void ReadStreamEntryData(DirectoryEntry entry)
        {
            entry.Data = null;
            try
            {
                ArrayList fatChain = this.CompoundFile.FAT.FindChain(entry.FirstSectorID);
                long capacity = 0;
                for (int i = 0; i < fatChain.Count; i++)
                {
                    capacity += this.CompoundFile.Sectors[(int)fatChain[i]].data.Length;
                }
                if (entry.StreamLength < 0 || entry.StreamLength > capacity)
                {
                    return;
                }
                entry.Data = new byte[entry.StreamLength];
                var data = new MemoryStream(entry.Data);
                int bytesRemaining = entry.StreamLength;
                for (int i = 0; i < fatChain.Count; i++)
                {
                    var sector = this.CompoundFile.Sectors[(int)fatChain[i]];
                    // The last sector is cut short here, so its padding bytes never reach Data.
                    int bytes = Math.Min(sector.data.Length, bytesRemaining);
                    data.Write(sector.data, 0, bytes);
                    bytesRemaining -= bytes;
                }
            }
            catch (Exception)
            {
                entry.Data = null;
            }
        }

        public DirectoryEntry FindDirectoryEntry(DirectoryEntry entry, string entryName)
        {
            // The search checks direct members first, then goes depth-first through each member.
            // It returns the first match, or null if no entry has the name.
            if (entry.Members.ContainsKey(entryName))
                return entry.Members[entryName];
            foreach (DirectoryEntry curEntry in entry.Members.Values)
            {
                DirectoryEntry findEntry = FindDirectoryEntry(curEntry, entryName);
                if (findEntry != null)
                    return findEntry;
            }
            return null;
        }

        public MemoryStream SaveStreamData()
        {
            // Build runs before serialising so the tree links written into each entry are current.
            DirectoryTree.Build(this.RootStorage);
            DirectoryStream.Position = 0;
            var writer = new BinaryWriter(DirectoryStream, Encoding.Unicode);
            for (int i = 0; i < this.DirectoryEntries.Count; i++)
            {
                var curEntry = this.DirectoryEntries[i];
                curEntry.WriteDirectoryEntry(writer);
            }
            // For example, with 512-byte sectors a length of 1152 gives 1152/512 = 2, and 2+1 = 3
            // sectors, so the stream becomes 1536 bytes.
            if (DirectoryStream.Length % Sector.SECTOR_SIZE != 0)
            {
                DirectoryStream.SetLength(Sector.SECTOR_SIZE * (DirectoryStream.Length / Sector.SECTOR_SIZE + 1));
            }
            // The stream is rewound so the caller can read it from the start.
            DirectoryStream.Position = 0;
            return this.DirectoryStream;
        }

        #endregion
    }
}
