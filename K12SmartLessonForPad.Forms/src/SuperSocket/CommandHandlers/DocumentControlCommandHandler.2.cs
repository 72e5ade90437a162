using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models.DocumentModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.EventModels.DocumentControlModel;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLesson.Common.Helpers;
using Newtonsoft.Json;
using System;
using System.Linq;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// PAD端文档相关功能
    /// </summary>
    public class DocumentControlCommandHandler : BaseCommandHandler
    {
        public DocumentControlCommandHandler(string name) : base(name)
        {

        }

        /// <summary>
        /// The cmd value picks the payload type. Unknown cmd values are ignored.
        /// </summary>
        protected override void Handle(string json)
        {
            var baseModel = JsonConvert.DeserializeObject<PadBasicModel>(json);
            Console.WriteLine(baseModel.cmd);
            //文档工具栏展示隐藏
            if (baseModel.cmd == 1)
            {
                var cmdModel = JsonConvert.DeserializeObject<PadBasicModel<ToolPanelControlModel>>(json);
                var diplayFlag = cmdModel.data.Flag;
                // The flag is kept in the in-memory status and in the customer settings, so it
                // survives a restart, before the toolbar is told.
                CacheStatus.PCDocumentToolPanelDisplayStatus = diplayFlag;
                CustomerSettingManager.SetDocumentToolPanelDisplayStatus(diplayFlag);
                EventBusManager.Instance.Publish(new Forms.Models.EventModels.SlideControlModel.ToolDisplayControlEventModel(diplayFlag));
            }
            //自定义开启/关闭画笔的状态
            else if (baseModel.cmd == 2)
            {
                var cmdModel = JsonConvert.DeserializeObject<PadBasicModel<ImageDrawStatus>>(json);
                var model = new ImageDrawStatusChangedEventModel(cmdModel.data.isOpen, cmdModel.data.flag);
                EventBusManager.Instance.Publish(model);
            }
            //请求批注信息
            else if (baseModel.cmd == 3)
            {
                var cmdModel = JsonConvert.DeserializeObject<PadBasicModel<RequestDrawPointModel>>(json);
                var model = new RequestDrawPointEventModel(cmdModel.data.name, cmdModel.data.page);
                // The answer goes back through OnRequestDrawPointCallBack once subscribers have
                // filled in the points.
                EventBusManager.Instance.Publish(model, OnRequestDrawPointCallBack);
            }
            //截取文档中正在展现的图片
            else if (baseModel.cmd == 4)
            {
                var cmdModel = JsonConvert.DeserializeObject<PadBasicModel<DocumentImageExportModel>>(json);
                var model = new DocumentImageExportEventModel(cmdModel.data.displayName, cmdModel.data.fileName);
                EventBusManager.Instance.Publish(model);
            }
            //PAD端抢到批注进行批注之后的同步消息
            else if (baseModel.cmd == 5)
            {
                var cmdModel = JsonConvert.DeserializeObject<PadBasicModel<DrawStatusReportEventModel>>(json);
                EventBusManager.Instance.Publish(cmdModel.data, OnReportDrawPointCallBack);
            }
        }

        /// <summary>
        /// With no points, nothing is sent and the teacher gets no reply. The reply reuses cmd 3
        /// under this handler's name.
        /// </summary>
        public void OnRequestDrawPointCallBack(RequestDrawPointEventModel model, bool bl, Exception ex)
        {
            if (model.points.Count <= 0)
            {
                return;
            }
            K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new PadBasicModel<RequestDrawPointEventModel>(3, model)), Name));
        }

        public void OnReportDrawPointCallBack(DrawStatusReportEventModel model, bool bl, Exception ex)
        {
            // Echoes the report back to the teacher as cmd 5 after subscribers have handled it.
            K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new PadBasicModel<DrawStatusReportEventModel>(5, model)), Name));
        }
    }
}
