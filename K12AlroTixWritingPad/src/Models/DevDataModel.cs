/*
 * Copies the WIFICLIENTINFO header out of a client-data pointer and uses its infoType to parse the
 * payload that follows. Pen, key and answer-key packets go to DevDrawDataModel, DevKeyDataModel
 * and DevAnswerKeyDataModel, whose constructors read the payload and log it. For barcode packets
 * only a pointer to the payload is kept in ptrValue, and the other types are read for the header
 * alone.
 */
using K12AlroTixWritingPad.Interops;
using System;
using System.Runtime.InteropServices;

namespace K12AlroTixWritingPad.Models
{
    public class DevDataModel
    {
        /// <summary>
        /// 客戶端數據
        /// </summary>
        public WIFICLIENTINFO clientInfo;
        /// <summary>
        /// 掃碼
        /// </summary>
        public IntPtr ptrValue;
        public DevDataModel(IntPtr pclt)
        {
            int length = 0;
            clientInfo = (WIFICLIENTINFO)Marshal.PtrToStructure(pclt, typeof(WIFICLIENTINFO));
            // The payload starts right after the header, and Marshal.SizeOf depends on pointer
            // size. It is 24 bytes in a 64-bit process (8 for pClient, 4 for infoType, 6 for
            // penPkt, 2 padding, 4 for nkey) and 20 in a 32-bit one.
            length = Marshal.SizeOf(clientInfo);
            switch (clientInfo.infoType)
            {
                /// <summary>
                /// 筆跡數據
                /// </summary>
                case enumClientInfoType.CIT_PEN:
                    {
                        DevDrawDataModel devDrawData = new DevDrawDataModel("", pclt, length);
                        break;
                    }
                /// <summary>
                /// 按鍵信息
                /// </summary>
                case enumClientInfoType.CIT_PK:
                    {
                        DevKeyDataModel devKeyData = new DevKeyDataModel(pclt,length);
                        break;
                    }
                /// <summary>
                /// 筆按鍵信息
                /// </summary>
                case enumClientInfoType.CIT_VK:
                    break;
                /// <summary>
                /// 圓形按鍵信息
                /// </summary>
                case enumClientInfoType.CIT_PENK:
                    break;
                /// <summary>
                /// 設備名稱
                /// </summary>
                case enumClientInfoType.CIT_DEVNAME:
                    break;
                /// <summary>
                /// 設備編號
                /// </summary>
                case enumClientInfoType.CIT_DEVNO:
                    break;
                /// <summary>
                /// 條碼
                /// </summary>
                case enumClientInfoType.CIT_DEVBARCODE:
                    {
                        // Only the address is kept and no bytes are copied, so the barcode has to
                        // be read from it while the native buffer behind pclt is still valid.
                        ptrValue = new IntPtr(pclt.ToInt64() + length);
                        break;
                    }
                /// <summary>
                /// UID
                /// </summary>
                case enumClientInfoType.CIT_DEVUID:
                    break;
                /// <summary>
                /// 答題按鍵
                /// </summary>
                case enumClientInfoType.CIT_ANS_KEY:
                    {
                      DevAnswerKeyDataModel devAnswerKeyData = new DevAnswerKeyDataModel(pclt,length);
                        break;
                    }
                /// <summary>
                /// 在作答狀態下，發送筆峰與面板遥控器數據上報信息
                /// </summary>
                case enumClientInfoType.CIT_ANS_SIGNAL:
                    break;
                default:
                    break;
            }
        }
    }
}
