/*
 * Checks that a MyLocFile starts unsigned with no data and returns each property exactly as it was
 * set. It keeps the very byte array it was given, and its properties still read back after
 * Dispose.
 */
using MyLocator;
using Xunit;

namespace Tests
{
    public class MyLocFileTests
    {
        [Fact]
        public void HoldsWhatIsSetAndDisposes()
        {
            byte[] data = { 1, 2, 3 };
            MyLocFile file = new MyLocFile();
            Assert.False(file.IsSigned);
            Assert.Null(file.Data);

            file.Name = "setup.bin";
            file.Version = "1.2";
            file.IsSigned = true;
            file.HasValidSignature = true;
            file.FileId = 7;
            file.Category = 3;
            file.Size = data.Length;
            file.Data = data;
            file.LocalPath = "/tmp/setup.bin";
            file.Description = "installer";
            // Called before the reads so the asserts also cover the values after Dispose.
            file.Dispose();

            Assert.Equal("setup.bin", file.Name);
            Assert.Equal("1.2", file.Version);
            Assert.True(file.IsSigned && file.HasValidSignature);
            Assert.Equal(7, file.FileId);
            Assert.Equal(3, file.Category);
            Assert.Equal(3, file.Size);
            Assert.Same(data, file.Data);
            Assert.Equal("/tmp/setup.bin", file.LocalPath);
            Assert.Equal("installer", file.Description);
        }
    }
}
