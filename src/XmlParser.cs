/*
 * Holds a char buffer and a read position that starts at 0. EndData turns true once position
 * reaches the buffer length, so an empty array is at its end from the start.
 */
using Docs.Services;

namespace Docs.Excel
{
    class XmlParser
    {
        private char[] data;
        private int position;

        public XmlParser(char[] data)
        {
            this.data = data;
            this.position = 0;
        }

        public bool EndData
        {
            get
            {
                if (position < data.Length)
                    return false;
                else
                    return true;
            }
        }
    }
}
