/*
 * Wraps an HID device found by vendor ID, product ID and interface, and turns its traffic into
 * events. Incoming reports are passed to DataRecieved subscribers, and outgoing data is copied
 * into a fresh output report and written to the device. The shared outputReportBuffer is rebuilt
 * on every send.
 */
using System;

namespace K12AnswerAdapter.Hid
{
    public delegate void DataRecievedEventHandler(object sender, DataRecievedEventArgs args);
    public delegate void DataSendEventHandler(object sender, EventArgs args);

    public class SpecifiedDevice:HIDDevice
    {
        private byte[] outputReportBuffer;
        public event DataRecievedEventHandler DataRecieved;
        public event DataSendEventHandler DataSend;
        /// <summary>
        /// Passes typeof(SpecifiedDevice) so the shared lookup creates this subclass, which the
        /// cast relies on.
        /// </summary>
        public static new SpecifiedDevice FindSpecifiedDevice(int vendor_id, int product_id, int pref_interface)
        {
            return (SpecifiedDevice)FindDevice(vendor_id, product_id, pref_interface, typeof(SpecifiedDevice));
        }
        protected override void HandleDataReceived(byte[] oInRep)
        {
            // BeginInvoke runs subscribers asynchronously, so the receive path does not wait for
            // them.
            if (DataRecieved != null)
                DataRecieved.BeginInvoke(this, new DataRecievedEventArgs(oInRep), null, null);
        }

        public void SendData(byte[] data)
        {
            this.outputReportBuffer = new byte[OutputReportLength];
            // Byte 0 stays zero and data fills the rest, so data needs at least
            // OutputReportLength-1 bytes; with length 65, data[0..63] lands in buffer[1..64]. A
            // shorter array throws here, outside the try.
            for (int i = 0; i < OutputReportLength-1; i++)
            {
                this.outputReportBuffer[i+1] = data[i];
            }

            // DataSend fires only after Write returns. HIDDeviceException is silently dropped and
            // other exceptions only go to the console, so callers see no failure.
            try
            {
                Write(outputReportBuffer);
                if (DataSend != null)
                    DataSend(this, EventArgs.Empty);
            }
            catch (HIDDeviceException)
            {
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }
        /// <summary>
        /// Builds and writes the report exactly as SendData does.
        /// </summary>
        public void RawSendData(byte[] data)
        {
            this.outputReportBuffer = new byte[OutputReportLength];
            for (int i = 0; i < OutputReportLength - 1; i++)
            {
                this.outputReportBuffer[i + 1] = data[i];
            }

            try
            {
                Write(outputReportBuffer);
                if (DataSend != null)
                    DataSend(this, EventArgs.Empty);
            }
            catch (HIDDeviceException)
            {
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }

        protected override void Dispose(bool bDisposing)
        {
            base.Dispose(bDisposing);
        }
    }
}
