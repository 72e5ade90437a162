using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.EventBus;
using System.Collections.Generic;
using System.Linq;

namespace K12SmartLessonForPad.Forms.Models
{
    /// <summary>
    /// 控制设备的历史数据包结构
    /// </summary>
    public class HistoryDataPackageModel:IEventData
    {
        /// <summary>
        /// 
        /// </summary>
        /// <param name="commandKey">指令号</param>
        /// <param name="package">完整包</param>
        /// <param name="kids">成功状态的学生</param>
        public HistoryDataPackageModel(string commandKey, byte[] package, List<string> kids)
        {
            CommandKey = commandKey;
            Package = package;
            // This runs once, in the constructor. FailKids is therefore a snapshot of the student
            // list at that moment, and students added later are not included.
            SetFailKids(kids);
        }

        /// <summary>
        /// 指令号
        /// </summary>
        public string CommandKey { get; protected set; }
        /// <summary>
        /// 完整数据包
        /// </summary>
        public virtual byte[] Package { get; protected set; }
        /// <summary>
        /// 失败的kids
        /// </summary>
        public List<string> FailKids { get; set; }

        private void SetFailKids(List<string> successKids)
        {
            if (successKids == null)
                successKids = new List<string>();
            // Every distinct Kid in the student list that is not in successKids. For example,
            // students A, B and C with success list [A] give [B, C]. A null or empty success list
            // gives all students.
            FailKids = CacheDataFactory.StudentList.Select(p => p.Kid).Distinct().Except(successKids).ToList();
        }
    }

    /// <summary>
    /// 设备的操作指令
    /// </summary>
    public class HistoryControlPackageModel :HistoryDataPackageModel
    {
        /// <summary>
        /// This overload uses commandKey as its own opposite key.
        /// </summary>
        public HistoryControlPackageModel(string commandKey, byte[] package, List<string> kids, bool operation) : base(commandKey, package, kids)
        {
            Toggle = operation;
            OpposeCommandKey = commandKey;
        }
        public HistoryControlPackageModel(string commandKey,string OpposeCommandKey, byte[] package, List<string> kids, bool operation) : base(commandKey, package, kids)
        {
            Toggle = operation;
            this.OpposeCommandKey = OpposeCommandKey;
        }

        public string OpposeCommandKey { get; set; }
        /// <summary>
        /// 操作
        /// </summary>
        public bool Toggle { get; protected set; }
    }

    /// <summary>
    /// 题目相关历史数据包结构
    /// </summary>
    public class QuestionHistoryDataPackageModel : HistoryDataPackageModel
    {
        /// <summary>
        /// "40" is the start-question command. Null kids means every current student starts in
        /// FailKids.
        /// </summary>
        public QuestionHistoryDataPackageModel(byte[] package, string version) : base("40", package, null)
        {
            Version = version;
        }

        /// <summary>
        /// A null model throws here. If there is no "version" key, Version stays null.
        /// </summary>
        public QuestionHistoryDataPackageModel(byte[] package, Newtonsoft.Json.Linq.JObject model, System.DateTime receiveDatetime) : base("43", package, null)
        {
            Model = model;
            ReciveDatetime = receiveDatetime;
            if (model.ContainsKey("version")) Version = model["version"].ToString();
        }

        /// <summary>
        /// Only "40" packets count as start packets. Every "43" packet goes through the countdown
        /// rebuild below.
        /// </summary>
        public bool IsStartQuestion => CommandKey == "40";

        public Newtonsoft.Json.Linq.JObject Model { get; private set; }
        /// <summary>
        /// 题目版本
        /// </summary>
        public string Version { get; private set; }

        public System.DateTime ReciveDatetime { get; private set; }

        public override byte[] Package
        {
            get
            {
                // Start packets are replayed unchanged. Packets with key "43" are rebuilt on every
                // read from Model.
                if (IsStartQuestion) return base.Package;
                try
                {
                    // Elapsed time is counted from ReciveDatetime. For example, EndSecond 60 read
                    // 25 s after receipt gives about 35. Read after 90 s it gives 0, because
                    // Math.Max stops it going negative.
                    double seconds = (System.DateTime.Now - ReciveDatetime).TotalSeconds;
                    int n = 0;
                    // If EndSecond does not parse as an integer, n stays 0 and the packet carries
                    // 0. If the key is missing, ToString throws and the catch applies.
                    int.TryParse(Model["EndSecond"].ToString(), out n);
                    // The result goes into a copy, so Model keeps the value first received for the
                    // next read.
                    var sendModel = (Newtonsoft.Json.Linq.JObject)Model.DeepClone();
                    sendModel["EndSecond"] = System.Math.Max(n - seconds, 0);
                    return K12SmartLesson.Common.Helpers.PackageHelper.MessageToBytes(Newtonsoft.Json.JsonConvert.SerializeObject(sendModel), "43");
                }
                catch (System.Exception)
                {
                }
                // On any failure the packet is returned exactly as it was first received.
                return base.Package;
            }
            protected set => base.Package = value;
        }
    }

    /// <summary>
    /// 当前指令是否需要转发
    /// </summary>
    public class StudentReceiveQuestion : IEventData
    {
        public StudentReceiveQuestion(int cmd, string kid)
        {
            Cmd = cmd;
            Kid = kid;
        }
        public int Cmd { get; set; }
        public string Kid { get; set; }
    }
}
