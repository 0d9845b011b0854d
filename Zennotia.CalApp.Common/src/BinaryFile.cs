/*
 * Keeps a file's name and its bytes together in memory. The bytes can be read whole from disk,
 * grown by appending, or written out through the shared Utilities writer.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Zennotia.CalApp.Common
{
    public class BinaryFile
    {
        public string FileName;
        public byte[] Content;

        public BinaryFile()
        {
            Content = new byte[0];
        }

        public BinaryFile(string fileName)
        {
            this.FileName = fileName;
            Content = new byte[0];
        }

        public void LoadFile(string sourceDirectory, string baseFileName)
        {
            this.FileName = baseFileName;

            // The path is joined by plain concatenation, so sourceDirectory must already end with
            // a separator. FileName keeps only the base name.
            using (FileStream fs = new FileStream(sourceDirectory + baseFileName, FileMode.Open, FileAccess.Read))
            {
                BinaryReader br = new BinaryReader(fs);
                Content = br.ReadBytes((int)br.BaseStream.Length);
            }
        }

        public void WriteFile(string directory)
        {
            // The one file is wrapped in a list so the batch writer can be reused.
            List<BinaryFile> files = new List<BinaryFile>();
            files.Add(this);
            Utilities.WriteBinaryFiles(directory, files);
        }

        public void AppendData(byte[] data)
        {
            if ((data != null) && (data.Length > 0))
            {
                // Null or empty data leaves Content as it is. Otherwise a new array is built: 3
                // existing bytes plus 2 new ones give 5, with the new bytes starting at offset 3.
                byte[] newContent = new byte[Content.Length + data.Length];
                Array.Copy(Content, 0, newContent, 0, Content.Length);
                Array.Copy(data, 0, newContent, Content.Length, data.Length);

                Content = newContent;
            }
        }
    }
}
