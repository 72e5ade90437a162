using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Services.Immp;
using K12SmartLessonForPad.Services.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using K12SmartLesson.Common.Helpers;
using System;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class StudentPadVersionCommandHandler : BaseCommandHandler
    {
        private IStudentPadVersionService mStudentPadVersionService;
        K12SocketSession session;
        public StudentPadVersionCommandHandler(K12SocketSession session, string name)
            : base(name)
        {
            mStudentPadVersionService = new StudentPadVersionConfigService();
            this.session = session;
        }

        /// <summary>
        /// A teacher session ("T") pushes a new version to all clients; a student session ("S") or
        /// one with no type gets the current version back directly; other types get nothing.
        /// </summary>
        protected override void Handle(string json)
        {
            JObject resultObj = (JObject)JsonConvert.DeserializeObject(json);
            //更新版本问题
            if (session.Type == "T")
            {
                string strApkName = resultObj["ApkName"].ToString();
                string version = resultObj["Version"].ToString();
                string course_id = resultObj["course_id"].ToString();
                string course_name = resultObj["course_name"].ToString();
                // ClientType must parse as an int; a non-numeric value throws before anything is
                // published.
                int clientType = int.Parse(resultObj["ClientType"].ToString());

                StudentPadVersionInfo studentPadVersionInfo = new StudentPadVersionInfo()
                {
                    ClientType = clientType,
                    ControlType = ControlTypes.UpdateApp
                };
                // Only the entry for the sending client type is filled; mandatory is set so the
                // update is pushed out.
                studentPadVersionInfo.DicVersion[(ClientTypes)clientType] = new PadVersionDetailInfo()
                {
                    ApkName = strApkName,
                    Version = version,
                    course_id = course_id,
                    course_name = course_name,
                    mandatory = 1,//强制性把消息发送出去
                };
                //将包发送到所有客户端
                EventBusManager.Instance.Publish(studentPadVersionInfo, callback);
            }

            if (session.Type == "S" || string.IsNullOrWhiteSpace(session.Type))
            {
                int clientType = int.Parse(resultObj["ClientType"].ToString());
                var bytes = PackageHelper.MessageToBytes(SetRebackMessage(clientType),
                commandName: "08");
                // This reply goes only to the asking session.
                session.Send(bytes, 0, bytes.Length);
            }
        }

        /// <summary>
        /// On success the cache is updated before the reply is built, so the broadcast carries the
        /// new name and version from CacheSetupData.
        /// </summary>
        private void callback(StudentPadVersionInfo studentPadVersionInfo, bool result, Exception ex)
        {
            if (result && studentPadVersionInfo != null)
            {
                // A PC update also raises a teacher-side PCUpdateInfo.
                if (studentPadVersionInfo.ClientType == (int)ClientTypes.PC)
                {
                    EventBusManager.Instance.Publish(new Data.Dto.Models.PCUpdateInfo(value: 0, isTeacher: true));
                }
                //缓存更新
                UpdataCacheDatas(studentPadVersionInfo);

                // Sent to every client, not only those of the updated type.
                K12SessionFactory.SendMessageAllClient(PackageHelper.MessageToBytes(SetRebackMessage(studentPadVersionInfo.ClientType),
                        commandName: "08"));
            }
        }

        /// <summary>
        /// Builds the command "08" body: name, version and URL come from CacheSetupData, course
        /// fields from the stored version service; any other client type gets no body text.
        /// </summary>
        private string SetRebackMessage(int clientType)
        {
            string str = string.Empty;
            StudentPadVersionInfo studentPadVersionInfo = mStudentPadVersionService.GetVersion(StudentPadVersionInfo.GetEmpty());

            PadVersionDetailInfo padVersionDetailInfo = studentPadVersionInfo.DicVersion[(ClientTypes)clientType];

            string course_id = string.Empty;
            string course_name = string.Empty;
            // With no stored entry, course_id and course_name stay empty in the reply.
            if (padVersionDetailInfo != null)
            {
                course_id = padVersionDetailInfo.course_id;
                course_name = padVersionDetailInfo.course_name;
            }

            if (clientType == (int)ClientTypes.Android)
            {
                string url = K12FilePathConstants.GetFileUrlAddress(CacheSetupData.AndroidApkName, FileNames.ApkRoute);
                str = string.Format("{{\"ApkName\":\"{0}\",\"Version\":\"{1}\",\"url\":\"{2}\",\"course_id\":\"{3}\",\"course_name\":\"{4}\"}}",
                    CacheSetupData.AndroidApkName, CacheSetupData.AndroidSVer, url, course_id, course_name);
            }
            else if (clientType == (int)ClientTypes.IOS)
            {
                string url = K12FilePathConstants.GetFileUrlAddress(CacheSetupData.IosApkName, FileNames.ApkRoute);
                str = string.Format("{{\"ApkName\":\"{0}\",\"Version\":\"{1}\",\"url\":\"{2}\",\"course_id\":\"{3}\",\"course_name\":\"{4}\"}}",
                    CacheSetupData.IosApkName, CacheSetupData.IosSVer, url, course_id, course_name);
            }
            else if (clientType == (int)ClientTypes.PC)
            {
                string url = K12FilePathConstants.GetFileUrlAddress(CacheSetupData.PCApkName, FileNames.ApkRoute);
                str = string.Format("{{\"ApkName\":\"{0}\",\"Version\":\"{1}\",\"url\":\"{2}\",\"course_id\":\"{3}\",\"course_name\":\"{4}\"}}",
                    CacheSetupData.PCApkName, CacheSetupData.PCVer, url, course_id, course_name);
            }
            return str;
        }

        /// <summary>
        /// Android and iOS cache both name and version; for PC only the name is cached here and
        /// PCVer is left as it was.
        /// </summary>
        private void UpdataCacheDatas(StudentPadVersionInfo studentPadVersionInfo)
        {
            if (studentPadVersionInfo.ClientType == (int)ClientTypes.Android)
            {
                CacheSetupData.AndroidApkName = studentPadVersionInfo.DicVersion[(ClientTypes)studentPadVersionInfo.ClientType].ApkName;
                CacheSetupData.AndroidSVer = studentPadVersionInfo.DicVersion[(ClientTypes)studentPadVersionInfo.ClientType].Version;
            }
            else if (studentPadVersionInfo.ClientType == (int)ClientTypes.IOS)
            {
                CacheSetupData.IosApkName = studentPadVersionInfo.DicVersion[(ClientTypes)studentPadVersionInfo.ClientType].ApkName;
                CacheSetupData.IosSVer = studentPadVersionInfo.DicVersion[(ClientTypes)studentPadVersionInfo.ClientType].Version;
            }
            else if (studentPadVersionInfo.ClientType == (int)ClientTypes.PC)
            {
                CacheSetupData.PCApkName = studentPadVersionInfo.DicVersion[(ClientTypes)studentPadVersionInfo.ClientType].ApkName;
            }
        }
    }
}
