/*
 * Keeps DefinedStyle objects in insertion order, exposes them by index and count, and serializes
 * them by passing the same writer to each style's WriteTo.
 */
using System.Collections.Generic;

namespace Docs.Excel
{
    internal class DefinedStyleCollection
    {
        private List<DefinedStyle> Styles;

        public DefinedStyleCollection()
        {
            Styles = new List<DefinedStyle>();
        }

        internal void AddStyle(DefinedStyle NewStyle)
        {
            Styles.Add(NewStyle);
        }

        internal DefinedStyle this[int index]
        {
            get
            {
                return Styles[index];
            }
        }

        internal int Count
        {
            get
            {
                return Styles.Count;
            }
        }


        internal void WriteTo(WorkbookWriter writer)
        {
            // Styles are written in the order AddStyle received them, so that order decides the
            // order of their records in the output.
            for (int i = 0; i < Styles.Count; i++)
            {
                Styles[i].WriteTo(writer);
            }
        }

    }
}
