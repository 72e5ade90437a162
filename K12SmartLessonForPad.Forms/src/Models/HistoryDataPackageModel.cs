/*
 * Event data for resending class data to students. Each package pairs a string command key with a
 * byte payload and records which students are missing it. The base constructor computes FailKids
 * from CacheDataFactory.StudentList at construction time. HistoryControlPackageModel adds an
 * on/off flag and an opposing key. QuestionHistoryDataPackageModel uses key "40" or "43", and for
 * "43" rebuilds its payload on every read with the remaining seconds.
 */
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.Models
{
    /// <summary>
    /// 下发学生端历史数据
    /// </summary>
    public class HistoryDataPackageModel : IEventData
    {

        /// <summary>
        /// CommandKey and Package are set before SetFailKids. A null kids list excludes no one, so
        /// FailKids becomes the whole cached roster.
        /// </summary>
        public HistoryDataPackageModel(string commandKey, byte[] package, List<string> kids)
        {
            CommandKey = commandKey;
            Package = package;
            SetFailKids(kids);          
        }


        /// <summary>
        /// 命令码
        /// </summary>
        public string CommandKey { get; protected set; }

        /// <summary>
        /// 数据包
        /// </summary>
        public virtual byte[] Package { get; protected set; }

        /// <summary>
        /// 没有接收到下发数据的学生
        /// </summary>
        public List<string> FailKids { get; set; }

        /// <summary>
        /// 为没有接收到数据的学生赋值
        /// </summary>
        private void SetFailKids(List<string> successKids)
        {
            if (successKids == null)
            {
                successKids = new List<string>();
            }
            // Distinct drops repeated kids, and Except removes every kid in successKids. Example:
            // a roster of A, B, B, C with successKids [B] gives [A, C].
            FailKids = CacheDataFactory.StudentList.Select(p => p.Kid).Distinct().Except(successKids).ToList();
        }
    }
    /// <summary>
    /// 下发设备控制指令
    /// </summary>
    public class HistoryControlPackageModel : HistoryDataPackageModel
    {
        /// <summary>
        /// 下发设备控制指令
        /// </summary>
        public HistoryControlPackageModel(string commandKey, byte[] package, List<string> kids, bool operation):base(commandKey, package, kids)
        {
            // With this constructor, the opposing key equals commandKey itself.
            Toggle = operation;
            OpposeCommandKey = commandKey;
        }

        public HistoryControlPackageModel(string commandKey,string OpposeCommandKey, byte[] package, List<string> kids, bool operation) : base(commandKey, package, kids)
        {
            Toggle = operation;
            this.OpposeCommandKey = OpposeCommandKey;
        }

        /// <summary>
        /// 下发指令是打开还是关闭
        /// </summary>
        public bool Toggle { get; protected set; }

        /// <summary>
        /// 对立指令
        /// </summary>
        public string OpposeCommandKey { get; set; }
    }

    /// <summary>
    /// 下发问题历史数据
    /// </summary>
    public class QuestionHistoryDataPackageModel : HistoryDataPackageModel
    {

        /// <summary>
        /// Start-question form with key "40". FailKids comes from the full roster because null is
        /// passed as the kid list.
        /// </summary>
        public QuestionHistoryDataPackageModel(byte[] package, string version)
            : base("40", package, null)
        {
            Version = version;
        }

        public QuestionHistoryDataPackageModel(byte[] package, Newtonsoft.Json.Linq.JObject model, DateTime receiveDatetime)
            : base("43", package, null)
        {
            Model = model;
            ReciveDatetime = receiveDatetime;
            
            // Version stays null when the object has no version field. A null model throws here,
            // because ContainsKey is called on it.
            if (model.ContainsKey("version"))
            {
                Version = model["version"].ToString();
            }
        }

        public bool IsStartQuestion
        {
            get
            {
                return CommandKey == "40";
            }
        }

        public Newtonsoft.Json.Linq.JObject Model { get; private set; }

        public string Version { get; private set; }

        /// <summary>
        /// 获取系统收到倒计时包的时间点,用于计算当前剩余时长
        /// </summary>
        public DateTime ReciveDatetime { get; private set; }

        /// <summary>
        /// 重写此属性确保数据时效性
        /// </summary>
        public override byte[] Package
        {
            // For "40", the stored bytes come back unchanged. Every other key recomputes the
            // countdown from the time elapsed since ReciveDatetime.
            get
            {
                //答题
                if (CommandKey == "40")
                {
                    return base.Package;
                }
                //倒计时数据包
                try
                {
                    double costSecond = (DateTime.Now - ReciveDatetime).TotalSeconds;

                    int question_sec = 0;
                    // A non-integer EndSecond such as "30.5" fails TryParse and counts as 0. A
                    // missing EndSecond makes ToString throw, and the catch then falls back to the
                    // stored bytes.
                    int.TryParse(Model["EndSecond"].ToString(), out question_sec);

                    // Writes into a copy of Model, so Model keeps the value first received. Example: EndSecond 60 read 12.5 s after
                    // arrival gives 47.5. The result never drops below 0.
                    var sendModel = (Newtonsoft.Json.Linq.JObject)Model.DeepClone();
                    sendModel["EndSecond"] = Math.Max((question_sec - costSecond), 0);
                    return K12SmartLesson.Common.Helpers.PackageHelper.MessageToBytes(Newtonsoft.Json.JsonConvert.SerializeObject(sendModel), CommandKey);
                    
                }
                catch (Exception)
                {
                }
                // Reached only when the countdown rebuild threw; it returns the bytes given at
                // construction.
                return base.Package;
                
            }
            protected set
            {
                base.Package = value;
            }
        }
    }
    /// <summary>
    /// 学生收到问题时发布的问题
    /// </summary>
    public class StudentReceiveQuestion : IEventData
    {
        public StudentReceiveQuestion(int cmd, string kid)
        {
            Cmd = cmd;
            Kid = kid;
        }
        /// <summary>
        /// cmd
        /// </summary>
        public int Cmd { get; set; }
        /// <summary>
        /// kid
        /// </summary>
        public string Kid { get; set; }
    }
}
