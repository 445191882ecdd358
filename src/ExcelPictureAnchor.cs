/*
 * Describes how a picture is anchored on a sheet: an edit-as mode string and two anchor addresses,
 * From and To. A new anchor uses the two-cell mode with default addresses. The copy constructor
 * builds new address objects from the prototype's, and the internal indexer gives positional
 * access to the same two addresses.
 */
using System;

namespace Docs.Excel
{
    public class ExcelPictureAnchor
    {
        //static const string tags:

        public const string ABSOLUTE = "absolute";
        public const string ONE_CELL = "oneCell";
        public const string TWO_CELL = "twoCell";
        //members
        private string _EditAs;
        private ExcelPictureAnchorAddress _From;
        private ExcelPictureAnchorAddress _To;

        public ExcelPictureAnchor()
        {
            _EditAs = TWO_CELL;
            _From = new ExcelPictureAnchorAddress();
            _To = new ExcelPictureAnchorAddress();
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        internal ExcelPictureAnchor(ExcelPictureAnchor prototip)
        {
            _EditAs = prototip._EditAs;
            _From = new ExcelPictureAnchorAddress(prototip._From);
            _To = new ExcelPictureAnchorAddress(prototip._To);
        }

        /// <summary>
        /// Index 0 is From and 1 is To; any other value, including negatives, throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        internal ExcelPictureAnchorAddress this[int Index]
        {
            get
            {
                if (Index == 0)
                {
                    return _From;
                }
                else if (Index == 1)
                {
                    return _To;
                }
                else throw new System.ArgumentOutOfRangeException("Index is less than zero or index is equal to or greater 1.");
            }
        }

        /// <summary>
        /// Not validated: any string is stored, though the constructor only ever sets TWO_CELL.
        /// </summary>
        internal string EditAs
        {
            get { return _EditAs; }
            set { _EditAs = value; }
        }

        public ExcelPictureAnchorAddress From
        {
            get { return _From; }
            internal set { _From = value; }
        }

        public ExcelPictureAnchorAddress To
        {
            get { return _To; }
            internal set { _To = value; }
        }
    }
}
