using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// 答题器题目展示命令处理
    /// </summary>
    public class AnswerAdpterQuestionDisplayCommandHandler : BaseCommandHandler
    {
        public AnswerAdpterQuestionDisplayCommandHandler(string name) : base(name)
        {

        }

        /// <summary>
        /// The cmd value picks the payload type, so the JSON is parsed twice: once for cmd, then
        /// again into the matching typed model.
        /// </summary>
        protected override void Handle(string json)
        {
            var basicModel = JsonConvert.DeserializeObject<PadBasicModel>(json);
            // cmd 6 publishes only its payload, as a cut-screen image model, not a display model.
            if (basicModel.cmd == 6)
            {
                var model6 = JsonConvert.DeserializeObject<PadBasicModel<AnswerAdpaterCutScreenImageModel>>(json);
                EventBusManager.Instance.Publish(model6.data);
            }
            else
            {
                var ret = new AnswerAdpaterQuestionDisplayModel();
                ret.Cmd = basicModel.cmd;
                // cmd 4 and any unknown cmd fall through with only Cmd set, and the display model
                // is still published.
                switch (basicModel.cmd)
                {
                    case 1:
                        {
                            var model1 = JsonConvert.DeserializeObject<PadBasicModel<JObject>>(json);
                            // A missing FileName key throws here, and Execute in the base class
                            // logs that and swallows it.
                            ret.FileName = ((object)model1.data["FileName"]).ToString();
                            break;
                        }

                    case 2:
                        {
                            var model2 = JsonConvert.DeserializeObject<PadBasicModel<AnswerAdpaterQuestionZoomModel>>(json);
                            ret.ZoomModel = model2.data;
                            break;
                        }

                    case 3:
                        {
                            var model3 = JsonConvert.DeserializeObject<PadBasicModel<AnswerAdpaterQuestionMoveModel>>(json);
                            ret.MoveModel = model3.data;
                            break;
                        }

                    // cmd 5 and 7 carry the same FileName-only payload as cmd 1. They differ only
                    // by Cmd.
                    case 5:
                    case 7:
                        {
                            var model1 = JsonConvert.DeserializeObject<PadBasicModel<JObject>>(json);
                            ret.FileName = ((object)model1.data["FileName"]).ToString() ;
                            break;
                        }

                }

                EventBusManager.Instance.Publish(ret);
            }
        }
    }
}
