/*
 * Checks that BinaryFile loads a file, appends bytes and writes the result under the same name in
 * another directory, leaving the source file as it was.
 */
using System.IO;
using Xunit;
using Zennotia.CalApp.Common;

namespace Tests
{
    public class BinaryFileTests
    {
        [Fact]
        public void LoadAppendAndWriteToAnotherDirectory()
        {
            // Both folders end with "/" because the directory and the file name are joined by
            // plain concatenation.
            string source = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName + "/";
            string target = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName + "/";
            File.WriteAllBytes(source + "cal.bin", new byte[] { 1, 2, 3 });

            BinaryFile file = new BinaryFile();
            file.LoadFile(source, "cal.bin");
            file.AppendData(new byte[] { 4, 5 });
            // A null append leaves the content unchanged, as the five expected bytes show.
            file.AppendData(null);
            file.WriteFile(target);

            Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, File.ReadAllBytes(target + "cal.bin"));
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(source + "cal.bin"));
        }
    }
}
