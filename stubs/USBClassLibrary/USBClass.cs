// Stand-in for USBClassLibrary, an outside library for Windows that is not here. It has only the
// members that UnitMonitor's UnitDetector calls, and does their work on Linux: the USB devices are
// read from sysfs, /sys/bus/usb/devices, or from the folder that the environment variable
// USB_DEVICES_PATH names. Each device is a folder holding idVendor and idProduct in hex; its serial
// port is the tty folder below one of its interfaces (DEVICE/DEVICE:1.0/tty/ttyACM0, or
// DEVICE/DEVICE:1.0/ttyUSB0), given as /dev/ttyACM0.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace USBClassLibrary
{
    public class USBClass
    {
        public struct DeviceProperties
        {
            public string COMPort;
        }

        public class USBDeviceEventArgs : EventArgs
        {
        }

        public delegate void USBDeviceEventHandler(object sender, USBDeviceEventArgs e);

        public event USBDeviceEventHandler USBDeviceAttached;
        public event USBDeviceEventHandler USBDeviceRemoved;

        // Windows tells a registered window of device changes with this message.
        private const int WM_DEVICECHANGE = 0x0219;
        private const int DBT_DEVICEARRIVAL = 0x8000;
        private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;

        private static readonly MethodInfo ControlWndProc =
            typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);

        private Timer watcher;

        /// <summary>
        /// Finds the first attached device with the given vendor and product id. With getCOMPort,
        /// DP.COMPort is set to its serial port, or "" when it has none.
        /// </summary>
        public static bool GetUSBDevice(uint VID, uint PID, ref DeviceProperties DP, bool getCOMPort)
        {
            foreach (string device in ListDevices())
            {
                if (ReadHex(device, "idVendor") == VID && ReadHex(device, "idProduct") == PID)
                {
                    if (getCOMPort)
                        DP.COMPort = FindCOMPort(device);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// While registered, the devices folder is watched on the form's UI thread, and each device
        /// that comes or goes is told to the form's WndProc with WM_DEVICECHANGE, as Windows would.
        /// </summary>
        public void RegisterForDeviceChange(bool register, Form form)
        {
            if (watcher != null)
            {
                watcher.Dispose();
                watcher = null;
            }
            if (!register)
                return;

            HashSet<string> known = new HashSet<string>(ListDevices());
            watcher = new Timer();
            watcher.Interval = 250;
            watcher.Tick += delegate
            {
                HashSet<string> now = new HashSet<string>(ListDevices());
                if (!now.IsSubsetOf(known))
                    SendDeviceChange(form, DBT_DEVICEARRIVAL);
                if (!known.IsSubsetOf(now))
                    SendDeviceChange(form, DBT_DEVICEREMOVECOMPLETE);
                known = now;
            };
            form.Disposed += delegate { RegisterForDeviceChange(false, form); };
            watcher.Start();
        }

        /// <summary>
        /// Raises USBDeviceAttached or USBDeviceRemoved for a WM_DEVICECHANGE message.
        /// </summary>
        public void ProcessWindowsMessage(ref Message m)
        {
            if (m.Msg != WM_DEVICECHANGE)
                return;

            int eventType = m.WParam.ToInt32();
            if (eventType == DBT_DEVICEARRIVAL && USBDeviceAttached != null)
                USBDeviceAttached(this, new USBDeviceEventArgs());
            else if (eventType == DBT_DEVICEREMOVECOMPLETE && USBDeviceRemoved != null)
                USBDeviceRemoved(this, new USBDeviceEventArgs());
        }

        private static void SendDeviceChange(Form form, int eventType)
        {
            Message m = Message.Create(form.Handle, WM_DEVICECHANGE, new IntPtr(eventType), IntPtr.Zero);
            ControlWndProc.Invoke(form, new object[] { m });
        }

        private static List<string> ListDevices()
        {
            string root = Environment.GetEnvironmentVariable("USB_DEVICES_PATH");
            if (string.IsNullOrEmpty(root))
                root = "/sys/bus/usb/devices";

            List<string> devices = new List<string>();
            if (Directory.Exists(root))
            {
                foreach (string device in Directory.GetDirectories(root))
                {
                    if (File.Exists(Path.Combine(device, "idVendor")) && File.Exists(Path.Combine(device, "idProduct")))
                        devices.Add(device);
                }
            }
            return devices;
        }

        private static uint ReadHex(string device, string name)
        {
            return Convert.ToUInt32(File.ReadAllText(Path.Combine(device, name)).Trim(), 16);
        }

        private static string FindCOMPort(string device)
        {
            foreach (string usbInterface in Directory.GetDirectories(device, Path.GetFileName(device) + ":*"))
            {
                string tty = Path.Combine(usbInterface, "tty");
                string[] ports = Directory.Exists(tty) ? Directory.GetDirectories(tty, "tty*") : Directory.GetDirectories(usbInterface, "tty*");
                if (ports.Length > 0)
                    return "/dev/" + Path.GetFileName(ports[0]);
            }
            return "";
        }
    }
}
