using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Zennotia.CalApp.Common
{
    /// <summary>
    /// File and stream helpers shared by the library's file classes.
    /// </summary>
    public class Utilities
    {
        /// <summary>
        /// Writes each file's Content to directory + FileName, replacing any file already there.
        /// </summary>
        public static void WriteBinaryFiles(string directory, List<BinaryFile> files)
        {
            foreach (BinaryFile file in files)
            {
                // The two parts are joined as given, as BinaryFile.LoadFile does, so directory
                // must end with a path separator.
                File.WriteAllBytes(directory + file.FileName, file.Content);
            }
        }

        /// <summary>
        /// Writes exactly length ASCII bytes: value cut to length, then padded with zero bytes
        /// (padWithZeros) or spaces. A null value is written as padding only.
        /// </summary>
        public static void WriteASCIIString(BinaryWriter writer, int length, string value, bool padWithZeros)
        {
            byte[] bytes = new byte[length];
            byte pad = padWithZeros ? (byte)0 : (byte)' ';
            for (int i = 0; i < length; i++)
                bytes[i] = pad;

            if (value != null)
                Encoding.ASCII.GetBytes(value, 0, Math.Min(value.Length, length), bytes, 0);

            writer.Write(bytes);
        }
    }
}
