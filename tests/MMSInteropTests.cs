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
            sbyte* converted = Module1.ToAnsiString("A\u0142");

            Assert.Equal(new sbyte[] { 0x41, 0x42, 0 }, new[] { converted[0], converted[1], converted[2] });
            Module1.free(converted);
        }
    }
}
