/*
 * Writes the worksheet's column layout as binary records: one default-width record, then one
 * record per described column, up to 255 of them.
 */
using System;
namespace Docs.Excel
{
  internal class ColumnInfoWriter
  {
    public static void Write(WorkbookWriter writer, ColumnInfoCollection columns)
    {
      writer.NotCryptedWrite((short)0x0055);
      writer.NotCryptedWrite((short)2);
      // defaultWidth is scaled by 7/256 and then divided by 8 with integer division; 2048 gives
      // 2048*7/256 = 56, then 7.
      writer.Write((short)((columns.defaultWidth * 7 / 256) / 8));

      int[] indices;
      // Keys after the first 255 are not written; the keys are taken in the list's own order.
      if (columns.columnDescriptorList.Keys.Count < 255)
      {
        indices = new int[columns.columnDescriptorList.Count];
        columns.columnDescriptorList.Keys.CopyTo(indices, 0);
      }
      else
      {
        indices = new int[255];
        for (int i = 0; i < 255; i++)
        {
          indices[i] = columns.columnDescriptorList.Keys[i];
        }
      }
      for (int i = 0; i < indices.Length; i++)
      {                    
        // The 12 body bytes hold first and last column (the same index, so each record covers one
        // column), width, style index, the hidden flag and an unused word.
        writer.NotCryptedWrite((short)0x007d);
        writer.NotCryptedWrite((short)12);
        writer.Write((short)indices[i]);
        writer.Write((short)indices[i]);
        writer.Write((short)columns.columnDescriptorList[indices[i]].ColumnWidth);
        writer.Write(columns.columnDescriptorList[indices[i]].columnStyle.indXF);
        writer.Write((short)columns.columnDescriptorList[indices[i]].Hidden); // 0x0001 if column was hidden.
        writer.Write((short)0x0000); // unused
      }
    }
  }
}
