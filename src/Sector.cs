/*
 * Holds one raw compound file sector as a byte array read from the stream's current position. It
 * also defines the chain marker values and the regular and mini sector sizes.
 */
using System.IO;
namespace Docs.Excel
{
    internal class Sector
    {
        public const int ENDOFCHAIN = -2;
        public const int FREESECT = -1;
        public const int FATSECT = -3;
        public const int DIFSECT = -4;

        public const int SECTOR_SIZE = 512;
        public const int SECTOR_SIZE_MINI = 64;

        public byte[] data;

        public Sector(System.IO.Stream stream)
        {
            this.ReadSector(stream, Sector.SECTOR_SIZE);
        }

        public Sector(System.IO.Stream stream, int SectorSize)
        {
            this.ReadSector(stream, SectorSize);
        }

        public void ReadSector(System.IO.Stream stream, int SectorSize)
        {
            // Each call allocates a new buffer that replaces data, and the stream advances past
            // the bytes read.
            this.data = new byte[SectorSize];
            //  preencher os dados.
            stream.Read(this.data, 0, SectorSize);
        }

        public MemoryStream GetStream()
        {
            return new MemoryStream(this.data);
        }
    }
}
