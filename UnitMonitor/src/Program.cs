using System;
using System.Windows.Forms;

namespace UnitMonitor
{
    static class Program
    {
        /// <summary>
        /// Takes the unit's vendor and product id in hex, as in "UnitMonitor 2038 1004".
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            uint vid = Convert.ToUInt32(args[0], 16);
            uint pid = Convert.ToUInt32(args[1], 16);

            Application.EnableVisualStyles();
            Application.Run(new MainForm(vid, pid));
        }
    }
}
