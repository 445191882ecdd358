/*
 * Decodes a 32-bit RK number into a double. Bit 1 chooses between a shifted signed integer and a
 * truncated double, and bit 0 asks for division by 100.
 */
using System;              
using System.Text;        
            
namespace Docs.Excel
{
    /// <summary>
    /// Contains data of numerical value.
    /// </summary>
    internal struct RkValue
    {
        public double value;

        public RkValue(int rk)
        {
            bool IsMultipleBy100, IsIntegral;
            value = 0;

            IsMultipleBy100 = (rk & 1) != 0;            
            IsIntegral = (rk & 2) != 0;
            if (IsIntegral == false) //If number is the floating-point
            {
                // The two flag bits are cleared and the remaining 32 bits fill bytes 4 to 7 of an
                // otherwise zero double. For example, rk 0x3FF00000 gives 1.0, and 0x3FF00001
                // gives 0.01.
                value = ToDouble((int)(rk & 0xFFFFFFFC));   
                
                if (IsMultipleBy100)
                {
                    value = value / 100;
                }
            }
            else
            {                
                // The arithmetic shift keeps the sign. For example, rk 403 has both flags set,
                // shifts to 100 and gives 1.
                rk = rk >> 2;
                if (IsMultipleBy100)
                {
                    value = (double)rk / 100;
                }
                else
                {
                    value = (double)rk;
                }
            }
        }

        private double ToDouble(int n)
        {
            byte[] doubleBytes = new byte[8];
            byte[] intBytes = BitConverter.GetBytes(n);
            Array.Copy(intBytes, 0, doubleBytes, doubleBytes.Length - intBytes.Length, intBytes.Length);
            return BitConverter.ToDouble(doubleBytes, 0);
        }
    } 
}
