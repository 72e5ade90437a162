/*
 * Turns one received serial frame into a typed result model. The frame has its MAC address, start
 * address and length already removed. Analyza_BASE_CMD reads the first byte as the command code
 * and hands the frame to one Analyze_CMD_* parser. For commands 0x03, 0x06, 0x08 and 0x0A, the
 * flag argument picks between a parser that decodes answers into text and a _NEW parser that keeps
 * raw bytes or half-step scores. Each parser reads fields at fixed byte offsets and sets Status
 * true on success. If an exception is thrown, the parser sets Status false and puts a hex dump of
 * the frame in ErrorMsg. The two AnalyzeAnswer overloads decode raw answer bytes later, using a
 * question type per byte.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace K12AnswerAdapter
{
    /// <summary>
    /// Holds no state: every member is static, and the address argument is passed through unchanged
    /// as the model's MacAddress.
    /// </summary>
    public class AnalyzeCommond
    {
        /// <summary>
        /// 解析串口获取的命令（接听完整的一帧数据）
        /// </summary>
        /// <param name="address">硬件地址</param>
        /// <param name="data">接听到的一帧数据（不含MAC地址，起始地址，长度）</param>
        /// <returns></returns>
        public static BaseModel Analyza_BASE_CMD(byte[] address, byte[] data, bool flag = false)
        {
            #region ACKO

            //ACK 命令响应，收到不同命令的反馈，第二个字节有区分
            //CNBI模块广播自身硬件信息的反馈
            if (data[0] == 0xFF)
            {
                // The command byte data[0] is read before any try block, so an empty data array
                // throws IndexOutOfRangeException out of this method; the caller must pass a frame
                // of at least one byte. Both ACK codes are answered by reading data[1] as the
                // acknowledged command.
                return Analyze_CMD_ACKO(address, data);
            }

            #endregion
            #region ACKE

            //ACK 命令响应，收到不同命令的反馈，第二个字节有区分
            if (data[0] == 0xFE)
            {
                // 0xFE frames carry an error code after the acknowledged command byte, unlike the
                // 0xFF frames above.
                return Analyze_CMD_ACKE(address, data);
            }

            #endregion
            #region SDWK
            
            //发送工作信息
            if (data[0] == 0x03)
            {
                // flag is only consulted for SDWK, SDGD, SDCM and SDEX; every other command code
                // ignores it.
                if (flag)
                {
                    // The _NEW variant keeps the answer bytes raw in Result instead of turning
                    // them into letter strings. This lets the caller decode them later with
                    // AnalyzeAnswer once the question types are known.
                    return Analyze_CMD_SDWK_NEW(address, data);
                }
                return Analyze_CMD_SDWK(address, data);
            }

            #endregion
            #region SDGD

            //发送工作信息
            if (data[0] == 0x06)
            {
                if (flag)
                {
                    return Analyze_CMD_SDGD_NEW(address, data);
                }
                // The default SDGD parser turns each result byte into text itself; the _NEW
                // variant keeps the bytes raw.
                return Analyze_CMD_SDGD(address, data);
            }

            #endregion
            #region SDCM

            //发送工作信息
            if (data[0] == 0x08)
            {
                if (flag)
                {
                    return Analyze_CMD_SDCM_NEW(address, data);
                }
                // The default SDCM parser gives whole-number results only, while the _NEW variant
                // also decodes the half-step bit.
                return Analyze_CMD_SDCM(address, data);

            }

            #endregion
            #region SDEX

            //发送工作信息
            if (data[0] == 0x0A)
            {
                if (flag)
                {
                    return Analyze_CMD_SDEX_NEW(address, data);
                }
                // The default SDEX parser turns data[1] into option letters, while the _NEW
                // variant stores the byte as is.
                return Analyze_CMD_SDEX(address, data);
            }

            #endregion
            #region SDBI
            //发送工作信息
            if (data[0] == 0x0E)
            {
                // The commands from here on have a single parser each, whatever flag is.
                return Analyze_CMD_SDBI(address, data);
            }

            #endregion
            #region RESI

            //工作次数耗尽后，一键重启，接收设备序列号命令
            if (data[0] == 0x11)
            {
                return Analyze_CMD_RESI(address, data);
            }

            #endregion
            #region REUI

            //一键重置的返回命令 为最后一次设置的学生ID信息
            if (data[0] == 0x16)
            {
                return Analyze_CMD_REUI(address, data);
            }

            #endregion
            #region FDBI

            //查找基站命令
            if (data[0] == 0x18)
            {
                return Analyze_CMD_FDBI(address, data);
            }

            #endregion
            #region CNSG

            //CNSG 连接应答器命令
            if (data[0] == 0x22)
            {
                return Analyze_CMD_CNSG(address, data);
            }

            #endregion
            #region WCMD

            //WCMD 写配置命令
            if (data[0] == 0x25)
            {
                return Analyze_CMD_WCMD(address, data);
            }

            #endregion
            #region WCHR

            //WCHR 命令
            if (data[0] == 0x26)
            {
                return Analyze_CMD_WCHR(address, data);
            }

            #endregion
            #region DVOL

            //DVOL 获取电池电量的返回命令
            if (data[0] == 0x30)
            {
                return Analyze_CMD_DVOL(address, data);
            }

            #endregion
            // Unknown command codes produce null instead of a model with Status false, so callers
            // must null-check before reading Status.
            return null;
        }
        /// <summary>
        /// 解析ACKO命令
        /// </summary>
        /// <param name="address">硬件地址</param>
        /// <param name="data">接听到的一帧数据（不含MAC地址，起始地址，长度）</param>
        /// <returns></returns>
        public static ACKOModel Analyze_CMD_ACKO(byte[] address, byte[] data)
        {
            // The model is created before the try block so that a partly filled model, with Status
            // false, can still be returned when parsing fails.
            ACKOModel model = new ACKOModel();
            try
            {
                model.MacAddress = address;
                // For ACK frames, Cmd holds the command being acknowledged (data[1]), not the 0xFF
                // code itself.
                model.Cmd = data[1];
                model.Status = true;
                //返回CNBI名称
                if (model.Cmd == 0x0C)
                {
                    // Only an acknowledgement of command 0x0C carries a name, and all bytes after
                    // the second one are decoded as GBK text. Any other acknowledged command
                    // leaves Name unset.
                    model.Name = Common.ByteConvertToString(data.Skip(2).ToArray(), "gbk");
                }
            }
            catch (Exception ex)
            {
                model.Status = false;
                // The error text holds the exception message plus the whole frame as
                // space-separated hex, so a bad frame can be inspected from the log alone.
                model.ErrorMsg = "[解析ACKO错误]" + ex.Message + Environment.NewLine + Common.ByteConvertToHexStr(data, ' ');
            }
            return model;
        }

        /// <summary>
        /// 解析ACKE命令
        /// </summary>
        /// <param name="address">硬件地址</param>
        /// <param name="data">接听到的一帧数据（不含MAC地址，起始地址，长度）</param>
        /// <returns></returns>
        public static ACKEModel Analyze_CMD_ACKE(byte[] address, byte[] data)
        {
            ACKEModel model = new ACKEModel();
            try
            {
                model.MacAddress = address;
                model.Cmd = data[1];
                // ErrorCode is the raw third byte widened to int, giving a range of 0–255. A frame
                // shorter than three bytes throws and ends up with Status false.
                model.ErrorCode = Convert.ToInt32(data[2]);
                model.Status = true;

            }
            catch (Exception ex)
            {
                model.Status = false;
                model.ErrorMsg = "[解析ACKE错误]" + ex.Message + Environment.NewLine + Common.ByteConvertToHexStr(data, ' ');
            }
            return model;
        }

        /// <summary>
        /// 解析SDWK命令
        /// </summary>
        /// <param name="address">硬件地址</param>
        /// <param name="data">接听到的一帧数据（不含MAC地址，起始地址，长度）</param>
        /// <returns></returns>
        public static SDWKModel Analyze_CMD_SDWK(byte[] address, byte[] data)
        {
            SDWKModel model = new SDWKModel();
            try
            {
                model.MacAddress = address;
                model.Cmd = data[0];
                // The layout is: byte 0 command, bytes 1–14 work name in GBK, byte 15 work count,
                // byte 16 page byte, then one answer byte per question. Take(14) does not throw on
                // a short frame; the First() calls below do.
                model.WorkName = Common.ByteConvertToString(data.Skip(1).Take(14).ToArray(), "gbk");
                // Skip(n).First() throws InvalidOperationException when the frame has n bytes or
                // fewer. The catch block turns that into Status false, so a frame needs at least
                // 17 bytes here.
                model.WorkCount = Convert.ToInt32(data.Skip(15).First());
                byte page = data.Skip(16).First();
                // The page byte packs two 4-bit numbers. For example, 0x32 gives AllPage = (0x30)
                // >> 4 = 3 and Page = 0x02 = 2, so each value is in the range 0–15.
                model.AllPage = (page & 0xF0) >> 4;//需要右移4位//与0xF0取总页数
                model.Page = page & 0x0F;//与0x0F取第几页
                //解析答案数据
                model.Answers = new List<string>();
                // Each remaining byte is one question's answer, and the list keeps the same order
                // as the bytes. A frame that ends right after the page byte gives an empty list,
                // not an error.
                foreach (byte item in data.Skip(17).ToArray())
                {
                    string answer = string.Empty;
                    // The binary string is written with the most significant bit first, so string
                    // index 0 is bit 0x80 (A) and index 7 is bit 0x01 (错).
                    string binstr = Convert.ToString(item, 2).PadLeft(8, '0');
                    // Multiple choice is possible: every set bit adds its label. For example, 0x90
                    // = "10010000" builds "A,D," and becomes "A,D" after trimming, while 0x02
                    // gives "对" and 0x00 gives "".
                    for (int i = 0; i < 8; i++)
                    {
                        int s = Convert.ToInt32(binstr.Substring(i, 1));
                        if (i == 0 && s == 1)
                        {
                            answer += "A,";
                        }
                        else if (i == 1 && s == 1)
                        {
                            answer += "B,";
                        }
                        else if (i == 2 && s == 1)
                        {
                            answer += "C,";
                        }
                        else if (i == 3 && s == 1)
                        {
                            answer += "D,";
                        }
                        else if (i == 4 && s == 1)
                        {
                            answer += "E,";
                        }
                        else if (i == 5 && s == 1)
                        {
                            answer += "F,";
                        }
                        else if (i == 6 && s == 1)
                        {
                            answer += "对,";
                        }
                        else if (i == 7 && s == 1)
                        {
                            answer += "错,";
                        }
                    }
                    // Trim removes the trailing comma left by the last label. A byte with no bits
                    // set ends as an empty string, so unanswered questions still take up a slot in
                    // the list.
                    string resultanser = answer.Trim(',');
                    if (String.IsNullOrEmpty(resultanser))
                    {
                        resultanser = "";
                    }
                    model.Answers.Add(resultanser);
                }
                model.Status = true;
            }
            catch (Exception ex)
            {
                model.Status = false;
                model.ErrorMsg = "[解析SDWK错误]" + ex.Message + Environment.NewLine + Common.ByteConvertToHexStr(data, ' ');
            }
            return model;
        }

        /// <summary>
        /// 解析SDWK命令
        /// </summary>
        /// <param name="address">硬件地址</param>
        /// <param name="data">接听到的一帧数据（不含MAC地址，起始地址，长度）</param>
        /// <returns></returns>
        public static SDWKModel Analyze_CMD_SDWK_NEW(byte[] address, byte[] data)
        {
            SDWKModel model = new SDWKModel();
            try
            {
                model.MacAddress = address;
                model.Cmd = data[0];
                // The new layout adds a course byte at offset 1 and shortens the name to 3 GBK
                // bytes at offsets 2–4. This moves the work count to byte 5, the page byte to byte
                // 6 and the answers to byte 7 onward.
                model.Course = data[1];
                model.WorkName = Common.ByteConvertToString(data.Skip(2).Take(3).ToArray(), "gbk");
                model.WorkCount = Convert.ToInt32(data.Skip(5).First());
                byte page = data.Skip(6).First();
                model.AllPage = (page & 0xF0) >> 4;//需要右移4位//与0xF0取总页数
                model.Page = page & 0x0F;//与0x0F取第几页
                //解析答案数据
                model.Result = new List<byte>();
                // The answer bytes are kept raw. The caller turns them into text with
                // AnalyzeAnswer, which needs a question type for each byte.
                model.Result.AddRange(data.Skip(7).ToArray());
                model.Status = true;
            }
            catch (Exception ex)
            {
                model.Status = false;
                model.ErrorMsg = "[解析SDWK错误]" + ex.Message + Environment.NewLine + Common.ByteConvertToHexStr(data, ' ');
            }
            return model;
        }

        /// <summary>
        /// 解析SDGD命令
        /// </summary>
        /// <param name="address">硬件地址</param>
        /// <param name="data">接听到的一帧数据（不含MAC地址，起始地址，长度）</param>
        /// <returns></returns>
        public static SDGDModel Analyze_CMD_SDGD(byte[] address, byte[] data)
        {
            SDGDModel model = new SDGDModel();
            try
            {
                model.MacAddress = address;
                // site is a running read offset. Each field read moves it forward by its width, so
                // an optional field can change where the data after it starts.
                int site = 0;

                model.Cmd = data[site];
                site += 1;

                model.WorkName = Common.ByteConvertToString(data.Skip(site).Take(14).ToArray(), "gbk");
                site += 14;

                model.WorkCount = Convert.ToInt32(data.Skip(site).First());//工作ID
                site += 1;

                byte page = data.Skip(site).First();//第几页
                site += 1;
                model.AllPage = (page & 0xF0) >> 4;//需要右移4位//与0xF0取总页数
                model.Page = page & 0x0F;//与0x0F取第几页

                // Only page 0 carries a 6-byte ASCII StudentNum after the page byte. The result
                // bytes therefore start at offset 23 on page 0 and at offset 17 on every other
                // page.
                if (model.Page == 0)	//如果是第0页，还要获取参考答案
                {
                    model.StudentNum = Common.ByteConvertToString(data.Skip(site).Take(6).ToArray(), "us-ascii");
                    site += 6;
                }

                model.CorrectResult = new List<string>();
                //解析数据
                foreach (byte item in data.Skip(site).ToArray())
                {
                    string answer = string.Empty;
                    // Result bytes are decoded as 0x7F → "Y", 0x7E → "N" and 0x00 → "" (not set).
                    // Any other value is a number offset by one, so 0x05 gives "4" and 0x01 gives
                    // "0". In this method, an unset answer is an empty string, not "0".
                    int s = Convert.ToInt32(item);
                    if (s == 0x7F)
                    {
                        answer = "Y";
                    }
                    else if (s == 0x7E)
                    {
                        answer = "N";
                    }
                    else if (s == 0x00)
                    {
                        answer = "";
                    }
                    else
                    {
                        // 0x80–0xFF fall into this branch too and give "127"–"254", because the
                        // top bit is not treated specially here.
                        answer = (s - 1).ToString();
                    }
                    model.CorrectResult.Add(answer);
                }
                model.Status = true;
            }
            catch (Exception ex)
            {
                model.Status = false;
                model.ErrorMsg = "[解析SDGD错误]" + ex.Message + Environment.NewLine + Common.ByteConvertToHexStr(data, ' ');
            }
            return model;
        }

        /// <summary>
        /// 解析SDGD命令
        /// </summary>
        /// <param name="address">硬件地址</param>
        /// <param name="data">接听到的一帧数据（不含MAC地址，起始地址，长度）</param>
        /// <returns></returns>
        public static SDGDModel Analyze_CMD_SDGD_NEW(byte[] address, byte[] data)
        {
            SDGDModel model = new SDGDModel();
            try
            {
                model.MacAddress = address;
                int site = 0;

                // The post-increments read the command from byte 0 and the course from byte 1,
                // leaving site at 2 for the 3-byte name.
                model.Cmd = data[site++];
                model.Course = data[site++];
                model.WorkName = Common.ByteConvertToString(data.Skip(site).Take(3).ToArray(), "gbk");
                site += 3;

                model.WorkCount = Convert.ToInt32(data.Skip(site).First());//工作ID
                site += 1;

                byte page = data.Skip(site).First();//第几页
                site += 1;
                model.AllPage = (page & 0xF0) >> 4;//需要右移4位//与0xF0取总页数
                model.Page = page & 0x0F;//与0x0F取第几页

                // The same page-0 rule as the old layout applies, but from a shifted base. The
                // results start at offset 13 on page 0 and at offset 7 on other pages.
                if (model.Page == 0)	//如果是第0页，还要获取参考答案
                {
                    model.StudentNum = Common.ByteConvertToString(data.Skip(site).Take(6).ToArray(), "us-ascii");
                    site += 6;
                }

                //解析数据
                model.Result = new List<byte>();

                // Result bytes are stored without decoding, so the Y/N/number mapping is left to
                // AnalyzeAnswer.
                model.Result.AddRange(data.Skip(site).ToArray());

                model.Status = true;
            }
            catch (Exception ex)
            {
                model.Status = false;
                model.ErrorMsg = "[解析SDGD错误]" + ex.Message + Environment.NewLine + Common.ByteConvertToHexStr(data, ' ');
            }
            return model;
        }

        /// <summary>
        /// 解析SDCM命令
        /// </summary>
        /// <param name="address">硬件地址</param>
        /// <param name="data">接听到的一帧数据（不含MAC地址，起始地址，长度）</param>
        /// <returns></returns>
        public static SDCMModel Analyze_CMD_SDCM(byte[] address, byte[] data)
        {
            SDCMModel model = new SDCMModel();
            try
            {
                model.MacAddress = address;
                model.Cmd = data[0];
                // The layout is fixed: byte 0 command, bytes 1–6 ASCII student number, byte 7
                // question number (0–255), byte 8 result byte. The frame needs at least 9 bytes,
                // or the First() calls throw.
                model.StudentNum = Common.ByteConvertToString(data.Skip(1).Take(6).ToArray(), "us-ascii");
                model.QuestionNo = Convert.ToInt32(data.Skip(7).First());
                int s = Convert.ToInt32(data.Skip(8).First());
                if (s == 0x7F)
                {
                    model.CorrectResult = "Y";
                }
                else if (s == 0x7E)
                {
                    model.CorrectResult = "N";
                }
                else if (s == 0x00)
                {
                    //无设置答案
                    model.CorrectResult = "0";
                }
                else
                {
                    // For example, 0x0B gives "10". Any byte of 0x80 or above is also just reduced
                    // by one, with no half step.
                    model.CorrectResult = (s - 1).ToString();
                }
                model.Status = true;
            }
            catch (Exception ex)
            {
                model.Status = false;
                model.ErrorMsg = "[解析SDCM错误]" + ex.Message + Environment.NewLine + Common.ByteConvertToHexStr(data, ' ');
            }
            return model;
        }


        /// <summary>
        /// 解析SDCM命令
        /// </summary>
        /// <param name="address">硬件地址</param>
        /// <param name="data">接听到的一帧数据（不含MAC地址，起始地址，长度）</param>
        /// <returns></returns>
        public static SDCMModel Analyze_CMD_SDCM_NEW(byte[] address, byte[] data)
        {
            SDCMModel model = new SDCMModel();
            try
            {
                model.MacAddress = address;
                model.Cmd = data[0];
                model.StudentNum = Common.ByteConvertToString(data.Skip(1).Take(6).ToArray(), "us-ascii");
                model.QuestionNo = Convert.ToInt32(data.Skip(7).First());
                byte bdata = data.Skip(8).First();

                string result = string.Empty;
                int s = Convert.ToInt32(bdata);
                // The bit string is needed so that the top bit can be split off from the 7-bit
                // value in the numeric branch below.
                string bitData = Convert.ToString(bdata, 2).PadLeft(8, '0');

                if (s == 0x7F)
                {
                    result = "Y";
                }
                else if (s == 0x7E)
                {
                    result = "N";
                }
                else if (s == 0x00)
                {
                    //无设置答案
                    result = "0";
                }
                else
                {
                    // The low seven bits hold the value plus one, and the top bit adds half a
                    // point. For example, 0x85 = "10000101" gives value 5 and result "4.5", while
                    // 0x05 gives "4". The decimal separator comes from the current culture,
                    // because double.ToString is used.
                    int value = Convert.ToInt32(bitData.Substring(1, 7), 2);
                    // The Y/N/zero checks above compare the whole byte, so 0xFF is not "Y": it
                    // reaches this branch and decodes as 126.5.
                    if (bitData.Substring(0, 1) == "0")
                    {
                        result = (value - 1).ToString();
                    }
                    else
                    {
                        result = (value - 1 + 0.5).ToString();
                    }
                }
                model.CorrectResult = result;
                model.Status = true;
            }
            catch (Exception)
            {
                model.Status = false;
            }
            return model;
        }

        /// <summary>
        /// 解析SDEX命令
        /// </summary>
        /// <param name="address">硬件地址</param>
        /// <param name="data">接听到的一帧数据（不含MAC地址，起始地址，长度）</param>
        /// <returns></returns>
        public static SDEXModel Analyze_CMD_SDEX(byte[] address, byte[] data)
        {
            SDEXModel model = new SDEXModel();
            try
            {
                model.MacAddress = address;
                model.Cmd = data[0];
                // data[1] is a single answer byte, decoded with the same
                // most-significant-bit-first mapping as SDWK. For example, 0xC0 gives "A,B" and
                // 0x01 gives "错".
                string bit = Convert.ToString(data[1], 2).PadLeft(8, '0'); ;
                string answer = string.Empty;
                for (int i = 0; i < 8; i++)
                {
                    int s = Convert.ToInt32(bit.Substring(i, 1));
                    if (i == 0 && s == 1)
                    {
                        answer += "A,";
                    }
                    else if (i == 1 && s == 1)
                    {
                        answer += "B,";
                    }
                    else if (i == 2 && s == 1)
                    {
                        answer += "C,";
                    }
                    else if (i == 3 && s == 1)
                    {
                        answer += "D,";
                    }
                    else if (i == 4 && s == 1)
                    {
                        answer += "E,";
                    }
                    else if (i == 5 && s == 1)
                    {
                        answer += "F,";
                    }
                    else if (i == 6 && s == 1)
                    {
                        answer += "对,";
                    }
                    else if (i == 7 && s == 1)
                    {
                        answer += "错,";
                    }
                }
                // A byte with no bits set gives an empty Answer, and Status is still true.
                model.Answer = answer.Trim(',');
                model.Status = true;
            }
            catch (Exception ex)
            {
                model.Status = false;
                model.ErrorMsg = "[解析SDEX错误]" + ex.Message + Environment.NewLine + Common.ByteConvertToHexStr(data, ' ');
            }
            return model;
        }

        /// <summary>
        /// 解析SDEX命令
        /// </summary>
        /// <param name="address">硬件地址</param>
        /// <param name="data">接听到的一帧数据（不含MAC地址，起始地址，长度）</param>
        /// <returns></returns>
        public static SDEXModel Analyze_CMD_SDEX_NEW(byte[] address, byte[] data)
        {
            SDEXModel model = new SDEXModel();
            try
            {
                model.MacAddress = address;
                model.Cmd = data[0];
                // The answer byte is stored as is, and its meaning is left to the caller, for
                // example through AnalyzeAnswer.
                model.Result = data[1];
                model.Status = true;
            }
            catch (Exception ex)
            {
                model.Status = false;
                model.ErrorMsg = "[解析SDEX错误]" + ex.Message + Environment.NewLine + Common.ByteConvertToHexStr(data, ' ');
            }
            return model;
        }

        /// <summary>
        /// 解析SDBI命令
        /// </summary>
        /// <param name="address">硬件地址</param>
        /// <param name="data">接听到的一帧数据（不含MAC地址，起始地址，长度）</param>
        /// <returns></returns>
        public static SDBIModel Analyze_CMD_SDBI(byte[] address, byte[] data)
        {
            SDBIModel model = new SDBIModel();
            try
            {
                model.MacAddress = address;
                model.Cmd = data[0];
                //设备序列号
                model.BaseSN = Common.ByteConvertToHexStr(data.Skip(1).Take(12).ToArray(), ' ');
                //设备实际MAC地址
                model.Address = data.Skip(13).Take(6).ToArray();
                //生产日期
                model.ProductionDate = Common.ByteConvertToString(data.Skip(19).Take(8).ToArray(), "us-ascii");
                //硬件版本
                model.Version = Common.ByteConvertToString(data.Skip(27).Take(11).ToArray(), "us-ascii");
                //射频信道
                model.Channel = Convert.ToInt32(data.Skip(38).Take(1).ToArray().First());
                //无线名称
                model.BaseName = Common.ByteConvertToString(data.Skip(39).Take(8).ToArray(), "us-ascii");
                //无线功率
                model.BasePower = Common.ByteConvertToHexStr(data.Skip(47).Take(2).ToArray(), ' ');
                // RepeatTime is the raw byte at offset 49, widened to int (0–255), and it is the
                // last field read from the frame.
                model.RepeatTime = Convert.ToInt32(data.Skip(49).First());
                model.Status = true;
            }
            catch (Exception ex)
            {
                model.Status = false;
                model.ErrorMsg = "[解析SDBI错误]" + ex.Message + Environment.NewLine + Common.ByteConvertToHexStr(data, ' ');
            }
            return model;
        }

        /// <summary>
        /// 解析RESI命令
        /// </summary>
        /// <param name="address">硬件地址</param>
        /// <param name="data">接听到的一帧数据（不含MAC地址，起始地址，长度）</param>
        /// <returns></returns>
        public static RESIModel Analyze_CMD_RESI(byte[] address, byte[] data)
        {
            RESIModel model = new RESIModel();
            try
            {
                model.MacAddress = address;
                model.Cmd = data[0];
                //设备序列号
                model.DeviceSN = Common.ByteConvertToString(data.Skip(1).Take(13).ToArray(), "us-ascii");
                //设备实际MAC地址
                model.Address = data.Skip(14).Take(6).ToArray();
                //生产日期
                model.ProductionDate = Common.ByteConvertToString(data.Skip(20).Take(8).ToArray(), "us-ascii");
                // No First() or indexer is used past data[0], so the slices here do not throw on a
                // short frame by themselves. A truncated frame gives shorter fields rather than an
                // index error.
                model.Status = true;
            }
            catch (Exception ex)
            {
                model.Status = false;
                model.ErrorMsg = "[解析RESI错误]" + ex.Message + Environment.NewLine + Common.ByteConvertToHexStr(data, ' ');
            }
            return model;
        }

        /// <summary>
        /// 解析REUI命令
        /// </summary>
        /// <param name="address">硬件地址</param>
        /// <param name="data">接听到的一帧数据（不含MAC地址，起始地址，长度）</param>
        /// <returns></returns>
        public static REUIModel Analyze_CMD_REUI(byte[] address, byte[] data)
        {
            REUIModel model = new REUIModel();
            try
            {
                model.MacAddress = address;
                model.Cmd = data[0];
                // Fields are packed back to back: student number at bytes 1–6 in ASCII, card ID at
                // 7–24 in ASCII, and student name at 25–32 in GBK.
                model.StudentNum = Common.ByteConvertToString(data.Skip(1).Take(6).ToArray(), "us-ascii");
                model.StudentCardId = Common.ByteConvertToString(data.Skip(7).Take(18).ToArray(), "us-ascii");
                model.StudentName = Common.ByteConvertToString(data.Skip(25).Take(8).ToArray(), "gbk");
                model.Status = true;
            }
            catch (Exception ex)
            {
                model.Status = false;
                model.ErrorMsg = "[解析REUI错误]" + ex.Message + Environment.NewLine + Common.ByteConvertToHexStr(data, ' ');
            }
            return model;
        }

        /// <summary>
        /// 解析FDBI命令
        /// </summary>
        /// <param name="address">硬件地址</param>
        /// <param name="data">接听到的一帧数据（不含MAC地址，起始地址，长度）</param>
        /// <returns></returns>
        public static FDBIModel Analyze_CMD_FDBI(byte[] address, byte[] data)
        {
            FDBIModel model = new FDBIModel();
            try
            {
                model.MacAddress = address;
                // Only the command byte is read. Any payload after it is ignored, so the frame
                // just confirms a reply arrived from this address.
                model.Cmd = data[0];

                model.Status = true;
            }
            catch (Exception ex)
            {
                model.Status = false;
                model.ErrorMsg = "[解析FDBI错误]" + ex.Message + Environment.NewLine + Common.ByteConvertToHexStr(data, ' ');
            }
            return model;
        }

        /// <summary>
        /// 解析CNSG命令
        /// </summary>
        /// <param name="address">硬件地址</param>
        /// <param name="data">接听到的一帧数据（不含MAC地址，起始地址，长度）</param>
        /// <returns></returns>
        public static CNSGModel Analyze_CMD_CNSG(byte[] address, byte[] data)
        {
            CNSGModel model = new CNSGModel();
            try
            {
                model.MacAddress = address;
                model.Cmd = data[0];
                //设备序列号
                model.DeviceSN = Common.ByteConvertToString(data.Skip(1).Take(13).ToArray(), "us-ascii");
                // 当前学生学号
                model.StudentNum = Common.ByteConvertToString(data.Skip(14).Take(6).ToArray(), "us-ascii");
                model.Status = true;
            }
            catch (Exception ex)
            {
                model.Status = false;
                model.ErrorMsg = "[解析CNSG错误]" + ex.Message + Environment.NewLine + Common.ByteConvertToHexStr(data, ' ');
            }
            return model;
        }

        /// <summary>
        /// 解析WCMD命令
        /// </summary>
        /// <param name="address">硬件地址</param>
        /// <param name="data">接听到的一帧数据（不含MAC地址，起始地址，长度）</param>
        /// <returns></returns>
        public static WCMDModel Analyze_CMD_WCMD(byte[] address, byte[] data)
        {
            WCMDModel model = new WCMDModel();
            try
            {
                model.MacAddress = address;
                // As with FDBI, only the command byte is read, so Status true means the frame
                // arrived and had at least one byte.
                model.Cmd = data[0];

                model.Status = true;
            }
            catch (Exception ex)
            {
                model.Status = false;
                model.ErrorMsg = "[解析WCMD错误]" + ex.Message + Environment.NewLine + Common.ByteConvertToHexStr(data, ' ');
            }
            return model;
        }

        /// <summary>
        /// 解析WCHR命令
        /// </summary>
        /// <param name="address">硬件地址</param>
        /// <param name="data">接听到的一帧数据（不含MAC地址，起始地址，长度）</param>
        /// <returns></returns>
        public static WCHRModel Analyze_CMD_WCHR(byte[] address, byte[] data)
        {
            WCHRModel model = new WCHRModel();
            try
            {
                model.MacAddress = address;
                model.Cmd = data[0];
                // DataId is the second byte widened to int. A one-byte frame throws here and gives
                // Status false.
                model.DataId = System.Convert.ToInt32(data[1]);

                model.Status = true;
            }
            catch (Exception ex)
            {
                model.Status = false;
                model.ErrorMsg = "[解析WCHR错误]" + ex.Message + Environment.NewLine + Common.ByteConvertToHexStr(data, ' ');
            }
            return model;
        }

        /// <summary>
        /// 解析DVOL命令
        /// </summary>
        /// <param name="address">硬件地址</param>
        /// <param name="data">接听到的一帧数据（不含MAC地址，起始地址，长度）</param>
        /// <returns></returns>
        public static DVOLModel Analyze_CMD_DVOL(byte[] address, byte[] data)
        {
            DVOLModel model = new DVOLModel();
            try
            {
                model.MacAddress = address;
                // Only the command byte is read here, and no battery value is taken from the
                // frame.
                model.Cmd = data[0];

                model.Status = true;
            }
            catch (Exception ex)
            {
                model.Status = false;
                model.ErrorMsg = "[解析DVOL错误]" + ex.Message + Environment.NewLine + Common.ByteConvertToHexStr(data, ' ');
            }
            return model;
        }

        /// <summary>
        /// 解析整个班级学生的参考答案
        /// </summary>
        /// <param name="data">学生答题数据</param>
        /// <param name="type">学生题目类型</param>
        /// <returns></returns>
        public static string[] AnalyzeAnswer(byte[] data, int[] type)
        {
            // Pairs each answer byte with the question type at the same index and returns the
            // decoded strings in the same order.
            List<string> resultlist = new List<string>();
            int? dataLength = data == null ? (int?)null : data.Length;
            int? typeLength = type == null ? (int?)null : type.Length;
            // Comparing the nullable lengths treats a length mismatch as invalid input. In that
            // case an empty array is returned instead of decoding only part of the bytes.
            if (dataLength != typeLength)
            {
                return resultlist.ToArray();
            }
            for (int i = 0; i < data.Length; i++)
            {
                // Each element is decoded on its own by the single-byte overload, so the output
                // array has one entry for each input byte.
                string result = AnalyzeAnswer(data[i], type[i]);
                resultlist.Add(result);
            }
            return resultlist.ToArray();
        }

        /// <summary>
        /// 解析学生答案
        /// </summary>
        /// <param name="data">学生答题数据</param>
        /// <param name="type">学生题目类型</param>
        /// <returns></returns>
        public static string AnalyzeAnswer(byte data, int type)
        {
            string results = string.Empty;
            // s is the whole byte used for the Y/N/zero checks, while bitData is its 8-bit binary
            // text, most significant bit first, used for bit tests.
            int s = Convert.ToInt32(data);
            //转换取16进制转2进制
            string bitData = Convert.ToString(data, 2).PadLeft(8, '0');

            // Type 3 is a numeric score: 0x7F → "Y", 0x7E → "N", 0x00 → "". Otherwise the low
            // seven bits minus one give the score, and the top bit adds 0.5.
            if (type == 3)
            {
                if (s == 0x7F)
                {
                    results = "Y";
                }
                else if (s == 0x7E)
                {
                    results = "N";
                }
                else if (s == 0x00)
                {
                    results = "";
                }
                else
                {
                    // Worked example: 0x8B = "10001011" gives low bits 11 and top bit 1, so the
                    // result is "10.5". 0x0B gives "10". The decimal separator follows the current
                    // culture.
                    int value = Convert.ToInt32(bitData.Substring(1, 7), 2);
                    if (bitData.Substring(0, 1) == "0")
                    {
                        results = (value - 1).ToString();
                    }
                    else
                    {
                        results = (value - 1 + 0.5).ToString();
                    }
                }
            }
            else if (type == 2)
            {
                // Type 2 is a yes/no question read from the two lowest bits. String index 6 is bit
                // 0x02 and means "Y"; index 7 is bit 0x01 and means "N". If both are set, Y is
                // checked first and wins, so 0x03 gives "Y". Higher bits are ignored.
                if (bitData.ElementAt(6) == '1')
                {
                    results = "Y";
                }
                else if (bitData.ElementAt(7) == '1')
                {
                    results = "N";
                }
                else
                {
                    results = "";
                }
            }
            else
            {
                //解析数据
                for (int i = 0; i < 8; i++)
                {
                    int z = Convert.ToInt32(bitData.Substring(i, 1));
                    if (i == 0 && z == 1)
                    {
                        results += "A,";
                    }
                    else if (i == 1 && z == 1)
                    {
                        results += "B,";
                    }
                    else if (i == 2 && z == 1)
                    {
                        results += "C,";
                    }
                    else if (i == 3 && z == 1)
                    {
                        results += "D,";
                    }
                    else if (i == 4 && z == 1)
                    {
                        results += "E,";
                    }
                    else if (i == 5 && z == 1)
                    {
                        results += "F,";
                    }
                    else if (i == 6 && z == 1)
                    {
                        results += "G,";
                    }
                    else if (i == 7 && z == 1)
                    {
                        results += "H,";
                    }
                }
                // Trim removes the trailing comma, and a zero byte leaves an empty string.
                results = results.Trim(',');
            }
            return results;
        }
    }
}
