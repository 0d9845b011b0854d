using System;
using System.IO;

namespace Zennotia.CalApp.Common.Shapefile
{
    /// <summary>
    /// A file format that a set of data can be written to and read from.
    /// </summary>
    public abstract class FileFormat
    {
        /// <summary>
        /// File name extension, without the dot.
        /// </summary>
        public abstract string Extension { get; }

        public abstract string Description { get; }

        public abstract string MIMEType { get; }

        public abstract void BinarySerialize(BinaryWriter writer);

        public abstract void BinaryDeserialize(BinaryReader reader);
    }
}
