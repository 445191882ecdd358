/*
 * Reads a record with id 93 from a GenericBiff data stream into five 16-bit fields and 12 trailing
 * bytes.
 */
using System;
using System.IO;

namespace Docs.Excel {

    /// <summary>
    /// Описывает графический объект в запись.
    /// </summary>
    class DescribesGraphicObject {

        //Instance veriable
        short Id;
        short Length;
        short ObjType;
        short ObjIdNum;
        short OptionFlags;
        byte[] NotUsed;

        //Constructor
        public DescribesGraphicObject (GenericBiff Biff) {
            // Any other id throws before anything is read.
            if (Biff.Id != 93)
                throw new Exception ("Class: DescribesGraphicObject. Method: Constructor. Error: Invalid DescribesGraphicObject record");

            BinaryReader reader = new BinaryReader (Biff.GetDataStream ());
            // Fields are read in stream order: five Int16 values (10 bytes), then 12 bytes.
            Id = reader.ReadInt16 ();
            Length = reader.ReadInt16 ();
            ObjType = reader.ReadInt16 ();
            ObjIdNum = reader.ReadInt16 ();
            OptionFlags = reader.ReadInt16 ();
            NotUsed = reader.ReadBytes (12);

        }
    }
}
