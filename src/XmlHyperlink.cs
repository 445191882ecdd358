using System;
using Docs.Services;

namespace Docs.Excel
{
    /// <summary>
    /// One hyperlink element of a worksheet part. An external link keeps its target in a
    /// relationship of the worksheet part (r:id); a link inside the workbook keeps it in the
    /// location attribute.
    /// </summary>
    internal class XmlHyperlink
    {
        #region Fields

        /// <summary>
        /// Top-left cell of the ref attribute.
        /// </summary>
        internal ExcelCellAddress CellAddress;
        /// <summary>
        /// Target of the relationship; for an external link with a location, "target#location".
        /// </summary>
        internal string Link;
        internal string Location;
        internal string Display;
        internal string Tooltip;
        internal bool IsExternal;
        internal bool HasTooltip;

        #endregion

        /// <summary>
        /// Reads the attributes of a hyperlink element; r:id is resolved through the relationships
        /// of the worksheet part that holds the element.
        /// </summary>
        public XmlHyperlink(XmlNode hyperlinkNode, PackagePart worksheetPart)
        {
            string relationshipId = null;
            foreach (XmlAttribute attribute in hyperlinkNode.Attributes)
            {
                switch (attribute.Name)
                {
                    case "ref":
                        // A range such as "A1:B2" is anchored at its first cell.
                        CellAddress = ExcelCellCollection.GetSimpleIndex(attribute.Value.Split(':')[0], 0);
                        break;
                    case "r:id":
                        relationshipId = attribute.Value;
                        break;
                    case "location":
                        Location = attribute.Value;
                        break;
                    case "display":
                        Display = attribute.Value;
                        break;
                    case "tooltip":
                        Tooltip = attribute.Value;
                        HasTooltip = true;
                        break;
                }
            }

            if (relationshipId != null)
            {
                Relationship relationship = worksheetPart.GetRelationship(relationshipId);
                IsExternal = true;
                Link = relationship.TargetUri.OriginalString;
                // A URL fragment is stored apart from the target, in location.
                if (Location != null)
                    Link += "#" + Location;
            }
        }
    }
}
