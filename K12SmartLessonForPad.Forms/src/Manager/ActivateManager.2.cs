/*
 * Handles software activation for the PC side. It builds a machine code from WMI data (processor
 * ID plus the first logical disk's volume serial) and posts it with an activation code and a
 * random RSA-encrypted challenge to the platform. It stores the reply as AES-encrypted JSON
 * records in a hidden folder at the root of the startup drive, plus one plain-text school code
 * record. The event handlers read those same records back. A pad connection event starts a
 * background Verify, which can disconnect the teacher. An activation request event opens either
 * the code-input form or the activated-info form, depending on the stored record.
 */
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.FrmPage.FrmActivate;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Utility;
using K12SmartLessonForPad.Web;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.Manager
{
    /// <summary>
    /// Singleton that serves three event types and owns the activation and server-validity record
    /// files, which all methods read and write through the paths below.
    /// </summary>
    public class ActivateManager : BasePageManager,
         IEventHandler<PadActivateModel>,
         IEventHandler<PlatformActivateRequestModel>,
         IEventHandler<SchoolCodeInput>
    {
        /// <summary>
        /// Created on first read of Instance; the private constructor keeps every caller on this
        /// one object.
        /// </summary>
        private static ActivateManager _instance;
        private IHttpPlatFormClient _httpPlatForm;
        /// <summary>
        /// All three record files live in this folder directly under the drive root, not under the
        /// application folder.
        /// </summary>
        private const string rootFolder = ".SmartLessonConfig";
        private const string dataFileName = "Data.record";
        private const string loginedSchoolFileName = "LoginedSchool.record";
        private const string serverVaildFileName = "server.record";
        private const string SerectKey = "12345678";
        private const string PlatformSerectKey = "<RSAKeyValue><Modulus>YOUR_PLATFORM_RSA_MODULUS</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
        const string url = "http://api.platform.example/v1/binding/codebinding";
        FrmActivateCodeInput mFrmActivateCodeInput;
        private ActivateManager()
        {
            _httpPlatForm = new HttpPlatFormClient();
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
        /// Example: with a startup path of C:\App\bin, GetPathRoot yields "C:\", so the file is
        /// C:\.SmartLessonConfig\Data.record; the two properties below differ only in file name.
        /// </summary>
        private string DataFullFilePath
        {
            get { return Path.Combine(Path.GetPathRoot(Application.StartupPath), rootFolder, dataFileName); }
        }

        private string LoginedSchoolCodeFullFilePath
        {
            get { return Path.Combine(Path.GetPathRoot(Application.StartupPath), rootFolder, loginedSchoolFileName); }
        }

        private string ServerVaildFullFilePath
        {
            get { return Path.Combine(Path.GetPathRoot(Application.StartupPath), rootFolder, serverVaildFileName); }
        }

        /// <summary>
        /// Walks every Win32_Processor instance and keeps the last ProcessorId seen. With no
        /// instances, it returns the initial single space, which GetMachineCode treats as blank.
        /// Any WMI exception is logged and returns empty.
        /// </summary>
        private string GetCPUNumber()
        {
            try
            {
                string cpuserial = " ";
                using (var cpu = new ManagementClass("Win32_Processor"))
                {
                    ManagementObjectCollection mos = cpu.GetInstances();
                    foreach (ManagementObject mo in mos)
                    {
                        cpuserial = mo.Properties["ProcessorId"].Value.ToString();
                        mo.Dispose();
                    }
                }

                return cpuserial.ToString();
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(@"获取处理器信息失败", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Takes the first name from GetLogicalDisk (for example "C:") and binds a WMI object at
        /// win32_logicaldisk.deviceid="C:" to read its VolumeSerialNumber; any failure, including a
        /// missing property, is logged and returns empty.
        /// </summary>
        private string GetDiskVolumeSerialNumber()
        {
            try
            {
                var drivers = GetLogicalDisk();
                var sn = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObject disk = new ManagementObject("win32_logicaldisk.deviceid=\"" + drivers.FirstOrDefault() + "\"");
                disk.Get();
                return disk.GetPropertyValue("VolumeSerialNumber").ToString();
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(@"获取盘符数据失败", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns every logical disk's Name in WMI enumeration order; GetDiskVolumeSerialNumber
        /// relies only on the first entry.
        /// </summary>
        private List<string> GetLogicalDisk()
        {
            List<string> diskNames = new List<string>();
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("select * from win32_logicaldisk");//这句sql的意思为：将硬盘的信息全部度搜索出来存入searcher
            foreach (ManagementObject disk in searcher.Get())
            {
                diskNames.Add(disk["Name"].ToString());
            }
            return diskNames;
        }
        /// <summary>
        /// Returns the processor ID immediately followed by the volume serial, or empty if either
        /// is blank; when both are blank only the CPU failure is logged, because the else-if is
        /// skipped.
        /// </summary>
        public string GetMachineCode()
        {
            var cpuCode = GetCPUNumber();
            var volumne = GetDiskVolumeSerialNumber();
            if (string.IsNullOrWhiteSpace(cpuCode) || string.IsNullOrWhiteSpace(volumne))
            {
                if (string.IsNullOrWhiteSpace(cpuCode))
                {
                    LoggerManager.LogInstance.Error("获取CPU序号失败");
                }
                else if (string.IsNullOrWhiteSpace(volumne))
                {
                    LoggerManager.LogInstance.Error("获取磁盘序号失败");
                }
                return string.Empty;
            }
            return cpuCode + volumne;
        }

        /// <summary>
        /// Reverses WriteActivateInfo: read text, AES-decrypt with the default key, deserialize. It
        /// returns null both for a missing file and for any read, base64, padding or JSON failure,
        /// so callers cannot tell the two apart.
        /// </summary>
        private ActivateModel GetActivateInfo()
        {
            try
            {
                if (!File.Exists(DataFullFilePath))
                {
                    return null;
                }
                var encryString = File.ReadAllText(DataFullFilePath);
                var jsonString = DecryptAes(encryString);
                var model = JsonConvert.DeserializeObject<ActivateModel>(jsonString);
                return model;
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("ActivateManager:GetActivateInfo", ex);
                return null;
            }
        }

        /// <summary>
        /// Overwrites the whole activation record; exceptions are not caught here and surface in
        /// RequestActivateInfo's handler.
        /// </summary>
        private void WriteActivateInfo(ActivateModel model)
        {
            CheckConfigFloder();
            var jsonString = JsonConvert.SerializeObject(model);
            var encryString = EncryptAes(jsonString);
            File.WriteAllText(DataFullFilePath, encryString);
        }

        /// <summary>
        /// Same read path as GetActivateInfo for the server-validity record, but failures return
        /// null without logging, which Verify treats as "no rejection recorded".
        /// </summary>
        private ServerVaildRecordModel GetServerVaild()
        {
            try
            {
                if (!File.Exists(ServerVaildFullFilePath))
                {
                    return null;
                }
                var encryString = File.ReadAllText(ServerVaildFullFilePath);
                var jsonString = DecryptAes(encryString);
                var model = JsonConvert.DeserializeObject<ServerVaildRecordModel>(jsonString);
                return model;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private void WriteServerVaild(ServerVaildRecordModel model)
        {
            CheckConfigFloder();
            var jsonString = JsonConvert.SerializeObject(model);
            var encryString = EncryptAes(jsonString);
            File.WriteAllText(ServerVaildFullFilePath, encryString);
        }

        /// <summary>
        /// The school code record is plain text, not encrypted, and an absent file reads as empty.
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


        /// <summary>
        /// Runs before every write so the folder exists; the attributes are OR-ed onto the existing
        /// ones, so repeated calls leave it Hidden and System.
        /// </summary>
        private void CheckConfigFloder()
        {
            var folderPath = Path.Combine(Path.GetPathRoot(Application.StartupPath), rootFolder);
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            var dirAtt = File.GetAttributes(folderPath);
            File.SetAttributes(folderPath, dirAtt | FileAttributes.Hidden | FileAttributes.System);
        }

        /// <summary>
        /// Encrypts the UTF-8 bytes with the public key loaded from XML; false selects PKCS#1 v1.5
        /// padding rather than OAEP, and the platform must decrypt with the matching scheme.
        /// </summary>
        private string RASEncryption(string code)
        {
            RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();      //实例化RSA，产生密钥
            RSA.FromXmlString(PlatformSerectKey);
            return Convert.ToBase64String(RSA.Encrypt(Encoding.UTF8.GetBytes(code), false));     //加密
        }

        /// <summary>
        /// Returns a value in [minValue, maxValue) by taking the random uint modulo the range.
        /// Example: (1, 10000) gives range 9999, remainder 0..9998, and a result of 1..9999.
        /// maxValue must exceed minValue, because an equal pair makes the modulus zero.
        /// </summary>
        private static int GetSecureRandom(int minValue, int maxValue)
        {
            var bytes = new byte[4];
            using (var rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(bytes);
            }
            var value = BitConverter.ToUInt32(bytes, 0);
            return (int)(minValue + value % (uint)(maxValue - minValue));
        }


        /// <summary>
        /// Normalized to exactly 32 characters by GetAesKey before use, so both record directions
        /// share one effective key.
        /// </summary>
        public static string AesKey
        {
            get { return "YOUR_AES_KEY_PLACEHOLDER"; }
        }
        /// <summary>
        /// Aes加密，密钥采用默认的密钥，全局统一，不安全
        /// </summary>
        public static string EncryptAes(string source)
        {
            // Every record write goes through this overload, so changing the key or mode here
            // without changing DecryptAes makes existing records unreadable.
            return EncryptAes(source, AesKey);
        }
        /// <summary>
        /// Aes加密
        /// </summary>
        /// <param name="source">明文</param>
        /// <param name="key">密钥（不足32位补0，超出截断）</param>
        /// <param name="model">密钥模式（默认ECB）</param>
        /// <param name="padding">密钥填充方式（默认PKCS7）</param>
        /// <param name="encoding">编码（默认UTF8）</param>
        /// <returns></returns>
        public static string EncryptAes(string source, string key,
            CipherMode model = CipherMode.ECB, PaddingMode padding = PaddingMode.PKCS7,
            Encoding encoding = null)
        {
            if (encoding == null)
            {
                encoding = Encoding.UTF8;
            }

            using (AesCryptoServiceProvider provider = new AesCryptoServiceProvider())
            {
                // A 32-character key becomes 32 bytes, an AES-256 key, only when every character
                // encodes to one byte; otherwise the byte length is not a valid AES key size.
                provider.Key = GetAesKey(key, encoding);
                provider.Mode = model;
                provider.Padding = padding;
                using (ICryptoTransform transform = provider.CreateEncryptor())
                {
                    byte[] bSource = encoding.GetBytes(source);
                    // The whole input is processed in one final block, with padding added per the
                    // padding argument; the ciphertext is returned as base64 text.
                    byte[] bResult = transform.TransformFinalBlock(bSource, 0, bSource.Length);
                    provider.Clear();
                    return Convert.ToBase64String(bResult, 0, bResult.Length);
                }
            }
        }

        /// <summary>
        /// Aes解密，密钥采用默认的密钥，全局统一，不安全
        /// </summary>
        public static string DecryptAes(string source)
        {
            // Must use the same key, mode and padding as the EncryptAes(string) overload, or
            // record reads fail.
            return DecryptAes(source, AesKey);
        }
        /// <summary>
        /// Aes解密
        /// </summary>
        /// <param name="source">密文</param>
        /// <param name="key">密钥（不足32位补0，超出截断）</param>
        /// <param name="model">密钥模式（默认ECB）</param>
        /// <param name="padding">密钥填充方式（默认PKCS7）</param>
        /// <param name="encoding">编码（默认UTF8）</param>
        /// <returns></returns>
        public static string DecryptAes(string source, string key,
            CipherMode model = CipherMode.ECB, PaddingMode padding = PaddingMode.PKCS7,
            Encoding encoding = null)
        {
            if (encoding == null)
            {
                encoding = Encoding.UTF8;
            }

            using (AesCryptoServiceProvider provider = new AesCryptoServiceProvider())
            {
                provider.Key = GetAesKey(key, encoding);
                provider.Mode = model;
                provider.Padding = padding;
                using (ICryptoTransform transform = provider.CreateDecryptor())
                {
                    // The input must be valid base64. A wrong key or altered ciphertext normally
                    // fails the PKCS7 padding check and throws, which GetActivateInfo turns into
                    // null.
                    byte[] bSource = Convert.FromBase64String(source);
                    byte[] bResult = transform.TransformFinalBlock(bSource, 0, bSource.Length);
                    provider.Clear();
                    return encoding.GetString(bResult);
                }
            }
        }

        /// <summary>
        /// Example: key "abc" becomes "abc" followed by 29 '0' characters; a 40-character key keeps
        /// its first 32. A null or empty key throws instead of padding.
        /// </summary>
        private static byte[] GetAesKey(string key, Encoding encoding)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException("key", "Aes密钥不能为空");
            }

            if (key.Length < 32)
            {
                key = key.PadRight(32, '0');
            }
            else if (key.Length > 32)
            {
                key = key.Substring(0, 32);
            }

            return encoding.GetBytes(key);
        }

        /// <summary>
        /// Builds the request and posts it as one form field, "macinfo", holding the JSON. It then
        /// checks the reply in order: no reply; rejection on re-activation; missing expiry; then it
        /// writes the records. Every exception, including a failed record write, becomes a Network
        /// error result.
        /// </summary>
        private async Task<ServerVerifyResult> RequestActivateInfo(string code, string machineCode, string schoolCode, bool firstActive = true)
        {
            try
            {
                var activateInfo = new ActivateModel();

                var activeRequestInfo = new PlatformActivateRequestModel();
                activeRequestInfo.ActiveCode = code;
                activeRequestInfo.MachineCode = machineCode;
                activeRequestInfo.SchoolCode = schoolCode;
                // Random challenge 1..9999 sent both as text and as its RSA ciphertext in Secret,
                // so the platform can check that the request came from a holder of the matching
                // key pair.
                activeRequestInfo.Code = GetSecureRandom(1, 10000).ToString();
                activeRequestInfo.Secret = RASEncryption(activeRequestInfo.Code);

                var macJson = JsonConvert.SerializeObject(activeRequestInfo);
                var content = new FormUrlEncodedContent(new Dictionary<string, string>() { { "macinfo", macJson } });
                var response = await _httpPlatForm.PostAsync(url, content);
                var result = await response.Content.ReadAsStringAsync();
                var platformInfo = JsonConvert.DeserializeObject<PlatformActivateModel>(result);
                // Deserializing an empty or "null" body yields null, which is reported without
                // touching any record.
                if (platformInfo == null)
                {
                    return new ServerVerifyResult(ServerVerifyResult.ErrorType.Network, false, "平台验证发生错误");
                }
                // A rejection on a non-first activation returns before any record is written, so
                // earlier records stay as they were. A rejection on a first activation continues,
                // and its IsValid=false is saved in the server record below.
                if (!firstActive && !platformInfo.IsValid)
                {
                    return new ServerVerifyResult(ServerVerifyResult.ErrorType.Network, false, platformInfo.ErrorMsg);
                }

                // A Data block without an expiry is rejected and neither record file is written;
                // the raw response is logged at Debug level for inspection.
                if (platformInfo.Data != null && string.IsNullOrWhiteSpace(platformInfo.Data.ExpiredDate))
                {
                    LoggerManager.LogInstance.Debug(result);
                    return new ServerVerifyResult(ServerVerifyResult.ErrorType.Network, false, "平台未返回过期时间");
                }
                // The activation record is replaced only on a valid reply with Data. Mode is cast
                // straight to ProductLevel, and the expiry string is converted from a Unix time.
                if (platformInfo.IsValid && platformInfo.Data != null)
                {
                    var model = new ActivateModel();
                    model.SchoolCode = platformInfo.Data.SchoolCode;
                    model.MachineCode = machineCode;
                    model.ActiveCode = code;
                    model.Level = (ActivateModel.ProductLevel)platformInfo.Data.Mode;
                    model.ExpirationDate = TimeUtils.ConvertUnixToDataTime(platformInfo.Data.ExpiredDate);
                    WriteActivateInfo(model);
                }
                // Reached on both valid and invalid replies; Verify checks this record before
                // anything else, so a saved rejection blocks pad use even if an older activation
                // record remains.
                WriteServerVaild(new ServerVaildRecordModel()
                {
                    IsVaild = platformInfo.IsValid,
                    ErrorMsg = platformInfo.ErrorMsg,
                });
                // ErrorType None here means the platform answered; whether activation succeeded is
                // in the boolean, taken from IsValid.
                return new ServerVerifyResult(ServerVerifyResult.ErrorType.None, platformInfo.IsValid, platformInfo.ErrorMsg);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("ActivateManager:RequestActivateInfo", ex);
                return new ServerVerifyResult(ServerVerifyResult.ErrorType.Network, false, "网络异常,授权失败");
            }
        }


        /// <summary>
        /// Returns at once and runs Verify on a pool task; Verify is async void, so its own
        /// try/catch is the only thing logging its failures.
        /// </summary>
        public PadActivateModel EventHandle(PadActivateModel evt)
        {
            Task.Factory.StartNew(() => Verify(evt));
            return evt;
        }

        /// <summary>
        /// Shows the code-input form when no readable activation record exists or its expiry is
        /// DateTime.MinValue; otherwise it shows the activated form. Both forms run through
        /// _mainContext.Invoke.
        /// </summary>
        public PlatformActivateRequestModel EventHandle(PlatformActivateRequestModel evt)
        {
            //首先获取本地激活信息，判断数据是否能够解密成功
            // if success, open registry window

            // if failed, open activate window.
            try
            {
                var registryModel = GetActivateInfo();
                // A null ExpirationDate does not equal DateTime.MinValue under lifted comparison,
                // so a record with no expiry goes to the activated form.
                if (registryModel == null || registryModel.ExpirationDate == DateTime.MinValue)
                {
                    _mainContext.Invoke(new Action(() =>
                    {
                        var activateCodeInput = new FrmActivateCodeInput();
                        activateCodeInput.SetActivateModel(registryModel);
                        activateCodeInput.ShowDialog();
                    }));
                }
                else
                {

                    _mainContext.Invoke(new Action(() =>
                    {
                        var activateCodeInput = new FrmActivatedCode();
                        activateCodeInput.SetActivateModel(registryModel);
                        activateCodeInput.ShowDialog();
                    }));
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("用户点击开始验证", ex);
            }
            return evt;
        }

        /// <summary>
        /// Accepts the event and returns it unchanged without any processing.
        /// </summary>
        public SchoolCodeInput EventHandle(SchoolCodeInput evt)
        {
            return evt;
        }

        /// <summary>
        /// Acts only when the cached usage type is PadSoftware. It picks the first failing check:
        /// saved server rejection, missing record, blank code, expiry, school mismatch. A non-empty
        /// message disconnects the teacher with code 6. A null ExpirationDate throws at .Value,
        /// which is logged, and no disconnect happens.
        /// </summary>
        private async void Verify(PadActivateModel padModel)
        {
            try
            {
                if (CacheDataFactory.Type == PCUsageType.PadSoftware)
                {
                    var activate = GetActivateInfo();
                    var vaild = GetServerVaild();
                    var logMsg = string.Empty;
                    // The server record is checked first, so a platform rejection message
                    // overrides every local check.
                    if (vaild != null && !vaild.IsVaild)
                    {
                        logMsg = vaild.ErrorMsg;
                    }
                    else if (activate == null)
                    {
                        logMsg = @"PC软件未激活,请重新进行激活操作。";
                    }
                    else if (string.IsNullOrWhiteSpace(activate.ActiveCode))
                    {
                        logMsg = @"PC软件未激活,请重新进行激活操作。";
                    }
                    else if ((activate.ExpirationDate.Value - padModel.ExpiredTime).TotalSeconds <= 0)
                    {
                        logMsg = @"激活码已过期。";
                    }
                    else
                    {
                        if (activate.SchoolCode != CacheDataFactory.SchoolCode)
                        {
                            logMsg = @"当前登录学校未经授权。";
                        }
                    }
                    if (activate != null)
                    {
                        Console.WriteLine(activate.ExpirationDate);
                    }
                    if (!string.IsNullOrWhiteSpace(logMsg))
                    {
                        K12SmartLessonForPad.Forms.SuperSocket.K12SessionFactory.DisconnectTeacher(6, logMsg);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("验证权限是发生异常", ex);
            }
        }

        /// <summary>
        /// The All level passes for every usage type; each other level must map to the current
        /// cached usage type. A level outside the four listed throws KeyNotFoundException from the
        /// indexer.
        /// </summary>
        private bool CheckUsageType(ActivateModel.ProductLevel productLevel)
        {
            Dictionary<ActivateModel.ProductLevel, PCUsageType> equals = new Dictionary<ActivateModel.ProductLevel, PCUsageType>()
            {
                {ActivateModel.ProductLevel.All,PCUsageType.AllSoftware},
                {ActivateModel.ProductLevel.Pad,PCUsageType.PadSoftware },
                {ActivateModel.ProductLevel.Adapter,PCUsageType.AdapterSoftware },
                {ActivateModel.ProductLevel.Basic,PCUsageType.BasicSoftware }
            };
            if (productLevel == ActivateModel.ProductLevel.All)
            {
                return true;
            }
            return equals[productLevel] == K12SmartLessonForPad.Data.Dto.DataCache.CacheDataFactory.Type;
        }

        /// <summary>
        /// Re-sends the stored activation code and machine code. schoolCode stays empty and
        /// firstActive is true, so an invalid reply still writes the server record. A missing or
        /// unreadable record returns a Local error without any request.
        /// </summary>
        public async Task<ServerVerifyResult> UpdateActiveInfo()
        {
            var activeModel = new ActivateModel();
            var schoolCode = string.Empty;
            try
            {
                activeModel = GetActivateInfo();
                if (activeModel == null)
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
            var activeCode = activeModel.ActiveCode;
            var machineCode = activeModel.MachineCode;
            return await RequestActivateInfo(activeCode, machineCode, schoolCode, true);
        }

        /// <summary>
        /// Prefers the machine code already stored in the activation record; a fresh WMI reading is
        /// used only when no record exists or its machine code is blank.
        /// </summary>
        public async Task<ServerVerifyResult> Activate(string code, string schoolCode)
        {
            //获取当前机器的机器码， 上传到platform
            var activateInfo = GetActivateInfo();
            var machineCode = string.Empty;
            if (activateInfo == null || string.IsNullOrWhiteSpace(activateInfo.MachineCode))
            {
                machineCode = GetMachineCode();
            }
            else
            {
                machineCode = activateInfo.MachineCode;
            }
            // First activation only when no record could be read; since GetActivateInfo returns
            // null for corrupt files too, an unreadable record also counts as first activation.
            var firstActive = activateInfo == null ? true : false;
            return await RequestActivateInfo(code, machineCode, schoolCode, firstActive);
        }
    }
}
