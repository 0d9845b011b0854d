/*
 * Drives UnitDetector and MainForm against a device tree built in a temporary directory named by
 * USB_DEVICES_PATH. Plug adds a device folder with idVendor and idProduct files and, when a port
 * is given, a tty subfolder naming the serial port; deleting the folder removes the device. Send
 * hands WndProc a device-change message directly. WaitForStatus pumps the message loop until the
 * form's first control shows the expected text.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using UnitMonitor;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The unit is a made-up device tree in USB_DEVICES_PATH, where the USBClassLibrary stand-in
    /// looks for USB devices.
    /// </summary>
    public class UnitMonitorTests : IDisposable
    {
        /// <summary>
        /// Each test gets a new random directory, because xUnit constructs the class anew for every
        /// test.
        /// </summary>
        readonly string devices = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public UnitMonitorTests()
        {
            Directory.CreateDirectory(devices);
            // The variable is process-wide, so the constructor sets it and Dispose clears it
            // again.
            Environment.SetEnvironmentVariable("USB_DEVICES_PATH", devices);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("USB_DEVICES_PATH", null);
            Directory.Delete(devices, true);
        }

        [Fact]
        public void WindowShowsAttachAndRemoval()
        {
            Plug("1-1", "2038", "1004", "ttyACM0");
            using (MainForm form = new MainForm(0x2038, 0x1004))
            {
                form.Show();
                // The port name taken from the tty folder is shown with a /dev/ prefix.
                WaitForStatus(form, "Unit attached on /dev/ttyACM0");

                // Removing the only matching device must bring the status back to not attached,
                // and plugging another device with a different port must update the status again.
                Directory.Delete(Path.Combine(devices, "1-1"), true);
                WaitForStatus(form, "Unit not attached");

                Plug("1-2", "2038", "1004", "ttyUSB0");
                WaitForStatus(form, "Unit attached on /dev/ttyUSB0");
            }
        }

        [Fact]
        public void AttachIsReportedOncePerConnection()
        {
            using (Form form = new Form())
            {
                UnitDetector detector = new UnitDetector(form, 0x2038, 0x1004);
                int attached = 0;
                detector.DeviceAttached += delegate { attached++; };

                Plug("1-1", "2038", "1004", "ttyACM0");
                // 0x8000 is DBT_DEVICEARRIVAL. The second arrival is a device with other IDs and
                // no port, so it must neither raise DeviceAttached again nor change Comport.
                Send(detector, 0x8000);
                Plug("1-2", "046d", "c52b", null);
                Send(detector, 0x8000);

                Assert.Equal(1, attached);
                Assert.Equal("/dev/ttyACM0", detector.Comport);
            }
        }

        [Fact]
        public void RemovalIsReportedOnlyWhenNoMatchingDeviceRemains()
        {
            using (Form form = new Form())
            {
                UnitDetector detector = new UnitDetector(form, 0x2038, 0x1004);
                int removed = 0;
                detector.DeviceRemoved += delegate { removed++; };
                Plug("1-1", "2038", "1004", "ttyACM0");
                Plug("1-2", "2038", "1004", "ttyACM1");
                // UpdateStatus first records that a unit is connected, so the removals below are
                // judged against that state.
                detector.UpdateStatus();

                Directory.Delete(Path.Combine(devices, "1-1"), true);
                // 0x8004 is DBT_DEVICEREMOVECOMPLETE; one matching device still remains, so no
                // removal is reported.
                Send(detector, 0x8004);
                Assert.Equal(0, removed);
                Assert.True(detector.USBDeviceConnected);

                Directory.Delete(Path.Combine(devices, "1-2"), true);
                // With no matching device left, DeviceRemoved fires once and Comport is cleared to
                // an empty string.
                Send(detector, 0x8004);
                Assert.Equal(1, removed);
                Assert.False(detector.USBDeviceConnected);
                Assert.Equal("", detector.Comport);
            }
        }

        void Plug(string name, string vendor, string product, string port)
        {
            string device = Path.Combine(devices, name);
            // With a port the tree becomes name/name:1.0/tty/port, for example
            // 1-1/1-1:1.0/tty/ttyACM0; without a port only the device folder exists.
            Directory.CreateDirectory(port == null ? device : Path.Combine(device, name + ":1.0", "tty", port));
            File.WriteAllText(Path.Combine(device, "idVendor"), vendor + "\n");
            File.WriteAllText(Path.Combine(device, "idProduct"), product + "\n");
        }

        // WM_DEVICECHANGE, as Windows sends it to a registered window.
        static void Send(UnitDetector detector, int eventType)
        {
            // The window handle and lParam are zero; only the message number and the event type in
            // wParam are set.
            Message m = Message.Create(IntPtr.Zero, 0x0219, new IntPtr(eventType), IntPtr.Zero);
            detector.WndProc(ref m);
        }

        static void WaitForStatus(Form form, string status)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // Polls for up to 10 seconds and pumps messages so the detector's updates can reach
            // the form, then asserts so that a timeout reports the last text shown.
            while (form.Controls[0].Text != status && watch.Elapsed < TimeSpan.FromSeconds(10))
                Application.DoEvents();
            Assert.Equal(status, form.Controls[0].Text);
        }
    }
}
