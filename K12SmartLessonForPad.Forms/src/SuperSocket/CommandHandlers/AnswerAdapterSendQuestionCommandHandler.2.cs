/*
 * Handles question traffic for the answer adapter by switching on the outer cmd. Cmd 0 forwards a
 * SendQuestion through one static sender, cmd 1 asks K12DeviceManager to repeat a send, and cmd 2
 * publishes a tip message carrying the data's flag. For cmd 0, the inner cmd decides whether the
 * question is cached in QuestionAdapterConstant and which event is published before sending. A
 * non-blank sender result is published as a distribution result event. Other outer cmd values do
 * nothing.
 */
using Newtonsoft.Json;
using K12SmartLessonForPad.Forms.Models;
using K12AdapterLibrary.AnswerAdapter;
using System;
using K12AdapterLibrary.Models;
using K12SmartLessonForPad.Forms.AnswerAdapter.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Data.Dto.Models.AnswerAdapter;
using Newtonsoft.Json.Linq;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.DataCache;


namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class AnswerAdapterSendQuestionCommandHandler : BaseCommandHandler
    {
        /// <summary>
        /// One sender shared by every instance of this handler, created once by the static
        /// constructor.
        /// </summary>
        static K12AdapterQuestionSender sender;

        static AnswerAdapterSendQuestionCommandHandler()
        {
            sender = new K12AdapterQuestionSender();
        }

        public AnswerAdapterSendQuestionCommandHandler(string name) : base(name)
        {
        }

        protected override void Handle(string json)
        {
            var model = JsonConvert.DeserializeObject<PadBasicModel>(json);
            if(model.cmd==0)
            {
                var command = JsonConvert.DeserializeObject<PadBasicModel<SendQuestion>>(json);
                if (command.data == null)
                {
                    // A message without data is dropped before any cache change, event or send.
                    return;
                }
                //商用PC需要记录题目信息, 主要用于prepare后重新发送题目信息到设备
                if (command.data.cmd >= 0 && command.data.cmd <= 3)
                {
                    // Inner cmd 0 to 3 stores the question, 6 or higher clears it, and 4 or 5
                    // leave the stored question unchanged.
                    QuestionAdapterConstant.Question = command.data;
                }
                else if (command.data.cmd >= 6)
                {
                    QuestionAdapterConstant.Question = null;
                }

                // 发送答题数据
                if (command.data.cmd >= 0 && command.data.cmd <= 3)
                {
                    // Only 0 to 3 raise a send event and only exactly 6 raises an end event. For
                    // example, inner cmd 7 clears the cache but publishes neither.
                    EventBusManager.Instance.Publish(new AdpaterQuestionSendModel());
                }
                else if (command.data.cmd == 6)
                {
                    EventBusManager.Instance.Publish(new AdpaterEndQuestionModel());
                }

                // The send happens for every inner cmd that got this far, including 4, 5 and
                // values above 6.
                string result = sender.Send(command.data);
                //返回空字符串，说明发送成功
                if (!string.IsNullOrWhiteSpace(result))
                {
                    // A non-blank return is published together with the inner cmd, so subscribers
                    // can match the text to the request.
                    K12SmartLessonForPad.EventBus.EventBusManager.Instance.Publish(new K12AdapterLibrary.Models.EventModel.DistrubteQuestionResultEventData(command.data.cmd, result));
                }
                else
                {
                    Console.WriteLine("向答题器下发答题");
                }
            }
            else if(model.cmd==1)
            {
                var command = JsonConvert.DeserializeObject<PadBasicModel<RepeatReceiveQuestion>>(json);
                if (command.data == null)
                {
                    return;
                }

                K12DeviceManager.Instance.PadRepeateSend();
            }
            else if (model.cmd == 2)
            {
                // Reads the integer flag straight from the raw JSON data, with no typed model.
                int flag = JsonConvert.DeserializeObject<PadBasicModel<JObject>>(json).data["flag"].Value<int>();
                EventBusManager.Instance.Publish(new TipMessageModel()
                {
                    flag = flag
                });
            }
        }
    }
}
