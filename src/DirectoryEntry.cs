using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Docs.Excel
{
    /// <summary>
    /// One 128-byte entry of the compound file directory: a storage or a stream, with its place in
    /// the red-black tree of its parent's members and the first sector of its data.
    /// </summary>
    internal class DirectoryEntry
    {
        #region Enums

        /// <summary>
        /// Object type byte of an entry.
        /// </summary>
        public enum StgType : byte
        {
            STGTY_INVALID = 0,
            STGTY_STORAGE = 1,
            STGTY_STREAM = 2,
            STGTY_LOCKBYTES = 3,
            STGTY_PROPERTY = 4,
            STGTY_ROOT = 5
        }

        /// <summary>
        /// Colour of an entry in the red-black tree.
        /// </summary>
        public enum StgColor : byte
        {
            STGCOLOR_RED = 0,
            STGCOLOR_BLACK = 1
        }

        #endregion

        #region Constants

        /// <summary>
        /// Size of one entry in the directory stream.
        /// </summary>
        public const int ENTRY_SIZE = 128;

        /// <summary>
        /// No sibling or child.
        /// </summary>
        public const int NOSTREAM = -1;

        /// <summary>
        /// Size of the name field: up to 31 UTF-16 characters and the terminating null.
        /// </summary>
        private const int NAME_SIZE = 64;

        #endregion

        #region Fields

        public string Name;

        public byte EntryType;

        public byte NodeColor;

        public int LeftSiblingDID = NOSTREAM;

        public int RightSiblingDID = NOSTREAM;

        /// <summary>
        /// Root of the tree of this storage's members (the child entry).
        /// </summary>
        public int MembersTreeNodeDID = NOSTREAM;

        public int FirstSectorID = Sector.ENDOFCHAIN;

        public int StreamLength;

        /// <summary>
        /// Index of the entry in the directory stream.
        /// </summary>
        public int ID;

        /// <summary>
        /// The stream's bytes once read, or the bytes to write.
        /// </summary>
        public byte[] Data;

        /// <summary>
        /// Members of a storage by name; names compare without case as in the file format.
        /// </summary>
        public Dictionary<string, DirectoryEntry> Members = new Dictionary<string, DirectoryEntry>(StringComparer.OrdinalIgnoreCase);

        #endregion

        #region Methods

        /// <summary>
        /// A new stream entry; the root storage sets its own type.
        /// </summary>
        public DirectoryEntry(string name)
        {
            Name = name;
            EntryType = (byte)StgType.STGTY_STREAM;
            NodeColor = (byte)StgColor.STGCOLOR_BLACK;
        }

        /// <summary>
        /// Reads one entry from the current position of the reader.
        /// </summary>
        public DirectoryEntry(BinaryReader reader)
        {
            byte[] nameBytes = reader.ReadBytes(NAME_SIZE);
            int nameLength = reader.ReadUInt16();
            // The length counts the terminating null.
            nameLength = Math.Min(Math.Max(nameLength - 2, 0), nameBytes.Length);
            Name = Encoding.Unicode.GetString(nameBytes, 0, nameLength & ~1);
            EntryType = reader.ReadByte();
            NodeColor = reader.ReadByte();
            LeftSiblingDID = reader.ReadInt32();
            RightSiblingDID = reader.ReadInt32();
            MembersTreeNodeDID = reader.ReadInt32();
            reader.ReadBytes(16);   // CLSID
            reader.ReadInt32();     // state bits
            reader.ReadBytes(16);   // creation and modification times
            FirstSectorID = reader.ReadInt32();
            // Version 3 files use only the low 32 bits of the size.
            StreamLength = reader.ReadInt32();
            reader.ReadInt32();
        }

        public void AddChild(DirectoryEntry child)
        {
            Members.Add(child.Name, child);
        }

        /// <summary>
        /// Reads the entry did and, through its siblings, the rest of the tree it belongs to as
        /// members of parent; a storage's own members are read in turn. Each entry read is added to
        /// entries under its id.
        /// </summary>
        public void ReadDirectoryEntry(BinaryReader reader, int did, DirectoryEntry parent, Dictionary<int, DirectoryEntry> entries)
        {
            if (did == NOSTREAM)
                return;

            reader.BaseStream.Position = (long)did * ENTRY_SIZE;
            DirectoryEntry entry = new DirectoryEntry(reader);
            entry.ID = did;
            entries.Add(did, entry);
            parent.AddChild(entry);

            ReadDirectoryEntry(reader, entry.LeftSiblingDID, parent, entries);
            ReadDirectoryEntry(reader, entry.RightSiblingDID, parent, entries);
            if (entry.EntryType == (byte)StgType.STGTY_STORAGE)
                ReadDirectoryEntry(reader, entry.MembersTreeNodeDID, entry, entries);
        }

        /// <summary>
        /// Writes the 128 bytes of the entry.
        /// </summary>
        public void WriteDirectoryEntry(BinaryWriter writer)
        {
            byte[] name = new byte[NAME_SIZE];
            Encoding.Unicode.GetBytes(Name, 0, Name.Length, name, 0);
            writer.Write(name);
            writer.Write((ushort)(Name.Length == 0 ? 0 : (Name.Length + 1) * 2));
            writer.Write(EntryType);
            writer.Write(NodeColor);
            writer.Write(LeftSiblingDID);
            writer.Write(RightSiblingDID);
            writer.Write(MembersTreeNodeDID);
            writer.Write(new byte[16]);   // CLSID
            writer.Write(0);              // state bits
            writer.Write(new byte[16]);   // creation and modification times
            writer.Write(FirstSectorID);
            writer.Write(StreamLength);
            writer.Write(0);
        }

        #endregion
    }
}
