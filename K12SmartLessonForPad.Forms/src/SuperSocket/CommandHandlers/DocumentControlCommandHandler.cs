using System;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models.DocumentModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.EventModels.DocumentControlModel;
using K12SmartLessonForPad.Forms.Models.EventModels.SlideControlModel;
using K12SmartLessonForPad.Forms.Utility;
using Newtonsoft.Json;
using SuperSocket.SocketBase;


namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// Command "26": document tool panel and annotation control, routed by cmd 1 to 5. Any other
    /// cmd is ignored.
    /// </summary>
    public class DocumentControlCommandHandler : BaseCommandHandler
    {
        public DocumentControlCommandHandler()
            : base("26")
        {
        }

        public override void Handle(string json)
        {
            // The first parse only reads cmd. Each branch parses the json again with its own data
            // type.
            var model = JsonConvert.DeserializeObject<PadBasicModel>(json);
            Console.WriteLine(model.cmd);
            if (model.cmd == 1)
            {
                var showPPTPages = JsonConvert.DeserializeObject<PadBasicModel<ToolPanelControlModel>>(json);
                var showPPTTool = showPPTPages.data.Flag;
                // Cached for the running session and saved to settings so the choice persists,
                // then the UI is told.
                CacheStatus.PCDocumentToolPanelDisplayStatus = showPPTTool;
                CustomerSettingManager.SetDocumentToolPanelDisplayStatus(showPPTTool);
                EventBusManager.Instance.Publish(new ToolDisplayControlEventModel(showPPTTool));
            }
            else if (model.cmd == 2)
            {
                var drawStatusModel = JsonConvert.DeserializeObject<PadBasicModel<ImageDrawStatus>>(json);
                var eventModel = new ImageDrawStatusChangedEventModel(drawStatusModel.data.isOpen,
                    drawStatusModel.data.flag);
                EventBusManager.Instance.Publish(eventModel);
            }
            else if (model.cmd == 3)
            {
                var requestModel = JsonConvert.DeserializeObject<PadBasicModel<RequestDrawPointModel>>(json);
                var eventModel = new RequestDrawPointEventModel(requestModel.data.name, requestModel.data.page);
                // cmd 3 and cmd 5 reply to the teacher through the callbacks below, each echoing
                // its own cmd under this command name.
                EventBusManager.Instance.Publish(eventModel, OnRequestDrawPointCallBack);
            }
            else if (model.cmd == 4)
            {
                var exportFileData = JsonConvert.DeserializeObject<PadBasicModel<DocumentImageExportModel>>(json);
                var eventModel = new DocumentImageExportEventModel(exportFileData.data.displayName,
                    exportFileData.data.fileName);
                EventBusManager.Instance.Publish(eventModel);
            }
            else if (model.cmd == 5)
            {
                var statusModel = JsonConvert.DeserializeObject<PadBasicModel<DrawStatusReportEventModel>>(json);
                EventBusManager.Instance.Publish(statusModel.data, OnReportDrawPointCallBack);
            }
        }

        /// <summary>
        /// Replies only when points were found, so an empty result sends nothing to the teacher.
        /// </summary>
        public void OnRequestDrawPointCallBack(RequestDrawPointEventModel model, bool bl, Exception ex)
        {
            if (model.points.Count <= 0)
            {
                return;
            }

            var sendObj = new PadBasicModel<RequestDrawPointEventModel>(3, model);
            var packageData = PackageHelper.MessageToBytes(JsonConvert.SerializeObject(sendObj), Name);
            K12SessionFactory.SendMessageToTeacher(packageData);
        }

        /// <summary>
        /// Always replies, whatever the success flag or exception says.
        /// </summary>
        public void OnReportDrawPointCallBack(DrawStatusReportEventModel model, bool bl, Exception ex)
        {
            var sendObj = new PadBasicModel<DrawStatusReportEventModel>(5, model);
            var packageData = PackageHelper.MessageToBytes(JsonConvert.SerializeObject(sendObj), Name);
            K12SessionFactory.SendMessageToTeacher(packageData);
        }
    }
}
