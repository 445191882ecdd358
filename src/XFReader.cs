/*
 * Turns a cell-format (XF) description into an XF object, either from a binary BIFF record or from
 * an xf element of a cellXfs list. Font, number format, border and fill references are resolved
 * against collections the caller has already filled. The binary path decodes packed bit fields
 * word by word in a fixed order. The XML path walks the attributes, copies shared border and fill
 * definitions, then reads optional protection and alignment children. The array overload feeds
 * every xf child through the single-element reader and reports progress to the owning workbook,
 * and every malformed input ends in an ExcelDataFormatException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Docs.Services;

namespace Docs.Excel
{
	internal class XFReader
	{
		#region Methods -> Public

        #region Method -> Read

        /// <summary>
        /// Decodes one BIFF8 XF record. Fields are read strictly in record order, so each
        /// ReadUInt16 or ReadUInt32 call must stay in its place. The font and format indices are
        /// resolved at once, so the FONT and FORMAT records they point to must already be in the
        /// collections.
        /// </summary>
        public static XF Read(GenericBiff Biff, ExcelCellFontCollection Fonts, FormatCollection Formats)
		{
			XF xf=new XF(Fonts, Formats);

			// Any failure while reading, including a record too short for the next read, is
			// rethrown below as ExcelDataFormatException, with the original exception kept as its
			// inner exception.
			try
			{
				BinaryReader Reader=new BinaryReader(Biff.GetDataStream());
		
				xf.IndFont=(Int16)Reader.ReadUInt16();
				// The raw index is kept in IndFont as well as the resolved font.
				xf.FontItem=Fonts[xf.IndFont];

				// Only the format string is copied onto the XF, not the format object.
				xf.FormatString=Formats[Reader.ReadUInt16()].FormatString;

				UInt16 PropMask;
				// In the first option word, bits 0-3 are single flags and bits 4-15 the parent
				// index. Example: 0x0035 gives Locked 1, Hidden 0, CellStyle 1, Prefix 0 and
				// Parent 3.
				PropMask=Reader.ReadUInt16();

				xf.Locked=(Byte)(PropMask&1);
				xf.Hidden=(Byte)((PropMask&2)>>1);
				xf.CellStyle=(Byte)((PropMask&4)>>2);
				xf.Prefix=(Byte)((PropMask&8)>>3);
				xf.Parent=(UInt16)((PropMask&0xFFF0)>>4);

				// The second word holds horizontal alignment in bits 0-2, wrap in bit 3, vertical
				// alignment in bits 4-6, JustLast in bit 7 and rotation in the high byte. Example:
				// 0x2D21 gives HAlignment 1, Wrapped 0, VAlignment 2, JustLast 0 and Rotation 45.
				PropMask=Reader.ReadUInt16();

				xf.HAlignment=(Byte)(PropMask&7);
				xf.Wrapped=(Byte)((PropMask&8)>>3);
				xf.VAlignment=(Byte)((PropMask&0x70)>>4);
				xf.JustLast=(Byte)((PropMask&0x80)>>7);
				xf.Rotation=(Byte)((PropMask&0xFF00)>>8);

				// The third word holds the indent in the low nibble, then shrink-to-fit, merge, a
				// two-bit reading order in bits 6-7, and the six Atr flags in bits 10-15. Bits 8-9
				// are not read.
				PropMask=Reader.ReadUInt16();

				xf.Indent=(Byte)(PropMask&0x0F);
				xf.ShrinkToFit=(Byte)((PropMask&0x10)>>4);
				xf.MergeCell=(Byte)((PropMask&0x20)>>5);
				xf.ReadingOrder=(Byte)((PropMask&0xC0)>>6);
				xf.AtrNum=(Byte)((PropMask&0x400)>>10);
				xf.AtrFnt=(Byte)((PropMask&0x800)>>11);
				xf.AtrAlc=(Byte)((PropMask&0x1000)>>12);
				xf.AtrBdr=(Byte)((PropMask&0x2000)>>13);
				xf.AtrPat=(Byte)((PropMask&0x4000)>>14);
				xf.AtrProt=(Byte)((PropMask&0x8000)>>15);

				// The fourth word holds four 4-bit line styles, with left in the lowest nibble up
				// to bottom in the highest.
				PropMask=Reader.ReadUInt16();

				xf.LeftLineStyle=(Byte)(PropMask&0x0F);
				xf.RightLineStyle=(Byte)((PropMask&0xF0)>>4);
				xf.TopLineStyle=(Byte)((PropMask&0xF00)>>8);
				xf.BottomLineStyle=(Byte)((PropMask&0xF000)>>12);

				// Colour indices are 7 bits wide and are turned into colours through
				// ColorPalette.GetColor; bits 14-15 of this word hold Diagonal.
				PropMask=Reader.ReadUInt16();

				Int16 ColorInd;
				ColorInd=(Int16)(PropMask&0x7F);
				xf.LeftLineColor=ColorPalette.GetColor(ColorInd);
				ColorInd=(Int16)((PropMask&0x3F80)>>7);
				xf.RightLineColor=ColorPalette.GetColor(ColorInd);
				xf.Diagonal=(Byte)((PropMask&0x0C000)>>14);

				UInt32 LongByte;
				// This 32-bit field packs three more 7-bit colour indices (top, bottom, diagonal)
				// in bits 0-20, the diagonal line style in bits 21-24, and the 6-bit pattern in
				// bits 26-31.
				LongByte=Reader.ReadUInt32();

				ColorInd=(Int16)(LongByte&0x7F);
				xf.TopLineColor=ColorPalette.GetColor(ColorInd);
				ColorInd=(Int16)((LongByte&0x3F80)>>7);
				xf.BottomLineColor=ColorPalette.GetColor(ColorInd);
				ColorInd=(Int16)((LongByte&0x1FC000)>>14);
				xf.DiagonalLineColor=ColorPalette.GetColor(ColorInd);
				xf.DiagonalLineStyle=(Byte)((LongByte&0x1E00000)>>21);
				xf.PatternFill=(Byte)((LongByte&0xFC000000)>>26);

				// The last word holds the pattern foreground and background colour indices, 7 bits
				// each, and SXButton in bit 14.
				PropMask=Reader.ReadUInt16();
				ColorInd=(Int16)(PropMask&0x7F);
				xf.PatternForeColor=ColorPalette.GetColor(ColorInd);
				ColorInd=(Int16)((PropMask&0x3F80)>>7);
				xf.BackGroundColor=ColorPalette.GetColor(ColorInd);
				xf.SXButton=(Byte)((PropMask&0x4000)>>14);
			}

			catch (Exception exc)
			{
				throw new ExcelDataFormatException("Invalid data of XF record.",exc);
			}
			return xf;
		}

		#endregion

		#region Method -> Read(Docs.Services.XmlNode)

		/// <summary>
		/// Builds an XF from one xf element. Attributes are handled in document order, and any
		/// unrecognised attribute name throws, so every accepted name must appear in the switch.
		/// The apply flags other than applyAlignment and applyProtection are accepted but change
		/// nothing.
		/// </summary>
		public static XF Read(XmlNode xmlXF,ExcelCellFontCollection fonts,
			FormatCollection formats,XmlBorderCollection xmlBorders,
			XmlFillCollection xmlFills)
		{
			XF xf=new XF(fonts,formats);

			bool hasApplyProtection=false;
			bool hasApplyAlignment=false;

			// These defaults stay when no alignment child is applied: vertical 2 and horizontal 0
			// are what GetVerticalAlignment and GetHorizontalAlignment return for bottom and
			// general.
			xf.VAlignment=2;
			xf.HAlignment=0;

			foreach (XmlAttribute xatt in xmlXF.Attributes)
			{
				switch (xatt.Name)
				{
					case "applyAlignment"	:
						if(xatt.Value=="1" || xatt.Value=="true")
						{
							hasApplyAlignment=true;
						}
						break;

					case "applyBorder"		:break;
					case "applyFill"		:break;
					case "applyFont"		:break;
					case "applyNumberFormat":break;

					case "applyProtection"	:
						if(xatt.Value=="1" || xatt.Value=="true")
						{
							hasApplyProtection=true;
						}
						break;

					case "borderId"			:
						int borderInd;
						if(!int.TryParse(xatt.Value,out borderInd))
						{
							throw new ExcelDataFormatException("Incorrect value of borderId attribute of"
								+" xf. Value of borderId attribute = \""+xatt.Value+"\".");
						}

						// The border is looked up by the parsed index and its values are copied
						// onto the XF; fillId below works the same way through SetFill.
						SetBorders(xmlBorders[borderInd],xf);
						break;

					case "fillId"			:
						int fillInd;
						if(!int.TryParse(xatt.Value,out fillInd))
						{
							throw new ExcelDataFormatException("Incorrect value of fillId attribute of"
								+" xf. Value of fillId attribute = \""+xatt.Value+"\".");
						}
						
						SetFill(xmlFills[fillInd],xf);
						break;

					case "fontId"			:
						int fontInd;
						if(!int.TryParse(xatt.Value,out fontInd))
						{
							throw new ExcelDataFormatException("Incorrect value of fontId attribute of"
								+" xf. Value of fontId attribute = \""+xatt.Value+"\".");
						}

						// The font index is shifted by six before lookup, so fontId 0 reads
						// fonts[6] and fontId 3 reads fonts[9].
						xf.FontItem=fonts[fontInd+6];
						break;

					case "numFmtId"			:
						short numFmtInd;
						if(!short.TryParse(xatt.Value,out numFmtInd))
						{
							throw new ExcelDataFormatException("Incorrect value of fontId attribute"
								+" of xf. Value of fontId attribute = \""+xatt.Value+"\".");
						}
						// numFmtId is parsed as a short, and the format string comes from
						// GetFormatString rather than from the collection indexer.
						xf.FormatString=formats.GetFormatString(numFmtInd);
						break;

					case "pivotButton"		:break;
					case "quotePrefix"		:break;
					case "xfId"				:break;


					default:
					throw new ExcelDataFormatException("Unknown attribute name"
						+" of xf. Name of unknown attribute - \""+xatt.Name+"\".");
				}
			}

			// Child elements are read only when applyProtection or applyAlignment was set;
			// otherwise they are left unread. Inside the loop, a protection child is applied
			// whichever flag opened it, while an alignment child also needs applyAlignment.
			if(hasApplyProtection || hasApplyAlignment)
			{
				while(!xmlXF.EndData)
				{
					XmlNode childNode=xmlXF.Next();

					if(childNode.Name=="protection")
					{
						foreach(XmlAttribute xatt in childNode.Attributes)
						{
							if (xatt.Name=="locked")
							{
								// Only 0 or false clears Locked; any other value sets it.
								if(xatt.Value=="0" || xatt.Value=="false")
								{
									xf.Locked=0;
								}
								else
								{
									xf.Locked=1;
								}

							}
						}
					}

					if(childNode.Name=="alignment")
					{
						if(hasApplyAlignment)
						{
							SetAlignment(childNode,xf);
						}
					}
				}
			}

			return xf;
		}

		#region Method -> SetAlignment

		/// <summary>
		/// Applies alignment attributes to the XF one at a time. An unknown attribute throws, and
		/// relativeIndent is accepted but ignored.
		/// </summary>
		private static void SetAlignment(XmlNode alignmentNode,XF xf)
		{
			foreach (XmlAttribute xatt in alignmentNode.Attributes)
			{
				switch (xatt.Name)
				{
					case "horizontal"		:
						xf.HAlignment=GetHorizontalAlignment(xatt.Value);
						break;

					case "indent"			:
						// indent and textRotation are parsed straight into byte fields, so
						// non-numeric text or values outside 0-255 throw.
						if(!byte.TryParse(xatt.Value,out xf.Indent))
						{
							throw new ExcelDataFormatException("Incorrect value of indent attribute of"
								+" xf. Value of indent attribute = \""+xatt.Value+"\".");
						}
						break;

					case "justifyLastLine"	:
						if(xatt.Value=="1" || xatt.Value=="true")
						{
							xf.JustLast=1;
						}
						else
						{
							xf.JustLast=0;
						}
						break;

					case "readingOrder"		:
						// Only the exact text 1 gives reading order 1; any other value, including
						// true, gives 0.
						if(xatt.Value=="1")
						{
							xf.ReadingOrder=1;
						}
						else
						{
							xf.ReadingOrder=0;
						}
						break;

					case "relativeIndent"	:break;

					case "shrinkToFit"		:
						if(xatt.Value=="1" || xatt.Value=="true")
						{
							xf.ShrinkToFit=1;
						}
						else
						{
							xf.ShrinkToFit=0;
						}
						break;

					case "textRotation"		:
						if(!byte.TryParse(xatt.Value,out xf.Rotation))
						{
							throw new ExcelDataFormatException("Incorrect value of textRotation attribute of"
								+" xf. Value of textRotation attribute = \""+xatt.Value+"\".");
						}
						break;

					case "vertical"			:
						xf.VAlignment=GetVerticalAlignment(xatt.Value);
						break;

					case "wrapText"			:
						if(xatt.Value=="1" || xatt.Value=="true")
						{
							xf.Wrapped=1;
						}
						else
						{
							xf.Wrapped=0;
						}
						break;

					default:
					throw new ExcelDataFormatException("Unknown attribute name"
						+" of alignment. Name of unknown attribute - \""+xatt.Name+"\".");
				}
			}
		}

		#endregion

		#region method -> GetHorizontalAlignment

		/// <summary>
		/// Maps horizontal alignment names to numeric codes, and any other name throws. Example:
		/// right gives 3 and centerContinuous gives 6.
		/// </summary>
		private static byte GetHorizontalAlignment(string Value)
		{
			switch (Value)
			{
				case "center"		:return 2;

				case "centerContinuous"	:return 6;

				case "distributed"	:return 7;

				case "fill"			:return 4;

				case "general"		:return 0;

				case "justify"		:return 5;

				case "left"			:return 1;

				case "right"		:return 3;

				default				:throw new ExcelDataFormatException("Unknown value of horizontal"
						+" alignment attribute of xf. Value of horizontal alignment attribute = \""
						+Value+"\".");
			}
		}

		#endregion

		#region Method -> GetVerticalAlignment

		/// <summary>
		/// Maps vertical alignment names to numeric codes, from top 0 through distributed 4, and
		/// any other name throws.
		/// </summary>
		private static byte GetVerticalAlignment(string Value)
		{
			switch (Value)
			{
				case "bottom"		:return 2;

				case "center"		:return 1;

				case "distributed"	:return 4;

				case "justify"		:return 3;

				case "top"			:return 0;

				default				:throw new ExcelDataFormatException("Unknown value of vertical"
										+" alignment attribute of xf. Value of vertical alignment attribute = \""
										+Value+"\".");
			}
		}

		#endregion

		#region Method -> SetBorders

		/// <summary>
		/// Copies every side's style and colour plus the diagonal settings, so each call overwrites
		/// all border values on the XF.
		/// </summary>
		private static void SetBorders(XmlBorder Border,XF xf)
		{
			xf.LeftLineStyle	=	Border.LeftLineStyle;
			xf.LeftLineColor	=	Border.LeftLineColor;
			xf.RightLineStyle	=	Border.RightLineStyle;
			xf.RightLineColor	=	Border.RightLineColor;
			xf.TopLineStyle		=	Border.TopLineStyle;
			xf.TopLineColor		=	Border.TopLineColor;
			xf.BottomLineStyle	=	Border.BottomLineStyle;
			xf.BottomLineColor	=	Border.BottomLineColor;
			xf.Diagonal			=	Border.Diagonal;
			xf.DiagonalLineStyle	=	Border.DiagonalLineStyle;
			xf.DiagonalLineColor	=	Border.DiagonalLineColor;
		}

		#endregion

		#region Mehtod -> SetFill

		/// <summary>
		/// Copies the fill pattern type and both of its colours from the shared fill definition.
		/// </summary>
		private static void SetFill(XmlFill PatternFill,XF xf)
		{
			xf.PatternFill			=	PatternFill.FillType;

			xf.PatternForeColor		=	PatternFill.ForegroundColor;
			xf.BackGroundColor		=	PatternFill.BackgroundColor;
		}

		#endregion

		#endregion

		#region Method -> Read(Docs.Services.XmlNode[])

		/// <summary>
		/// Reads every xf child of cellXfs into an array in document order, so each XF's position
		/// is its index. The first attribute is taken as the count whatever its name. It must parse
		/// as a non-negative int and caps the number of xf children, though fewer children are
		/// accepted and give a shorter array.
		/// </summary>
		public static XF[] Read(XmlNode xmlCellXfs,ExcelCellFontCollection fonts,
			FormatCollection formats,XmlBorderCollection xmlBorders,
			XmlFillCollection xmlFills,ExcelWorkbook parentWorkbook)
		{
			if(xmlCellXfs.Attributes.Length < 1)
			{
				throw new ExcelDataFormatException("Not found \"count\" attribute of cellXfs.");
			}

			int count;

			if(!int.TryParse(xmlCellXfs.Attributes[0].Value,out count))
			{
				throw new ExcelDataFormatException("Incorrect value of count attribute of cellXfs." +
					" Value of count attribute = \""+xmlCellXfs.Attributes[0].Value+"\".");
			}

			if(count<0)
			{
				throw new ExcelDataFormatException("Incorrect value of count attribute of cellXfs." +
					" Value of count attribute = \""+xmlCellXfs.Attributes[0].Value+"\".");
			}

			List<XF> xfList=new List<XF>();

			// Progress adds up to about 12 units. With 35 elements, count/10 is 3 in integer
			// division, so each step is 4 and reports fire after the 9th, 19th and 29th element.
			// With a count of 10 or less, the step stays 12 and fires only if a 9th element
			// arrives.
			float progressStep = 12;
			if (count>10)
			{
				progressStep = 12f/(count / 10);
			}
			int i=0;
			while (!xmlCellXfs.EndData)
			{
				XmlNode xf=xmlCellXfs.Next();
				if(xf.Name!="xf")
				{
					throw new ExcelDataFormatException("Unknown child elements of cellXfs. Name of"
						+" unknown child elements - \""+xf.Name+"\".");
				}

				// The check runs before the add, so exactly count elements are allowed and the
				// next one throws.
				if(xfList.Count>=count)
				{
					throw new ExcelDataFormatException("Number of xf elements exceeds count attribute of cellXfs." +
						" Value of count attribute = \""+xmlCellXfs.Attributes[0].Value+"\".");
				}

				xfList.Add(Read(xf,fonts,formats,xmlBorders,xmlFills));
				i++;

				if ((i+1)%10==0)
				{
					parentWorkbook.OnProgress(progressStep);
				}

			}

			return xfList.ToArray();
		}

		#endregion

		#endregion
	}
}
