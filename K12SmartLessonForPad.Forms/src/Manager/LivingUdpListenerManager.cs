/*
 * Wraps a single LivingUdpListener behind a lazily created shared instance and relays its frame
 * and receive-start events to its own subscribers. Start builds and wires the listener on the
 * first call only, then starts it; Stop stops it if present and publishes a LivingControlModel
 * with Start false on the event bus.
 */
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Instantaneous.Exhibition;
using K12SmartLessonForPad.Forms.Models;
using System;

namespace K12SmartLessonForPad.Forms.Manager
{
    /// <summary>
    /// udp监听管理类
    /// </summary>
    public class LivingUdpListenerManager
    {
        /// <summary>
        /// 监听
        /// </summary>
        private LivingUdpListener listner;
        public event Action<Object, AsyncSocketUDPEventArgs> OnBeginReceivedData;
        public event Action<Object, LiveEventArgs> OnFrameReceived;

        private static LivingUdpListenerManager _instance;
        private LivingUdpListenerManager()
        {
        }
        public static LivingUdpListenerManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LivingUdpListenerManager();
                }
                return _instance;
            }
        }
        public void Start()
        {
            // Handlers are attached only when the listener is created, so repeated Start calls do
            // not double-subscribe and each event is relayed once.
            if (listner == null)
            {
                listner = new LivingUdpListener();
                listner.PushLiveImageFrame += Listner_PushLiveImageFrame;
                listner.BeginReceiveData += Listner_BeginReceiveData;
            }
            listner.Start();
        }
        private void Listner_BeginReceiveData(object sender, AsyncSocketUDPEventArgs e)
        {
            // The listener's sender is passed on unchanged, not replaced by this manager.
            OnBeginReceivedData?.Invoke(sender, e);
        }
        private void Listner_PushLiveImageFrame(object sender, LiveEventArgs e)
        {
            OnFrameReceived?.Invoke(sender, e);
        }
        public void Stop()
        {
            try
            {
                if (listner != null)
                {
                    listner.Stop();
                }
                // Published even when Start was never called and no listener exists.
                EventBusManager.Instance.Publish<LivingControlModel>(
                    new LivingControlModel
                    {
                        Start = false
                    });
            }
            catch (Exception ex)
            {
                // Failures from stopping or publishing are logged and not rethrown to the caller.
                LoggerManager.LogInstance.Error($"{this.GetType().Name}:Stop", ex);
            }
        }
    }
}
