/*
 * Serializes a DataTable with FileFormatDBF into memory and checks the bytes against the dBASE
 * layout: a 32-byte header, one 32-byte descriptor per column, a 0x0D terminator, then fixed-width
 * ASCII records. A second test checks that a column type with no mapping is refused as soon as the
 * table is assigned.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;
using Zennotia.CalApp.Common.Shapefile;

namespace Tests
{
    public class FileFormatDBFTests
    {
        [Fact]
        public void WritesHeaderDescriptorsAndRecords()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Total Distance (m)", typeof(long));
            table.Columns.Add("Passed", typeof(bool));
            table.Columns.Add("Label", typeof(string));
            table.Rows.Add(42L, true, "abc");
            table.Rows.Add(long.MaxValue, false, DBNull.Value);

            FileFormatDBF dbf = new FileFormatDBF();
            dbf.Data = table;
            MemoryStream stream = new MemoryStream();
            dbf.BinarySerialize(new BinaryWriter(stream));
            byte[] bytes = stream.ToArray();

            Assert.Equal(0x03, bytes[0]);
            Assert.Equal(2u, BitConverter.ToUInt32(bytes, 4));
            // Header length is 32 header bytes plus 3 descriptors of 32 bytes plus the terminator,
            // so 129, which is also the offset where the records start.
            Assert.Equal(32 + 3 * 32 + 1, BitConverter.ToUInt16(bytes, 8));
            // Each record is one flag byte followed by the column widths: 1 + 17 + 1 + 253 = 272.
            Assert.Equal(1 + 17 + 1 + 253, BitConverter.ToUInt16(bytes, 10));
            Assert.True(bytes.Skip(12).Take(20).All(b => b == 0));

            // The column name "Total Distance (m)" must appear as "TotalDist"; long maps to type N
            // width 17, bool to L width 1, and string to C width 253.
            Assert.Equal(Descriptor("TotalDist", 'N', 17), bytes.Skip(32).Take(32));
            Assert.Equal(Descriptor("Passed", 'L', 1), bytes.Skip(64).Take(32));
            Assert.Equal(Descriptor("Label", 'C', 253), bytes.Skip(96).Take(32));
            Assert.Equal(0x0D, bytes[128]);

            string records = Encoding.ASCII.GetString(bytes, 129, bytes.Length - 129);
            string expected =
                " " + "42".PadLeft(17) + "T" + "abc".PadRight(253) +
                " " + new string('*', 17) + "F" + new string(' ', 253);
            Assert.Equal(expected, records);
        }

        [Fact]
        public void ColumnTypeWithoutMappingIsRejected()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Amount", typeof(decimal));

            // The exception comes from the Data setter, so the mapping is checked on assignment
            // rather than on BinarySerialize.
            Assert.Throws<NotImplementedException>(() => new FileFormatDBF().Data = table);
        }

        /// <summary>
        /// Builds the expected descriptor: the name from byte 0, the type letter at 11, the width
        /// at 16, and every other byte zero.
        /// </summary>
        static byte[] Descriptor(string name, char type, byte length)
        {
            byte[] descriptor = new byte[32];
            Encoding.ASCII.GetBytes(name, 0, name.Length, descriptor, 0);
            descriptor[11] = (byte)type;
            descriptor[16] = length;
            return descriptor;
        }
    }
}
