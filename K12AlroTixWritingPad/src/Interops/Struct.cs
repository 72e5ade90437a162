using System;
using System.Runtime.InteropServices;

namespace K12AlroTixWritingPad.Interops
{
    /// <summary>
    /// 設備類型
    /// </summary>
    public enum enumTabletType
    {
        /// <summary>
        /// K12 Pad
        /// </summary>
        TT_A503 = 0,
        /// <summary>
        /// 先科 Pad
        /// </summary>
        TT_ET0A4 = 1,
        /// <summary>
        /// 天剛 Pad
        /// </summary>
        TT_A402 = 2
    }

    /// <summary>
    /// 設備工作模式定義
    /// </summary>
    public enum enumTabletMode
    {
        /// <summary>
        /// Values are passed to the native library as ints and must keep these numbers.
        /// </summary>
        TM_SUSPEND = 0,//暫停
        TM_WRITE = 1,//批改
        TM_KEY = 2,//答題
        TM_COMB = 3,//混合酬載
        // Names the teacher-side code uses, on the modes above: a pad starts (and goes back) in
        // combined mode, answers questions and rushes with keys, and writes while shown.
        Init = TM_COMB,
        TABLET_MODE_NORMAL = TM_COMB,
        Question = TM_KEY,
        Rush = TM_KEY,
        TABLET_MODE_GROUP_SHOW = TM_WRITE
    }

    /// <summary>
    /// 作業狀態定義
    /// </summary>
    public enum enumAnsStatus
    {
        /// <summary>
        /// Sent after the answer types to open answering.
        /// </summary>
        AS_START = 0,//開始
        AS_STOP = 1,//暫停
        AS_END = 2,//結束
        StopSerialResponse = AS_END,
        ANS_DIS = AS_STOP
    }

    /// <summary>
    /// 客戶端數據 類型
    /// </summary>
    public enum enumClientInfoType
    {
        /// <summary>
        /// Selects which part of the data that follows a WIFICLIENTINFO is meaningful.
        /// </summary>
        CIT_PEN = 0,//筆跡數據
        CIT_PK = 1,//作答數據
        CIT_VK = 2,//組合按鍵信息
        CIT_PENK = 3,//11個頇色按鍵
        CIT_DEVNAME = 4,//設置名稱
        CIT_DEVNO = 5,//設備編號
        CIT_DEVBARCODE = 6,//條碼信息
        CIT_DEVUID = 7,//UID
        CIT_ANS_KEY = 8,//客戶端的數字按鍵信息
        CIT_ANS_SIGNAL = 9,//在作答狀態下，發送筆峰與面板遥控器數據上報信息
        CLIENT_UPDATE_PROPERTY = CIT_PEN,//其他書寫板轉來的筆跡
    }

    /// <summary>
    /// 作業類型定義
    /// </summary>
    public enum enumAnsType
    {
        /// <summary>
        /// Numeric values go to the native side as ints; keep them unchanged.
        /// </summary>
        AT_NONE = -1,
        AT_SUBJECTIVE = 0,//主觀題（不是選擇題一律歸為主觀題）
        AT_JUDGMENT = 1, //判斷題
        AT_SINGLE_OPT = 2,//單選題
        AT_MULTI_OPT = 3,//複選題
        AT_RUSHED_ANS = 4,//搶答
        Undefine = AT_NONE,
        SingleChoice = AT_SINGLE_OPT
    }

    /// <summary>
    /// 筆跡數據 結構
    /// </summary>
    [StructLayoutAttribute(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct PENPACKET
    {
        /// <summary>
        /// Field order and size must match the native layout: three 16-bit values, six bytes.
        /// </summary>
        public UInt16 x;//筆頭x坐標
        public UInt16 y;//筆頭y坐標
        public UInt16 pre;//筆頭壓力值【0-1024】
    }

    /// <summary>
    /// 連接的客戶端資訊
    /// </summary>
    [StructLayoutAttribute(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct WIFICLIENT
    {
        /// <summary>
        /// The byte arrays are fixed at 20, 20, 20 and 16 bytes inline; changing a size shifts
        /// every later field.
        /// </summary>
        public uint skt;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public byte[] clientMac;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public byte[] clientUid;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public byte[] clientName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]      
        public byte[] clientBarcode;//該條碼需要進行對比字母一致，且後2-5位數相同，前面相差10時才能發送該學生的作業
        /// <summary>
        /// Marshalled as 4-byte Win32 BOOL by default since no MarshalAs is given.
        /// </summary>
        public bool isConnected;//是否連網
        public bool isShakeHand;//是否握手
        public ushort x;
        public ushort y;
        public ushort pre;
        IntPtr precvBuffer;

    }

    /// <summary>
    /// 客戶端連接數據
    /// </summary>
    [StructLayoutAttribute(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct WIFICLIENTINFO
    {
        /// <summary>
        /// Layout matters because pad data models read extra bytes right after this struct's
        /// marshalled size.
        /// </summary>
        public IntPtr pClient;
        public enumClientInfoType infoType;
        public PENPACKET penPkt;
        public int nkey;
    }
}
