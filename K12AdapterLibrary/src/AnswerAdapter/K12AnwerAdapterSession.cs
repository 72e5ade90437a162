/*
 * Represents one answer handset and the student bound to it. The handset's identity is kept twice,
 * as SN strings and as byte addresses. Whichever constructor runs, AddSN or AddMacAddress fills
 * both lists, so the two Match overloads can find the session either by a serial string or by the
 * raw address bytes a packet carries. HeartTime drives the derived IsOnline and IsClosed flags,
 * and the answer fields hold per-question state that callers reset.
 */
using K12AdapterLibrary.DataCache;
using K12AdapterLibrary.Models;
using K12SmartLessonForPad.Data.Dto.Models;
using K12AdapterLibrary.Models.EventModel;
using K12AnswerAdapter;
using System;
using System.Collections.Generic;
using System.Text;

namespace K12AdapterLibrary.AnswerAdapter
{
    public class K12AnwerAdapterSession
    {
        public object _answerLock = new object();

        public List<string> NameAry { get; set; } = new List<string>();
        public List<string> AnswerList { get; set; } = new List<string>();
        public Dictionary<int, string[]> MapAnswer { get; set; } = new Dictionary<int, string[]>();

        /// <summary>
        /// These lists grow only through AddSN and AddMacAddress. Each of those skips a value that
        /// Match already finds, so SNs stay unique case-insensitively and addresses stay unique by
        /// byte comparison.
        /// </summary>
        private List<string> snList { get; set; } = new List<string>();
        private List<byte[]> macAddressList { get; set; } = new List<byte[]>();

        /// <summary>
        /// If AddSN cannot convert the SN, both identifier lists stay empty and Match never
        /// succeeds for this session.
        /// </summary>
        public K12AnwerAdapterSession(string name, string sNumber, string sn, string kid, int classId, string className)
        {
            this.IsBind = true;
            this.name = name;
            this.sNumber = sNumber;
            this.kid = kid;
            this.classId = classId;
            this.className = className;
            this.HeartTime = DateTime.Now;
            // 兼容三版设备 SN转换为Byte

            AddSN(sn);
        }

        /// <summary>
        /// Registers every SN in info.SnList; an SN of unsupported length is skipped on its own
        /// without affecting the others.
        /// </summary>
        public K12AnwerAdapterSession(StudentInfo info)
        {
            this.IsBind = true;
            this.name = info.Name;
            this.sNumber = info.SNumber;
            this.kid = info.Kid;
            this.classId = info.ClassId;
            this.className = info.ClassName;
            this.HeartTime = DateTime.Now;
            // 兼容三版设备 SN转换为Byte
            info.SnList.ForEach(p =>
            {
                AddSN(p);
            });
        }

        /// <summary>
        /// Used for a handset with no known student. The ASCII text of the address serves as name,
        /// student number and kid, classId stays 0 and className stays null.
        /// </summary>
        public K12AnwerAdapterSession(byte[] macAddress)
        {
            this.IsBind = true;
            string name = Encoding.ASCII.GetString(macAddress);
            // 添加物理地址
            AddMacAddress(macAddress);
            this.name = name;
            this.sNumber = name;
            this.kid = name;
            this.HeartTime = DateTime.Now;

            // NameAry gets each character of the converted name as a separate entry, so a
            // three-character converted name yields three one-character strings.
            var showName = K12AnswerAdapter.Common.GetConvertFontName(this.name, false);
            this.NameAry.Clear();
            for (int index = 0; index < showName.Length; index++)
            {
                this.NameAry.Add(showName.Substring(index, 1));
            }
        }

        /// <summary>
        /// 学生姓名
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 学生编号
        /// </summary>
        public string kid { get; set; }

        /// <summary>
        /// 班级编号
        /// </summary>
        public int classId { get; set; }

        /// <summary>
        /// 班级名称
        /// </summary>
        public string className { get; set; }

        /// <summary>
        /// 学生学号
        /// </summary>
        public string sNumber { get; set; }

        /// <summary>
        /// 学生座位号
        /// </summary>
        public string oNumber { get; set; }

        /// <summary>
        /// 是否有绑定学生
        /// </summary>
        public bool IsBind { get; set; }

        /// <summary>
        /// 上一次签到的时间
        /// </summary>
        public DateTime? SignTime { get; set; }
        /// <summary>
        /// 上次数据包通讯
        /// </summary>
        public DateTime? HeartTime { get; set; }
        /// <summary>
        /// 是否在线
        /// </summary>
        public bool IsOnline
        {
            // Online means the last heartbeat is at most 36 seconds old. A heartbeat 30 seconds
            // ago gives 36 - 30 = 6 >= 0, so true; one 40 seconds ago gives -4, so false. A null
            // HeartTime counts as offline.
            get
            {
                if (this.HeartTime != null)
                {
                    if ((this.HeartTime.Value.AddSeconds(36) - DateTime.Now).TotalSeconds >= 0)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// 是否断开连接
        /// </summary>
        public bool IsClosed
        {
            // Uses a 120-second window with the opposite sense: 100 seconds after a heartbeat the
            // session is not closed, and 121 seconds after it is. A null HeartTime counts as
            // closed. Between 36 and 120 seconds a session is offline but not yet closed.
            get
            {
                if (this.HeartTime != null)
                {
                    if ((this.HeartTime.Value.AddSeconds(120) - DateTime.Now).TotalSeconds >= 0)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// 是否回答了题目
        /// </summary>
        public bool IsAnswer { get; set; }

        /// <summary>
        /// 是否离开
        /// </summary>
        public bool IsAway { get; set; }


        /// <summary>
        /// 匹配物理地址
        /// </summary>
        /// <param name="macAddress"></param>
        /// <returns></returns>
        public bool Match(byte[] macAddress)
        {
            for (int index = 0; index < macAddressList.Count; index++)
            {
                byte[] bAddress = macAddressList[index];
                if (K12AnswerAdapter.Common.CompareBytes(macAddress, bAddress))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 匹配字符串序列 不区分大小写
        /// </summary>
        /// <param name="sn"></param>
        /// <returns></returns>
        public bool Match(string sn)
        {
            // Compares ignoring case under the current culture, so "abc123" matches a stored
            // "ABC123". A null sn throws as soon as at least one SN is stored.
            for (int index = 0; index < snList.Count; index++)
            {
                if (sn.Equals(snList[index], StringComparison.CurrentCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 反转得到SN号 添加物理地址
        /// </summary>
        /// <param name="address"></param>
        public void AddMacAddress(byte[] address)
        {
            if (address == null)
            {
                return;
            }
            // The ASCII text of the address is also stored as an SN, so a session created from
            // bytes can later be found by string.
            var psn = Encoding.ASCII.GetString(address);
            if (!this.Match(psn))
            {
                this.snList.Add(psn);
            }
            if (!this.Match(address))
            {
                this.macAddressList.Add(address);
            }
        }

        /// <summary>
        /// 添加SN号 生成物理地址
        /// </summary>
        /// <param name="sn"></param>
        public void AddSN(string sn)
        {
            if (string.IsNullOrEmpty(sn))
            {
                return;
            }
            byte[] address = null;
            // Only two SN shapes produce an address. A 6-character SN is used whole; one of 13 or
            // more characters drops its first 7, so a 13-character SN keeps its last 6 characters.
            // Lengths 1 to 5 and 7 to 12 store nothing.
            if (sn.Length == 6)
            {
                //三版终端
                address = Encoding.ASCII.GetBytes(sn);
            }
            else if (sn.Length >= 13)
            {
                //二板终端
                address = Encoding.ASCII.GetBytes(sn.Substring(7));
            }
            else
            {
                return;
            }
            // The SN and its derived address are deduplicated separately, so adding a known SN
            // again changes nothing.
            if (!this.Match(sn))
            {
                this.snList.Add(sn);
            }
            if (!this.Match(address))
            {
                this.macAddressList.Add(address);
            }

        }
    }
}
