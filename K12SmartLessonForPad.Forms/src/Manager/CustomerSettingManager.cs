using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.SettingModel;
using System;
using System.IO;
using System.Xml;

/// <summary>
/// 
/// CustomerSetting.xml文件配置如下
/// 
/// <config>
///  <ClassName Name=""/>
///  <PCUsageType Type="" />
/// </config> 
/// </summary>


namespace K12SmartLessonForPad.Forms.Manager
{
    /// <summary>
    /// Reads and writes single attributes of child elements of config in Config\CustomerSetting.xml
    /// under the application folder. Every read and write loads the file again; only the class name
    /// is cached.
    /// </summary>
    public class CustomerSettingManager

    {
        private static string CustomerSettingFullname = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "CustomerSetting.xml");
        private static string mSettingClassName = string.Empty;
        public static string GetClassName()
        {
            // Only a non-blank name is cached. While the setting is blank, every call rereads the
            // file and falls back to the host name.
            if (string.IsNullOrWhiteSpace(mSettingClassName))
            {

                mSettingClassName = ReadNode("ClassName", "Name");
                if (!string.IsNullOrWhiteSpace(mSettingClassName))
                {
                    return mSettingClassName;
                }
            }
            else
            {
                return mSettingClassName;
            }
            return System.Net.Dns.GetHostName();
        }
        public static void SetClassName(string name)
        {
            WriteNode("ClassName", "Name", name);
            // Cached even if the write failed, since WriteNode only logs failures.
            mSettingClassName = name;
        }

        /// <summary>
        /// 获取平板本机主要工作模式
        /// </summary>
        /// <returns></returns>
        public static PCUsageType GetUsageType()
        {
            var type = ReadNode("PCUsageType", "Type");
            if (string.IsNullOrWhiteSpace(type))
            {
                return default(PCUsageType);
            }
            int answerType = 0;
            // A missing setting and unparsable text both give 0, because TryParse sets the out
            // value to 0 on failure.
            int.TryParse(type, out answerType);
            return (PCUsageType)answerType;
        }
        /// <summary>
        /// 设置平板本机主要工作模式
        /// </summary>
        /// <param name="type"></param>
        public static void SetUsageType(PCUsageType type)
        {
            WriteNode("PCUsageType", "Type", ((int)type).ToString());
        }

        /// <summary>
        /// 获取当前硬件是否支持声音录制功能
        /// null第一次调用
        /// false不支持
        /// true支持
        /// </summary>
        /// <returns></returns>
        public static bool? GetAudioSupport()
        {
            // Null means the value is missing or is not "true" or "false"; bool.TryParse ignores
            // case.
            var type = ReadNode("VideoRecord", "AudioSupport");
            if (string.IsNullOrWhiteSpace(type))
            {
                return null;
            }
            bool value = true;
            if (bool.TryParse(type, out value))
            {
                return value;
            }
            return null;
        }

        public static void SetSupportAudio(bool? isSupportAudio)
        {
            // A null argument writes an empty attribute, which GetAudioSupport reads back as null.
            WriteNode("VideoRecord", "AudioSupport", isSupportAudio.ToString());
        }

        /// <summary>
        /// 获取当前平板配置的主要网卡ID
        /// </summary>
        /// <returns></returns>
        public static string GetSelectedNetworkInterfaceInfoId()
        {
            var type = ReadNode("SelectedNetworkInterfaceInfoId", "ID");
            if (string.IsNullOrWhiteSpace(type))
            {
                return null;
            }
            return type;
        }

        public static void SetSelectedNetworkInterfaceInfoId(string id)
        {
            WriteNode("SelectedNetworkInterfaceInfoId", "ID", id);
        }

        /// <summary>
        /// 获取Office在线编辑类型
        /// </summary>
        /// <returns></returns>
        public static int GetOfficeUsageType()
        {
            var type = ReadNode("Office", "Type");
            if (string.IsNullOrWhiteSpace(type))
            {
                return 1;
            }
            int answerType = 1;
            // Defaults to 1 when missing or unparsable. The explicit return is needed because
            // TryParse leaves 0 in answerType on failure.
            if (int.TryParse(type, out answerType))
            {
                return answerType;
            }
            return 1;
        }


        /// <summary>
        /// 设置Office在线编辑类型
        /// </summary>
        /// <returns></returns>
        public static void SetOfficeUsageType(int type)
        {
            WriteNode("Office", "Type", type.ToString());
            EventBusManager.Instance.Publish<OfficeTypeSettingModel>(new OfficeTypeSettingModel()
            {
                Type = type
            }, null);

        }


        /// <summary>
        /// 获取Word清晰度类型
        /// </summary>
        /// <returns></returns>
        public static int GetWordDefinitionType()
        {
            var type = ReadNode("Office", "WordDefinition");
            if (string.IsNullOrWhiteSpace(type))
            {
                return 2;
            }
            int answerType = 2;
            // Defaults to 2 in the same way, since a failed TryParse leaves 0.
            if (int.TryParse(type, out answerType))
            {
                return answerType;
            }
            return 2;
        }

        /// <summary>
        /// 设置Word清晰度类型
        /// </summary>
        /// <returns></returns>
        public static void SetWordDefinitionType(int type)
        {
            WriteNode("Office", "WordDefinition", type.ToString());
        }

        /// <summary>
        /// 获取文件、批改工具条显示类型
        /// </summary>
        /// <returns></returns>
        public static bool GetDocumentToolPanelDisplayStatus()
        {
            var type = ReadNode("DocumentToolPanelDisplay", "Flag");
            if (string.IsNullOrWhiteSpace(type))
            {
                return false;
            }
            bool flag = false;
            if (bool.TryParse(type, out flag))
            {
                return flag;
            }
            return false;
        }

        /// <summary>
        /// 设置PPT打开批改工具条是否显示状态
        /// </summary>
        /// <returns></returns>
        public static void SetDocumentToolPanelDisplayStatus(bool flag)
        {
            WriteNode("DocumentToolPanelDisplay", "Flag", flag.ToString());
        }

        /// <summary>
        /// 获取广播时长设置
        /// </summary>
        /// <returns></returns>
        public static bool GetBroadcastWarn()
        {
            // "Boradcast" is the stored element name. Respelling it would lose saved values.
            var type = ReadNode("Boradcast", "Ignore");
            if (string.IsNullOrWhiteSpace(type))
            {
                return false;
            }
            bool flag = false;
            if (bool.TryParse(type, out flag))
            {
                return flag;
            }
            return false;
        }

        /// <summary>
        /// 设置广播时长设置
        /// </summary>
        /// <returns></returns>
        public static void SetBroadcastWarn(bool flag)
        {
            WriteNode("Boradcast", "Ignore",flag.ToString());
        }

        /// <summary>
        /// 获取激活需要的提示设置
        /// </summary>
        /// <returns></returns>
        public static bool GetActivateNotify()
        {
            // "NeedNofity" is the stored attribute name. Respelling it would lose saved values.
            var type = ReadNode("Activate", "NeedNofity");
            if (string.IsNullOrWhiteSpace(type))
            {
                return true;
            }
            bool boolean = true;
            // A missing setting gives true, but unparsable text gives false, because TryParse
            // overwrites the initial true.
            bool.TryParse(type, out boolean);
            return boolean;
        }

        /// <summary>
        /// 设置激活需要的提示
        /// </summary>
        /// <returns></returns>
        public static void SetActivateNotify(bool bl)
        {
            // WriteNode creates the file but not the Config folder, so the folder is made first.
            string tDir = Path.GetDirectoryName(CustomerSettingFullname);
            if (!Directory.Exists(tDir))
            {
                Directory.CreateDirectory(tDir);
            }
            WriteNode("Activate", "NeedNofity", bl.ToString());
        }

        /// <summary>
        /// 获取上次登录的区域id
        /// </summary>
        /// <returns></returns>
        public static string GetLastLoginRegionID()
        {
            return ReadNode("LastLogin", "RegionID");
        }

        /// <summary>
        /// 设置上次登录的区域id
        /// </summary>
        /// <returns></returns>
        public static void SetLastLoginRegionID(string regionId)
        {
            string tDir = Path.GetDirectoryName(CustomerSettingFullname);
            if (!Directory.Exists(tDir))
            {
                Directory.CreateDirectory(tDir);
            }
            WriteNode("LastLogin", "RegionID", regionId);
        }
        

        #region 写入节点

        /// <summary>
        /// 写
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static void WriteNode(string key, string attribute, string value)
        {
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                // With no resolver the document loads no external DTDs or entities.
                xmlDocument.XmlResolver = null;
                // A missing file is first saved with an empty config root, then loaded like an
                // existing one.
                if (!File.Exists(CustomerSettingFullname))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(CustomerSettingFullname));
                    XmlElement xmlElement1 = xmlDocument.CreateElement("config");
                    xmlDocument.AppendChild(xmlElement1);
                    xmlDocument.Save(CustomerSettingFullname);
                }
                xmlDocument.Load(CustomerSettingFullname);

                XmlElement rootElement = xmlDocument.DocumentElement;
                // key is an XPath expression relative to the root, so it must be a plain element
                // name. Only the first match is updated.
                XmlElement childElement = rootElement.SelectSingleNode(key) as XmlElement;
                if (childElement != null)
                {
                    childElement.SetAttribute(attribute, value);
                }
                else
                {
                    XmlElement newElement = xmlDocument.CreateElement(key);
                    newElement.SetAttribute(attribute, value);
                    rootElement.AppendChild(newElement);
                }
                xmlDocument.Save(CustomerSettingFullname);
            }
            catch (Exception e)
            {
                // Failures are logged and swallowed, so callers get no signal that nothing was
                // saved.
                Console.WriteLine(e.Message);
                LoggerManager.LogInstance.Error("写配置异常Key:" + key + ",value:" + value, e);
            }
        }

        /// <summary>
        /// 读
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string ReadNode(string key, string attribute)
        {
            // Any failure, including a missing file, returns an empty string, the same result as a
            // missing element or attribute.
            try
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.XmlResolver = null;
                xDoc.Load(CustomerSettingFullname);
                XmlNode xNode = xDoc.DocumentElement.SelectSingleNode(key);
                XmlElement xElem = (XmlElement)xNode;
                if (xElem == null) return string.Empty;
                else
                    if (ContainAttribute(xElem, attribute))
                {
                    return xElem.GetAttribute(attribute);
                }
                return string.Empty;
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error("读配置异常Key:" + key, e);
                Console.WriteLine(e.Message);
                return string.Empty;
            }
        }

        //判断是否含有该属性
        private static bool ContainAttribute(XmlElement element, string attribute)
        {
            // Matches the exact attribute name, case-sensitive.
            foreach (var item in element.Attributes)
            {
                if (((XmlAttribute)item).Name == attribute)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }




}
