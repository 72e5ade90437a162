/*
 * Dispatches each parsed device response by ResponseStatus to one of three injected handlers:
 * data, ACKO or ACKE. Null models are ignored. Models whose Status is false are logged with their
 * ErrorMsg instead of being dispatched. Exceptions thrown by a handler are logged through the
 * event bus instead of propagating to the device library.
 */
using K12SmartLessonForPad.EventBus;
using K12AdapterLibrary.Models.EventModel;
using K12AnswerAdapter;
using System;

namespace K12AdapterLibrary.Handlers
{
    public class DeviceReceiveDataHandler
    {
        private ResponseReceiveACKEHandler mReceiveACKEHandler;
        private ResponseReceiveACKOHandler mReceiveACKOHandler;
        private ResponseReceiveDataHandler mReceiveDataHandler;
        public DeviceReceiveDataHandler(ResponseReceiveACKEHandler receiveACKEHandler, ResponseReceiveACKOHandler receiveACKOHandler,
            ResponseReceiveDataHandler receiveDataHandler)
        {
            this.mReceiveACKEHandler = receiveACKEHandler;
            this.mReceiveACKOHandler = receiveACKOHandler;
            this.mReceiveDataHandler = receiveDataHandler;
        }

        public void Handle(ResponseStatus status, BaseModel model)
        {
            try
            {
                if (model == null)
                {
                    return;
                }
                if (!model.Status)
                {
                    EventBusManager.Instance.Publish(new LogEventData(LogEventData.LogType.Info, "[DEV-行105]-" + model.ErrorMsg));
                    return;
                }
                // Any other status is ignored.
                if (status == ResponseStatus.RES_DATA)
                {
                    this.mReceiveDataHandler.Entry(model);
                }
                else if (status == ResponseStatus.RES_ACKO)
                {
                    // Because of the as cast, the ACKO handler receives null when the model is not
                    // an ACKOModel.
                    this.mReceiveACKOHandler.Entry(model as ACKOModel);
                }
                else if (status == ResponseStatus.RES_ACKE)
                {
                    this.mReceiveACKEHandler.Entry(model);
                }
            }
            catch (Exception ex)
            {
                EventBusManager.Instance.Publish(new LogEventData(ex));
            }
        }
    }
}
