/*
 * Watches for USB plug and unplug events using a hidden form whose message loop runs on its own
 * background STA thread. Start stores the port and launches the loop, and the form's handle is
 * registered with that port once created. WndProc raises the static DeviceNotify event for arrival
 * or removal of device interfaces whose name contains the adapter's VID/PID. Stop clears
 * subscribers and closes the form on its own thread.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;

namespace K12AnswerAdapter
{
    // 用于捕获USB插拔状态
	internal class DeviceChangeNotifier : Form
	{
		public delegate void DeviceNotifyDelegate(Message msg);
		public static event DeviceNotifyDelegate DeviceNotify;

		private static DeviceChangeNotifier mInstance = null;
		public static Hid.UsbHidPort usbHidPort;


		/// <summary>
		/// Starts the DeviceChangeNotifier background thread.
		/// </summary>
		public static void Start(Hid.UsbHidPort usb)
		{
			// Must be set before the thread starts, since OnHandleCreated reads it.
			usbHidPort = usb;
			System.Threading.Thread MyThread = new System.Threading.Thread(new System.Threading.ThreadStart(runForm));  
			MyThread.SetApartmentState(ApartmentState.STA);
			MyThread.IsBackground = true;            			
            MyThread.Start();
		}

		public static void Stop()
		{
			if (mInstance == null)
				throw new InvalidOperationException("Notifier not started");
			DeviceNotify = null;
			// Close has to run on the form's own thread, so it is marshalled through Invoke.
			mInstance.Invoke(new MethodInvoker(mInstance.endForm));
		}

		// entry point for the background thread.
		private static void runForm()
		{
			Application.Run(new DeviceChangeNotifier());
		}

		private void endForm()
		{
			Close();
		}

		//Keeps the Winforms infrastructure from ever making us visible.
		protected override void SetVisibleCore(bool value)
		{
			// Forcing value to false keeps the form hidden while its handle is still created.
			// mInstance is set here, so Stop throws until this has run.
			if (mInstance == null) CreateHandle();
			mInstance = this;
			value = false;
			base.SetVisibleCore(value);
		}

		protected override void WndProc(ref Message m)
		{
			// Trap WM_DEVICECHANGE
			if (m.Msg == 0x0219)  //WM_DEVICECHANGE
			{
				int nEventType = m.WParam.ToInt32();
				if (nEventType == 0x8000 ||
					nEventType == 0x8004)//DBT_DEVICEARRIVAL = 0x8000 DBT_DEVICEREMOVECOMPLETE=0x8004
				{
					DEV_BROADCAST_HDR hdr = (DEV_BROADCAST_HDR)Marshal.PtrToStructure(m.LParam, typeof(DEV_BROADCAST_HDR));
					// Type 5 is DBT_DEVTYP_DEVICEINTERFACE, whose full structure carries the
					// interface name checked below.
					if (hdr.dbch_devicetype == 5)
					{
						DEV_BROADCAST_DEVICEINTERFACE dev = (DEV_BROADCAST_DEVICEINTERFACE)Marshal.PtrToStructure(m.LParam, typeof(DEV_BROADCAST_DEVICEINTERFACE));
						string strTest = "vid_0483&pid_5750";
						if (dev.dbcc_name.ToLower().Contains(strTest))
						{
							// The local copy stops a concurrent Stop from nulling the event
							// between the check and the call.
							DeviceNotifyDelegate tempDeviceNotifyDelegate = DeviceNotify;
							if (tempDeviceNotifyDelegate != null)
							{
								tempDeviceNotifyDelegate(m);
							}
						}
					}
				}
			}
			base.WndProc(ref m);
		}

		// 每次通知OS后，必须发送此消息！
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			usbHidPort.RegisterHandle(this.Handle);
		}
	}
}
