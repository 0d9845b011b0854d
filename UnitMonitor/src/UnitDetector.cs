/*
 * Watches for a USB device with one vendor and product ID, and reports when it connects or
 * disconnects along with its COM port. The base class gets device-change notifications through the
 * form registered in the constructor, and only if that form passes its messages to WndProc. The
 * attach and remove handlers look the device up again and update the shared USBDeviceConnected,
 * Comport and DP fields. They then raise DeviceAttached or DeviceRemoved. UpdateStatus checks a
 * device that was already plugged in before any notification arrived.
 */
using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using USBClassLibrary;

namespace UnitMonitor
{
    public class UnitDetector : USBClass
    {
        /// <summary>
        /// Once true, later attach notifications are ignored until a removal clears it.
        /// </summary>
        public bool USBDeviceConnected;
        /// <summary>
        /// GetUSBDevice fills this by reference, and Comport is copied from its COMPort.
        /// </summary>
        private DeviceProperties DP;
        private uint Vid;
        private uint Pid;
        public string Comport;
        /// <summary>
        /// Com carries the port name on attach and stays empty on removal.
        /// </summary>
        public class DeviceEventArgs : EventArgs
        {
            public bool Cancel;
            public bool HookQueryRemove;
            public string Com = "";

            public DeviceEventArgs()
            {
                Cancel = false;
                HookQueryRemove = false;
                Com = "";
            }
            public DeviceEventArgs(string Comport)
            {
                Cancel = false;
                HookQueryRemove = false;
                Com = Comport;
            }
        }


        public delegate void DeviceEventHandler(object sender, DeviceEventArgs e);


        private DeviceEventHandler DeviceAttachedEvent;
        private DeviceEventHandler DeviceRemovedEvent;
        private DeviceEventHandler DeviceQueryRemoveEvent;
    

        public event DeviceEventHandler DeviceAttached
        {
            // Synchronized locks the instance, so concurrent subscribe and unsubscribe calls
            // cannot lose a handler.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.DeviceAttachedEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.DeviceAttachedEvent -= value;
            }
        }

        public event DeviceEventHandler DeviceRemoved
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.DeviceRemovedEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.DeviceRemovedEvent -= value;
            }
        }
        public event DeviceEventHandler DeviceQueryRemove
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.DeviceQueryRemoveEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.DeviceQueryRemoveEvent -= value;
            }
        }

        /// <summary>
        /// The handlers are hooked up before registering, so the first forwarded notification
        /// already finds them in place.
        /// </summary>
        public UnitDetector(Form control, uint VID,uint PID)
        {
            this.USBDeviceAttached += this.USBPort_USBDeviceAttached;
            this.USBDeviceRemoved += this.USBPort_USBDeviceRemoved;
            this.Pid = PID;
            this.Vid = VID;
            this.Comport = "";

            this.RegisterForDeviceChange(true, control);
        }

        /// <summary>
        /// Ignores USBDeviceConnected, so calling this while connected raises DeviceAttached again.
        /// </summary>
        public void UpdateStatus()
        {

            if (GetUSBDevice(Vid, Pid, ref DP, true))
            {
                this.Comport = DP.COMPort;
                this.USBDeviceConnected = true;
                if (this.DeviceAttachedEvent != null)
                {
                    this.DeviceAttachedEvent(this, new DeviceEventArgs(this.Comport));
                }
            }
        }

        /// <summary>
        /// The host form's message loop must call this, or no attach or remove notifications are
        /// processed.
        /// </summary>
        public void WndProc(ref Message m)
        {
            this.ProcessWindowsMessage(ref m);
        }
        private void USBPort_USBDeviceAttached(object sender, USBDeviceEventArgs e)
        {
            if (this.USBDeviceConnected == false)
            {
                if (GetUSBDevice(Vid, Pid, ref DP, true))
                {
                    this.Comport = DP.COMPort;
                    this.USBDeviceConnected = true;
                    if (this.DeviceAttachedEvent != null)
                    {
                        this.DeviceAttachedEvent(this, new DeviceEventArgs(this.Comport));
                    }
                }
            }
        }
        private void USBPort_USBDeviceRemoved(object sender, USBDeviceEventArgs e)
        {
            // Removing any other device leaves the state as it is, because this lookup still finds
            // the target.
            if (GetUSBDevice(Vid, Pid, ref DP, false) == false)
            {
                this.Comport = "";
                this.USBDeviceConnected = false;
                if (this.DeviceRemovedEvent != null)
                {
                    // The parameterless args give handlers an empty Com.
                    this.DeviceRemovedEvent(this, new DeviceEventArgs());
                }
            }
        }
    }
}
