using System;
using System.Windows.Forms;
using HidSharp;

namespace K12AnswerAdapter.Hid
{
    /// <summary>
    /// Watches for the base station (by vendor and product id), opens it as a SpecifiedDevice and
    /// forwards its reports.
    /// </summary>
    public class UsbHidPort
    {
        private const int WM_DEVICECHANGE = 0x0219;

        public int VendorId { get; set; }

        public int ProductId { get; set; }

        public int PreferredInterface { get; set; }

        /// <summary>
        /// The opened base station, or null while none is attached.
        /// </summary>
        public SpecifiedDevice SpecifiedDevice { get; private set; }

        public event EventHandler OnSpecifiedDeviceArrived;
        public event EventHandler OnSpecifiedDeviceRemoved;
        public event EventHandler OnDataSent;
        public event DataRecievedEventHandler OnDataRecieved;

        /// <summary>
        /// Starts watching for the device: looks for it now and again whenever the system's device
        /// list changes.
        /// </summary>
        public void RegisterHandle(IntPtr handle)
        {
            try
            {
                DeviceList.Local.Changed += (s, e) => CheckDevicePresent();
            }
            catch (Exception e)
            {
                LogerHelper.Error("UsbHidPort->RegisterHandle", e.Message);
            }
            CheckDevicePresent();
        }

        /// <summary>
        /// A device-change message makes the port look for the device again.
        /// </summary>
        public void ParseMessages(ref Message m)
        {
            if (m.Msg == WM_DEVICECHANGE)
                CheckDevicePresent();
        }

        public void CheckDevicePresent()
        {
            lock (this)
            {
                if (SpecifiedDevice != null)
                    return;
                var device = SpecifiedDevice.FindSpecifiedDevice(VendorId, ProductId, PreferredInterface);
                if (device == null)
                    return;
                device.DataRecieved += (s, a) => OnDataRecieved?.Invoke(s, a);
                device.DataSend += (s, a) => OnDataSent?.Invoke(s, a);
                device.Removed += DeviceRemoved;
                SpecifiedDevice = device;
            }
            OnSpecifiedDeviceArrived?.Invoke(this, EventArgs.Empty);
        }

        private void DeviceRemoved(object sender, EventArgs e)
        {
            lock (this)
            {
                if (SpecifiedDevice != sender)
                    return;
                SpecifiedDevice.Dispose();
                SpecifiedDevice = null;
            }
            OnSpecifiedDeviceRemoved?.Invoke(this, EventArgs.Empty);
        }
    }
}
