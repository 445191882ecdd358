/*
 * Converts a System.Drawing colour to CIE XYZ. Each sRGB channel is linearized with the sRGB
 * transfer curve, scaled to 0-100, then mixed by the sRGB D65 matrix.
 */
namespace Docs.Excel
{
	using System;
	using System.Drawing;

	struct XYZColor
	{
		public XYZColor(Color color) {
			double r = (double)color.R / 255;
			double g = (double)color.G / 255;
			double b = (double)color.B / 255;
			if (r > 0.04045)
				r = Math.Pow((r + 0.055) / 1.055, 2.4);
			else
				r = r / 12.92;
			if (g > 0.04045)
				g = Math.Pow((g + 0.055) / 1.055, 2.4);
			else
				g = g / 12.92;
			if (b > 0.04045)
				b = Math.Pow((b + 0.055) / 1.055, 2.4);
			else
				b = b / 12.92;

			// Scaling to 0-100 puts white (255,255,255) at Y = 100, with X about 95.05 and Z about
			// 108.88.
			r = r * 100;
			g = g * 100;
			b = b * 100;
			X = r * 0.4124564 + g * 0.3575761 + b * 0.1804375;
			Y = r * 0.2126729 + g * 0.7151522 + b * 0.0721750;
			Z = r * 0.0193339 + g * 0.1191920 + b * 0.9503041;
		}

    public double X, Y, Z;
	}
}
