using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading;
using HidSharp;

namespace K12AnswerAdapter.Hid
{
    /// <summary>
    /// One opened HID device: reads its input reports on a background thread and writes output
    /// reports (byte 0 is the report ID).
    /// </summary>
    public abstract class HIDDevice : IDisposable
    {
        private const int StandInReportLength = 65;

        private Stream _stream;
        private Thread _readThread;

        public int OutputReportLength { get; private set; }

        public int InputReportLength { get; private set; }

        /// <summary>
        /// Raised once the device stops answering reads (unplugged or closed).
        /// </summary>
        public event EventHandler Removed;

        /// <summary>
        /// Opens the first device with the given ids as an instance of <paramref name="type"/>;
        /// null when none is attached or HID access is not available here.
        /// </summary>
        public static HIDDevice FindDevice(int vendor_id, int product_id, int pref_interface, Type type)
        {
            try
            {
                // A stand-in device (a Stream type named by this setting) takes the USB device's place.
                var standIn = ConfigurationManager.AppSettings["AnswerAdapterDevice"];
                if (!string.IsNullOrEmpty(standIn))
                {
                    var device = (HIDDevice)Activator.CreateInstance(type);
                    device.Initialise((Stream)Activator.CreateInstance(Type.GetType(standIn, true)), StandInReportLength, StandInReportLength);
                    return device;
                }
                foreach (var device in DeviceList.Local.GetHidDevices(vendor_id, product_id))
                {
                    HidStream stream;
                    if (!device.TryOpen(out stream))
                        continue;
                    stream.ReadTimeout = Timeout.Infinite;
                    var hid = (HIDDevice)Activator.CreateInstance(type);
                    hid.Initialise(stream, device.GetMaxOutputReportLength(), device.GetMaxInputReportLength());
                    return hid;
                }
            }
            catch (Exception e)
            {
                LogerHelper.Error("HIDDevice->FindDevice", e.Message);
            }
            return null;
        }

        protected void Initialise(Stream stream, int outputReportLength, int inputReportLength)
        {
            _stream = stream;
            OutputReportLength = outputReportLength;
            InputReportLength = inputReportLength;
            _readThread = new Thread(ReadReports) { IsBackground = true };
            _readThread.Start();
        }

        private void ReadReports()
        {
            var buffer = new byte[Math.Max(InputReportLength, 1)];
            try
            {
                int read;
                while ((read = _stream.Read(buffer, 0, buffer.Length)) > 0)
                    HandleDataReceived(buffer.Take(read).ToArray());
            }
            catch (Exception e)
            {
                LogerHelper.Error("HIDDevice->ReadReports", e.Message);
            }
            Removed?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void HandleDataReceived(byte[] oInRep)
        {
        }

        protected void Write(byte[] oOutRep)
        {
            try
            {
                _stream.Write(oOutRep, 0, oOutRep.Length);
            }
            catch (Exception e)
            {
                throw HIDDeviceException.GenerateError(e.Message);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool bDisposing)
        {
            if (bDisposing && _stream != null)
                _stream.Dispose();
        }
    }
}
