/*
 * Builds the outgoing command packets for answer devices. Each static Bulid_ method validates its
 * arguments, lays out a body array, and passes that body with a 6-byte address to
 * Common.BuildCommand, returning its result. Every body starts with a length byte equal to the
 * body length minus one, followed by the CMD code and then the command's fields at fixed offsets.
 * Failures are reported through the out status rather than exceptions. The checks run in sequence,
 * each failing one overwrites status, and if any failed the method returns null, so callers must
 * test status or null before sending. Text is encoded by Common.StringConvertToByte into
 * fixed-size slots that stay zero-padded, because new arrays start zeroed.
 */
using System;
using System.Text;
using System.Linq;

namespace K12AnswerAdapter
{
    /// <summary>
    /// 构建命令类
    /// </summary>
    public class BulidCommond
    {
        #region 通用命令

        /// <summary>
        /// 构建CMD_ACKO指令包
        /// </summary>
        /// <param name="status">命令状态</param>
        /// <param name="mac_address">地址码</param>
        /// <param name="command_id">请求确认的命令编号</param>
        /// <returns></returns>
        public static byte[] Bulid_CMD_ACKO(out BulidCmdStatus status, byte[] mac_address, byte command_id)
        {
            // Status starts at CMD_OK and later checks can only replace it. The address must be
            // exactly 6 bytes, and a null address throws on .Length before any status is set.
            status = BulidCmdStatus.CMD_OK;
            if (mac_address.Length != 6)
            {
                status = BulidCmdStatus.CMD_ERROR_ADDRESS;
            }
            if (status != BulidCmdStatus.CMD_OK)
            {
                return null;
            }
            // The body is 3 bytes: a length byte of 2 (the bytes after itself), the ACKO code, and
            // then the id of the command being acknowledged.
            byte[] data = new byte[3];
            data[0] = (byte)(data.Length - 1);
            data[1] = (byte)CMD.CMD_ACKO;
            data[2] = (byte)command_id;
            return Common.BuildCommand(mac_address, data);
        }

        /// <summary>
        /// 构建CMD_ACKE指令包
        /// </summary>
        /// <param name="status">命令状态</param>
        /// <param name="mac_address">地址码</param>
        /// <param name="command_id">请求确认的命令编号</param>
        /// <param name="error_code">错误编号</param>
        /// <returns></returns>
        public static byte[] Bulid_CMD_ACKE(out BulidCmdStatus status, byte[] mac_address, byte command_id, byte error_code)
        {
            status = BulidCmdStatus.CMD_OK;
            if (mac_address.Length != 6)
            {
                status = BulidCmdStatus.CMD_ERROR_ADDRESS;
            }
            if (status != BulidCmdStatus.CMD_OK)
            {
                return null;
            }
            // The body is 4 bytes: a length byte of 3, the ACKE code, the acknowledged command id,
            // and the error code.
            byte[] data = new byte[4];
            data[0] = (byte)(data.Length - 1);
            data[1] = (byte)CMD.CMD_ACKE;
            data[2] = (byte)command_id;
            data[3] = (byte)error_code;
            return Common.BuildCommand(mac_address, data);
        }

        #endregion

        #region 作业指令

        /// <summary>
        /// 构建CMD_SIGC指令包
        /// </summary>
        /// <param name="status">命令状态</param>
        /// <param name="mac_address">地址</param>
        /// <returns></returns>
        public static byte[] Bulid_CMD_SIGC(out BulidCmdStatus status, byte[] mac_address)
        {
            status = BulidCmdStatus.CMD_OK;
            if (mac_address.Length != 6)
            {
                status = BulidCmdStatus.CMD_ERROR_ADDRESS;
            }
            if (status != BulidCmdStatus.CMD_OK)
            {
                return null;
            }
            // A two-byte body with no payload: length byte 1 followed by the SIGC code.
            // Bulid_CMD_HOME, GTSI, GTUI and BDOK use the same shape with their own codes.
            byte[] data = new byte[2];
            data[0] = (byte)(data.Length - 1);
            data[1] = (byte)CMD.CMD_SIGC;
            return Common.BuildCommand(mac_address, data);
        }

        /// <summary>
        /// 德育指令
        /// 构建CMD_WKDL数据包
        /// </summary>
        /// <param name="status">命令执行状态</param>
        /// <param name="mac_address">地址</param>
        /// <param name="work_name">作业名称</param>
        /// <param name="works">每个题目避信对应的作业类型</param>
        /// <returns></returns>
        public static byte[] Bulid_CMD_WKDL(out BulidCmdStatus status, byte[] mac_address, string work_name, byte[] works, int uFlag, int startNum)
        {
            // The checks do not stop early. If both the address and the question count are bad,
            // status ends as CMD_ERROR_DATA, because the later check overwrites CMD_ERROR_ADDRESS.
            status = BulidCmdStatus.CMD_OK;
            if (mac_address.Length != 6)
            {
                status = BulidCmdStatus.CMD_ERROR_ADDRESS;
            }
            // Between 1 and 100 question types are accepted, which keeps the count within the
            // single byte written to data[16].
            if (works.Count() < 1 || works.Count() > 100)
            {
                status = BulidCmdStatus.CMD_ERROR_DATA;
            }
            byte[] workName_bytes = Common.StringConvertToByte(work_name, "gbk");
            // The encoded name must fit the 14-byte slot at data[2..15]. A shorter name leaves
            // zero bytes at the end of the slot.
            if (workName_bytes.Length > 14)
            {
                status = BulidCmdStatus.CMD_ERROR_DATA;
            }
            if (status != BulidCmdStatus.CMD_OK)
            {
                return null;
            }
            // The body has 17 fixed bytes (length, code, 14-byte name, count), then one bit per
            // question rounded up to whole bytes, then the update flag and the start number. For
            // 10 questions, ceil(10/8) = 2, so the body is 21 bytes and data[0] = 20.
            int data_length = 17 + (int)Math.Ceiling((double)works.Length / 8) + 2;
            byte[] data = new byte[data_length];
            data[0] = (byte)(data_length - 1);
            data[1] = (byte)CMD.CMD_WKDL;
            Array.Copy(workName_bytes, 0, data, 2, workName_bytes.Length);
            data[16] = (byte)works.Length;
            // offset counts down from 8, so the first question of each byte lands in bit 7 (shift
            // offset-1) and the eighth lands in bit 0. offset_index moves to the next byte after
            // every 8 questions.
            byte offset = 8;
            byte offset_index = 0;
            for (int i = 0; i < works.Length; i++)
            {
                // The value is shifted and added, not masked. Each entry must be 0 or 1 to occupy
                // exactly its own bit.
                data[17 + offset_index] += (byte)((works[i]) << (offset - 1));
                offset--;
                if (offset == 0)
                {
                    offset = 8;
                    offset_index++;
                }
            }
            // After the loop, offset_index points past the last full byte, so a partly filled
            // final byte still has to be skipped. With 10 questions, the loop ends at index 1
            // holding 2 bits, and 10 % 8 = 2 moves it to 2, so the flags go to data[19] and
            // data[20]. With 8 questions, the loop ends at index 1 and the flags go to data[18]
            // and data[19].
            if (works.Length % 8 > 0)
            {
                offset_index++;
            }
            // Convert.ToByte throws OverflowException when uFlag or startNum is outside 0..255.
            // That exception is not turned into a status.
            data[17 + offset_index] = System.Convert.ToByte(uFlag);
            offset_index++;
            data[17 + offset_index] = System.Convert.ToByte(startNum);
            return Common.BuildCommand(mac_address, data);
        }

        /// <summary>
        /// 德育指令
        /// 构建CMD_WKDL数据包
        /// </summary>
        /// <param name="status">命令执行状态</param>
        /// <param name="mac_address">地址</param>
        /// <param name="work_name">作业名称</param>
        /// <param name="works">每个题目避信对应的作业类型</param>
        /// <param name="update">更新标志  0是第一包  1是追加包</param>
        /// <param name="startNum">起始题号</param>
        /// <returns></returns>
        public static byte[] Bulid_CMD_WKDL_NEW(out BulidCmdStatus status, byte[] mac_address, string work_name, byte[] works, int update, int startNum)
        {
            status = BulidCmdStatus.CMD_OK;
            if (mac_address.Length != 6)
            {
                status = BulidCmdStatus.CMD_ERROR_ADDRESS;
            }
            // The 2-bit packing is limited to 76 entries, which is ceil(76/4) = 19 packed bytes.
            if (works.Length < 1 || works.Length > 76)
            {
                status = BulidCmdStatus.CMD_ERROR_DATA;
            }
            // Uses the same 14-byte name slot at data[2..15] as Bulid_CMD_WKDL, but asks
            // StringConvertToByte for gb2312 instead of gbk.
            byte[] workName_bytes = Common.StringConvertToByte(work_name, "gb2312");
            if (workName_bytes.Length > 14)
            {
                status = BulidCmdStatus.CMD_ERROR_DATA;
            }
            if (status != BulidCmdStatus.CMD_OK)
            {
                return null;
            }
            int data_length = 0;
            // Each question takes 2 bits, four to a byte. For 5 questions, ceil(5/4) = 2, so the
            // body is 17 + 2 + 2 = 21 bytes and data[0] = 20.
            data_length = 17 + (int)Math.Ceiling((double)works.Length / 4) + 2;
            byte[] data = new byte[data_length];
            data[0] = (byte)(data_length - 1);
            data[1] = (byte)CMD.CMD_WKDL;
            Array.Copy(workName_bytes, 0, data, 2, workName_bytes.Length);
            data[16] = (byte)works.Length;
            //作业
            byte offset = 8;
            byte offset_index = 0;
            // offset steps through 8, 6, 4, 2. The first question in a byte is shifted left by 6
            // into bits 7-6 and the fourth by 0 into bits 1-0, so each value must stay within
            // 0..3.
            for (int i = 0; i < works.Length; i++)
            {
                data[17 + offset_index] += (byte)((works[i]) << (offset - 2));
                offset -= 2;
                if (offset == 0)
                {
                    offset = 8;
                    offset_index++;
                }
            }
            // For 5 questions, the loop leaves offset_index at 1 with a single entry in data[18].
            // Then 5 % 4 = 1 moves it to 2, placing update at data[19] and startNum at data[20].
            if (works.Length % 4 > 0)
            {
                offset_index++;
            }
            data[17 + offset_index] = System.Convert.ToByte(update);
            offset_index++;
            data[17 + offset_index] = System.Convert.ToByte(startNum);
            return Common.BuildCommand(mac_address, data);
        }

        /// <summary>
        /// 德育指令
        /// 构建CMD_WKDL数据包
        /// </summary>
        /// <param name="status">命令执行状态</param>
        /// <param name="mac_address">地址</param>
        /// <param name="course">科目</param>
        /// <param name="work_name">作业名称 32位转换3位</param>
        /// <param name="count">题目数量</param>
        /// <param name="works">每个题目避信对应的作业类型 每个题目1个字节</param>
        /// <returns></returns>
        public static byte[] Bulid_CMD_WKDL_NEW_NEW(out BulidCmdStatus status, byte[] mac_address, int course, string work_name, int count, byte[] works)
        {
            status = BulidCmdStatus.CMD_OK;
            if (mac_address.Length != 6)
            {
                status = BulidCmdStatus.CMD_ERROR_ADDRESS;
            }
            if (works.Length < 1 || works.Length > 100)
            {
                status = BulidCmdStatus.CMD_ERROR_DATA;
            }
            // The name here is a short ASCII code of at most 3 bytes. A shorter code is
            // zero-padded within its 3-byte slot.
            byte[] workName_bytes = Common.StringConvertToByte(work_name, "us-ascii");
            if (workName_bytes.Length > 3)
            {
                status = BulidCmdStatus.CMD_ERROR_DATA;
            }
            if (status != BulidCmdStatus.CMD_OK)
            {
                return null;
            }
            // The length byte, code, course, 3-byte name and count make 7 fixed bytes, followed by
            // one unpacked byte per question. For 10 questions the body is 17 bytes and data[0] =
            // 16.
            int data_length = 7 + works.Length;
            byte[] data = new byte[data_length];
            int index = 0;
            data[index++] = (byte)(data_length - 1);
            data[index++] = (byte)CMD.CMD_WKDL;
            data[index++] = (byte)course;
            Array.Copy(workName_bytes, 0, data, index, workName_bytes.Length);
            // index advances by the full slot width rather than by the encoded name length, so the
            // count always lands at data[6] and the question bytes start at data[7].
            index += 3;
            // count is written as given and is not compared with works.Length.
            data[index++] = (byte)count;
            Array.Copy(works, 0, data, index, works.Length);
            return Common.BuildCommand(mac_address, data.ToArray());
        }

        /// <summary>
        /// 构建CMD_CLWK数据包
        /// </summary>
        /// <param name="status">命令执行状态</param>
        /// <param name="mac_address">地址</param>
        /// <param name="work_name">作业名称</param>
        /// <returns></returns>
        public static byte[] Bulid_CMD_CLWK(out BulidCmdStatus status, byte[] mac_address, string work_name)
        {
            status = BulidCmdStatus.CMD_OK;
            if (mac_address.Length != 6)
            {
                status = BulidCmdStatus.CMD_ERROR_ADDRESS;
            }
            // No question list is involved here. Only the 6-byte address and the 14-byte name slot
            // are checked.
            byte[] workName_bytes = Common.StringConvertToByte(work_name, "gbk");
            if (workName_bytes.Length > 14)
            {
                status = BulidCmdStatus.CMD_ERROR_DATA;
            }
            if (status != BulidCmdStatus.CMD_OK)
            {
                return null;
            }
            // The body is 16 bytes: a length byte of 15, the CLWK code, and the zero-padded
            // 14-byte name.
            byte[] data = new byte[16];
            data[0] = (byte)(data.Length - 1);
            data[1] = (byte)CMD.CMD_CLWK;
            Array.Copy(workName_bytes, 0, data, 2, workName_bytes.Length);
            return Common.BuildCommand(mac_address, data);
        }

        /// <summary>
        /// 构建CMD_CLWK数据包
        /// </summary>
        /// <param name="status">命令执行状态</param>
        /// <param name="mac_address">地址</param>
        /// <param name="course">科目</param>
        /// <param name="work_name">作业名称</param>
        /// <returns></returns>
        public static byte[] Bulid_CMD_CLWK_NEW(out BulidCmdStatus status, byte[] mac_address, int course, string work_name)
        {
            status = BulidCmdStatus.CMD_OK;
            if (mac_address.Length != 6)
            {
                status = BulidCmdStatus.CMD_ERROR_ADDRESS;
            }
            byte[] workName_bytes = Common.StringConvertToByte(work_name, "us-ascii");
            if (workName_bytes.Length > 3)
            {
                status = BulidCmdStatus.CMD_ERROR_DATA;
            }
            if (status != BulidCmdStatus.CMD_OK)
            {
                return null;
            }
            // The body is 6 bytes: a length byte of 5, the code, the course, and then the 3-byte
            // ASCII name code at data[3..5].
            byte[] data = new byte[6];
            int index = 0;
            data[index++] = (byte)(data.Length - 1);
            data[index++] = (byte)CMD.CMD_CLWK;
            data[index++] = (byte)course;
            Array.Copy(workName_bytes, 0, data, index, workName_bytes.Length);
            return Common.BuildCommand(mac_address, data);
        }

        #endregion

        #region 互批指令

        /// <summary>
        /// 构建CMD_GDDL数据包
        /// </summary>
        /// <param name="status">命令执行状态</param>
        /// <param name="mac_address">地址</param>
        /// <param name="work_name">作业名称</param>
        /// <param name="works">每个题目对应的作业类型</param>
        /// <param name="uFlag">更新标志  0是第一包  1是追加包</param>
        /// <param name="startNum">起始题号</param>
        /// <returns></returns>
        public static byte[] Bulid_CMD_GDDL(out BulidCmdStatus status, byte[] mac_address, string work_name, byte[] works, int uFlag, int startNum)
        {
            status = BulidCmdStatus.CMD_OK;
            if (mac_address.Length != 6)
            {
                status = BulidCmdStatus.CMD_ERROR_ADDRESS;
            }
            byte[] workName_bytes = Common.StringConvertToByte(work_name, "gbk");
            if (workName_bytes.Length > 14)
            {
                status = BulidCmdStatus.CMD_ERROR_DATA;
            }
            // The question list is only counted here. Its contents are not placed in the packet.
            if (works.Count() < 1 || works.Count() > 100)
            {
                status = BulidCmdStatus.CMD_ERROR_DATA;
            }
            if (status != BulidCmdStatus.CMD_OK)
            {
                return null;
            }
            // The body is a fixed 19 bytes: name at data[2..15], question count at data[16], and
            // then uFlag at data[17] and startNum at data[18] through the pre-increments below.
            byte[] data = new byte[19];
            data[0] = (byte)(data.Length - 1);
            data[1] = (byte)CMD.CMD_GDDL;
            Array.Copy(workName_bytes, 0, data, 2, workName_bytes.Length);
            data[16] = (byte)works.Count();
            byte index = 16;
            data[++index] = System.Convert.ToByte(uFlag);
            data[++index] = System.Convert.ToByte(startNum);
            return Common.BuildCommand(mac_address, data);
        }

        /// <summary>
        /// 德育指令
        /// 构建CMD_GDDL数据包
        /// </summary>
        /// <param name="status">命令执行状态</param>
        /// <param name="mac_address">地址</param>
        /// <param name="work_name">作业名称</param>
        /// <param name="works">每个题目避信对应的作业类型</param>
        /// <param name="update">更新标志  0是第一包  1是追加包</param>
        /// <param name="startNum">起始题号</param>
        /// <returns></returns>
        public static byte[] Bulid_CMD_GDDL_NEW(out BulidCmdStatus status, byte[] mac_address, string work_name, byte[] works, int update, int startNum)
        {
            status = BulidCmdStatus.CMD_OK;
            if (mac_address.Length != 6)
            {
                status = BulidCmdStatus.CMD_ERROR_ADDRESS;
            }
            byte[] workName_bytes = Common.StringConvertToByte(work_name, "gb2312");
            if (workName_bytes.Length > 14)
            {
                status = BulidCmdStatus.CMD_ERROR_DATA;
            }
            if (works.Length < 1 || works.Length > 100)
            {
                status = BulidCmdStatus.CMD_ERROR_DATA;
            }
            if (status != BulidCmdStatus.CMD_OK)
            {
                return null;
            }
            // Uses the same 19-byte header as Bulid_CMD_GDDL, followed here by one bit per
            // question. For 10 questions the body is 19 + ceil(10/8) = 21 bytes and data[0] = 20.
            byte[] data = new byte[19 + (int)Math.Ceiling((double)works.Length / 8)];
            data[0] = (byte)(data.Length - 1);
            data[1] = (byte)CMD.CMD_GDDL;
            Array.Copy(workName_bytes, 0, data, 2, workName_bytes.Length);
            data[16] = (byte)works.Count();
            byte index = 16;
            data[++index] = System.Convert.ToByte(update);
            data[++index] = System.Convert.ToByte(startNum);
            // Moves index to 19, the first bit-field byte just after startNum. Here the bits
            // follow the flags, whereas Bulid_CMD_WKDL puts them before.
            index++;
            byte offset = 8;
            for (int i = 0; i < works.Length; i++)
            {
                // Bits fill each byte from bit 7 downward, and index moves on when --offset
                // reaches 0. When the count is a multiple of 8, the last increment leaves index
                // one past the array, but nothing more is written.
                data[index] += (byte)((works[i]) << (offset - 1));
                if ((--offset) == 0)
                {
                    offset = 8;
                    index++;
                }
            }

            return Common.BuildCommand(mac_address, data);
        }

        /// <summary>
        /// 德育指令
        /// 构建CMD_GDDL数据包
        /// </summary>
        /// <param name="status">命令执行状态</param>
        /// <param name="mac_address">地址</param>
        /// <param name="course">科目</param>
        /// <param name="work_name">作业名称  32个转换成了3个字节 长度不足3补空格 最后一个字节fe是结束</param>
        /// <param name="count">题目数量</param>
        /// <param name="works">每个题目避信对应的作业类型</param>
        /// <returns></returns>
        public static byte[] Bulid_CMD_GDDL_NEW_NEW(out BulidCmdStatus status, byte[] mac_address, int course, string work_name, int count, byte[] works)
        {
            status = BulidCmdStatus.CMD_OK;
            if (mac_address.Length != 6)
            {
                status = BulidCmdStatus.CMD_ERROR_ADDRESS;
            }
            if (works.Length < 1 || works.Length > 100)
            {
                status = BulidCmdStatus.CMD_ERROR_DATA;
            }
            byte[] workName_bytes = Common.StringConvertToByte(work_name, "us-ascii");
            if (workName_bytes.Length > 3)
            {
                status = BulidCmdStatus.CMD_ERROR_DATA;
            }
            if (status != BulidCmdStatus.CMD_OK)
            {
                return null;
            }
            // Uses the same 7 + n layout as Bulid_CMD_WKDL_NEW_NEW. Only the command code differs.
            int data_length = 7 + works.Length;
            byte[] data = new byte[data_length];
            int index = 0;
            data[index++] = (byte)(data_length - 1);//包长
            data[index++] = (byte)CMD.CMD_GDDL;//CMD标识
            data[index++] = (byte)course;//科目
            Array.Copy(workName_bytes, 0, data, index, workName_bytes.Length);//作业名称
            index += 3;//偏移量发生位置变动
            data[index++] = (byte)count;//题目数量
            Array.Copy(works, 0, data, index, works.Length);//作业类型
            return Common.BuildCommand(mac_address, data.ToArray());
        }

        /// <summary>
        /// 构建CMD_RCGD数据包
        /// </summary>
        /// <param name="status">命令执行状态</param>
        /// <param name="mac_address">地址</param>
        /// <param name="work_name">作业名称</param>
        /// <returns></returns>
        public static byte[] Bulid_CMD_RCGD(out BulidCmdStatus status, byte[] mac_address, string work_name)
        {
            status = BulidCmdStatus.CMD_OK;
            if (mac_address.Length != 6)
            {
                status = BulidCmdStatus.CMD_ERROR_ADDRESS;
            }
            byte[] workName_bytes = Common.StringConvertToByte(work_name, "gbk");
            if (workName_bytes.Length > 14)
            {
                status = BulidCmdStatus.CMD_ERROR_DATA;
            }
            if (status != BulidCmdStatus.CMD_OK)
            {
                return null;
            }
            // Uses the same 16-byte layout as Bulid_CMD_CLWK, with the RCGD code in data[1].
            byte[] data = new byte[16];
            data[0] = (byte)(data.Length - 1);
            data[1] = (byte)CMD.CMD_RCGD;
            Array.Copy(workName_bytes, 0, data, 2, workName_bytes.Length);
            return Common.BuildCommand(mac_address, data);
        }

        /// <summary>
        /// 构建CMD_RCGD数据包
        /// </summary>
        /// <param name="status">命令执行状态</param>
        /// <param name="mac_address">地址</param>
        /// <param name="course">科目</param>
        /// <param name="work_name">作业名称</param>
        /// <returns></returns>
        public static byte[] Bulid_CMD_RCGD_NEW(out BulidCmdStatus status, byte[] mac_address, int course, string work_name)
        {
            status = BulidCmdStatus.CMD_OK;
            if (mac_address.Length != 6)
            {
                status = BulidCmdStatus.CMD_ERROR_ADDRESS;
            }
            byte[] workName_bytes = Common.StringConvertToByte(work_name, "us-ascii");
            if (workName_bytes.Length > 3)
            {
                status = BulidCmdStatus.CMD_ERROR_DATA;
            }
            if (status != BulidCmdStatus.CMD_OK)
            {
                return null;
            }
            // Uses the same 6-byte layout as Bulid_CMD_CLWK_NEW, with the RCGD code in data[1].
            byte[] data = new byte[6];
            int index = 0;
            data[index++] = (byte)(data.Length - 1);
            data[index++] = (byte)CMD.CMD_RCGD;
            data[index++] = (byte)course;
            Array.Copy(workName_bytes, 0, data, index, workName_bytes.Length);
            return Common.BuildCommand(mac_address, data);
        }

        /// <summary>
        /// 构建CMD_CMDL数据包
        /// </summary>
        /// <param name="status">命令执行状态</param>
        /// <param name="mac_address">地址</param>
        /// <param name="check">解析求阿勒类型 0正常站点 1手写可选 2手写必填 3手写必选 4互批</param>
        /// <param name="work_no">解析题目号</param>
        /// <param name="time">解析倒计时</param>
        /// <returns></returns>
        public static byte[] Bulid_CMD_CMDL(out BulidCmdStatus status, byte[] mac_address, int check, int work_no, string time)
        {
            status = BulidCmdStatus.CMD_OK;
            if (mac_address.Length != 6)
            {
                status = BulidCmdStatus.CMD_ERROR_ADDRESS;
            }
            // work_no is range-checked to fit the single byte it is cast into at data[3].
            if (work_no < 0 || work_no > 255)
            {
                status = BulidCmdStatus.CMD_ERROR_DATA;
            }
            // The countdown text is ASCII and at most 6 bytes, filling the slot at data[4..9].
            // Shorter text leaves zero bytes at the end.
            byte[] time_bytes = Common.StringConvertToByte(time, "us-ascii");
            if (time_bytes.Length > 6)
            {
                status = BulidCmdStatus.CMD_ERROR_DATA;
            }
            if (status != BulidCmdStatus.CMD_OK)
            {
                return null;
            }
            byte[] data = new byte[10];
            data[0] = (byte)(data.Length - 1);
            data[1] = (byte)CMD.CMD_CMDL;
            // check is cast directly to a byte, with no range check.
            data[2] = (byte)check;
            data[3] = (byte)work_no;
            Array.Copy(time_bytes, 0, data, 4, time_bytes.Length);
            return Common.BuildCommand(mac_address, data);
        }

        /// <summary>
        /// 构建CMD_CMDL数据包
        /// </summary>
        /// <param name="status">命令执行状态</param>
        /// <param name="mac_address">地址</param>
        /// <param name="qtype">问题类型</param>
        /// <param name="ctype">校对类型</param>
        /// <param name="work_no">解析题目号</param>
        /// <param name="time">解析倒计时</param>
        /// <returns></returns>
        public static byte[] Bulid_CMD_CMDL_NEW(out BulidCmdStatus status, byte[] mac_address, int qtype, int ctype, int work_no, string time)
        {
            status = BulidCmdStatus.CMD_OK;
            if (mac_address.Length != 6)
            {
                status = BulidCmdStatus.CMD_ERROR_ADDRESS;
            }
            if (work_no < 0 || work_no > 255)
            {
                status = BulidCmdStatus.CMD_ERROR_DATA;
            }
            byte[] time_bytes = Common.StringConvertToByte(time, "us-ascii");
            if (time_bytes.Length > 6)
            {
                status = BulidCmdStatus.CMD_ERROR_DATA;
            }
            if (status != BulidCmdStatus.CMD_OK)
            {
                return null;
            }
            byte[] data = new byte[10];
            data[0] = (byte)(data.Length - 1);
            data[1] = (byte)CMD.CMD_CMDL;
            // The question type goes into the high nibble and the check type into the low nibble
            // (see CorrcetTypeByte). The rest of the layout matches Bulid_CMD_CMDL.
            data[2] = CorrcetTypeByte(qtype, ctype);
            data[3] = (byte)work_no;
            Array.Copy(time_bytes, 0, data, 4, time_bytes.Length);
            return Common.BuildCommand(mac_address, data);
        }

        /// <summary>
        /// 构建CMD_EXDL数据包
        /// </summary>
        /// <param name="status">命令执行状态</param>
        /// <param name="mac_address">地址</param>
        /// <param name="work">解析题目编号</param>
        /// <param name="number">选项数量</param>
        /// <param name="time">解析倒计时</param>
        /// <returns></returns>
        public static byte[] Bulid_CMD_EXDL(out BulidCmdStatus status, byte[] mac_address, byte work, int number, string time)
        {
            status = BulidCmdStatus.CMD_OK;
            if (mac_address.Length != 6)
            {
                status = BulidCmdStatus.CMD_ERROR_ADDRESS;
            }
            byte[] time_bytes = Common.StringConvertToByte(time, "us-ascii");
            if (time_bytes.Length > 6)
            {
                status = BulidCmdStatus.CMD_ERROR_DATA;
            }
            if (status != BulidCmdStatus.CMD_OK)
            {
                return null;
            }
            byte[] data = new byte[10];
            data[0] = (byte)(data.Length - 1);
            data[1] = (byte)CMD.CMD_EXDL;
            data[2] = work;
            // work is already a byte. number goes through Convert.ToByte, which throws
            // OverflowException outside 0..255 instead of setting status.
            data[3] = System.Convert.ToByte(number);
            Array.Copy(time_bytes, 0, data, 4, time_bytes.Length);
            return Common.BuildCommand(mac_address, data);
        }

        /// <summary>
        /// 构建CMD_HOME指令包
        /// </summary>
        /// <param name="status">命令状态</param>
        /// <param name="mac_address">地址码</param>
        /// <returns></returns>
        public static byte[] Bulid_CMD_HOME(out BulidCmdStatus status, byte[] mac_address)
        {
            status = BulidCmdStatus.CMD_OK;
            if (mac_address.Length != 6)
            {
                status = BulidCmdStatus.CMD_ERROR_ADDRESS;
            }
            if (status != BulidCmdStatus.CMD_OK)
            {
                return null;
            }
            byte[] data = new byte[2];
            data[0] = (byte)(data.Length - 1);
            data[1] = (byte)CMD.CMD_HOME;
            return Common.BuildCommand(mac_address, data);
        }

        #endregion

        #region 测试指令

        /// <summary>
        /// 构建CMD_GTBI指令包
        /// </summary>
        /// <param name="status">命令状态</param>
        /// <returns></returns>
        public static byte[] Bulid_CMD_GTBI(out BulidCmdStatus status)
        {
            // This builder takes no arguments to validate, so status is always CMD_OK.
            status = BulidCmdStatus.CMD_OK;
            if (status != BulidCmdStatus.CMD_OK)
            {
                return null;
            }
            // A two-byte body like Bulid_CMD_SIGC, but sent with a freshly allocated 6-byte
            // address instead of one supplied by the caller.
            byte[] data = new byte[2];
            data[0] = (byte)(data.Length - 1);
            data[1] = (byte)CMD.CMD_GTBI;
            //全0地址 广播
            return Common.BuildCommand(new byte[6], data);
        }

        /// <summary>
        /// 构建CMD_STBC指令包
        /// </summary>
        /// <param name="status">命令状态</param>
        /// <returns></returns>
        public static byte[] Bulid_CMD_STBC(out BulidCmdStatus status, byte channel, byte[] power)
        {
            status = BulidCmdStatus.CMD_OK;
            // Accepted channels are 0..31.
            if (channel < 0 || channel > 31)
            {
                status = BulidCmdStatus.CMD_ERROR_DATA;
            }
            // power must be exactly two bytes. A null array is rejected with CMD_ERROR_DATA
            // instead of throwing.
            if (power == null || power.Length != 2)
            {
                status = BulidCmdStatus.CMD_ERROR_DATA;
            }
            if (status != BulidCmdStatus.CMD_OK)
            {
                return null;
            }
            // The body is 5 bytes: a length byte of 4, the code, the channel, and then the two
            // power bytes at data[3..4].
            byte[] data = new byte[5];
            data[0] = (byte)(data.Length - 1);
            data[1] = (byte)CMD.CMD_STBC;
            data[2] = (byte)channel;
            Array.Copy(power, 0, data, 3, 2);
            //全0地址 广播
            return Common.BuildCommand(new byte[6], data);
        }

        /// <summary>
        /// 构建CMD_STBI指令包
        /// </summary>
        /// <param name="status">命令状态</param>
        /// <returns></returns>
        public static byte[] Bulid_CMD_STBI(out BulidCmdStatus status, byte[] mac_address, string production_date, string base_name, int repeatTime)
        {
            status = BulidCmdStatus.CMD_OK;
            if (mac_address.Length != 6)
            {
                status = BulidCmdStatus.CMD_ERROR_ADDRESS;
            }
            // The production date must encode to exactly 8 ASCII bytes, which fill data[8..15]
            // with no padding.
            byte[] date_array = Common.StringConvertToByte(production_date, "us-ascii");
            if (date_array.Length != 8)
            {
                status = BulidCmdStatus.CMD_ERROR_DATA;
            }
            byte[] baseName_array = Common.StringConvertToByte(base_name, "us-ascii");
            if (baseName_array.Length > 8)
            {
                status = BulidCmdStatus.CMD_ERROR_DATA;
            }
            // repeatTime is limited to 1..30, which also keeps the later Convert.ToByte from
            // throwing.
            if (repeatTime < 1 || repeatTime > 30)
            {
                status = BulidCmdStatus.CMD_ERROR_DATA;
            }
            if (status != BulidCmdStatus.CMD_OK)
            {
                return null;
            }
            // The body is 25 bytes: a length byte of 24, the code, the same 6-byte address
            // repeated at data[2..7], the date at 8..15, the zero-padded base name at 16..23, and
            // the repeat count at 24.
            byte[] data = new byte[25];
            data[0] = (byte)(data.Length - 1);
            data[1] = (byte)(CMD.CMD_STBI);
            Array.Copy(mac_address, 0, data, 2, 6);
            Array.Copy(date_array, 0, data, 8, date_array.Length);
            Array.Copy(baseName_array, 0, data, 16, baseName_array.Length);
            data[24] = Convert.ToByte(repeatTime);
            return Common.BuildCommand(mac_address, data);
        }

        /// <summary>
        /// 构建CMD_GTSI指令包
        /// </summary>
        /// <param name="status">命令状态</param>
        /// <returns></returns>
        public static byte[] Bulid_CMD_GTSI(out BulidCmdStatus status, byte[] mac_address)
        {
            status = BulidCmdStatus.CMD_OK;
            if (mac_address.Length != 6)
            {
                status = BulidCmdStatus.CMD_ERROR_ADDRESS;
            }
            if (status != BulidCmdStatus.CMD_OK)
            {
                return null;
            }
            byte[] data = new byte[2];
            data[0] = (byte)(data.Length - 1);
            data[1] = (byte)CMD.CMD_GTSI;
            return Common.BuildCommand(mac_address, data);
        }

        /// <summary>
        /// 构建CMD_STNO指令包
        /// </summary>
        /// <param name="status">命令状态</param>
        /// <returns></returns>
        public static byte[] Bulid_CMD_STNO(out BulidCmdStatus status, byte[] mac_address, string stno, string idno, string name)
        {
            status = BulidCmdStatus.CMD_OK;
            if (mac_address.Length != 6)
            {
                status = BulidCmdStatus.CMD_ERROR_ADDRESS;
            }
            // Encoding.ASCII maps each character to one byte, and non-ASCII characters become '?'.
            // A null string throws ArgumentNullException here, before any return.
            byte[] stno_bytes = System.Text.Encoding.ASCII.GetBytes(stno);
            byte[] idno_bytes = System.Text.Encoding.ASCII.GetBytes(idno);
            if (stno_bytes.Length > 6 || idno_bytes.Length > 18)
            {
                status = BulidCmdStatus.CMD_ERROR_DATA;
            }
            // The name first passes through Common.GetConvertFontName with true. It is then
            // encoded as gbk and must fit in 8 bytes.
            byte[] name_bytes = Common.StringConvertToByte(Common.GetConvertFontName(name, true), "gbk");
            if (name_bytes.Length > 8)
            {
                status = BulidCmdStatus.CMD_ERROR_DATA;
            }
            if (status != BulidCmdStatus.CMD_OK)
            {
                return null;
            }
            // The body is 34 bytes: a length byte of 33, the code, the student number at 2..7, the
            // id number at 8..25, and the name at 26..33. Each field is zero-padded.
            byte[] data = new byte[34];
            data[0] = (byte)(data.Length - 1);
            data[1] = (byte)(CMD.CMD_STNO);
            Array.Copy(stno_bytes, 0, data, 2, stno_bytes.Length);
            Array.Copy(idno_bytes, 0, data, 8, idno_bytes.Length);
            Array.Copy(name_bytes, 0, data, 26, name_bytes.Length);
            return Common.BuildCommand(mac_address, data);
        }

        /// <summary>
        /// 构建CMD_DLHZ指令包
        /// </summary>
        /// <param name="status">命令状态</param>
        /// <returns></returns>
        public static byte[] Bulid_CMD_DLHZ(out BulidCmdStatus status, byte[] mac_address, string name)
        {
            byte[] data = null;
            // Everything runs inside try, so any exception, including one from a null address or
            // name, comes back as CMD_ERROR_DATA with a null result. A null address therefore
            // never yields CMD_ERROR_ADDRESS here.
            try
            {
                status = BulidCmdStatus.CMD_OK;
                if (mac_address.Length != 6)
                {
                    status = BulidCmdStatus.CMD_ERROR_ADDRESS;
                }
                // Exactly one character is accepted per packet.
                if (name.Length != 1)
                {
                    status = BulidCmdStatus.CMD_ERROR_DATA;
                }
                if (status != BulidCmdStatus.CMD_OK)
                {
                    return null;
                }
                byte[] name_bytes = Common.StringConvertToByte(name, "gbk");
                // The glyph bitmap is looked up through Common.FindMatrixFromGBK and reordered by
                // Common.ColPositiveMatrix. Only a 32-byte result is accepted.
                byte[] dotMatrix = Common.FindMatrixFromGBK(name);
                dotMatrix = Common.ColPositiveMatrix(dotMatrix);
                if (dotMatrix == null || dotMatrix.Length != 32)
                {
                    status = BulidCmdStatus.CMD_ERROR_DATA;
                    return null;
                }
                // The body is 36 bytes: a length byte of 35, the code, 2 character bytes, and 32
                // bitmap bytes.
                data = new byte[36];
                data[0] = (byte)(data.Length - 1);
                data[1] = (byte)(CMD.CMD_DLHZ);
                // Two bytes of the encoded character are copied. If the encoding yields fewer than
                // two, Array.Copy throws and the catch reports CMD_ERROR_DATA.
                Array.Copy(name_bytes, 0, data, 2, 2);
                Array.Copy(dotMatrix, 0, data, 4, 32);
                return Common.BuildCommand(mac_address, data);
            }
            catch (Exception)
            {
                status = BulidCmdStatus.CMD_ERROR_DATA;
                return null;
            }
        }

        /// <summary>
        /// 构建CMD_GTUI指令包
        /// </summary>
        /// <param name="status">命令状态</param>
        /// <returns></returns>
        public static byte[] Bulid_CMD_GTUI(out BulidCmdStatus status, byte[] mac_address)
        {
            status = BulidCmdStatus.CMD_OK;
            if (mac_address.Length != 6)
            {
                status = BulidCmdStatus.CMD_ERROR_ADDRESS;
            }
            if (status != BulidCmdStatus.CMD_OK)
            {
                return null;
            }
            byte[] data = new byte[2];
            data[0] = (byte)(data.Length - 1);
            data[1] = (byte)CMD.CMD_GTUI;
            return Common.BuildCommand(mac_address, data);
        }

        /// <summary>
        /// 构建CMD_STDI指令包
        /// </summary>
        /// <param name="status">命令状态</param>
        /// <returns></returns>
        public static byte[] Bulid_CMD_STDI(out BulidCmdStatus status, byte[] mac_address, byte[] new_address, string device_sn, string dateTime)
        {
            status = BulidCmdStatus.CMD_OK;
            if (mac_address.Length != 6)
            {
                status = BulidCmdStatus.CMD_ERROR_ADDRESS;
            }
            // A new address of the wrong length is reported as CMD_ERROR_DATA. Only mac_address
            // maps to CMD_ERROR_ADDRESS.
            if (new_address.Length != 6)
            {
                status = BulidCmdStatus.CMD_ERROR_DATA;
            }
            byte[] sn_bytes = Common.StringConvertToByte(device_sn, "us-ascii");
            // The serial number must be exactly 13 ASCII bytes, filling data[2..14].
            if (sn_bytes.Length != 13)
            {
                status = BulidCmdStatus.CMD_ERROR_DATA;
            }
            byte[] date_bytes = Common.StringConvertToByte(dateTime, "us-ascii");
            if (date_bytes.Length > 8)
            {
                status = BulidCmdStatus.CMD_ERROR_DATA;
            }
            if (status != BulidCmdStatus.CMD_OK)
            {
                return null;
            }
            // The body is 29 bytes: a length byte of 28, the code, the serial at 2..14, the new
            // address at 15..20, and the zero-padded date (at most 8 bytes) at 21..28.
            byte[] data = new byte[29];
            data[0] = (byte)(data.Length - 1);
            data[1] = (byte)(CMD.CMD_STDI);
            Array.Copy(sn_bytes, 0, data, 2, sn_bytes.Length);
            Array.Copy(new_address, 0, data, 15, 6);
            Array.Copy(date_bytes, 0, data, 21, date_bytes.Length);
            return Common.BuildCommand(mac_address, data);
        }

        /// <summary>
        /// 构建CMD_CSRS指令包
        /// </summary>
        /// <param name="status">命令状态</param>
        /// <returns></returns>
        public static byte[] Bulid_CMD_CSRS(out BulidCmdStatus status, byte[] mac_address, byte[] base_address, string base_name, int channel, int sign_status)
        {
            status = BulidCmdStatus.CMD_OK;
            if (mac_address.Length != 6)
            {
                status = BulidCmdStatus.CMD_ERROR_ADDRESS;
            }
            byte[] basename_bytes = Common.StringConvertToByte(base_name, "us-ascii");
            if (basename_bytes.Length > 8)
            {
                status = BulidCmdStatus.CMD_ERROR_DATA;
            }
            if (status != BulidCmdStatus.CMD_OK)
            {
                return null;
            }
            // The body is 18 bytes: a length byte of 17, the code, the base address at 2..7, the
            // base name at 8..15, the channel at 16, and the sign status at 17.
            byte[] data = new byte[18];
            data[0] = (byte)(data.Length - 1);
            data[1] = (byte)(CMD.CMD_CSRS);
            // base_address is not length-checked. Array.Copy throws ArgumentException if it holds
            // fewer than 6 bytes, and only the first 6 bytes of a longer array are used.
            Array.Copy(base_address, 0, data, 2, 6);
            Array.Copy(basename_bytes, 0, data, 8, basename_bytes.Length);
            // channel and sign_status go through Convert.ToByte, which throws OverflowException
            // outside 0..255 instead of setting status.
            data[16] = Convert.ToByte(channel);
            data[17] = Convert.ToByte(sign_status);
            return Common.BuildCommand(mac_address, data);
        }

        /// <summary>
        /// 构建CMD_BDOK指令包
        /// </summary>
        /// <param name="status">命令状态</param>
        /// <returns></returns>
        public static byte[] Bulid_CMD_BDOK(out BulidCmdStatus status, byte[] mac_address)
        {
            status = BulidCmdStatus.CMD_OK;
            if (mac_address.Length != 6)
            {
                status = BulidCmdStatus.CMD_ERROR_ADDRESS;
            }
            if (status != BulidCmdStatus.CMD_OK)
            {
                return null;
            }
            byte[] data = new byte[2];
            data[0] = (byte)(data.Length - 1);
            data[1] = (byte)CMD.CMD_BDOK;
            return Common.BuildCommand(mac_address, data);
        }

        /// <summary>
        /// 构建CMD_WCMD指令包
        /// </summary>
        /// <param name="status">命令状态</param>
        /// <returns></returns>
        public static byte[] Bulid_CMD_WCMD(out BulidCmdStatus status, byte[] mac_address, byte time)
        {
            status = BulidCmdStatus.CMD_OK;
            if (mac_address.Length != 6)
            {
                status = BulidCmdStatus.CMD_ERROR_ADDRESS;
            }
            if (status != BulidCmdStatus.CMD_OK)
            {
                return null;
            }
            // The body is 3 bytes: a length byte of 2, the code, and the raw time byte.
            byte[] data = new byte[3];
            data[0] = (byte)(data.Length - 1);
            data[1] = (byte)CMD.CMD_WCMD;
            data[2] = time;
            return Common.BuildCommand(mac_address, data);
        }

        /// <summary>
        /// 构建CMD_RSCM指令包
        /// </summary>
        /// <param name="status">命令状态</param>
        /// <returns></returns>
        public static byte[] Bulid_CMD_RSCM(out BulidCmdStatus status, byte[] mac_address, byte[] repeateData)
        {
            status = BulidCmdStatus.CMD_OK;
            if (mac_address.Length != 6)
            {
                status = BulidCmdStatus.CMD_ERROR_ADDRESS;
            }
            // The source must be a 64-byte buffer. Its byte 8 is read as the count L of bytes to
            // copy, starting from offset 9.
            if (repeateData.Length != 64)
            {
                status = BulidCmdStatus.CMD_ERROR_DATA;
            }
            if (status != BulidCmdStatus.CMD_OK)
            {
                return null;
            }
            // The body is L + 2 bytes. For L = 5 it is 7 bytes, data[0] = 6, and source bytes
            // 9..13 land at data[2..6]. L must be at most 55, or the copy would run past the
            // 64-byte source and Array.Copy throws.
            byte[] data = new byte[repeateData[8] + 2];
            data[0] = (byte)(data.Length - 1);
            data[1] = (byte)CMD.CMD_RSCM;
            Array.Copy(repeateData, 9, data, 2, (int)repeateData[8]);
            return Common.BuildCommand(mac_address, data);
        }

        #endregion

        #region 通用方法

        /// <summary>
        /// byte 转换 byte
        /// </summary>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <returns></returns>
        public static byte CorrcetTypeByte(int value1, int value2)
        {
            // Each value is written as binary text padded to at least 4 digits, and the two
            // strings are joined, so value1 becomes the high nibble and value2 the low nibble. For
            // 2 and 3, "0010" + "0011" parses to 0x23, which is 35.
            string y1 = Convert.ToString(value1, 2).PadLeft(4, '0');//获取二进值为1011字符串,且前面补0够4位
            string y2 = Convert.ToString(value2, 2).PadLeft(4, '0');//获取二进值为1011字符串,且前面补0够4位
            string my = y1 + y2;
            // The nibble split holds only for values 0..15. A larger or negative value lengthens
            // its string (a negative int gives 32 digits) and shifts the fields. If the joined
            // text then exceeds 255, Convert.ToByte throws OverflowException; for example, 16 and
            // 0 give "100000000", which is 256.
            return Convert.ToByte(my, 2);
        }

        #endregion
    }
}
