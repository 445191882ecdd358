using System.Drawing;

namespace Docs.Excel
{
    /// <summary>
    /// Writes the XF table as BIFF8 XF records (0x00E0), one per entry in table order, so a
    /// cell's XF index is its position in the collection.
    /// </summary>
    internal static class XfWriter
    {
        /// <summary>
        /// Palette keys of the system colours, above the 64 fixed entries.
        /// </summary>
        private static readonly short[] SystemColorKeys = { 64, 65, 67, 77, 78, 79, 80, 81, 0x7FFF };

        public static void Write(WorkbookWriter writer, XFCollection xfs)
        {
            for (int i = 0; i < xfs.Count; i++)
            {
                Write(writer, xfs[i]);
            }
        }

        /// <summary>
        /// The 20-byte body packs the fields exactly as XFReader unpacks them.
        /// </summary>
        private static void Write(WorkbookWriter writer, XF xf)
        {
            writer.NotCryptedWrite((short)0x00E0);
            writer.NotCryptedWrite((short)20);

            writer.Write(xf.IndFont);
            writer.Write(xf.IndFormat);
            writer.Write((ushort)(xf.Locked | (xf.Hidden << 1) | (xf.CellStyle << 2) | (xf.Prefix << 3)
                | ((xf.Parent & 0x0FFF) << 4)));
            writer.Write((ushort)(xf.HAlignment | (xf.Wrapped << 3) | (xf.VAlignment << 4) | (xf.JustLast << 7)
                | (xf.Rotation << 8)));
            writer.Write((ushort)(xf.Indent | (xf.ShrinkToFit << 4) | (xf.MergeCell << 5) | (xf.ReadingOrder << 6)
                | (xf.AtrNum << 10) | (xf.AtrFnt << 11) | (xf.AtrAlc << 12) | (xf.AtrBdr << 13)
                | (xf.AtrPat << 14) | (xf.AtrProt << 15)));
            writer.Write((ushort)(xf.LeftLineStyle | (xf.RightLineStyle << 4) | (xf.TopLineStyle << 8)
                | (xf.BottomLineStyle << 12)));
            writer.Write((ushort)(GetColorIndex7(xf.LeftLineColor) | (GetColorIndex7(xf.RightLineColor) << 7)
                | (xf.Diagonal << 14)));
            writer.Write((uint)GetColorIndex7(xf.TopLineColor) | ((uint)GetColorIndex7(xf.BottomLineColor) << 7)
                | ((uint)GetColorIndex7(xf.DiagonalLineColor) << 14) | ((uint)xf.DiagonalLineStyle << 21)
                | ((uint)xf.PatternFill << 26));
            writer.Write((ushort)(GetColorIndex7(xf.PatternForeColor) | (GetColorIndex7(xf.BackGroundColor) << 7)
                | (xf.SXButton << 14)));
        }

        /// <summary>
        /// Palette index of a colour. An entry equal to the colour itself wins, so a colour read
        /// from a file gets back the index it was read from (Color.Black stays 0, the system
        /// window colour stays 65). Any other colour goes to ColorPalette.GetIdColor, which picks
        /// the nearest palette entry.
        /// </summary>
        internal static short GetColorIndex(Color color)
        {
            for (short key = 0; key < 64; key++)
            {
                if (ColorPalette.GetColor(key) == color)
                    return key;
            }
            for (int i = 0; i < SystemColorKeys.Length; i++)
            {
                if (ColorPalette.GetColor(SystemColorKeys[i]) == color)
                    return SystemColorKeys[i];
            }
            return ColorPalette.GetIdColor(color);
        }

        /// <summary>
        /// The XF colour fields are 7 bits wide. The automatic font colour 0x7FFF does not fit and
        /// is written as 64, the system foreground colour.
        /// </summary>
        private static int GetColorIndex7(Color color)
        {
            short index = GetColorIndex(color);
            if (index > 0x7F)
                return 64;
            return index;
        }
    }
}
