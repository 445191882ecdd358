/*
 * Converts an XYZ color to CIE L*a*b*. Each component is divided by a reference white; above
 * 0.008856 it takes the cube root, otherwise the linear form 7.787·t + 16/116. L, a and b are
 * formed from the results and rounded to three decimals. An input equal to the reference white
 * gives x = y = z = 1, so L = 100, a = 0 and b = 0.
 */
using System;

namespace Docs.Excel
{
    internal class CIELabColor
    {
        public double CIE_L;
        public double CIE_a;
        public double CIE_b;

        public CIELabColor(XYZColor xyz)
        {
            double offset = 0.13793103448275862; // 16/116
            double exp = 1.0 / 3.0;

            double x = xyz.X / 95.047;
            double y = xyz.Y / 100.0;
            double z = xyz.Z / 108.883;

            if (x > 0.008856)
            {
                x = Math.Pow(x, exp);
            }
            else
            {
                x = 7.787 * x + offset;
            }

            if (y > 0.008856)
            {
                y = Math.Pow(y, exp);
            }
            else
            {
                y = 7.787 * y + offset;
            }

            if (z > 0.008856)
            {
                z = Math.Pow(z, exp);
            }
            else
            {
                z = 7.787 * z + offset;
            }

            double l = 116 * y - 16.0;
            double a = 500 * (x - y);
            double b = 200 * (y - z);

            CIE_L = MathUtilities.round(l, 3);
            CIE_a = MathUtilities.round(a, 3);
            CIE_b = MathUtilities.round(b, 3);
        }
    }
}
