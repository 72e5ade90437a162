using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.EventModels;
using K12SmartLessonForPad.Forms.Models.WritingPad;
using K12SmartLessonForPad.Forms.SuperSocket.CacheManagers;
using K12SmartLessonForPad.Forms.Utility;
using K12SmartLessonForPad.Services.Immp;
using K12SmartLessonForPad.Utility;
using Newtonsoft.Json;
using System;


namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// 手写板命令处理器
    /// </summary>
    public class WritingPadCommandHandler : BaseCommandHandler
    {
        /// <summary>
        /// Command "65". The cmd value selects one of three writing-pad models to publish.
        /// </summary>
        public WritingPadCommandHandler() : base("65")
        {

        }

        public override void Handle(string json)
        {
            // Any exception in this block, whether from bad JSON or a null model, is logged and
            // not rethrown.
            try
            {
                // This first pass reads only cmd. The body is then deserialised again with the
                // model that matches.
                PadBasicModel model = JsonConvert.DeserializeObject<PadBasicModel>(json);
                // An unknown cmd publishes nothing and logs nothing.
                if (model.cmd == (int)WritingPadCommandEnum.Exhibition)
                {
                    PadBasicModel<WritingPadExhibitionModel> exhibition = JsonConvert.DeserializeObject<PadBasicModel<WritingPadExhibitionModel>>(json);
                    EventBusManager.Instance.Publish(exhibition.data);
                }
                else if (model.cmd == (int)WritingPadCommandEnum.ExhibitionTrack)
                {
                    PadBasicModel<WritingPadTrackExhibitionModel> exhibition = JsonConvert.DeserializeObject<PadBasicModel<WritingPadTrackExhibitionModel>>(json);
                    EventBusManager.Instance.Publish(exhibition.data);
                }
                else if (model.cmd == (int)WritingPadCommandEnum.TrackExhibitionControl)
                {
                    PadBasicModel<WritingPadTrackExhibitionControlModel> exhibition = JsonConvert.DeserializeObject<PadBasicModel<WritingPadTrackExhibitionControlModel>>(json);
                    EventBusManager.Instance.Publish(exhibition.data);
                }

            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
        }
    }
}
