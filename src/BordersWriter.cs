/*
 * Builds inline CSS border declarations for an HTML cell from an ExcelCellBorder. Write adds a
 * style and width pair from GetHtmlBorder plus a color for each side whose line style is not None,
 * in the order bottom, top, left, right. It returns an empty string when no side has a line.
 */
using System;

namespace Docs.Excel
{
	/// <summary>
	/// Provides methods for writing  html style of border of cell.
	/// </summary>
	internal class BordersWriter
{
		/// <summary>
		/// Construct string of style for given border and options.
		/// </summary>
		/// <param name="border">Border for whom creates a string.</param>
		/// <param name="options">Options see.</param>
		/// <returns>Style.</returns>
		public static string Write(ExcelCellBorder border, ConvertingOptions options)
		{
			string ret=""; 
			if(border.BottomLineStyle!=TypeOfBorderLine.None)
			{
				ret += GetHtmlBorder(border.BottomLineStyle, "bottom");
				// ToArgb puts alpha in the top byte. Masking keeps only RGB so the X6 format
				// yields six hex digits: 0xFF1F497D becomes "#1F497D".
				int intColorBottom = border.BottomLineColor.ToArgb();
				intColorBottom &= 0x00ffffff;
				ret += "border-bottom-color: #" + String.Format("{0:X6}", intColorBottom) + "; ";
			}
			if(border.TopLineStyle!=TypeOfBorderLine.None)
			{
				ret += GetHtmlBorder(border.TopLineStyle, "top");
				int intColorTop = border.TopLineColor.ToArgb();
				intColorTop &= 0x00ffffff;
				ret += "border-top-color: #" + String.Format("{0:X6}", intColorTop) + "; ";
			}
			if(border.LeftLineStyle!=TypeOfBorderLine.None)
			{
				ret += GetHtmlBorder(border.LeftLineStyle, "left");
				int intColorLeft = border.LeftLineColor.ToArgb();
				intColorLeft &= 0x00ffffff;
				ret += "border-left-color: #" + String.Format("{0:X6}", intColorLeft) + "; ";
			}
			if(border.RightLineStyle!=TypeOfBorderLine.None)
			{
				ret += GetHtmlBorder(border.RightLineStyle, "right");
				int intColorRight = border.RightLineColor.ToArgb();
				intColorRight &= 0x00ffffff;
				ret += "border-right-color: #" + String.Format("{0:X6}", intColorRight) + "; ";
			}
			return ret;
		}

		/// <summary>
		/// Represents TypeOfBorderLine as appropriate style string.
		/// </summary>
		/// <param name="borderLine">TypeOfBorderLine.</param>
		/// <param name="line">Lane, i. e. "left", "right" etc.</param>
		/// <returns>string.</returns>
		private static string GetHtmlBorder(TypeOfBorderLine borderLine, string line)
		{
			// CSS has no dash-dot patterns, so those styles fall back to dotted or dashed. The
			// heavier Excel styles map to 2px or 3px widths, and any style not listed, including
			// the plain thin line, becomes solid 1px.
			switch(borderLine)
			{
				case TypeOfBorderLine.Dotted: return "border-" + line + "-style: dotted; border-" + line + "-width: 1px; ";
				case TypeOfBorderLine.Dashed: return "border-" + line + "-style: dashed; border-" + line + "-width: 1px; ";
				case TypeOfBorderLine.Double: return "border-" + line + "-style: double; border-" + line + "-width: 3px; ";
				case TypeOfBorderLine.MediumDashDot: case TypeOfBorderLine.MediumDashDotDot: return "border-" + line + "-style: dotted; border-" + line + "-width: 2px; ";
				case TypeOfBorderLine.MediumDashed: case TypeOfBorderLine.SlantDashDot: return "border-" + line + "-style: dashed; border-" + line + "-width: 2px; ";
				case TypeOfBorderLine.Medium: return "border-" + line + "-style: solid; border-" + line + "-width: 2px; ";
				case TypeOfBorderLine.Thick: return "border-" + line + "-style: solid; border-" + line + "-width: 3px; ";
				case TypeOfBorderLine.Hair: case TypeOfBorderLine.DashDot: case TypeOfBorderLine.DashDotDot: return "border-" + line + "-style: dotted; border-" + line + "-width: 1px; ";
				default: return "border-" + line + "-style: solid; border-" + line + "-width: 1px; ";
			}
		}
	}
}
