using System;
using System.Text;
using System.Collections.Generic;
using System.IO;

namespace Docs.Excel{
    /// <summary>
    /// Writes the shared string table as a BIFF SST record with Continue records, or as the
    /// sharedStrings XML part.
    /// </summary>
    internal class SSTWriter{
        public static void Write(WorkbookWriter writer, SST sst){
            writer.NotCryptedWrite(Record.SST);
            // Size placeholder, patched once the record's length is known by seeking back
            // alreadyWrite + 2 bytes, the 2 being this field itself.
            writer.NotCryptedWrite((short)0);       //reserve for record size
            writer.Write((int)sst.TotalStrings);
            writer.Write((int)sst.TotalUniqueStrings);

            // Counts the payload bytes of the record currently open. It starts at 8 for the two
            // totals just written.
            int alreadyWrite = 8;
            bool pending = false;

            //order the strings respect to their index
            int[] indexes = new int[sst.stringList.Count];
            RichTextString[] sharedStrings = new RichTextString[sst.stringList.Count];
            // stringList maps each string to its index. Sorting by index makes output order follow
            // the indexes that cells refer to.
            sst.stringList.Values.CopyTo(indexes, 0);
            sst.stringList.Keys.CopyTo(sharedStrings, 0);
            Array.Sort<int, RichTextString>(indexes, sharedStrings);

            //notify progress to parent book
            float partProg = 5;
            // Spreads 5 progress units over one call per 10 strings, so 100 strings give 0.5 per
            // call across 10 calls. Up to 19 strings report the whole 5 in one call at the tenth
            // string, and fewer than 10 report nothing.
            if (indexes.Length > 10)
                partProg = 5f / (indexes.Length / 10);

            //write all strings 
            for (int n = 0; n < indexes.Length; n++){
                string str = sharedStrings[n].ToString();

                // The string header holds a 2-byte character count and a flag byte, 0x01 for
                // uncompressed 16-bit characters. 0x09 also marks rich text and adds a 2-byte run
                // count, giving 5 header bytes instead of 3.
                writer.Write((short)str.Length);
                if (sharedStrings[n].IsRichString){
                    writer.Write((byte)0x09);                           //string using rich string
                    writer.Write((ushort)sharedStrings[n].Count);       //formats count
                    alreadyWrite += 5;
                }
                else{
                    writer.Write((byte)0x01);
                    alreadyWrite += 3;
                }

                for(int i = 0; i < str.Length; i++){
                    writer.Write((ushort)str[i]);
                    alreadyWrite += 2;

                    //a continue Record is neccesary when Already Write reach near 8224
                    if (alreadyWrite >= 8218){
                        if (i == str.Length - 1)
                            pending = true;

                        alreadyWrite = AddContinueRecord(writer, alreadyWrite, pending);
                        pending = false;
                    }
                }

                //write formats
                if (sharedStrings[n].IsRichString){
                    RichTextFormat format = new RichTextFormat(sharedStrings[n]);

                    //check for need insert the continue Record
                    if (alreadyWrite + (format.Count * 4) >= 8218){
                        alreadyWrite = AddContinueRecord(writer, alreadyWrite, true);
                    }

                    for (int i = 0; i < format.Count; i++){
                        writer.Write((ushort)format.CharIndexes[i]);  //char index
                        alreadyWrite += 2;
                        writer.Write((ushort)format.FontIndexes[i]);  //font index
                        alreadyWrite += 2;
                    }
                }

                if ((n + 1) % 10 == 0)  //update each 10 rows
                    sst.parentWorkbook.OnProgress(partProg);
            }

            // Patches the size of whichever record is still open, the SST itself or the last
            // Continue record, then returns to the end.
            writer.Seek(-(alreadyWrite + 2), SeekOrigin.Current);   //set size of record
            writer.ForcedWrite((short)alreadyWrite);
            writer.Seek(0, SeekOrigin.End);
        }

        /// <summary>
        /// Restore position, write lenght of record, add continue record
        /// </summary>
        private static int AddContinueRecord(WorkbookWriter writer, int alreadyWrite, bool IsLast){
            //return to begin of SST record
            writer.Seek(-(alreadyWrite + 2), SeekOrigin.Current);
            // Closes the current record by patching its size. The Continue record started next
            // gets its size patched the same way later.
            writer.ForcedWrite((short)alreadyWrite);
            writer.Seek(0, SeekOrigin.End); //return to position

            //add a Continue record
            writer.NotCryptedWrite(Record.Continue);
            writer.NotCryptedWrite((short)0);

            //write the first byte if not end of string
            if (!IsLast){
                writer.Write((byte)1);
                // The returned value becomes alreadyWrite, the bytes already in the new record.
                return 1;
            }
            return 0;
        }

        #region writing xml

        public static void Write(Package package, Uri WBookUri, CompressionOption ComprOpt, SST sst){
            Uri sstUri = new Uri("/xl/sharedStrings.xml", UriKind.Relative);
            PackagePart partSST = package.CreatePart(sstUri, "application/vnd.openxmlformats-officedocument.spreadsheetml.sharedStrings+xml", ComprOpt);

            MemoryStream ms = new MemoryStream();
            StreamWriter writer = new StreamWriter(ms, Encoding.UTF8);
            writer.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\" ?>");
            writer.Write("<sst xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"");
            writer.Write(" count=\"" + sst.TotalStrings.ToString() + "\" uniqueCount=\"" + sst.TotalUniqueStrings.ToString()
                          + "\">");

            //order the strings respect to their index
            int[] indexes = new int[sst.stringList.Count];
            RichTextString[] sharedStrings = new RichTextString[sst.stringList.Count];
            sst.stringList.Values.CopyTo(indexes, 0);
            sst.stringList.Keys.CopyTo(sharedStrings, 0);
            // Sorted for the same reason as in the binary writer: the si elements must appear in
            // index order.
            Array.Sort<int, RichTextString>(indexes, sharedStrings);

            //notify progress to parent book
            float partProg = 5;
            if (indexes.Length > 10)
                partProg = 5f / (indexes.Length / 10);

            //write all strings of workbook in the file xml
            for (int n = 0; n < indexes.Length; n++){
                writer.Write("<si>");
                if (sharedStrings[n].IsRichString){
                    //string using rich text
                    for (int i = 0; i < sharedStrings[n].RichString.Count; i++){
                        writer.Write("<r><rPr>");
                        writer.Write(sharedStrings[n].RichString[i]._UsingFont.CreateTagRichFont());
                        writer.Write("</rPr>");

                        //write the part of string
                        writer.Write("<t");
                        string innerString = sharedStrings[n].RichString[i]._RichString;

                        // Leading or trailing spaces need xml:space="preserve", or readers may
                        // trim them. An empty string gets a plain <t> and is never indexed.
                        if (innerString.Length > 0)
                            //some XML read need it to preserve the space
                            if (innerString[innerString.Length - 1] == ' ' || innerString[0] == ' ')
                                writer.Write(" xml:space=\"preserve\">");
                            else
                                writer.Write(">");
                        else
                            writer.Write(">");

                        writer.Write(WriterHelper.XmlValidateString(innerString) + "</t>");   //the rich string
                        writer.Write("</r>");
                    }
                }
                else{
                    writer.Write("<t");
                    // A plain string may still be held in several runs of one font.
                    string innerString = sharedStrings[n].ToString();

                    if (innerString.Length > 0)
                        //some XML read need it to preserve the space
                        if (innerString[0] == ' ' ||  innerString[innerString.Length - 1] == ' ')
                            writer.Write(" xml:space=\"preserve\">");
                        else
                            writer.Write(">");
                    else
                        writer.Write(">");

                    writer.Write(WriterHelper.XmlValidateString(innerString) + "</t>");
                }
                //close the string
                writer.Write("</si>");

                if ((n + 1) % 10 == 0)  //update each 10 rows
                    sst.parentWorkbook.OnProgress(partProg);
            }

            //close tag
            writer.Write("</sst>");

            //save part
            writer.Flush();
            // Flush before ToArray so buffered text reaches the part.
            partSST.PartData = ms.ToArray();
            ms.Close();
            ms.Dispose();
        }

        #endregion
    }
}
