/*
 * Keeps this machine's activation licence in encrypted files under a hidden folder at the root of
 * the drive the application starts from. It asks the platform to bind an activation code to this
 * machine, and re-checks or migrates the machine code when asked. When a pad connection event
 * arrives, it checks the stored licence and disconnects the teacher with a reason if the check
 * fails. RequestActivateInfo is the only place that writes the activation and server-check
 * records, while Verify, NofifyExpiredTime and the dialog only read them. A region whitelist is
 * fetched from the platform, kept in memory, and persisted through a white-list service so it can
 * be reloaded when the fetch fails.
 */
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.FrmPage.FrmActivate;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.PlatformModels;
using K12SmartLessonForPad.Forms.Utility;
using K12SmartLessonForPad.Services;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Services.Interfaces;
using K12SmartLessonForPad.Utility.Tools;
using Newtonsoft.Json;
using System;
using PubUtil = K12SmartLessonForPad.Utility;
using System.Collections.Generic;
using SuperSocket.SocketBase;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using K12SmartLessonForPad.Forms.SuperSocket;
using Model = K12SmartLessonForPad.Data.Dto.Models;
using Microsoft.Win32;
using K12SmartLessonForPad.Services.Immp;
using K12SmartLessonForPad.Utility;

namespace K12SmartLessonForPad.Forms.Manager
{
    /* 验证文件存放的目录:系统盘跟目录\.SmartLessonConfig */

    /// <summary>
    /// 智慧讲台激活
    /// </summary>
    public   class ActivateManager : BasePageManager,
        IEventHandler<PadActivateModel>, IEventHandler<PlatformActivateRequestModel>
    {
        /// <summary>
        /// Single shared instance, created on the first read of Instance. There is no locking, so
        /// it relies on that first read happening before any concurrent use.
        /// </summary>
        private static ActivateManager _instance = null;
        /// <summary>
        /// Static, yet it is assigned in the private constructor, so it is set when the singleton
        /// is first created.
        /// </summary>
        private static IWhiteListService _whiteListService;
        private ActivateManager()
        {
            _whiteListService = new WhiteListService();
        }
        public static ActivateManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ActivateManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Folder name joined to the drive root of Application.StartupPath, so a start path on
        /// drive C gives C:\.SmartLessonConfig.
        /// </summary>
        private const string rootFolder = ".SmartLessonConfig";
        private const string dataFileName = "Data.record";
        private const string loginedSchoolFileName = "LoginedSchool.record";
        private const string serverVaildFileName = "server.record";

        /// <summary>
        /// 验证文件的路径
        /// </summary>
        private string DataFullFilePath
        {
            get => Path.Combine(Path.GetPathRoot(Application.StartupPath), rootFolder, dataFileName);
        }
        /// <summary>
        /// 登录成功的学校的代号
        /// </summary>
        private string LoginedSchoolCodeFullFilePath
        {
            get => Path.Combine(Path.GetPathRoot(Application.StartupPath), rootFolder, loginedSchoolFileName);
        }
        /// <summary>
        /// 平台返回的服务器是否验证成功的值
        /// </summary>
        private string ServerVaildFullFilePath
        {
            get => Path.Combine(Path.GetPathRoot(Application.StartupPath), rootFolder, serverVaildFileName);
        }
        /// <summary>
        /// Filled only by RequestWhitelist and null until then. CheckWhiteList treats null as "no
        /// restriction".
        /// </summary>
        private WhitelistModel whiteList = null;
        public WhitelistModel WhitelistModel
        {
            get => whiteList;
        }

        /// <summary>
        ///  获取本地激活码数据。如果获取失败返回null
        /// </summary>
        public ActivateModel GetActivateInfo()
        {
            try
            {
                // A missing file means never activated. Decryption or JSON failures also fall
                // through to the catch, so every caller sees null both for "absent" and for
                // "unreadable".
                if (!File.Exists(DataFullFilePath))
                    return null;
                return JsonConvert.DeserializeObject<ActivateModel>(File.ReadAllText(DataFullFilePath).DecryptAes());
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("ActivateManager:GetActivateInfo", ex);
            }
            return null;
        }

        /// <summary>
        /// 写入本地激活码数据.如果写入失败会抛异常
        /// </summary>
        private void WriteActivateInfo(ActivateModel model)
        {
            // Unlike GetActivateInfo, this does not catch anything. Folder, encryption or disk
            // errors propagate to the caller, which is RequestActivateInfo's catch or
            // RequestMachineCodeChange's catch.
            CheckConfigFloder();
            var json = JsonConvert.SerializeObject(model).EncryptAes();
            System.IO.File.WriteAllText(DataFullFilePath, json);
        }
        
        /// <summary>
        /// 获取服务器验证的记录
        /// </summary>
        public ServerVaildRecordModel GetServerVaild()
        {
            try
            {
                // A missing or undecryptable record returns null. Verify treats null as passing
                // the server check, but NofifyExpiredTime dereferences it.
                if (!File.Exists(ServerVaildFullFilePath))
                {
                    return null;
                }
                return JsonConvert.DeserializeObject<ServerVaildRecordModel>(File.ReadAllText(ServerVaildFullFilePath).DecryptAes());
            }
            catch (Exception)
            {
                //获取失败就认为是没有验证过
                return null;
            }

        }
        /// <summary>
        /// 写入服务器验证的记录
        /// </summary>
        private void WriteServerVaild(ServerVaildRecordModel model)
        {
            CheckConfigFloder();
            var json = JsonConvert.SerializeObject(model).EncryptAes();
            File.WriteAllText(ServerVaildFullFilePath, json);
        }
        /// <summary>
        /// 获取登录成功的学校的代号
        /// </summary>
        public string GetRegisterSchoolName()
        {
            // This file is plain text, not AES-encrypted like the other two records. It has no
            // try/catch, so read errors reach the caller.
            if (!File.Exists(LoginedSchoolCodeFullFilePath))
            {
                return string.Empty;
            }
            return File.ReadAllText(LoginedSchoolCodeFullFilePath);
        }
        /// <summary>
        /// 写入登录成功的学校的代号
        /// </summary>
        public void WriteRegisterSchoolName(string schoolName)
        {
            CheckConfigFloder();
            File.WriteAllText(LoginedSchoolCodeFullFilePath, schoolName);
        }
        /// <summary>
        /// 确认文件夹是否存在，如果不存在就创建
        /// </summary>
        private void CheckConfigFloder()
        {
            var configFolder = Path.Combine(Path.GetPathRoot(Application.StartupPath), rootFolder);
            if (!Directory.Exists(configFolder))
            {
                Directory.CreateDirectory(configFolder);
            }
            // The attributes are OR-ed onto the existing ones on every write, so the folder stays
            // System and Hidden even if a user clears them.
            var att = File.GetAttributes(configFolder);
            File.SetAttributes(configFolder, att | FileAttributes.System | FileAttributes.Hidden);
        }
        /// <summary>
        /// 发起激活的请求
        /// </summary>
        /// <param name="code">激活码</param>
        /// <param name="machineCode">机器码</param>
        /// <param name="firstActive">是否第一次激活的判断</param>
        private async Task<ServerVerifyResult> RequestActivateInfo(string code, string machineCode, string schoolCode, bool firstActive = true)
        {
            try
            {
                // The nonce ranges from 1 to 9999, because Random.Next excludes its upper bound.
                // It is sent in clear as Code and also encrypted with the platform key as Secret,
                // so the server can pair the two.
                var random = new Random();
                code = code.Trim();
                var requestModel = new PlatformActivateRequestModel()
                {
                    ActiveCode = code,
                    MachineCode = machineCode,
                    SchoolCode = schoolCode,
                    Code = random.Next(1, 10000).ToString(),
                };
                requestModel.Secret = PubUtil.Tools.RASHelper.RASEncryption(requestModel.Code, ActivateConstants.SoftwarePlatformSerectKey);
                var jsonData = JsonConvert.SerializeObject(requestModel);
                var formData = new FormUrlEncodedContent(new Dictionary<string, string>
                        {
                            { "macinfo", jsonData }
                        });
                // The whole request is sent as JSON inside one form field named macinfo. A network
                // or HTTP failure throws and ends up in the catch below.
                var content = await HttpClientHelper.Post(ActivateConstants.SoftwareBindUrl, formData);
                var model = JsonConvert.DeserializeObject<PlatformActivateModel>(content);

                // An empty or unparsable-to-null body counts as a network error, and nothing is
                // written to disk.
                if (model == null)
                {
                    return new ServerVerifyResult(ServerVerifyResult.ErrorType.Network, false, "平台验证发生错误");
                }
                // On re-activation an invalid answer returns before anything is written, so an
                // existing local licence and server record are kept as they were. On a first
                // activation the code goes on and stores the invalid result in the server record.
                if (!firstActive)
                {
                    //如果激活原型不是第一次 就验证是否有效,如果有效再延长授权时间.
                    if (!model.IsValid)
                    {
                        return new ServerVerifyResult(ServerVerifyResult.ErrorType.Network, false, model.ErrorMsg);
                    }
                }

                // A valid-looking answer with data but no expiry date is rejected before any
                // write, so a licence without an end date is never stored.
                if (model.Data != null && string.IsNullOrWhiteSpace(model.Data.ExpiredDate))
                {
                    LoggerManager.LogInstance.Debug(content);
                    return new ServerVerifyResult(ServerVerifyResult.ErrorType.Network, false, "平台未返回过期时间");
                }
                if (model.IsValid && model.Data != null)
                {
                    var activateModel = new ActivateModel();
                    activateModel.SchoolCode = model.Data.SchoolCode;
                    activateModel.MachineCode = machineCode;
                    activateModel.ActiveCode = code;
                    // Mode is cast straight to ProductLevel, so the platform's numeric mode must
                    // match that enum's values. ExpiredDate is a Unix timestamp string converted
                    // to a DateTime.
                    activateModel.Level = (ActivateModel.ProductLevel)model.Data.Mode;
                    activateModel.ExpirationDate = TimeUtils.ConvertUnixToDataTime(model.Data.ExpiredDate);

                    WriteActivateInfo(activateModel);
                }
                // The server record is written for both valid and invalid answers. If the answer
                // is valid but Data is null, only this record changes and the licence file stays
                // as it was.
                var serverVaild = new ServerVaildRecordModel();
                serverVaild.IsVaild = model.IsValid;
                serverVaild.ErrorMsg = model.ErrorMsg;
                WriteServerVaild(serverVaild);
                // ErrorType.None means the platform answered; whether activation succeeded is in
                // the second argument. For example, a first activation rejected by the platform
                // returns (None, false, platform message).
                return new ServerVerifyResult(ServerVerifyResult.ErrorType.None, model.IsValid, model.ErrorMsg);
            }
            catch (Exception ex)
            {

                LoggerManager.LogInstance.Error("ActivateManager:RequestActivateInfo", ex);
                return new ServerVerifyResult(ServerVerifyResult.ErrorType.Network, false, "网络异常,授权失败");
            }
        }
        
        /// <summary>
        /// 修改机器码
        /// </summary>
        private async Task RequestMachineCodeChange(string activeCode, string schoolCode, string machineCode)
        {
            try
            {
                var model = new MachineCodeChange();
                model.active_code = activeCode;
                model.school_code = schoolCode;
                model.machine_code = machineCode;
                // Only the three parameters are posted as form fields.
                var formData = new FormUrlEncodedContent(new Dictionary<string, string>
                        {
                            { "active_code", activeCode },
                            { "school_code", schoolCode},
                            { "machine_code", machineCode}
                        });
                var content = await HttpClientHelper.Post(ActivateConstants.MachineCodeBindChangeUrl, formData);
                var result = JsonConvert.DeserializeObject<BasePlatformModel<EmptyPlatformModel>>(content);
                // The local licence is updated only after the platform returns status 200, and
                // only if a licence file already exists. Otherwise the stored machine code stays
                // unchanged.
                if (result != null && result.status == 200)
                {
                    var local = GetActivateInfo();
                    if (local != null)
                    {
                        local.MachineCode = machineCode;
                        WriteActivateInfo(local);
                        LoggerManager.LogInstance.Debug("更改机器码:" + machineCode);
                    }

                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
        }

        /// <summary>
        /// 获取白名单
        /// </summary>
        public async Task RequestWhitelist()
        {
            try
            {
                var content = await HttpClientHelper.Get(ActivateConstants.WhiteUrl);
                var result = JsonConvert.DeserializeObject<BasePlatformModel<WhitelistModel>>(content);
                // On success the list is cached in memory and persisted AES-encrypted, with a
                // missing data field stored as an empty list.
                if (result != null && result.status == 200)
                {
                    whiteList = result.data ?? new WhitelistModel();
                    string base64Str = AESHelper.EncryptAes(JsonConvert.SerializeObject(whiteList));
                    _whiteListService.SetContent(base64Str);
                }
                else
                {
                    LoggerManager.LogInstance.Error("获取白名单失败:" + result?.msg);
                    string base64Str = _whiteListService.GetContent();
                    if (!string.IsNullOrWhiteSpace(base64Str))
                    {
                        string json = AESHelper.DecryptAes(base64Str);
                        whiteList = JsonConvert.DeserializeObject<WhitelistModel>(json);
                    }
                }

            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
        }

        /// <summary>
        /// PAD激活请求入口
        /// </summary>
        public PadActivateModel EventHandle(PadActivateModel evt)
        {
            //  开启新的线程执行验证逻辑
            Task.Factory.StartNew(() => Verify(evt));
            return evt;
        }

        /// <summary>
        /// 点击激活的方法
        /// </summary>
        public PlatformActivateRequestModel EventHandle(PlatformActivateRequestModel evt)
        {
            try
            {
                var model = GetActivateInfo();
                var cloudModel = CloudActivateManager.Instance.GetActivateInfo();
                // The dialog gets both the local licence and the cloud licence, either of which
                // may be null. ShowDialog blocks this handler until the dialog closes.
                FrmActivate frmActivate = new FrmActivate();
                frmActivate.SetActivateModel(model);
                frmActivate.SetActivateModel(cloudModel);
                frmActivate.ShowDialog();
            }
            catch (Exception ex)
            {

                LoggerManager.LogInstance.Error("用户点击开始验证", ex);
            }
            return evt;
        }

        /// <summary>
        /// 验证PAD是否授权
        /// </summary>
        /// <param name="padModel"></param>
        private async void Verify(PadActivateModel padModel)
        {
            try
            {
                var model = GetActivateInfo();
                var serverVaild = GetServerVaild();
                var errorMsg = string.Empty;
                if (model == null)
                {
                    errorMsg = "PC软件未激活,请重新进行激活操作。";
                }
                else if (string.IsNullOrWhiteSpace(model.ActiveCode))
                {
                    errorMsg = "PC软件未激活,请重新进行激活操作。";
                }
                else
                {
                    // Both dates are nullable, and .Value throws if either is null. That exception
                    // goes to the catch below, so no disconnect happens. Example: a local expiry
                    // ten days after the pad's ExpiredTime gives a positive difference and passes
                    // this check.
                    if ((model.ExpirationDate - padModel.ExpiredTime).Value.TotalSeconds <= 0)
                    {
                        errorMsg = "激活码已过期。";
                    }
                    else if (CacheStatus.CurrentNetworkMode == CacheStatus.NetworkMode.Internet && model.SchoolCode != CacheDataFactory.SchoolCode)
                    {
                        errorMsg = "当前登录学校未经授权。";
                    }
                    else if (serverVaild != null && !serverVaild.IsVaild)
                    {
                        errorMsg = serverVaild.ErrorMsg;
                    }
                }

                if (model != null)
                {
                    Console.WriteLine(model.ExpirationDate);
                }
                // This check runs after the chain above and overwrites any earlier message. A
                // usage-type mismatch is therefore reported in preference to an expiry or school
                // error.
                if (model != null && !CheckUsageType(model.Level))
                {
                    errorMsg = $"当前为{EnumHelper.GetEnumDescription(CacheDataFactory.Type)}，请切换为{EnumHelper.GetEnumDescription(model.Level)}";
                }

                // Any non-empty reason disconnects the teacher with the NeedActive request code.
                // An empty reason leaves the session alone.
                if (!string.IsNullOrWhiteSpace(errorMsg))
                {
                    //停止
                    K12SessionFactory.DisconnectTeacher((int)K12AdapterLibrary.RequestCode.NeedActive, errorMsg);
                }
            }
            catch (Exception ex)
            {

                LoggerManager.LogInstance.Error("验证权限是发生异常", ex);

            }
        }
        /// <summary>
        /// 判断授权类型是否正确
        /// </summary>
        private bool CheckUsageType(ActivateModel.ProductLevel productLevel)
        {
            // An All level accepts every usage type, and AllInOne satisfies every other level.
            // Levels not listed here return false.
            if (productLevel == ActivateModel.ProductLevel.All)
            {
                return true;
            }
            else if (productLevel == ActivateModel.ProductLevel.Pad)
            {
                // Pad licences allow BoardWithResource and AllInOne, Adapter allows
                // BoardNoResource and AllInOne, Basic allows only AllInOne, and WritePad allows
                // Anno and AllInOne.
                return CacheDataFactory.Type == Model.PCUsageType.BoardWithResource ||
                       CacheDataFactory.Type == Model.PCUsageType.AllInOne;
            }
            else if (productLevel == ActivateModel.ProductLevel.Adapter)
            {
                return CacheDataFactory.Type == Model.PCUsageType.BoardNoResource ||
                       CacheDataFactory.Type == Model.PCUsageType.AllInOne;
            }
            else if (productLevel == ActivateModel.ProductLevel.Basic)
            {
                return CacheDataFactory.Type == Model.PCUsageType.AllInOne;
            }
            else if (productLevel == ActivateModel.ProductLevel.WritePad)
            {
                return CacheDataFactory.Type == Model.PCUsageType.Anno || CacheDataFactory.Type == Model.PCUsageType.AllInOne;
            }
            return false;
        }



        /// <summary>
        /// 更新本地授权信息的方法
        /// </summary>
        public async Task<ServerVerifyResult> UpdateActiveInfo()
        {
            // The stored activation and machine codes are re-sent to refresh the expiry date.
            var model = new ActivateModel();
            //获取本地激活码数据
            try
            {
                model = GetActivateInfo();
                if (model == null)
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
            string activeCode = model.ActiveCode;
            string machineCode = model.MachineCode;
            // The school code is sent empty, and firstActive keeps its default of true. An invalid
            // answer is therefore written to the server record instead of returning early, which
            // later marks the licence invalid in Verify.
            string schoolCode = string.Empty;
            var result = await RequestActivateInfo(activeCode, machineCode, schoolCode);
            return result;

        }
        /// <summary>
        /// 激活
        /// </summary>
        public async Task<ServerVerifyResult> Activate(string code, string schoolCode)
        {
            string machineCode = string.Empty;
            var model = GetActivateInfo();
            // An existing stored machine code is reused so that re-activation binds the same
            // identity. A new one is generated only when there is no record or its machine code is
            // blank.
            if (model == null || string.IsNullOrWhiteSpace(model.MachineCode))
            {
                machineCode = MachineCodeHelper.Instance.GetMachineCode();
            }
            else
            {
                machineCode = model.MachineCode;
            }

            // A first activation is the case where no readable local licence exists. That also
            // covers a corrupt file, because GetActivateInfo returns null for it.
            bool firstActive = model == null ? true : false;
            var result = await RequestActivateInfo(code, machineCode, schoolCode, firstActive);
            return result;
        }
        /// <summary>
        /// 通知到期时间
        /// </summary>
        public void NofifyExpiredTime()
        {
            try
            {
                var localModel = GetActivateInfo();
                var serverVaild = GetServerVaild();
                string msg = string.Empty;
                // If either record file is missing, this line or the ExpirationDate access throws.
                // The empty catch below swallows it, so no reminder is shown.
                if (!serverVaild.IsVaild)
                {
                    msg = "激活码已作废/已过期";

                }
                if (localModel.ExpirationDate.HasValue)
                {
                    // The cast truncates toward zero. For example, 45.9 days left gives 45 and no
                    // message, 0.5 gives "0 days left", -0.5 also gives 0, and -1.2 gives -1 and
                    // the expired message. An expiry message replaces the invalid-code message set
                    // above.
                    var dayDiff = (int)(localModel.ExpirationDate.Value - DateTime.Now).TotalDays;
                    if (dayDiff >= 0 && dayDiff <= 30)
                    {
                        msg = $"智慧课堂还有{dayDiff}天到期";
                    }
                    else if (dayDiff < 0)
                    {
                        msg = "智慧课堂已到期";
                    }
                }
                if (!string.IsNullOrWhiteSpace(msg))
                {
                    FrmMessageBox.ShowDialog("提示", "过期提醒", msg, FrmMessageBox.MessageboxType.OK, false);
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// 检测机器码是否变更，
        /// </summary>
        public void CheckMachineCode()
        {
            // The check runs in the background. RequestMachineCodeChange is started without being
            // awaited, and it logs its own errors.
            Task.Factory.StartNew(() =>
            {
                var model = GetActivateInfo();
                if (model == null)
                {
                    return;
                }
                var curMachineCode = MachineCodeHelper.Instance.GetMachineCode();
                if (model.MachineCode == curMachineCode)
                {
                    LoggerManager.LogInstance.Debug("机器码相同不处理");
                    return;
                }
                // The platform is asked to rebind only when the stored code equals the code from
                // the older algorithm. A stored code that matches neither the current nor the old
                // code is left as it is.
                if (model.MachineCode == MachineCodeHelper.Instance.GetOldMachineCode())
                {
                    RequestMachineCodeChange(model.ActiveCode, model.SchoolCode, curMachineCode);
                }
            });
        }
        /// <summary>
        /// 判断当前域是否存在白名单
        /// </summary>
        public bool CheckWhiteList(string regionId)
        {
            // Returns true when no whitelist has been loaded or no region is given.
            if (whiteList == null || string.IsNullOrWhiteSpace(regionId)) { return true; }
            // Returns true when the region is not in region_info and false when it is listed.
            var model = whiteList.region_info.FirstOrDefault(p => p.region_code == regionId);
            return model == null;
        }
    }
}
