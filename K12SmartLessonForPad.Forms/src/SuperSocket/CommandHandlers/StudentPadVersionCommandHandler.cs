using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.SuperSocket.CacheManagers;
using K12SmartLessonForPad.Forms.Utility;
using K12SmartLessonForPad.Services.Interfaces;
using K12SmartLessonForPad.Services.Immp;
using K12SmartLessonForPad.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using SuperSocket.SocketBase.Protocol;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// 版本同步
    /// </summary>
    public class StudentPadVersionCommandHandler : BaseCommandHandler
    {
        private IStudentPadVersionService mStudentPadVersionService;
        private K12SocketSession session;
        /// <summary>
        /// Command "08". Teacher sessions publish a new version, while student sessions, or
        /// sessions with a blank type, get the current version sent back.
        /// </summary>
        public StudentPadVersionCommandHandler(K12SocketSession session) : base("08")
        {
            mStudentPadVersionService = new StudentPadVersionConfigService();
            this.session = session;
        }

        public override void Handle(string json)
        {
            // A payload that is not a JSON object leaves jo null, and the lookups below then
            // throw.
            JObject jo = JsonConvert.DeserializeObject(json) as JObject;

            if (session.Type == "T")
            {
                //教师端更新数据库
                string fName = jo["ApkName"].ToString();
                string version = jo["Version"].ToString();
                string course_id = jo["course_id"].ToString();
                string course_name = jo["course_name"].ToString();

                // This throws if ClientType is missing or not an integer.
                int clientType = int.Parse(jo["ClientType"].ToString());
                var info = new StudentPadVersionInfo()
                {
                    ClientType = clientType,
                    ControlType = ControlTypes.teacher
                };
                // Only the entry for the sending client type is filled. Versions published by the
                // teacher are always marked mandatory.
                info.DicVersion[(ClientTypes)clientType] = new PadVersionDetailInfo()
                {
                    ApkName = fName,
                    Version = version,
                    course_id = course_id,
                    course_name = course_name,
                    mandatory=1
                };
                // Caches are refreshed and clients notified only in callback, and only after a
                // successful publish.
                EventBusManager.Instance.Publish<StudentPadVersionInfo>(info, this.callback);

            }
            // This is not an else branch, but "T" never matches here. A Type other than T, S or
            // blank gets no reply.
            if (session.Type == "S" || string.IsNullOrWhiteSpace(session.Type))
            {
                //学生请求最新数据返回
                int clientType = int.Parse(jo["ClientType"].ToString());
                var bt = PackageHelper.MessageToBytes(SetRebackMessage(clientType), "08");
                // The reply goes only to the requesting session. Teacher updates reach every
                // client through callback.
                session.Send(bt, 0, bt.Length);
            }
        }

        private void callback(StudentPadVersionInfo studentPadVersionInfo, bool result, Exception ex)
        {
            if (result && studentPadVersionInfo != null)
            {
                // A PC update also raises PCUpdateInfo before the caches change.
                if (studentPadVersionInfo.ClientType == (int)ClientTypes.pc)
                {
                    EventBusManager.Instance.Publish<PCUpdateInfo>(new PCUpdateInfo(0, true));
                }
                // The cache must be updated before SetRebackMessage, so that the broadcast carries
                // the new package name and version.
                UpdataCacheDatas(studentPadVersionInfo);
                K12SessionFactory.SendMessageAllClient(PackageHelper.MessageToBytes(SetRebackMessage(studentPadVersionInfo.ClientType), "08"));
            }
        }
        /// <summary>
        /// Builds the reply JSON for one client type from CacheSetupData plus the course fields
        /// from the version service. An unknown type returns an empty string.
        /// </summary>
        private string SetRebackMessage(int clientType)
        {
            string msg = string.Empty;
            string version_id = string.Empty;
            string version_name = string.Empty;

            // With no kept version (GetVersion gives null) or no entry for this client type, eInfo
            // stays null and course_id and course_name are sent as empty strings.
            PadVersionDetailInfo eInfo = null;
            mStudentPadVersionService.GetVersion(StudentPadVersionInfo.GetEmpty())?.DicVersion.TryGetValue((ClientTypes)clientType, out eInfo);
            if (eInfo != null)
            {
                version_id = eInfo.course_id;
                version_name = eInfo.course_name;
            }
            if (clientType == (int)ClientTypes.android)
            {
                //Android
                var url = K12FilePathConstants.GetFileUrlAddress(CacheSetupData.AndroidApkName, FileNames.APK);
                msg = string.Format("{{\"ApkName\":\"{0}\",\"Version\":\"{1}\",\"url\":\"{2}\",\"course_id\":\"{3}\",\"course_name\":\"{4}\"}}", CacheSetupData.AndroidApkName, CacheSetupData.AndroidSVer, url,version_id,version_name);
            }
            else if (clientType == (int)ClientTypes.destop)
            {
                //IOS
                var url = K12FilePathConstants.GetFileUrlAddress(CacheSetupData.IosApkName, FileNames.APK);
                msg = string.Format("{{\"ApkName\":\"{0}\",\"Version\":\"{1}\",\"url\":\"{2}\",\"course_id\":\"{3}\",\"course_name\":\"{4}\"}}", CacheSetupData.IosApkName, CacheSetupData.IosSVer, url, version_id, version_name);
            }
            else if (clientType == (int)ClientTypes.pc)
            {
                //PC
                var url = K12FilePathConstants.GetFileUrlAddress(CacheSetupData.PCApkName, FileNames.APK);
                msg = string.Format("{{\"ApkName\":\"{0}\",\"Version\":\"{1}\",\"url\":\"{2}\",\"course_id\":\"{3}\",\"course_name\":\"{4}\"}}", CacheSetupData.PCApkName, CacheSetupData.PCVer, url, version_id, version_name);
            }
            return msg;
        }
        /// <summary>
        /// 更新保存本地数据
        /// </summary>
        /// <param name="studentPadVersionInfo"></param>
        private void UpdataCacheDatas(StudentPadVersionInfo studentPadVersionInfo)
        {
            if (studentPadVersionInfo.ClientType == (int)ClientTypes.android)
            {
                CacheSetupData.AndroidApkName = studentPadVersionInfo.DicVersion[(ClientTypes)studentPadVersionInfo.ClientType].ApkName;
                CacheSetupData.AndroidSVer = studentPadVersionInfo.DicVersion[(ClientTypes)studentPadVersionInfo.ClientType].Version;
            }
            else if (studentPadVersionInfo.ClientType == (int)ClientTypes.destop)
            {
                CacheSetupData.IosApkName = studentPadVersionInfo.DicVersion[(ClientTypes)studentPadVersionInfo.ClientType].ApkName;
                CacheSetupData.IosSVer = studentPadVersionInfo.DicVersion[(ClientTypes)studentPadVersionInfo.ClientType].Version;
            }
            else if (studentPadVersionInfo.ClientType == (int)ClientTypes.pc)
            {
                CacheSetupData.PCApkName = studentPadVersionInfo.DicVersion[(ClientTypes)studentPadVersionInfo.ClientType].ApkName;
            }
        }
    }
}
