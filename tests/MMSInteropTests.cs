/*
 * Calls MMSInterop's Module1 helpers through unsafe pointers and checks fixed outputs: the
 * built-in self test, ANSI string conversion, a whitespace filter, two CRC routines, and a
 * comma-field parser that fills 0x1000-byte slots.
 */
using System.Linq;
using System.Text;
using MMSInterop;
using Xunit;

namespace Tests
{
    public class MMSInteropTests
    {
        [Fact]
        public void SelfTestPasses()
        {
            Assert.True(new UnitTest().RunTest());
        }

        [Fact]
        public unsafe void AnsiConversionKeepsOnlyTheLowByte()
        {
            // 'A' passes through, U+0142 keeps only its low byte 0x42, and the result is
            // NUL-terminated; the buffer must be released with Module1.free.
            sbyte* converted = Module1.ToAnsiString("A\u0142");

            Assert.Equal(new sbyte[] { 0x41, 0x42, 0 }, new[] { converted[0], converted[1], converted[2] });
            Module1.free(converted);
        }

        [Fact]
        public void SpaceCharOrZeroKeepsTabAndCarriageReturn()
        {
            // Tab, carriage return and space come back unchanged, while 14 maps to 0.
            Assert.Equal(new[] { 9, 13, 0x20, 0 }, new[] { Module1.SpaceCharOrZero(9), Module1.SpaceCharOrZero(13), Module1.SpaceCharOrZero(0x20), Module1.SpaceCharOrZero(14) });
        }

        [Fact]
        public unsafe void ChecksumsMatchTheStandardCheckValues()
        {
            fixed (byte* data = Encoding.ASCII.GetBytes("123456789"))
            {
                // CRC-16/XMODEM and CRC-32 with the POSIX polynomial, initial value 0 and no final XOR.
                Assert.Equal(0x31C3, Module1.Crc16Msb(data, 9, 0x1021, 0, null, 0));
                Assert.Equal(0x89A1897Fu, Module1.Crc32Msb(data, 9, 0x04C11DB7));
            }
        }

        [Fact]
        public unsafe void CommanderParseKeepsExtraFieldsInTheLastSlot()
        {
            // Thirty-three fields, 0 to 32, which is one more than the 0x20 slots the parser
            // fills.
            string body = string.Join(",", Enumerable.Range(0, 33));
            // The checksum is the XOR of every character between '$' and '*', written as two
            // uppercase hex digits; the trailing NUL ends the C string.
            byte checksum = body.Aggregate((byte) 0, (sum, ch) => (byte) (sum ^ ch));
            byte[] line = Encoding.ASCII.GetBytes("$" + body + "*" + checksum.ToString("X2") + "\0");
            sbyte[] argv = new sbyte[0x21 * 0x1000];  // the 0x20 slots and one more, which must stay empty
            int argc;
            fixed (byte* buf = line)
            fixed (sbyte* slots = argv)
            {
                // CommanderParse returns 0 on success, writes fields into consecutive 0x1000-byte
                // slots of argv, and writes the count into argc.
                Assert.Equal(0, Module1.CommanderParse(null, (sbyte*) buf, &argc, slots));
            }

            Assert.Equal(0x20, argc);
            // argc stops at 0x20, the start of the last slot (index 0x1f) is checked, and the slot
            // past it must stay zero.
            Assert.Equal(new sbyte[] { 0x33, 0x32, 0 }, argv.Skip(0x1f * 0x1000).Take(3));
            Assert.Equal(0, argv[0x20 * 0x1000]);
        }
    }
}
