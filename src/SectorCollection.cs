/*
 * Keeps sectors in an ArrayList indexed by sector number and can concatenate their bytes, in list
 * order, into one stream.
 */
using System.IO;
using System.Collections;

namespace Docs.Excel
{
    internal class SectorCollection
    {

        public ArrayList SectorList;

        public SectorCollection()
        {
            SectorList = new ArrayList();
        }

        public void Add(Sector sector)
        {
            SectorList.Add(sector);
        }


        /// <summary>
        ///     Retorna um setor com base na ordem do setor.
        /// </summary>
        /// <param name="index">Ordem de setor.</param>
        public Sector this[int index]
        {
            get
            {
                // An index out of range throws from the ArrayList.
                return ((Sector)(SectorList[index]));
            }
            set
            {
                SectorList[index] = value;
            }
        }

        /// <summary>
        /// Nº de setores na coleção corrente
        /// </summary>
        public int Count
        {
            get
            {
                return this.SectorList.Count;
            }
        }

        public MemoryStream GetStream()
        {
            MemoryStream stream = new MemoryStream();

            // Each sector's bytes are appended in index order, so with 512-byte sectors, sector n
            // starts at byte 512*n.
            for (int i = 0; i < this.Count; i++)
            {
                Sector sector = (Sector)SectorList[i];

                sector.GetStream().WriteTo(stream);
            }

            // The stream is returned without rewinding, so its Position sits at the end; set it to
            // 0 before reading.
            return stream;
        }
    }
}
