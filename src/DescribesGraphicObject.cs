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
            // Only record id 93 is accepted; anything else throws.
            if (Biff.Id != 93)
                throw new Exception ("Class: DescribesGraphicObject. Method: Constructor. Error: Invalid DescribesGraphicObject record");

            // Reads 22 bytes: the record's own id and length, three shorts, then 12 bytes. A
            // shorter stream makes ReadInt16 throw EndOfStreamException.
            BinaryReader in_data = new BinaryReader (Biff.GetDataStream ());
            Id = in_data.ReadInt16 ();
            Length = in_data.ReadInt16 ();
            ObjType = in_data.ReadInt16 ();
            ObjIdNum = in_data.ReadInt16 ();
            OptionFlags = in_data.ReadInt16 ();
            NotUsed = in_data.ReadBytes (12);

        }
    }
}
