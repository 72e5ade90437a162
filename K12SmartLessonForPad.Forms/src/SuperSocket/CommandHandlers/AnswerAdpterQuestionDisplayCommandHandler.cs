/*
 * Handles command "62" messages that control how an air-answering question is displayed. Cmd 6
 * publishes a screen-cut model and stops. Every other cmd builds one display model with Cmd set
 * and publishes it: 1, 5 and 7 add FileName, 2 adds zoom data and 3 adds move data.
 */
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class AnswerAdpterQuestionDisplayCommandHandler : BaseCommandHandler
    {
        public AnswerAdpterQuestionDisplayCommandHandler()
            : base("62")
        {
        }
        public override void Handle(string json)
        {
            //隔空答题题目展示
            var model = JsonConvert.DeserializeObject<PadBasicModel>(json);
            //截取图片
            if (model.cmd == 6)
            {
                var obj = JsonConvert.DeserializeObject<PadBasicModel<AnswerAdpaterCutScreenImageModel>>(json);
                EventBusManager.Instance.Publish(obj.data);
                return;
            }
            AnswerAdpaterQuestionDisplayModel modelData = new AnswerAdpaterQuestionDisplayModel();
            modelData.Cmd = model.cmd;
            // A cmd outside these cases, such as 4, still reaches the publish below with only Cmd
            // set.
            switch (model.cmd)
            {
                case 1:
                    {
                        //题目
                        var obj = JsonConvert.DeserializeObject<PadBasicModel<JObject>>(json);
                        // FileName is read from the untyped data object and converted to a string.
                        modelData.FileName = obj.data["FileName"].ToString();
                    }
                    break;
                case 2:
                    {
                        var obj = JsonConvert.DeserializeObject<PadBasicModel<AnswerAdpaterQuestionZoomModel>>(json);
                        modelData.ZoomModel = obj.data;
                    }
                    break;
                case 3:
                    {
                        var obj = JsonConvert.DeserializeObject<PadBasicModel<AnswerAdpaterQuestionMoveModel>>(json);
                        modelData.MoveModel = obj.data;
                    }
                    break;
                case 5:
                case 7:
                    {
                        var obj = JsonConvert.DeserializeObject<PadBasicModel<JObject>>(json);
                        modelData.FileName = obj.data["FileName"].ToString();
                    }
                    break;
            }
            // Subscribers tell the action apart by Cmd, since only the field for that action is
            // filled in.
            EventBusManager.Instance.Publish(modelData);
        }
    }
}
