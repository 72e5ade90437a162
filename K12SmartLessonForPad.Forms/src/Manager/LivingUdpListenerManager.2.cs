/*
 * Holds one lazily created instance that wraps a single LivingUdpListener and passes its
 * data-start and frame events on to its own subscribers. Start creates the listener on first use
 * and subscribes to it once, then starts it on every call. Stop halts the listener and publishes a
 * LivingControlModel with Start set to false.
 */
using K12SmartLessonForPad.Forms.Instantaneous.Exhibition;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.EventBus;
using System;

namespace K12SmartLessonForPad.Forms.Manager
{
    public class LivingUdpListenerManager
    {
        private LivingUdpListener listner;

        private static LivingUdpListenerManager _instance;

        public event Action<object, AsyncSocketUDPEventArgs> OnBeginReceivedData;

        public event Action<object, LiveEventArgs> OnFrameReceived;

        private LivingUdpListenerManager()
        {
        }

        public static LivingUdpListenerManager Instance
        {
            get
            {
                // Created on first access and kept for the life of the process.
                if (_instance == null)
                {
                    _instance = new LivingUdpListenerManager();
                }
                return _instance;
            }
        }

        public void Start()
        {
            // Handlers are attached only when the listener is first created, so repeated Start
            // calls don't subscribe twice.
            if (listner == null)
            {
                listner = new LivingUdpListener();
                listner.PushLiveImageFrame += Listner_PushLiveImageFrame; ;
                listner.BeginReceiveData += Listner_BeginReceiveData;
            }
            listner.Start();
        }

        private void Listner_BeginReceiveData(object sender, AsyncSocketUDPEventArgs e)
        {
            // With no subscribers, the notification is dropped.
            if (OnBeginReceivedData != null)
            {
                OnBeginReceivedData(sender, e);
            }
        }

        private void Listner_PushLiveImageFrame(object sender, LiveEventArgs e)
        {
            if (OnFrameReceived != null)
            {
                OnFrameReceived(sender, e);
            }
        }

        public void Stop()
        {
            try
            {
                if (listner != null)
                {
                    listner.Stop();
                }
                // Published even if Start was never called; any exception is logged rather than
                // thrown.
                EventBusManager.Instance.Publish(new LivingControlModel { Start = false }, null);
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":Stop", e);
            }
        }
    }
}
