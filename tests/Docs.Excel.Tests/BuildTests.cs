using System;
using Xunit;

namespace Docs.Excel.Tests
{
    public class BuildTests
    {
        [Fact]
        public void ProgressEventArgsCarriesThePercent()
        {
            ProgressEventHandler handler = null;
            float seen = -1;
            handler += (sender, e) => seen = e.Percent;
            handler(this, new ProgressEventArgs(100));
            Assert.Equal(100, seen);
        }
    }
}
