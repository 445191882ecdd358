/*
 * Checks that streams saved into a compound file come back unchanged when the file is parsed
 * again, and that ReadXLS rejects both data that is not a compound file and a compound file that
 * lacks the stream it reads.
 */
using System;
using System.IO;
using Xunit;

namespace Docs.Excel.Tests
{
    public class CompoundFileTests
    {
        private static byte[] Bytes(int count, int seed)
        {
            // A fixed seed makes the data the same on every run, and each stream in a case gets
            // its own seed i.
            byte[] data = new byte[count];
            new Random(seed).NextBytes(data);
            return data;
        }

        [Theory]
        // At the cut-off (FAT), just under it (mini FAT), empty, and a stream large enough to need
        // more than the 109 FAT sectors the header holds (DIFAT).
        [InlineData(new[] { 4096, 4095, 0 })]
        [InlineData(new[] { 7300000, 64 })]
        public void StreamsReadBackByteForByte(int[] sizes)
        {
            MemoryStream[] streams = new MemoryStream[sizes.Length];
            string[] names = new string[sizes.Length];
            for (int i = 0; i < sizes.Length; i++)
            {
                streams[i] = new MemoryStream(Bytes(sizes[i], i));
                names[i] = "Stream" + i;
            }

            // The saved MemoryStream is parsed by a second CompoundFile, so both the writing and
            // the reading side are exercised.
            CompoundFile file = new CompoundFile(new CompoundFile().Save(streams, names));

            for (int i = 0; i < sizes.Length; i++)
                Assert.Equal(streams[i].ToArray(), file.FindStream(names[i]).ToArray());
        }

        [Fact]
        public void NotACompoundFileOrNoWorkbookStreamIsRejected()
        {
            // 2048 random bytes do not form a compound file, so ReadXLS must throw.
            Assert.Throws<ExcelDataFormatException>(() => ExcelWorkbook.ReadXLS(new MemoryStream(Bytes(2048, 1))));

            // A well-formed compound file whose only stream is named Book must be rejected as
            // well.
            MemoryStream other = new CompoundFile().Save(new[] { new MemoryStream(Bytes(100, 1)) }, new[] { "Book" });
            Assert.Throws<ExcelDataFormatException>(() => ExcelWorkbook.ReadXLS(other));
        }
    }
}
