/*
 * Writes the EOF record, its id followed by a zero length, both through NotCryptedWrite so they
 * stay plain under encryption.
 */
namespace Docs.Excel
{
    class EndOfFile
    {
        public EndOfFile()
        {
        }

        public void WriteTo(WorkbookWriter writer)
        {
            writer.NotCryptedWrite((short)RecordTypes.EOF);
            writer.NotCryptedWrite((short)0);
        }
    }
}
