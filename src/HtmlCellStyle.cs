/*
 * Collects distinct visual styles for HTML output. HtmlCellStyle copies the border, font,
 * alignment and background of an HtmlCell, and its Equals compares these field by field.
 * HtmlCellStyleCollection adds a style only when no equal one is stored, and returns a 1-based
 * position for either the new entry or the matching one.
 */
using System;
using System.Collections.Generic;

namespace Docs.Excel
{
    internal class HtmlCellStyle
    {
        internal ExcelCellBorder borders;
        internal ExcelCellFont font;
        internal TypeOfHAlignment horizontalAlignment;
        internal TypeOfVAlignment verticalAlignment;
        internal System.Drawing.Color backgroundColor;

        public HtmlCellStyle(HtmlCell cell)
        {
            borders = cell.borders;
            font = cell.font;
            backgroundColor = cell.backgroundColor;
            horizontalAlignment = cell.horizontalAlignment;
            verticalAlignment = cell.verticalAlignment;
        }

        /// <summary>
        /// The cast throws InvalidCastException for any other type, and a null argument throws
        /// NullReferenceException, so only HtmlCellStyle values may be compared. Diagonal borders
        /// are not compared, so two styles that differ only there count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            HtmlCellStyle other = (HtmlCellStyle)obj;
            if (borders.BottomLineColor != other.borders.BottomLineColor) return false;
            if (borders.BottomLineStyle != other.borders.BottomLineStyle) return false;
            if (borders.LeftLineColor != other.borders.LeftLineColor) return false;
            if (borders.LeftLineStyle != other.borders.LeftLineStyle) return false;
            if (borders.RightLineColor != other.borders.RightLineColor) return false;
            if (borders.RightLineStyle != other.borders.RightLineStyle) return false;
            if (borders.TopLineColor != other.borders.TopLineColor) return false;
            if (borders.TopLineStyle != other.borders.TopLineStyle) return false;

            if (font._Name != other.font._Name) return false;
            if (font._Color != other.font._Color) return false;
            if (font._Atributes != other.font._Atributes) return false;
            if (font._BoldStyle != other.font._BoldStyle) return false;
            if (font._Height != other.font._Height) return false;
            if (font._Underline != other.font._Underline) return false;
            if (font._Script != other.font._Script) return false;
            
            if(horizontalAlignment != other.horizontalAlignment) return false;
            if (verticalAlignment != other.verticalAlignment) return false;
            if (backgroundColor != other.backgroundColor) return false;
            return true;
        }

        public override int GetHashCode()
        {
            // The hash is per instance, so styles that Equals treats as equal usually hash
            // differently. The collection below searches with Equals alone.
            return base.GetHashCode();
        }
        
    }

    internal class HtmlCellStyleCollection
    {
        System.Collections.Generic.List<HtmlCellStyle> cellStyleList;

        internal HtmlCellStyleCollection()
        {
            cellStyleList = new System.Collections.Generic.List<HtmlCellStyle>();
        }

        /// <summary>
        /// Indexes are 0-based while Add returns 1-based positions, so the style for a returned n
        /// is this[n - 1].
        /// </summary>
        internal HtmlCellStyle this[int index]
        {
            get
            {
                return cellStyleList[index];
            }
            set
            {
                cellStyleList[index] = value;
            }
        }

        internal int Add(HtmlCellStyle cellStyle)
        {
            // Example: adding A to an empty list returns 1, adding a different B returns 2, and
            // adding a C equal to A returns 1 without storing C.
            if (!cellStyleList.Contains(cellStyle))
            {
                cellStyleList.Add(cellStyle);
                return cellStyleList.Count;
            }
            else
            {
                for(int i = 0; i < cellStyleList.Count; i++)
                {
                    if(cellStyleList[i].Equals(cellStyle))
                    {
                        return i + 1;
                    }
                }
            }
            return -1;
        }

        internal int Count
        {
            get
            {
                return cellStyleList.Count;
            }
        }
    }
}
