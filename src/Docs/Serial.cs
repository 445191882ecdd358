/*
 * Validates the static SerialKey string and returns nothing on success, throwing an Exception with
 * one shared message on any mismatch. Check first strips three separator characters. It then reads
 * a hexadecimal value from the tail and tests four groups against that value, where each group is
 * one character followed by four hex digits.
 */
using System;
using System.Globalization;

namespace Docs
{
    class Serial
    {
        // variable for serial
        internal static string SerialKey = "";
        
        public static void Check()
        {
            
            //minus symbols
            string tempSerial = SerialKey;
            int _fileType;
            // Shorter keys are rejected here, before Remove and Substring below could index past
            // the end.
            if (tempSerial.Length < 27)
                throw new Exception("Incorrect License Code.");
            for (int i = 2; i >= 0; i--)
            {
                // Positions removed are 20, 13, then 6; removing the highest position first keeps
                // the lower positions unshifted.
                tempSerial = tempSerial.Remove((i + 1) * 6 + i, 1);
            }
            try
            {
                // The two hex digit pairs are read in swapped order: characters 22–23 come before
                // 20–21.
                string fileTypeSeed = tempSerial.Substring(22, 2) +
                                   tempSerial.Substring(20, 2);
                _fileType = Int32.Parse(fileTypeSeed, NumberStyles.HexNumber);
            }
            catch
            {
                throw new Exception("Incorrect License Code.");
            }

            int[] keyLetter = new int[4];
            int[] keySeed = new int[4];
            int index = 0;
            for (int i = 0; i < 4; i++)
            {
                keyLetter[i] = tempSerial.Substring(index, 1)[0];
                if (keyLetter[i] <= 57)
                    keyLetter[i] = 81 + keyLetter[i] - 48;
                else
                    keyLetter[i] = keyLetter[i] - 9;
                index++;
                try
                {
                    string thisSeed = tempSerial.Substring(index + 2, 2) +
                                   tempSerial.Substring(index, 2);
                    keySeed[i] = Int32.Parse(thisSeed, NumberStyles.HexNumber);
                    keySeed[i] = keySeed[i] - _fileType;
                    index += 4;
                }
                catch
                {
                    throw new Exception("Incorrect License Code.");
                }
                double random = (3 + Math.Sqrt(1 + 4 * keySeed[i])) / 2;
                // A mismatch in any of the four groups rejects the whole key.
                if (keyLetter[i] != random)
                    throw new Exception("Incorrect License Code.");
            }
        }
    }
}
