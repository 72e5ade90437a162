/*
 * Manages cloud-classroom activation for the pad. It sends an activation code, a machine code and
 * a school code to the platform, then stores the returned classroom and expiry details and a
 * validity record as AES-encrypted JSON files in a hidden folder at the root of the startup drive.
 * Activate and UpdateActiveInfo both go through RequestActivateInfo, which writes those files,
 * refreshes the WebSocket cloud address and the cached room name and id, and publishes a
 * status-changed event. The two event-bus handlers read the stored files back to answer the
 * teacher side over a socket. A single instance, created on first access to Instance, subscribes
 * itself to both events in its constructor.
 */
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models.CloudClassroom;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.CloudClassroom;
using K12SmartLessonForPad.Forms.Models.EventModels;
using K12SmartLessonForPad.Forms.Models.PlatformModels;
using K12SmartLessonForPad.Forms.SuperSocket;
using K12SmartLessonForPad.Forms.Utility;
using K12SmartLessonForPad.Utility;
using K12SmartLessonForPad.Utility.Tools;
using K12SmartLessonForPad.Web;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.Manager
{
    /// <summary>
    /// Pad激活包装类
    /// </summary>
    public class CloudActivateManager : IEventHandler<CloudRoomAttendClassroomInfo>, IEventHandler<CloudRoomActivateStatus>
    {
        #region 实例
        /// <summary>
        /// Filled lazily by Instance. Because the constructor subscribes to the event bus, the
        /// first read of Instance is what starts event handling.
        /// </summary>
        private static CloudActivateManager _instance = null;

        private IHttpPlatFormClient _httpPlatForm;


        /// <summary>
        /// Private so that Instance is the only way to get an object. After the subscriptions here,
        /// both EventHandle overloads receive their events.
        /// </summary>
        private CloudActivateManager()
        {
            _httpPlatForm = new HttpPlatFormClient();
            //EventBus订阅激活校验事件
            EventBusManager.Instance.Subscribe<CloudRoomActivateStatus>(this);
            EventBusManager.Instance.Subscribe<CloudRoomAttendClassroomInfo>(this);
        }

        /// <summary>
        /// 获取该类实例
        /// </summary>
        public static CloudActivateManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new CloudActivateManager();
                    
                }
                return _instance;
            }
        }
        #endregion

        #region 文件路径变量
        /// <summary>
        /// Paths resolve against the root of the startup path's drive. For example, an app started
        /// from D:\Apps\Pad uses D:\.SmartLessonConfig\Data.Cloud.record, so every install on that
        /// drive shares these files.
        /// </summary>
        private string DataFullFilePath => Path.Combine(Path.GetPathRoot(Application.StartupPath), rootFolder, dataFileName);
        private string LoginedSchoolCodeFullFilePath => Path.Combine(Path.GetPathRoot(Application.StartupPath), rootFolder, loginedSchoolFileName);
        private string ServerVaildFullFilePath => Path.Combine(Path.GetPathRoot(Application.StartupPath), rootFolder, serverVaildFileName);

        private const string rootFolder = ".SmartLessonConfig";
        private const string dataFileName = "Data.Cloud.record";
        private const string loginedSchoolFileName = "LoginedSchool.record";
        private const string serverVaildFileName = "server.Cloud.record"; 
        #endregion

        #region 读写激活数据
        /// <summary>
        /// 获取最新激活信息
        /// </summary>
        /// <returns></returns>
        public CloudActivateModel GetActivateInfo()
        {
            try
            {
               // A missing file means there is no activation, and callers treat null as "no
               // activation record".
               if(!File.Exists(DataFullFilePath))
                {
                    return null;
                }
                string recordJson = File.ReadAllText(DataFullFilePath);
                // Decryption mirrors WriteActivateInfo, which encrypts the serialized JSON. Any
                // read, decrypt or parse failure falls into the catch and also returns null, so
                // callers cannot tell a damaged file from a missing one.
                recordJson = AESHelper.DecryptAes(recordJson);
                var model = JsonConvert.DeserializeObject<CloudActivateModel>(recordJson);
                return model;
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("ActivateManager:GetActivateInfo", ex);
                return null;
            }
        }

        /// <summary>
        /// 写激活信息
        /// </summary>
        /// <param name="model">激活记录</param>
        /// <returns></returns>
        private void WriteActivateInfo(CloudActivateModel model)
        {
            // Makes sure the hidden folder exists before writing. Exceptions from this method are
            // not caught here; they propagate to RequestActivateInfo's catch.
            CheckConfigFloder();
            string recordJson = JsonConvert.SerializeObject(model);
            string encryptResult = AESHelper.EncryptAes(recordJson);
            File.WriteAllText(DataFullFilePath, encryptResult);
        }

        /// <summary>
        /// 获取平台验证情况
        /// </summary>
        /// <returns></returns>
        public ServerVaildRecordModel GetServerVaild() 
        {
            // Reads the same encrypted-JSON format as the activation file. Unlike GetActivateInfo,
            // it swallows failures without logging and returns null.
            try
            {
                if (!File.Exists(ServerVaildFullFilePath))
                {
                    return null;
                }
                string recordJson = File.ReadAllText(ServerVaildFullFilePath);
                recordJson = AESHelper.DecryptAes(recordJson);
                var model = JsonConvert.DeserializeObject<ServerVaildRecordModel>(recordJson);
                return model;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 写平台验证记录
        /// </summary>
        /// <param name="model"></param>
        private void WriteServerVaild(ServerVaildRecordModel model) 
        {
            CheckConfigFloder();
            string recordJson = JsonConvert.SerializeObject(model);
            string encryptResult = AESHelper.EncryptAes(recordJson);
            File.WriteAllText(ServerVaildFullFilePath, encryptResult);
        }

        /// <summary>
        /// The school code is stored as plain text, not encrypted. An absent file yields an empty
        /// string rather than null.
        /// </summary>
        public string GetRegisterSchoolCode()
        {
            if (!File.Exists(LoginedSchoolCodeFullFilePath))
            {
                return string.Empty;
            }
            return File.ReadAllText(LoginedSchoolCodeFullFilePath);
        }

        public void WriteRegisterSchoolCode(string schoolCode)
        {
            CheckConfigFloder();
            File.WriteAllText(LoginedSchoolCodeFullFilePath, schoolCode);
        }
        #endregion

        #region 请求激活
        /// <summary>
        /// Runs before every write. The Hidden and System attributes are OR-ed onto the existing
        /// ones, so any attributes already set on the folder stay.
        /// </summary>
        private void CheckConfigFloder()
        {
            string targetFolder = Path.Combine(Path.GetPathRoot(Application.StartupPath), rootFolder);
            if (!Directory.Exists(targetFolder))
            {
                Directory.CreateDirectory(targetFolder);
            }
            FileAttributes attributes = File.GetAttributes(targetFolder);
            File.SetAttributes(targetFolder, attributes | FileAttributes.Hidden | FileAttributes.System);
        }

        /// <summary>
        /// 激活授权
        /// </summary>
        /// <param name="code"></param>
        /// <param name="machineCode"></param>
        /// <returns></returns>
        private async Task<ServerVerifyResult> RequestActivateInfo(string code, string machineCode, string schoolCode, bool firstActive = true)
        {

            try
            {
                Models.ActivateModel result = new Models.ActivateModel();
                // Code is a random number from 1 to 9999. Secret carries that same Code encrypted
                // with the embedded RSA public key, and both are sent in the request.
                Random ran = new Random();
                // Trimmed here so that the code sent and the code later stored in the record are
                // identical.
                code = code.Trim();
                PlatformActivateRequestModel activeModel = new PlatformActivateRequestModel()
                { ActiveCode = code, MachineCode = machineCode, SchoolCode = schoolCode, Code = ran.Next(1, 10000).ToString() };
                activeModel.Secret = RASHelper.RASEncryption(activeModel.Code, "<RSAKeyValue><Modulus>y+NU43Jy2DxCgdxAhZhjNFz632TpBOrfq0fhztY9EiNvpbGRQDbTgNc/YbaHAW2Hc8qHN6Gcmr//VBgdRxWdfYXoUVB0b/nmqQRNi5hQMW+nwHZSkWDj5ZntDIb/ZPdtTLK9tFITjb8AUetNmi6AkcucoNdkT0raYQFsGIKmy3wVtgyhHEh+E5cX+Sn1DYMM6qkKASEcpnBad3AeHo2dIGbBUVR0oHGGcXGLrLZRCaCkYPfNe/9CjwKpWrP5mZl/8XKDo2XTHmrdwzuvObYulZ+9OwSpI9rqbrDHpugvEGhVZGXWfWK7nLbG0HDFSyyFogSt/7wL3XUN6i14DnKWAw==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>");
                var jsonString = JsonConvert.SerializeObject(activeModel);
                // The whole request model travels as JSON inside one form field named macinfo.
                FormUrlEncodedContent sendJson = new FormUrlEncodedContent(new Dictionary<string, string>()
                { { "macinfo",jsonString} });
                var response = await _httpPlatForm.PostAsync(ActivateConstants.CloudClassroomBindUrl, sendJson);
                var responseString = await response.Content.ReadAsStringAsync();
                var resultModel = JsonConvert.DeserializeObject<BasePlatformModel<CloudActivateSuccessModel>>(responseString);
                // A null result here comes from a body that does not deserialize to an object, and
                // it is reported as a network error.
                if (resultModel == null)
                {
                    return new ServerVerifyResult(ServerVerifyResult.ErrorType.Network, false, "平台验证发生错误");
                }
                // On a renewal (firstActive false), a non-200 status returns at once and leaves
                // both stored files untouched. On a first activation, a failure falls through so
                // its message is recorded in the validity file and published.
                if (!firstActive)
                {
                    if (resultModel.status != 200)
                    {
                        return new ServerVerifyResult(ServerVerifyResult.ErrorType.Network, false, resultModel.msg);
                    }
                }
                //处理省份只审核激活码时,平台无过期时间
                if (resultModel.data != null && string.IsNullOrWhiteSpace(resultModel.data.ExpiredDate))
                {
                    LoggerManager.LogInstance.Debug(responseString);
                    return new ServerVerifyResult(ServerVerifyResult.ErrorType.Network, false, "平台未返回过期时间");
                }
                if (resultModel.data != null)
                {
                    // Builds a fresh record. The machine code and trimmed activation code come
                    // from the caller, and the other fields come from the platform; ExpiredDate is
                    // a Unix time string converted to a DateTime.
                    CloudActivateModel record = new CloudActivateModel();
                    record.SchoolCode = resultModel.data.SchoolCode;
                    record.MachineCode = machineCode;
                    record.ActiveCode = code;
                    record.ClassRoomID = resultModel.data.ClassRoomID.ToString();
                    record.ClassRoomName = resultModel.data.ClassRoomName;
                    record.RegionID = resultModel.data.RegionID;
                    record.RegionName = resultModel.data.RegionName;
                    record.ExpirationDate = TimeUtils.ConvertUnixToDataTime(resultModel.data.ExpiredDate);
                    WriteActivateInfo(record);
                    // Called only after the new activation record has been written.
                    WebSocketManager.Instance.ReadCloudAddress();
                    //mark:激活后更新云教室的名称和id
                    CacheCloudClassroom.RoomName = resultModel.data.ClassRoomName;
                    CacheCloudClassroom.RoomId = resultModel.data.ClassRoomID;
                }
                // Written for every response that reaches this point, whether it succeeded or not.
                // IsVaild is true only for status 200, and the CloudRoomActivateStatus handler and
                // UpdateActiveInfo read this record later.
                WriteServerVaild(new ServerVaildRecordModel() { IsVaild = resultModel.status == 200, ErrorMsg = resultModel.msg });
                //激活结果事件
                EventBusManager.Instance.Publish(new CloudActivateStatusChangedEventModel(code, resultModel.msg));
                // ErrorType None only means the platform answered; success still depends on status
                // 200.
                return new ServerVerifyResult(ServerVerifyResult.ErrorType.None, resultModel.status == 200, resultModel.msg);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("ActivateManager:RequestActivateInfo", ex);
                // Any exception, including a failure to write the local files, is reported as a
                // network error.
                return new ServerVerifyResult(ServerVerifyResult.ErrorType.Network, false, "网络异常,授权失败");
            }
        }

        /// <summary>
        /// Returns the platform's parsed reply for the room, or null on any exception. It does no
        /// status check, so callers must inspect status themselves.
        /// </summary>
        public async Task<BasePlatformModel<CloudClassroomInfoModel>> RequestClassroomInfo(string roomId)
        {
            try
            {
                var response = await _httpPlatForm.GetAsync($"{ActivateConstants.CloudClassroomUrl}?room_id={roomId}");
                var resultString = await response.Content.ReadAsStringAsync();
                var resultModel = JsonConvert.DeserializeObject<BasePlatformModel<CloudClassroomInfoModel>>(resultString);
                return resultModel;
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("ActivateManager:RequestClassroomInfo", ex);
                return null;
            }
        }
        #endregion

        #region 校验激活状态
        /// <summary>
        /// 校验当前使用的激活码是否正确(有效期).
        /// </summary>
        /// <returns></returns>
        private async void Verify(PadActivateModel padModel)
        {
            try
            {
                var activateInfo = GetActivateInfo();
                var serverVaild = GetServerVaild();
                string pcIsVaildErrorMsg = string.Empty;
                if (serverVaild != null && !serverVaild.IsVaild)
                {
                    pcIsVaildErrorMsg = serverVaild.ErrorMsg;
                }
                else if (activateInfo == null)
                {
                    pcIsVaildErrorMsg = "PC软件未激活,请重新进行激活操作。";
                }
                else if (string.IsNullOrWhiteSpace(activateInfo.ActiveCode))
                {
                    pcIsVaildErrorMsg = "PC软件未激活,请重新进行激活操作。";
                }
                else
                {
                    if ((activateInfo.ExpirationDate - padModel.ExpiredTime).Value.TotalSeconds <= 0d)
                    {
                        pcIsVaildErrorMsg = "激活码已过期。";
                    }
                    else if (activateInfo.SchoolCode != CacheDataFactory.SchoolCode)
                    {
                        pcIsVaildErrorMsg = "当前登录学校未经授权。";
                    }
                }
                if (activateInfo != null)
                {
                    Console.WriteLine(activateInfo.ExpirationDate);
                }
                var isActiveSuccess = string.IsNullOrWhiteSpace(pcIsVaildErrorMsg);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("验证权限是发生异常", ex);
            }

        }

        /// <summary>
        /// 更新有效期
        /// </summary>
        /// <returns></returns>
        public async Task<ServerVerifyResult> UpdateActiveInfo()
        {
            // Renews using the stored activation code and machine code with an empty school code.
            // No firstActive argument is passed, so the default true applies and a non-200 reply
            // is still recorded and published.
            CloudActivateModel activateModel = new CloudActivateModel();
            string machineCode = string.Empty;
            try
            {
                activateModel = GetActivateInfo();
                // Null covers both a missing file and one that could not be decrypted or parsed.
                if (activateModel == null)
                {
                    LoggerManager.LogInstance.Info("获取本地激活码数据失败");
                    return new ServerVerifyResult(ServerVerifyResult.ErrorType.Local, false, "获取激活信息失败");
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("获取本地数据失败，本地数据疑似被篡改", ex);
                return new ServerVerifyResult(ServerVerifyResult.ErrorType.Local, false, "获取本地数据失败，本地数据疑似被篡改");
            }
            var code = activateModel.ActiveCode;
            var machine = activateModel.MachineCode;
            var serverResult = GetServerVaild();
            string msg = string.Empty;
            if (serverResult != null)
            {
                msg = serverResult.ErrorMsg;
            }
            // Publishes the last stored validity message before the request goes out.
            // RequestActivateInfo publishes again once the new result is known.
            EventBusManager.Instance.Publish(new CloudActivateStatusChangedEventModel(code, msg));
            return await RequestActivateInfo(code, machine, string.Empty);
        }
        #endregion
        #region 激活授权
        /// <summary>
        /// 提交激活码，向平台请求授权
        /// </summary>
        /// <param name="code"></param>
        /// <param name="schoolCode"></param>
        /// <returns></returns>
        public async Task<ServerVerifyResult> Activate(string code, string schoolCode)
        {
            // Reuses the stored machine code when there is one, so re-activation keeps the same
            // machine identity. Otherwise it computes a new one.
            var activateModel = GetActivateInfo();
            string machineCode = string.Empty;
            if (activateModel == null || string.IsNullOrWhiteSpace(activateModel.MachineCode))
            {
                //没有激活记录， 获取机器码，备用检测。
                machineCode = MachineCodeHelper.Instance.GetMachineCode();
            }
            else
            {
                machineCode = activateModel.MachineCode;
            }
            // True only when no record exists. A record whose MachineCode is blank gets a newly
            // computed machine code but still counts as a renewal.
            bool firstActive = activateModel == null ? true : false;
            return await RequestActivateInfo(code, machineCode, schoolCode, firstActive);
        }
        #endregion
        #region EventBus
        /// <summary>
        /// The result is valid only if the validity file says so and, when an activation record
        /// exists, its SchoolCode equals CacheDataFactory.SchoolCode. With no activation record,
        /// the server flag alone decides. The cloud configuration dates are attached only to a
        /// valid result.
        /// </summary>
        public CloudRoomActivateStatus EventHandle(CloudRoomActivateStatus evt)
        {
            var serverResult = GetServerVaild();
            if (serverResult == null)
            {
                evt.isVaild = false;
            }
            else
            {
                evt.isVaild = serverResult.IsVaild;
            }
            if (evt.isVaild)
            {
                var info = GetActivateInfo();
                if (info != null)
                {
                    evt.isVaild = info.SchoolCode == CacheDataFactory.SchoolCode;
                    LoggerManager.LogInstance.Debug($"该云课堂学校校验结果:{evt.isVaild}");
                }
                var configItem = WebSocketManager.Instance.GetCloudConfiguration();
                if (configItem!=null)
                {
                    evt.official_date = configItem.official_date;
                    evt.test_date = configItem.test_date;
                }
            }
            // The result is sent to the teacher whatever the outcome, wrapped in a PadBasicModel
            // under the CloudCheckStatus command.
            K12SessionFactory.SendMessageToTeacher(K12SmartLesson.Common.Helpers.PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new PadBasicModel<CloudRoomActivateStatus>((int)PadToTeacherSocketCommand.CloudCheckStatus,evt)),"80"));
            return evt;
        }

        public CloudRoomAttendClassroomInfo EventHandle(CloudRoomAttendClassroomInfo evt)
        {
            // Ignores the incoming event and publishes a GetCloudAttend request instead. The reply
            // is handled in OnGetCloudCallback.
            EventBusManager.Instance.Publish(new GetCloudAttend(), OnGetCloudCallback);
            return evt;
        }

        public void OnGetCloudCallback(GetCloudAttend model, bool bl, Exception ex)
        {
            CloudRoomAttendClassroomInfo info = new CloudRoomAttendClassroomInfo();
            // The own record (isSelf) supplies the attendance time and school name, while room id
            // and name always come from the local activation record. Without an own record, the
            // current time and the cached school name are used, and without an activation record
            // the own fields keep their defaults.
            var selfRecord = model.List.FirstOrDefault(p => p.isSelf);
            var activeInfo = GetActivateInfo();
            if (activeInfo != null)
            {
                if (selfRecord != null)
                {
                    info.attendDateTime = selfRecord.attendDate.ToString("yyyy-MM-dd HH:mm:ss");
                    info.roomID = activeInfo.ClassRoomID;
                    info.roomName = activeInfo.ClassRoomName;
                    info.schoolName = selfRecord.schoolName;
                }
                else
                {
                    info.attendDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    info.roomID = activeInfo.ClassRoomID;
                    info.roomName = activeInfo.ClassRoomName;
                    info.schoolName = CacheDataFactory.SchoolName;
                }
            }
            // Every record from another classroom becomes an attendClassroom entry, with its time
            // formatted as yyyy-MM-dd HH:mm:ss in 24-hour form.
            model.List.Where(p => p.isSelf == false).ToList().ForEach(p =>
            {
                CloudRoomAttendClassroomInfo.AttendClassModel attendModel = new CloudRoomAttendClassroomInfo.AttendClassModel();
                attendModel.attendDateTime = p.attendDate.ToString("yyyy-MM-dd HH:mm:ss");
                attendModel.roomID = p.classRoomID;
                attendModel.roomName = p.classRoomName;
                attendModel.schoolName = p.schoolName;
                info.attendClassroom.Add(attendModel);
            });
            // Sent under CloudAttendanceRecord even when there are no other classrooms, so the
            // teacher side always gets a reply to its request.
            K12SessionFactory.SendMessageToTeacher(K12SmartLesson.Common.Helpers.PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new PadBasicModel<CloudRoomAttendClassroomInfo>((int)PadToTeacherSocketCommand.CloudAttendanceRecord,info)), "80"));
        }
        #endregion
    }
}
