using System;

namespace MMSInterop
{
    public partial class UnitTest
    {
        private const string SampleString = "MMSInterop UnitTest 0123456789";

        /// <summary>
        /// Converts the sample with Module1.ToWideString and checks every character and the
        /// terminating NUL.
        /// </summary>
        private unsafe Boolean StringToTCharsTest()
        {
            char* converted = Module1.ToWideString(SampleString);
            Boolean passed = converted[SampleString.Length] == '\0';
            for (int index = 0; index < SampleString.Length; index++)
            {
                passed = passed && (converted[index] == SampleString[index]);
            }
            Module1.free(converted);
            return passed;
        }

        /// <summary>
        /// Converts the sample with Module1.ToAnsiString and checks every character and the
        /// terminating NUL.
        /// </summary>
        private unsafe Boolean StringToCharsTest()
        {
            sbyte* converted = Module1.ToAnsiString(SampleString);
            Boolean passed = converted[SampleString.Length] == 0;
            for (int index = 0; index < SampleString.Length; index++)
            {
                passed = passed && (converted[index] == (sbyte) SampleString[index]);
            }
            Module1.free(converted);
            return passed;
        }
    }
}
