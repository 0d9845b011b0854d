/*
 * Runs StringToTCharsTest and StringToCharsTest and reports true only when both pass, marshalled
 * to native callers as a one-byte boolean.
 */
using System;
using System.Runtime.InteropServices;

namespace MMSInterop
{
    public partial class UnitTest
    {
        public UnitTest ()
        {
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public Boolean RunTest ()
        {
            Boolean retVal = true;
            // Non-short-circuit & makes every test run even after an earlier failure.
            retVal = StringToTCharsTest() & retVal;
            retVal = StringToCharsTest() & retVal;
            return retVal;
        }
    }
}
