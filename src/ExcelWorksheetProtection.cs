/*
 * Keeps a worksheet's protection settings: a protected flag, a password hash held as hex text, and
 * fifteen permission flags. Settings come from a binary record through SetProtection or from the
 * property setters. They are written either as an XML sheetProtection tag by CreateTagProtection
 * or as a run of binary records by WriteTo. SetProtection and CreateFlags use the same bit for
 * each flag, bits 0 to 14, so those bits of a read flag word are written back unchanged. The
 * Password setter hashes plain text, while the SetHashPassword overloads store a hash that was
 * already computed.
 */
using System;
using System.Text;
using System.Globalization;
using System.IO;

namespace Docs.Excel
{
    public class ExcelWorksheetProtection
    {
        /// <summary>
        /// Only exposed through IsProtected; neither writer consults it.
        /// </summary>
        private bool isProtected;
        /// <summary>
        /// Hex text of a 16-bit hash, or empty for no password; WriteTo parses it back into a
        /// number.
        /// </summary>
        private string password;
        private bool autoFilter;
        private bool deleteColumns;
        private bool deleteRows;
        private bool formatCells;
        private bool formatColumns;
        private bool formatRows;
        private bool insertColumns;
        private bool insertHyperlinks;
        private bool insertRows;
        private bool objects;
        private bool pivotTables;
        private bool scenarios;
        private bool selectLockedCells;
        private bool selectUnlockedCells;
        private bool sort;

        /// <summary>
        /// Defaults allow selecting locked and unlocked cells and leave every other flag false with
        /// no password. With these, CreateTagProtection yields &lt;sheetProtection sheet="1"
        /// objects="1" scenarios="1"/&gt; and CreateFlags yields 1024 | 16384 = 17408.
        /// </summary>
        public ExcelWorksheetProtection()
        {
            selectLockedCells = true;
            selectUnlockedCells = true;
            password = string.Empty;
        }

        internal ExcelWorksheetProtection(ExcelWorksheetProtection prototip)
        {
            isProtected = prototip.isProtected;
            password = prototip.password;
            autoFilter = prototip.autoFilter;
            deleteColumns = prototip.deleteColumns;
            deleteRows = prototip.deleteRows;
            formatCells = prototip.formatCells;
            formatColumns = prototip.formatColumns;
            formatRows = prototip.formatRows;
            insertColumns = prototip.insertColumns;
            insertHyperlinks = prototip.insertHyperlinks;
            insertRows = prototip.insertRows;
            objects = prototip.objects;
            pivotTables = prototip.pivotTables;
            scenarios = prototip.scenarios;
            selectLockedCells = prototip.selectLockedCells;
            selectUnlockedCells = prototip.selectUnlockedCells;
            sort = prototip.sort;
        }

        /// <summary>
        /// Skips the first 19 bytes of the record body and reads a 16-bit flag word, from bit 0 for
        /// objects through bit 14 for selectUnlockedCells. The protected flag and password are left
        /// as they were. A body too short for the read is rethrown as ExcelDataFormatException.
        /// </summary>
        internal void SetProtection(GenericBiff Biff)
        {
            try
            {
                BinaryReader reader = new BinaryReader(Biff.GetDataStream());
                reader.ReadBytes(19);
                short Flags = reader.ReadInt16();
                objects = (((Flags & 1) >> 0) == 1) ? true : false;
                scenarios = ((Flags & 2) >> 1) == 1 ? true : false;
                formatCells = ((Flags & 4) >> 2) == 1 ? true : false;
                formatColumns = ((Flags & 8) >> 3) == 1 ? true : false;
                formatRows = ((Flags & 16) >> 4) == 1 ? true : false;
                insertColumns = ((Flags & 32) >> 5) == 1 ? true : false;
                insertRows = ((Flags & 64) >> 6) == 1 ? true : false;
                insertHyperlinks = ((Flags & 128) >> 7) == 1 ? true : false;
                deleteColumns = ((Flags & 256) >> 8) == 1 ? true : false;
                deleteRows = ((Flags & 512) >> 9) == 1 ? true : false;
                selectLockedCells = ((Flags & 1024) >> 10) == 1 ? true : false;
                sort = ((Flags & 2048) >> 11) == 1 ? true : false;
                autoFilter = ((Flags & 4096) >> 12) == 1 ? true : false;
                pivotTables = ((Flags & 8192) >> 13) == 1 ? true : false;
                selectUnlockedCells = ((Flags & 16384) >> 14) == 1 ? true : false;
            }
            catch (Exception e)
            {
                throw new ExcelDataFormatException("Invalid data of WorksheetProtection record.", e);
            }
        }

        /// <summary>
        /// Stores the given text as the hash without checking it. It must be hex text of at most
        /// four digits for WriteTo to parse it into an unsigned 16-bit value.
        /// </summary>
        public void SetHashPassword(string hashPassword)
        {
            password = hashPassword;
        }

        /// <summary>
        /// Formats the number as uppercase hex. A negative value formats at the type's full width,
        /// so -1 becomes "FFFF", which parses back into the unsigned 16-bit value WriteTo writes.
        /// </summary>
        public void SetHashPassword(short hashPassword)
        {
            password = hashPassword.ToString("X");
        }

        /// <summary>
        /// Computes a 15-bit rotating hash over the UTF-8 bytes, last byte first. Each step rotates
        /// the value left within 15 bits and XORs in the byte, and a final rotation is XORed with
        /// the byte count and 0xCE4B. For "A" (0x41) the loop gives 0x41, and the final step gives
        /// 0x82 ^ 1 ^ 0xCE4B = 0xCEC8, returned as "CEC8".
        /// </summary>
        private string GetHashPassword(string protectPassword)
        {
            byte[] passwordBytes = System.Text.Encoding.UTF8.GetBytes(protectPassword);
            int hash = 0;
            // An empty password skips hashing and yields "0", which is not empty and so is still
            // written by both writers.
            if (passwordBytes.Length > 0)
            {
                int index = passwordBytes.Length;
                while (index-- > 0)
                {
                    // Because & binds tighter than |, this is the same rotation as the final step:
                    // bit 14 moves to bit 0 while bits 0 to 13 shift up one place.
                    hash = (((hash >> 14) & 1) | (hash << 1) & 0x7fff) ^ passwordBytes[index];
                }
                hash = (((hash >> 14) & 0x01) | ((hash << 1) & 0x7fff)) ^ passwordBytes.Length ^ 0xCE4B;
            }
            return hash.ToString("X");
        }

        /// <summary>
        /// Builds the XML tag, always starting with sheet="1" regardless of IsProtected. An
        /// attribute is written only when its field departs from the default the code assumes: most
        /// flags add "0" when true, while objects, scenarios and the two select flags add "1" when
        /// false.
        /// </summary>
        internal string CreateTagProtection()
        {
            StringBuilder Buffer = new StringBuilder();
            Buffer.Append("<sheetProtection sheet=\"1\"");
            if (password != string.Empty)
            {
                Buffer.Append(" password=\"" + password + "\"");
            }
            if (autoFilter)
            {
                Buffer.Append(" autoFilter=\"0\"");
            }
            if (deleteColumns)
            {
                Buffer.Append(" deleteColumns=\"0\"");
            }
            if (deleteRows)
            {
                Buffer.Append(" deleteRows=\"0\"");
            }
            if (formatCells)
            {
                Buffer.Append(" formatCells=\"0\"");
            }
            if (formatColumns)
            {
                Buffer.Append(" formatColumns=\"0\"");
            }
            if (formatRows)
            {
                Buffer.Append(" formatRows=\"0\"");
            }
            if (insertColumns)
            {
                Buffer.Append(" insertColumns=\"0\"");
            }
            if (insertHyperlinks)
            {
                Buffer.Append(" insertHyperlinks=\"0\"");
            }
            if (insertRows)
            {
                Buffer.Append(" insertRows=\"0\"");
            }
            if (!objects)
            {
                Buffer.Append(" objects=\"1\"");
            }
            if (pivotTables)
            {
                Buffer.Append(" pivotTables=\"0\"");
            }
            if (!scenarios)
            {
                Buffer.Append(" scenarios=\"1\"");
            }
            if (!selectLockedCells)
            {
                Buffer.Append(" selectLockedCells=\"1\"");
            }
            if (!selectUnlockedCells)
            {
                Buffer.Append(" selectUnlockedCells=\"1\"");
            }
            if (sort)
            {
                Buffer.Append(" sort=\"0\"");
            }
            Buffer.Append("/>");
            return Buffer.ToString();
        }

        /// <summary>
        /// Writes the binary protection records in this order: record 18 with value 1; record 221
        /// when scenarios is false and record 99 when objects is false, matching the "1" attributes
        /// of CreateTagProtection; record 19 with the parsed hash when a password is set; and
        /// finally record 2151. Each record's id and length go through NotCryptedWrite, while its
        /// body goes through Write.
        /// </summary>
        internal void WriteTo(WorkbookWriter writer)
        {
            writer.NotCryptedWrite((short)18);
            writer.NotCryptedWrite((short)0x2); //длина записи
            writer.Write((short)1);
            if (!scenarios)
            {
                writer.NotCryptedWrite((short)221);
                writer.NotCryptedWrite((short)2);
                writer.Write((short)1);
            }
            if (!objects)
            {
                writer.NotCryptedWrite((short)99);
                writer.NotCryptedWrite((short)2);
                writer.Write((short)1);
            }
            if (password.Length > 0)
            {
                writer.NotCryptedWrite((short)19);
                writer.NotCryptedWrite((short)2);
                ushort passwordHash;
                // Hex parsing does not depend on culture. A failed parse leaves passwordHash at 0.
                ushort.TryParse(password, NumberStyles.HexNumber, CultureInfo.CurrentCulture, out passwordHash);
                writer.Write(passwordHash);
            }
            // The declared length of 23 matches the body written below (2 + 8 + 1 + 8 + 2 + 2
            // bytes), with the flag word from CreateFlags in the fifth field.
            writer.NotCryptedWrite((short)2151);
            writer.NotCryptedWrite((short)23);
            writer.Write((short)0x0867);
            writer.Write(0L);
            writer.Write((byte)0x0);
            writer.Write(unchecked((long)0xFFFFFFFF01000200));
            writer.Write(CreateFlags());
            writer.Write((short)0);
        }

        /// <summary>
        /// Packs the flags into the bit positions SetProtection reads. Bit 15 is never set, so the
        /// cast to short stays non-negative, reaching 32767 with every flag on.
        /// </summary>
        private short CreateFlags()
        {
            int Flags = 0;
            if (objects)
            {
                Flags = 1;
            }
            if (scenarios)
            {
                Flags |= 2;
            }
            if (formatCells)
            {
                Flags |= 4;
            }
            if (formatColumns)
            {
                Flags |= 8;
            }
            if (formatRows)
            {
                Flags |= 16;
            }
            if (insertColumns)
            {
                Flags |= 32;
            }
            if (insertRows)
            {
                Flags |= 64;
            }
            if (insertHyperlinks)
            {
                Flags |= 128;
            }
            if (deleteColumns)
            {
                Flags |= 256;
            }
            if (deleteRows)
            {
                Flags |= 512;
            }
            if (selectLockedCells)
            {
                Flags |= 1024;
            }
            if (sort)
            {
                Flags |= 2048;
            }
            if (autoFilter)
            {
                Flags |= 4096;
            }
            if (pivotTables)
            {
                Flags |= 8192;
            }
            if (selectUnlockedCells)
            {
                Flags |= 16384;
            }
            return (short)Flags;
        }

        public bool IsProtected
        {
            get { return isProtected; }
            set { isProtected = value; }
        }
        public string Password
        {
            // Write-only: the plain text is hashed at once and only the hex hash is kept.
            set { password = GetHashPassword(value); }
        }
        public bool AutoFilter
        {
            get { return autoFilter; }
            set { autoFilter = value; }
        }
        public bool DeleteColumns
        {
            get { return deleteColumns; }
            set { deleteColumns = value; }
        }
        public bool DeleteRows
        {
            get { return deleteRows; }
            set { deleteRows = value; }
        }
        public bool FormatCells
        {
            get { return formatCells; }
            set { formatCells = value; }
        }
        public bool FormatColumns
        {
            get { return formatColumns; }
            set { formatColumns = value; }
        }
        public bool FormatRows
        {
            get { return formatRows; }
            set { formatRows = value; }
        }
        public bool InsertColumns
        {
            get { return insertColumns; }
            set { insertColumns = value; }
        }
        public bool InsertHyperlinks
        {
            get { return insertHyperlinks; }
            set { insertHyperlinks = value; }
        }
        public bool InsertRows
        {
            get { return insertRows; }
            set { insertRows = value; }
        }
        public bool Objects
        {
            get { return objects; }
            set { objects = value; }
        }
        public bool PivotTables
        {
            get { return pivotTables; }
            set { pivotTables = value; }
        }
        public bool Scenarios
        {
            get { return scenarios; }
            set { scenarios = value; }
        }
        public bool SelectLockedCells
        {
            get { return selectLockedCells; }
            set { selectLockedCells = value; }
        }
        public bool SelectUnlockedCells
        {
            get { return selectUnlockedCells; }
            set { selectUnlockedCells = value; }
        }
        public bool Sort
        {
            get { return sort; }
            set { sort = value; }
        }
    }
}
