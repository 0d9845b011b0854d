using System;
using System.Drawing;
using System.Windows.Forms;

namespace UnitMonitor
{
    /// <summary>
    /// Shows whether the unit is attached and on which port.
    /// </summary>
    public class MainForm : Form
    {
        private const string NotAttached = "Unit not attached";

        private UnitDetector detector;
        private Label status;

        public MainForm(uint vid, uint pid)
        {
            Text = "Unit Monitor";
            ClientSize = new Size(320, 80);
            status = new Label();
            status.Dock = DockStyle.Fill;
            status.TextAlign = ContentAlignment.MiddleCenter;
            status.Text = NotAttached;
            Controls.Add(status);

            detector = new UnitDetector(this, vid, pid);
            detector.DeviceAttached += delegate(object sender, UnitDetector.DeviceEventArgs e)
            {
                status.Text = "Unit attached on " + e.Com;
            };
            detector.DeviceRemoved += delegate
            {
                status.Text = NotAttached;
            };
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // A unit plugged in before the start sends no device change.
            detector.UpdateStatus();
        }

        protected override void WndProc(ref Message m)
        {
            // Messages arrive while the window is being built, before the detector exists.
            if (detector != null)
                detector.WndProc(ref m);
            base.WndProc(ref m);
        }
    }
}
