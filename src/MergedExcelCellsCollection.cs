using System;           
using System.Collections.Generic;
using System.IO; 

namespace Docs.Excel
{
    /// <summary>
    /// Contains collection of merged cells.
    /// </summary>
	internal class MergedExcelCellsCollection
	{
        /// <summary>
        /// RangeCount must equal MergedCells.Count. WriteTo declares the length from RangeCount but writes every
        /// entry in the list. The constructors and AddMergedCells keep the two in step.
        /// </summary>
        private short RangeCount;
        private List<MergedExcelCells> MergedCells;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="Biff">Generic biff record.</param>
        public MergedExcelCellsCollection(GenericBiff Biff)
        {
            try
            {
                MergedCells = new List<MergedExcelCells>();
                Stream DataStream = new MemoryStream(Biff.Data);
                BinaryReader reader = new BinaryReader(DataStream);
                // The 16-bit count comes first. Each range is then consumed from the same reader
                // in turn.
                RangeCount = reader.ReadInt16();
                for (int i = 0; i < RangeCount; i++)
                {                    
                    MergedCells.Add(new MergedExcelCells(reader));   
                }
            }
            catch (Exception ex)
            {
                throw new ExcelDataFormatException("Invalid data of MergedCells record.", ex);
            }
        }


        public MergedExcelCellsCollection()
        {            
            RangeCount = 0;
            MergedCells = new List<MergedExcelCells>();
        }

        public MergedExcelCellsCollection(MergedExcelCellsCollection prototip)
        {
            this.RangeCount = prototip.RangeCount;
            MergedCells = new List<MergedExcelCells>();
            for (int i = 0; i < prototip.MergedCells.Count; i++)
            {
                // A new MergedExcelCells is built from each entry rather than sharing the
                // prototype's objects.
                MergedCells.Add(new MergedExcelCells(prototip.MergedCells[i]));
            }
        }

        /// <summary>
        /// Gets element of collection of this object for the defined index. 
        /// </summary>
        /// <param name="Index">Index of get.</param>
        /// <returns>Return object from collection that contains in this object in the indexed position.</returns>
        public MergedExcelCells this[int Index]
        {
            get 
            { 
                return MergedCells[Index]; 
            }
        }

        /// <summary>
        /// A range that Equals one already present is ignored, and RangeCount grows only when an item is
        /// actually added. Each add scans the whole list.
        /// </summary>
        public void AddMergedCells(MergedExcelCells MergedCell)
        {
            bool IsNew = true;
            foreach (MergedExcelCells existing in MergedCells)
            {
                if (existing.Equals(MergedCell))
                    IsNew = false;
            }
            if (IsNew == true)
            {
                MergedCells.Add(MergedCell);
              RangeCount++;
            }
        }

        /// <summary>
        /// Get the number of existing elements of this collection.
        /// </summary>
        public int Count
        {
            get
            {
                return RangeCount;
            }
        }

        public void WriteTo(WorkbookWriter writer)
        {
            writer.NotCryptedWrite((Int16)BiffIdRecords.MERGEDCELLS);
            // The length is 2 bytes for the count plus 8 per range, so 3 ranges give 26. Each
            // bound is narrowed to 16 bits when written.
            writer.NotCryptedWrite((Int16)(2 + RangeCount * 8));
            writer.Write(RangeCount);
            foreach (MergedExcelCells range in MergedCells)
            {
                writer.Write((Int16)range.FirstRow);
                writer.Write((Int16)range.LastRow);
                writer.Write((Int16)range.FirstColumn);
                writer.Write((Int16)range.LastColumn);
            }
        }
	}  
}
