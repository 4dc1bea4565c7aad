using System;
using System.Drawing.Imaging;
using System.IO;
using Xunit;

namespace solroRio.BarcodeWriter.Tests
{
    public class SaveToFileTests
    {
        // A failure while rendering or saving reaches the caller as it is, not as a NullReferenceException of the clean-up.
        [Fact]
        public void SavingToAFileReportsTheRealFailure()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            try
            {
                Exception error = Record.Exception(() => new Code39Graphics().SaveAsImage(path, "CODE39", 96, 96, ImageFormat.Png));
                Assert.IsNotType<NullReferenceException>(error);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
