/*
 * Checks the exact bytes VT100 writes to its stream for each call, in call order.
 */
using System.IO;
using System.Text;
using Xunit;
using Zennotia.CalApp.Common;

namespace Tests
{
    public class VT100Tests
    {
        [Fact]
        public void WritesEscapeSequencesToTheStream()
        {
            MemoryStream stream = new MemoryStream();
            VT100 terminal = new VT100(stream);

            terminal.SaveAttribute();
            // Each flag of the combined font gets its own SGR sequence, bold first and then
            // underline.
            terminal.SetFont(VT100.FontAttribute.Bold | VT100.FontAttribute.Underline);
            // Row comes before column: PutString at 5, 10 must emit ESC[5;10H before the text.
            terminal.PutString("OK", 5, 10);
            terminal.NextLine();
            terminal.SetFont(VT100.FontAttribute.Reset);
            terminal.RestoreAttribute();
            terminal.ResetDevice();

            Assert.Equal("\u001b7\u001b[1m\u001b[4m\u001b[5;10HOK\u001bE\u001b[0m\u001b8\u001bc",
                Encoding.ASCII.GetString(stream.ToArray()));
        }
    }
}
