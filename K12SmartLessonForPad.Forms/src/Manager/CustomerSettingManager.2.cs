/*
 * Reads and writes user settings kept as attributes on child elements of one XML file in a Config
 * folder under the application base directory. Each getter reads one element and attribute through
 * ReadNode and turns an empty or unparsable value into a fixed default, and each setter writes
 * through WriteNode, which loads and saves the whole file on every call. Only the class name is
 * cached in memory. Setting the office type also publishes an OfficeTypeSettingModel on the event
 * bus. Read and write errors are logged and never thrown, and a failed read returns an empty
 * string.
 */
using K12SmartLesson.Common.Loggers;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models.SettingModel;
using System;
using System.IO;
using System.Xml;

namespace K12SmartLessonForPad.Forms.Manager
{
    /// <summary>
    /// 用户自定义的配置读取
    /// </summary>
    public class CustomerSettingManager
    {
        /// <summary>
        /// Built from the AppDomain base directory, so the file sits beside the executable whatever
        /// the current working directory is.
        /// </summary>
        private static string CustomerSettingFullname = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "CustomerSetting.xml");
        /// <summary>
        /// 优先读取缓存的班级名称，再读取配置文件的班级名称，没有则返回主机名称
        /// </summary>
        /// <returns></returns>
        public static string GetClassName()
        {
            // A successful read fills the cache, so later calls skip the file. If the file has no
            // name, the cache stays empty and every call reads the file again before falling back
            // to the host name, which is never cached.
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
        /// <summary>
        /// Only GetClassName and SetClassName assign this field.
        /// </summary>
        private static string mSettingClassName = string.Empty;
        public static void SetClassName(string name)
        {
            // WriteNode logs its exceptions instead of throwing, so the cache takes the new name
            // whether or not the file was saved.
            WriteNode("ClassName", "Name", name);
            mSettingClassName = name;
        }
        /// <summary>
        /// 获取PC机的白板类型
        /// </summary>
        /// <returns></returns>
        public static PCUsageType GetUsageType()
        {
            string type = ReadNode("PCUsageType", "Type");
            if (string.IsNullOrWhiteSpace(type))
            {
                return PCUsageType.WhiteBoard;
            }
            int typeInt = 0;
            // If TryParse fails, typeInt stays 0, so a non-numeric value maps to enum value 0. Any
            // other integer is cast unchecked; for example, "7" becomes (PCUsageType)7.
            Int32.TryParse(type, out typeInt);
            return (PCUsageType)typeInt;
        }
        public static void SetUsageType(PCUsageType type)
        {
            // The value is stored as integer text so GetUsageType can parse it back.
            WriteNode("PCUsageType", "Type", ((int)type).ToString());
        }
        /// <summary>
        /// 获取是否录屏开始是否支持音频
        /// </summary>
        /// <returns></returns>
        public static bool? GetAudioSupport()
        {
            // A missing value gives null, and so does anything bool.TryParse rejects. TryParse
            // accepts "True" or "False" in any letter case.
            var str = ReadNode("VideoRecord", "AudioSupport");
            if (string.IsNullOrWhiteSpace(str))
            {
                return null;
            }
            bool b = true;
            bool result = bool.TryParse(str, out b);
            if (result)
                return b;
            return null;

        }
        /// <summary>
        /// 录制开始时，存下当前录制是否支持音频，可保存在本地配置文件
        /// </summary>
        /// <param name="isSupportAudio"></param>
        public static void SetSupportAudio(bool? isSupportAudio)
        {
            // A null nullable bool turns into an empty string, so storing null writes an empty
            // attribute that GetAudioSupport reads back as null.
            WriteNode("VideoRecord", "AudioSupport", isSupportAudio.ToString());
        }

        /// <summary>
        /// 获取选中的网卡Id
        /// </summary>
        /// <returns></returns>
        public static string GetSelectedNetworkInterfaceInfoId()
        {
            var id = ReadNode("SelectedNetworkInterfaceInfoId", "ID");
            // An empty or whitespace ID becomes null, so callers only need one null check.
            if (string.IsNullOrWhiteSpace(id))
            {
                return null;
            }
            else
            {
                return id;
            }
        }
        /// <summary>
        /// 设置选中的网卡Id，结果保存到本地
        /// </summary>
        /// <param name="id"></param>
        public static void SetSelectedNetworkInterfaceInfoId(string id)
        {
            WriteNode("SelectedNetworkInterfaceInfoId", "ID", id);
        }
        /// <summary>
        /// 获取打开当前office类型
        /// </summary>
        public static int GetOfficeUsageType()
        {
            // A missing or non-numeric value gives 1. Any integer that parses is returned with no
            // range check.
            string type = ReadNode("Office", "Type");
            if (string.IsNullOrWhiteSpace(type))
            {
                return 1;
            }
            int typeInt = 1;
            if (Int32.TryParse(type, out typeInt))
            {
                return typeInt;
            }
            return 1;
        }
        /// <summary>
        /// 0是office 1是WPS默认是WPS，用户如果修改需要重新打开
        /// </summary>
        /// <returns></returns>
        public static void SetOfficeUsageType(int type)
        {
            WriteNode("Office", "Type", type.ToString());
            // The event is published after the write, so a handler that reads the setting again
            // sees the new value.
            EventBusManager.Instance.Publish(new OfficeTypeSettingModel { Type = type });
        }
        /// <summary>
        /// 获取当前单词释义的类型
        /// </summary>
        /// <returns></returns>
        public static int GetWordDefinitionType()
        {
            // Shares the Office element with the office type but uses a different attribute. A
            // missing or non-numeric value gives 2.
            string type = ReadNode("Office", "WordDefinition");
            if (string.IsNullOrWhiteSpace(type))
            {
                return 2;
            }
            int typeInt = 2;
            if (Int32.TryParse(type, out typeInt))
            {
                return typeInt;
            }
            return 2;
        }
        /// <summary>
        /// 0是本地
        //  1是有道，2是百度需要从通知获取
        /// </summary>
        /// <returns></returns>
        public static void SetWordDefinitionType(int type)
        {
            WriteNode("Office", "WordDefinition", type.ToString());
        }


        /// <summary>
        /// 获取文档工具栏是否展示
        /// </summary>
        /// <returns></returns>
        public static bool GetDocumentToolPanelDisplayStatus()
        {
            // A missing or unparsable flag means the panel is hidden.
            string type = ReadNode("DocumentToolPanelDisplay", "Flag");
            if (string.IsNullOrWhiteSpace(type))
            {
                return false;
            }
            bool flag = false;
            if (Boolean.TryParse(type, out flag))
            {
                return flag;
            }
            return false;
        }
        /// <summary>
        /// 设置文档工具栏是否展示
        /// </summary>
        public static void SetDocumentToolPanelDisplayStatus(bool flag)
        {
            WriteNode("DocumentToolPanelDisplay", "Flag", flag.ToString());
        }
        #region 基本的节点读写操
        /// <summary>
        /// Creates the file with an empty &lt;config&gt; root if missing, then adds or updates one
        /// attribute and saves the whole file. Each call is a full load and save, and failures are
        /// only logged; a missing Config folder is made first.
        /// </summary>
        public static void WriteNode(string key, string attribute, string value)
        {
            try
            {
                XmlDocument xml = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities.
                xml.XmlResolver = null;
                // On first use, this creates the folder and a file holding only an empty config
                // root, so the Load below always has a root element.
                if (!File.Exists(CustomerSettingFullname))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(CustomerSettingFullname));
                    XmlElement element = xml.CreateElement("config");
                    xml.AppendChild(element);
                    xml.Save(CustomerSettingFullname);
                }
                xml.Load(CustomerSettingFullname);
                XmlElement xmlRoot = xml.DocumentElement;
                // The key is used as an XPath relative to the root, so it must be a plain child
                // element name. Only the first match is updated.
                var akey = xmlRoot.SelectSingleNode(key) as XmlElement;

                if (akey != null)
                {
                    akey.SetAttribute(attribute, value);
                }
                else
                {
                    XmlElement ele = xml.CreateElement(key);
                    ele.SetAttribute(attribute, value);
                    xmlRoot.AppendChild(ele);
                }
                // Saves the whole document back, replacing the file.
                xml.Save(CustomerSettingFullname);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                LoggerManager.LogInstance.Error("写配置异常Key:" + key + ",value:" + value, ex);
            }
        }
        public static string ReadNode(string key, string attribute)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                // A missing or malformed file throws and is caught below, so getters treat it the
                // same as an unset setting.
                doc.Load(CustomerSettingFullname);
                XmlElement xe = (XmlElement)doc.DocumentElement.SelectSingleNode(key);
                if (xe == null)
                {
                    return string.Empty;
                }
                // A missing attribute and an attribute holding an empty value both come back as an
                // empty string.
                if (ContainAttribute(xe, attribute))
                {
                    return xe.GetAttribute(attribute);
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("读配置异常Key:" + key, ex);
                Console.WriteLine(ex.Message);
                return string.Empty;
            }
        }
        /// <summary>
        /// Checks the element's attributes one by one against the qualified name, using ordinal,
        /// case-sensitive equality.
        /// </summary>
        private static bool ContainAttribute(XmlElement element, string attribute)
        {
            foreach (var o in element.Attributes)
            {
                if (((XmlAttribute)o).Name == attribute)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
