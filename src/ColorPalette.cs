/*
 * Keeps two static lookup tables from short keys to System.Drawing colors: a 73-entry palette and
 * a 12-entry theme table. Both stay null until InitPalette fills them, so InitPalette has to run
 * before any property or lookup here. Named properties read fixed palette keys, and GetColor and
 * GetColorFromIndex go from key to color. GetIdColor goes the other way, from color to key, using
 * ReplaceColor to snap an unknown color to the nearest of keys 8–63 by a CIEDE2000 difference on
 * CIELab values. TintCorrection uses neither table and only shifts luminosity through HSLColor.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using Docs.Excel;

namespace Docs.Excel
{
	public abstract class ColorPalette
	{
		/// <summary>
		/// Set true only as InitPalette's last step; no member here reads it or guards on it, so a
		/// lookup made before initialization fails on the null tables.
		/// </summary>
		static internal bool IsInitialized = false;
		/// <summary>
		/// Sorted by key, so Values comes back in ascending key order; GetColorFromIndex and
		/// GetIdColor rely on that to treat a position as a key rank.
		/// </summary>
		static SortedList<short,Color> Palette;
		static SortedList<short,Color> ThemeColor;

		#region ColorPalette Initialization

		/// <summary>
		/// Initializes the palette.
		/// </summary>
		static internal void InitPalette()
		{
			// The capacities match the entries written below: keys 0–63 plus nine system-color
			// keys make 73, and theme keys 0–11 make 12. Calling this again replaces both tables,
			// which drops any theme colors set through ReplaceThemeColor.
			Palette = new SortedList<short,Color>(73);
			ThemeColor = new SortedList<short,Color>(12);
			// Keys 0–7 hold named colors, while 8–15 hold the same ARGB values built with
			// FromArgb. System.Drawing's Color equality also compares the name, so Color.Red and
			// key 10's color are not ==, and GetIdColor's ARGB switch is what sends both of them
			// to key 10.
			Palette[0] = Color.Black;
			Palette[1] = Color.White;
			Palette[2] = Color.Red;
			Palette[3] = Color.Lime;
			Palette[4] = Color.Blue;
			Palette[5] = Color.Yellow;
			Palette[6] = Color.Magenta;
			Palette[7] = Color.Cyan;
			Palette[8] = Color.FromArgb(255, 0, 0, 0);
			Palette[9] = Color.FromArgb(255, 255, 255, 255);
			Palette[10] = Color.FromArgb(255, 255, 0, 0);
			Palette[11] = Color.FromArgb(255, 0, 255, 0);
			Palette[12] = Color.FromArgb(255, 0, 0, 255);
			Palette[13] = Color.FromArgb(255, 255, 255, 0);
			Palette[14] = Color.FromArgb(255, 255, 0, 255);
			Palette[15] = Color.FromArgb(255, 0, 255, 255);
			Palette[16] = Color.FromArgb(255, 128, 0, 0);
			Palette[17] = Color.FromArgb(255, 0, 128, 0);
			Palette[18] = Color.FromArgb(255, 0, 0, 128);
			Palette[19] = Color.FromArgb(255, 128, 128, 0);
			Palette[20] = Color.FromArgb(255, 128, 0, 128);
			Palette[21] = Color.FromArgb(255, 0, 128, 128);
			Palette[22] = Color.FromArgb(255, 192, 192, 192);
			Palette[23] = Color.FromArgb(255, 128, 128, 128);
			Palette[24] = Color.FromArgb(255, 153, 153, 255);
			Palette[25] = Color.FromArgb(255, 153, 51, 102);
			Palette[26] = Color.FromArgb(255, 255, 255, 204);
			Palette[27] = Color.FromArgb(255, 204, 255, 255);
			Palette[28] = Color.FromArgb(255, 102, 0, 102);
			Palette[29] = Color.FromArgb(255, 255, 128, 128);
			Palette[30] = Color.FromArgb(255, 0, 102, 204);
			Palette[31] = Color.FromArgb(255, 204, 204, 255);
			Palette[32] = Color.FromArgb(255, 0, 0, 128);
			Palette[33] = Color.FromArgb(255, 255, 0, 255);
			Palette[34] = Color.FromArgb(255, 255, 255, 0);
			Palette[35] = Color.FromArgb(255, 0, 255, 255);
			Palette[36] = Color.FromArgb(255, 128, 0, 128);
			Palette[37] = Color.FromArgb(255, 128, 0, 0);
			Palette[38] = Color.FromArgb(255, 0, 128, 128);
			Palette[39] = Color.FromArgb(255, 0, 0, 255);
			Palette[40] = Color.FromArgb(255, 0, 204, 255);
			Palette[41] = Color.FromArgb(255, 204, 255, 255);
			Palette[42] = Color.FromArgb(255, 204, 255, 204);
			Palette[43] = Color.FromArgb(255, 255, 255, 153);
			Palette[44] = Color.FromArgb(255, 153, 204, 255);
			Palette[45] = Color.FromArgb(255, 255, 153, 204);
			Palette[46] = Color.FromArgb(255, 204, 153, 255);
			Palette[47] = Color.FromArgb(255, 255, 204, 153);
			Palette[48] = Color.FromArgb(255, 51, 102, 255);
			Palette[49] = Color.FromArgb(255, 51, 204, 204);
			Palette[50] = Color.FromArgb(255, 153, 204, 0);
			Palette[51] = Color.FromArgb(255, 255, 204, 0);
			Palette[52] = Color.FromArgb(255, 255, 153, 0);
			Palette[53] = Color.FromArgb(255, 255, 102, 0);
			Palette[54] = Color.FromArgb(255, 102, 102, 153);
			Palette[55] = Color.FromArgb(255, 150, 150, 150);
			Palette[56] = Color.FromArgb(255, 0, 51, 102);
			Palette[57] = Color.FromArgb(255, 51, 153, 102);
			Palette[58] = Color.FromArgb(255, 0, 51, 0);
			Palette[59] = Color.FromArgb(255, 51, 51, 0);
			Palette[60] = Color.FromArgb(255, 153, 51, 0);
			Palette[61] = Color.FromArgb(255, 153, 51, 102);
			Palette[62] = Color.FromArgb(255, 51, 51, 153);
			Palette[63] = Color.FromArgb(255, 51, 51, 51);

			// The keys from 64 to 81 are sparse, with 66 and 68–76 unset; numbers that miss a key
			// fall to GetColorFromIndex's positional branch or its default.
			Palette[64] = Color.FromKnownColor(KnownColor.ActiveBorder);
			Palette[65] = Color.FromKnownColor(KnownColor.Window);
			Palette[67] = Color.FromKnownColor(KnownColor.WindowFrame);
			Palette[77] = Color.FromKnownColor(KnownColor.ControlText);
			Palette[78] = Color.FromKnownColor(KnownColor.Control);
			Palette[79] = Color.FromKnownColor(KnownColor.Black);
			Palette[80] = Color.FromKnownColor(KnownColor.Info);
			Palette[81] = Color.FromKnownColor(KnownColor.InfoText);
			// 0x7FFF is short.MaxValue, so this entry sorts last, at position 72 of Values.
			Palette[0x7FFF] = Color.FromKnownColor(KnownColor.WindowText);
			ThemeColor[0] = Color.FromKnownColor(KnownColor.Window);
			ThemeColor[1] = Color.FromKnownColor(KnownColor.WindowText);
			ThemeColor[2] = Color.FromArgb(255, 238, 236, 225);
			ThemeColor[3] = Color.FromArgb(255, 31, 73, 125);
			ThemeColor[4] = Color.FromArgb(255, 79, 129, 189);
			ThemeColor[5] = Color.FromArgb(255, 192, 80, 77);
			ThemeColor[6] = Color.FromArgb(255, 155, 187, 89);
			ThemeColor[7] = Color.FromArgb(255, 128, 100, 162);
			ThemeColor[8] = Color.FromArgb(255, 75, 172, 198);
			ThemeColor[9] = Color.FromArgb(255, 247, 150, 70);
			ThemeColor[10] = Color.FromArgb(255, 0, 0, 255);
			ThemeColor[11] = Color.FromArgb(255, 128, 0, 128);
			
			IsInitialized = true;
		}
		#endregion

		#region ColorPalette Properties

		/// <summary>
		/// The named properties read keys 8 and up, never the named colors at 0–7. Black therefore
		/// returns an unnamed FromArgb black that is not == to Color.Black. Some names share a
		/// value: DarkBlue (18) and DarkBluePlus (32) are both 0,0,128.
		/// </summary>
		public static Color Black
		{
			get
			{
				return Palette[8];
			}
		}
		
		public static Color White
		{
			get
			{
				return Palette[9];
			}
		}
		
		public static Color Red
		{
			get
			{
				return Palette[10];
			}
		}

		public static Color BrightGreen
		{
			get
			{
				return Palette[11];
			}
		}

		public static Color Blue
		{
			get
			{
				return Palette[12];
			}
		}

		public static Color Yellow
		{
			get
			{
				return Palette[13];
			}
		}

		public static Color Magenta
		{
			get
			{
				return Palette[14];
			}
		}

		public static Color Turquoise
		{
			get
			{
				return Palette[15];
			}
		}

		public static Color DarkRed
		{
			get
			{
				return Palette[16];
			}
		}

		public static Color Green
		{
			get
			{
				return Palette[17];
			}
		}

		public static Color DarkBlue
		{
			get
			{
				return Palette[18];
			}
		}

		public static Color DarkYellow
		{
			get
			{
				return Palette[19];
			}
		}

		public static Color Violet
		{
			get
			{
				return Palette[20];
			}
		}

		public static Color Teal
		{
			get
			{
				return Palette[21];
			}
		}

		public static Color Gray25
		{
			get
			{
				return Palette[22];
			}
		}

		public static Color Gray50
		{
			get
			{
				return Palette[23];
			}
		}

		public static Color Periwinkle
		{
			get
			{
				return Palette[24];
			}
		}

		public static Color PlumPlus
		{
			get
			{
				return Palette[25];
			}
		}

		public static Color Ivory
		{
			get
			{
				return Palette[26];
			}
		}

		public static Color LiteTurquoise
		{
			get
			{
				return Palette[27];
			}
		}

		public static Color DarkPurple
		{
			get
			{
				return Palette[28];
			}
		}

		public static Color Coral
		{
			get
			{
				return Palette[29];
			}
		}

		public static Color OceanBlue
		{
			get
			{
				return Palette[30];
			}
		}

		public static Color IceBlue
		{
			get
			{
				return Palette[31];
			}
		}

		public static Color DarkBluePlus
		{
			get
			{
				return Palette[32];
			}
		}

		public static Color PinkPlus
		{
			get
			{
				return Palette[33];
			}
		}

		public static Color YellowPlus
		{
			get
			{
				return Palette[34];
			}
		}

		public static Color TurquoisePlus
		{
			get
			{
				return Palette[35];
			}
		}

		public static Color VioletPlus
		{
			get
			{
				return Palette[36];
			}
		}

		public static Color DarkRedPlus
		{
			get
			{
				return Palette[37];
			}
		}

		public static Color TealPlus
		{
			get
			{
				return Palette[38];
			}
		}

		public static Color BluePlus
		{
			get
			{
				return Palette[39];
			}
		}

		public static Color SkyBlue
		{
			get
			{
				return Palette[40];
			}
		}

		public static Color LightTurquoise
		{
			get
			{
				return Palette[41];
			}
		}

		public static Color LightGreen
		{
			get
			{
				return Palette[42];
			}
		}

		public static Color LightYellow
		{
			get
			{
				return Palette[43];
			}
		}

		public static Color PaleBlue
		{
			get
			{
				return Palette[44];
			}
		}

		public static Color Rose
		{
			get
			{
				return Palette[45];
			}
		}

		public static Color Lavender
		{
			get
			{
				return Palette[46];
			}
		}

		public static Color Tan
		{
			get
			{
				return Palette[47];
			}
		}

		public static Color LightBlue
		{
			get
			{
				return Palette[48];
			}
		}

		public static Color Aqua
		{
			get
			{
				return Palette[49];
			}
		}

		/// <summary>
		/// Reads key 50 (153,204,0), not the pure green Color.Lime at key 3; that pure green is
		/// BrightGreen, at key 11.
		/// </summary>
		public static Color Lime
		{
			get
			{
				return Palette[50];
			}
		}

		public static Color Gold
		{
			get
			{
				return Palette[51];
			}
		}

		public static Color LightOrange
		{
			get
			{
				return Palette[52];
			}
		}

		public static Color Orange
		{
			get
			{
				return Palette[53];
			}
		}

		public static Color BlueGray
		{
			get
			{
				return Palette[54];
			}
		}

		public static Color Gray40
		{
			get
			{
				return Palette[55];
			}
		}

		public static Color DarkTeal
		{
			get
			{
				return Palette[56];
			}
		}

		public static Color SeaGreen
		{
			get
			{
				return Palette[57];
			}
		}

		public static Color DarkGreen
		{
			get
			{
				return Palette[58];
			}
		}

		public static Color OliveGreen
		{
			get
			{
				return Palette[59];
			}
		}

		public static Color Brown
		{
			get
			{
				return Palette[60];
			}
		}

		public static Color Plum
		{
			get
			{
				return Palette[61];
			}
		}

		public static Color Indigo
		{
			get
			{
				return Palette[62];
			}
		}

		public static Color Gray80
		{
			get
			{
				return Palette[63];
			}
		}

		public static Color KnownColor_ActiveBorder
		{
			get
			{
				return Palette[64];
			}
		}

		public static Color KnownColor_Window
		{
			get
			{
				return Palette[65];
			}
		}

		public static Color KnownColor_WindowFrame
		{
			get
			{
				return Palette[67];
			}
		}

		public static Color KnownColor_ControlText
		{
			get
			{
				return Palette[77];
			}
		}

		public static Color KnownColor_Control
		{
			get
			{
				return Palette[78];
			}
		}

		public static Color KnownColor_Black
		{
			get
			{
				return Palette[79];
			}
		}

		public static Color KnownColor_Info
		{
			get
			{
				return Palette[80];
			}
		}

		public static Color KnownColor_InfoText
		{
			get
			{
				return Palette[81];
			}
		}

		public static Color KnownColor_WindowText
		{
			get
			{
				return Palette[0x7FFF];
			}
		}
		#endregion
		#region Internal Use Only Methods

		/// <summary>
		/// Returns the color for the specified index.
		/// </summary>
		static internal Color GetColor(short keyColor)
		{
			// Strict lookup: a key with no entry, such as 66 or any negative number, raises a
			// plain Exception naming the key instead of falling back.
			if(!Palette.ContainsKey(keyColor))
			{
				throw new Exception("Incorrect index of color "+keyColor+".");
			}
			
			return Palette[keyColor];
		}

		/// <summary>
		/// Resolves in three steps: an exact key, then a position in the sorted values, then key
		/// 8's black. With keys 0–65, 67, 77–81 and 0x7FFF present, 66 returns key 67's color
		/// (position 66), 68 returns key 78's and 72 returns key 0x7FFF's. The numbers 73–76, 82
		/// and -1 all return black.
		/// </summary>
		static internal Color GetColorFromIndex(short indexColor)
		{
			if(Palette.ContainsKey(indexColor))
			{
				return Palette[indexColor];
			}
			else if(indexColor >= 0 && indexColor < Palette.Values.Count)
			{
				return Palette.Values[ indexColor];
			}
			else
			{
				return Palette[8];
			}
		}

		/// <summary>
		/// A key the theme table does not hold throws KeyNotFoundException from the SortedList
		/// indexer.
		/// </summary>
		static internal Color GetThemeColor(short Index)
		{
			return ThemeColor[Index];
		}

		/// <summary>
		/// Theme's colors which stored in theme.xml file bundled with MSExcel 2007. 
		/// </summary>
		static internal void ReplaceThemeColor(short index, Color actualColor)
		{
			// The SortedList setter adds a key that is new, so this can also grow the table past
			// keys 0–11.
			ThemeColor[index] = actualColor;
		}

		/// <summary>
		/// A color already in the palette first meets the ARGB switch, so pure black, white and the
		/// six primaries give 8–15 whatever their name or key. Other palette colors take the lowest
		/// key holding an equal color: 0,0,128 sits at 18 and 32 and yields 18. A color outside the
		/// palette is swapped for its nearest entry and looked up again, and that recursion stops
		/// after one level because ReplaceColor returns a palette value.
		/// </summary>
		static internal short GetIdColor(Color userColor)
		{
			short Id = -1;

			if(Palette.ContainsValue(userColor))
			{
				// ToArgb is cast to uint so the hex ARGB constants fit the switch. Any palette
				// color whose ARGB matches a case, such as KnownColor.Black at key 79, also gets
				// the low key here.
				switch((uint)userColor.ToArgb())
				{
					case 0xFF000000: return 8;
					case 0xFFFFFFFF: return 9;
					case 0xFFFF0000: return 10;
					case 0xFF00FF00: return 11;
					case 0xFF0000FF: return 12;
					case 0xFFFFFF00: return 13;
					case 0xFFFF00FF: return 14;
					case 0xFF00FFFF: return 15;
				}

				IList<Color> colors = Palette.Values;
				IList<short> ids = Palette.Keys;

				for(short i = 0; i < colors.Count; i++)
				{
					if(colors[i] == userColor)
					{
						Id = ids[i];
						break;
					}
				}
			}
			else
			{
				Id = GetIdColor(ReplaceColor(userColor));
			}

			return Id;
		}

		/// <summary>
		/// Only Luminosity is changed between the conversion to HSLColor and the conversion back.
		/// </summary>
		static internal Color TintCorrection(Color color, double Tint)
		{
			byte maxLuminosity = 255;
			HSLColor hsl = new HSLColor(color);
			if(Tint < 0)
			{
				// Negative tint scales luminosity down proportionally: 200 with tint -0.25 becomes
				// 150, and tint -1 gives 0.
				hsl.Luminosity *= (1+Tint);
			}
			else if(Tint > 0)
			{
				// Positive tint blends luminosity toward 255, since maxLuminosity -
				// maxLuminosity*(1-Tint) is 255*Tint. So 100 with tint 0.5 becomes 50 + 127.5 =
				// 177.5. Zero tint leaves luminosity unchanged but still round-trips the colour
				// through HSLColor.
				hsl.Luminosity = hsl.Luminosity * (1-Tint) + (maxLuminosity-maxLuminosity*(1-Tint));
			}

			return (Color)hsl;
		}

		/// <summary>
		/// Look for closest equivalent.
		/// </summary>
		static public Color ReplaceColor(Color invalidateColor)
		{
			// The input is converted to CIELab once, and each candidate once per pass. Only keys
			// 8–63 are candidates, so the named colors at 0–7 and the system colors are never
			// returned.
			XYZColor xyz_1, xyz_2;
			CIELabColor cielab_1, cielab_2;
			double deviationNew, minDeviation = double.MaxValue;
			short indexMin = 0;

			xyz_1 = new XYZColor(invalidateColor);
			cielab_1 = new CIELabColor(xyz_1);
				
			for(short i = 8; i < 64; i++)
			{
				deviationNew = double.MaxValue;
				xyz_2 = new XYZColor(Palette[i]);
				cielab_2 = new CIELabColor(xyz_2);
				deviationNew = ColorPalette.delta_E_2000(cielab_1, cielab_2);
				// Strict < keeps the first key on a tie, so of two equal entries the lower key
				// wins, e.g. 18 over 32. If no deviation ever compared below double.MaxValue, key
				// 0 would be returned.
				if(deviationNew < minDeviation)
				{
					minDeviation = deviationNew;
					indexMin = i;
				}
			}

			return Palette[indexMin];
		}


		/// <summary>
		/// Measures the visible difference between two colors under given viewing and lighting conditions.
		/// </summary>
		private static double delta_E_2000( CIELabColor cielab_1, CIELabColor cielab_2 )
		{
			// Follows the CIEDE2000 formula with the weighting factors k_L, k_C and k_H all set to
			// 1. The result is non-negative, and 0 for identical Lab values. 25^7 is the formula's
			// constant in the G and R_C chroma terms.
			double pow25to7 = System.Math.Pow( 25.0, 7.0 );
			double cc_k_L = 1, cc_k_C = 1, cc_k_H = 1;

			double cc_lbar_prime, cc_cbar, cc_cbar7, cc_G, cc_a1_prime, cc_a2_prime, cc_C1_prime, cc_C2_prime;
			double cc_h1_prime, cc_h2_prime, cc_hbar_prime, cc_T, cc_delta_h_prime, cc_delta_L_prime, cc_delta_C_prime, cc_delta_H_prime, cc_delta_theta;
			double cc_R_C, cc_S_C, cc_S_L, cc_S_H;
			double cc_x;



			double cc_C1 = System.Math.Sqrt(cielab_1.CIE_a*cielab_1.CIE_a + cielab_1.CIE_b*cielab_1.CIE_b);
			double cc_C2 = System.Math.Sqrt(cielab_2.CIE_a*cielab_2.CIE_a + cielab_2.CIE_b*cielab_2.CIE_b);
            
			cc_cbar  = (cc_C1+cc_C2)/2;
			cc_cbar7 = System.Math.Pow ( cc_cbar , 7.0 );
			cc_G = 0.5 * ( 1.0 - System.Math.Sqrt(cc_cbar7 / (cc_cbar7 + pow25to7)) );

			cc_a1_prime = ( 1.0 + cc_G ) * cielab_1.CIE_a;
			cc_a2_prime = ( 1.0 + cc_G ) * cielab_2.CIE_a;
			cc_C1_prime = System.Math.Sqrt(cc_a1_prime*cc_a1_prime + cielab_1.CIE_b*cielab_1.CIE_b);
			cc_C2_prime = System.Math.Sqrt(cc_a2_prime*cc_a2_prime + cielab_2.CIE_b*cielab_2.CIE_b);
			cc_h1_prime = CieLab2Hue( cc_a1_prime, cielab_1.CIE_b );
			cc_h2_prime = CieLab2Hue( cc_a2_prime, cielab_2.CIE_b );

			cc_delta_L_prime = cielab_2.CIE_L-cielab_1.CIE_L;

			cc_delta_C_prime = cc_C2_prime-cc_C1_prime;
			double cc_y = cc_C1_prime*cc_C2_prime;
			// If either primed chroma is zero, its hue is undefined, so the hue difference is
			// taken as 0 and the mean hue later stays the plain, unhalved sum.
			if (cc_y == 0)
			{
				cc_delta_h_prime = 0;
			}
			else
			{
				cc_x = cc_h2_prime - cc_h1_prime;
				// Rounding to 12 decimals keeps floating noise near ±180 from flipping the branch.
				// Wrapping takes the short way round: h1 350 and h2 10 give -340, which becomes
				// +20.
				double cc_xx = System.Math.Round(cc_x, 12);
				if (System.Math.Abs(cc_xx) <= 180)
				{
					cc_delta_h_prime = cc_x;
				}
				else if (cc_xx > 180)
				{
					cc_delta_h_prime = cc_x - 360;
				}
				else
				{
					cc_delta_h_prime = cc_x + 360;
				}
			}
			cc_delta_H_prime = 2 * System.Math.Sqrt(cc_y) * System.Math.Sin(MathUtilities.deg2rad(0.5 * cc_delta_h_prime));

			cc_lbar_prime = (cielab_1.CIE_L+cielab_2.CIE_L) / 2.0;

			cc_cbar = (cc_C1_prime + cc_C2_prime) / 2.0;

			cc_x    = cc_h1_prime+cc_h2_prime;
			if (cc_y == 0)
			{
				cc_hbar_prime = cc_x;
			}
			else
			{
				double cc_xdiv = System.Math.Abs(System.Math.Round(cc_h1_prime-cc_h2_prime,12));
				// Hues more than 180 apart get 360 added or removed before halving, so the mean
				// lands on the short arc. 300 and 20 sum to 320, become 680 and give 340; 350 and
				// 10 sum to 360, become 0 and give 0.
				if (cc_xdiv > 180)
				{
					if (cc_x < 360)
					{
						cc_hbar_prime = cc_x + 360;
					}
					else
					{
						cc_hbar_prime = cc_x - 360;
					}
				}
				else
				{
					cc_hbar_prime = cc_x;
				}
				cc_hbar_prime   /= 2;
			}
			cc_T = 1-0.17*System.Math.Cos(MathUtilities.deg2rad(cc_hbar_prime-30))
				+0.24*System.Math.Cos(MathUtilities.deg2rad(2*cc_hbar_prime))
				+0.32*System.Math.Cos(MathUtilities.deg2rad(3*cc_hbar_prime+6))
				-0.2*System.Math.Cos(MathUtilities.deg2rad(4*cc_hbar_prime-63));

			cc_delta_theta = 30 * System.Math.Exp(-((cc_hbar_prime - 275) / 25 * ((cc_hbar_prime - 275) / 25)));

			double cc_xx1 = System.Math.Pow( cc_cbar , 7.0 );
			cc_R_C     = 2*System.Math.Sqrt(cc_xx1/(cc_xx1 + pow25to7));

			cc_x = cc_lbar_prime-50;
			// S_L is 1 at mean lightness 50 and grows away from it: at 70, x is 20 and S_L is
			// about 1 + 6/20.49 ≈ 1.29.
			cc_S_L     = 1+0.015*(cc_x*cc_x)/(System.Math.Sqrt(20+cc_x*cc_x));

			cc_S_C     = 1+0.045*cc_cbar;
			cc_S_H     = 1+0.015*cc_cbar*cc_T;

			// The standard's rotation term R_T, built from R_C above.
			double cc_R_T = - ( System.Math.Sin(MathUtilities.deg2rad( 2.0*cc_delta_theta ) ) * cc_R_C );

			// The in-place scaling comes before the final sum, so the R_T term multiplies the
			// weighted chroma and hue differences, as the formula requires.
			cc_delta_L_prime /= cc_k_L*cc_S_L;
			cc_delta_C_prime /= cc_k_C*cc_S_C;
			cc_delta_H_prime /= cc_k_H*cc_S_H;

			double cc_deltaE2000 = System.Math.Sqrt(cc_delta_L_prime*cc_delta_L_prime
				+ cc_delta_C_prime*cc_delta_C_prime
				+ cc_delta_H_prime*cc_delta_H_prime
				+ cc_R_T*cc_delta_C_prime*cc_delta_H_prime);
			return cc_deltaE2000;
		}


		/// <summary>
		/// Returns a hue in degrees in [0, 360). The axis cases return early, so b/a never divides
		/// by zero, and a = b = 0 gives 0. Otherwise Atan's -90..90 result is shifted by quadrant:
		/// a=-1, b=1 gives -45+180 = 135, and a=1, b=-1 gives -45+360 = 315.
		/// </summary>
		private static double CieLab2Hue( double a, double b )
		{
			double offset = 0;
			if (a >= 0 && b == 0)
			{
				return 0;
			}
			if (a < 0 && b == 0)
			{
				return 180;
			}
			if (a == 0 && b > 0)
			{
				return 90;
			}
			if (a == 0 && b < 0)
			{
				return 270;
			}
			if (a > 0 && b > 0)
			{
				offset = 0;
			}
			if (a < 0)
			{
				offset = 180;
			}
			if (a > 0 && b < 0)
			{
				offset = 360;
			}
			return MathUtilities.rad2deg( System.Math.Atan(b/a) ) + offset;
		}
		#endregion
	}
}
