/*
 * Declares the native pad service as static P/Invoke bindings. They cover service lifetime (init,
 * startup, shutdown, clean), tuning (sleep timeout, heartbeat, client limit), callback
 * registration, and commands aimed at one pad identified by a MAC byte array. Every binding uses
 * the cdecl convention, ANSI strings and SetLastError, and returns an int status that
 * WritePadManager casts to enumReturnState. A byte array goes in as a pointer to its first
 * element, with a separate length telling the library how many bytes to read, and an enum
 * parameter passes as its int value. Data comes back only through the two registered callback
 * delegates.
 */
using System;
using System.Runtime.InteropServices;

namespace K12AlroTixWritingPad.Interops
{
    /// <summary>
    /// The optional parameters are C# defaults filled in at the call site, not native defaults. A
    /// call to ugWifiServerConfig without a port passes 6000, and ugWifiSendStudentInfo without a
    /// length passes 0. For ugWifiMultiAnswer, the type and index arrays are matched by position
    /// and nLength gives the count. WritePadManager sets the sleep timeout and heartbeat before
    /// ugWifiInit and ugWifiStartup. It registers the callbacks only after startup succeeds, and
    /// calls ugWifiClean only after ugWifiShutdown returns success.
    /// </summary>
    public class WritePadInterop
    {
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="nType"></param>
        /// <returns></returns>
        [DllImport(Constants.dll_name, EntryPoint = Constants.dll_init, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ugWifiInit(enumTabletType nType);

        /// <summary>
        /// 清除狀態
        /// </summary>
        /// <returns></returns>
        [DllImport(Constants.dll_name, EntryPoint = Constants.dll_clean, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ugWifiClean();

        /// <summary>
        /// 網絡啟動服務 啟動監聽線程
        /// </summary>
        /// <param name="nPort">監聽端口,默認從6000開始監聽</param>
        /// <returns></returns>
        [DllImport(Constants.dll_name, EntryPoint = Constants.dll_startup, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ugWifiStartup(int nPort);

        /// <summary>
        /// 停止網絡服務
        /// </summary>
        /// <returns></returns>
        [DllImport(Constants.dll_name, EntryPoint = Constants.dll_shutdown, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ugWifiShutdown();

        /// <summary>
        /// 註冊回調函數 -- 連接狀態通知
        /// </summary>
        /// <param name="lpDevNotifyProc">接收回調函數地址</param>
        /// <returns></returns>
        [DllImport(Constants.dll_name, EntryPoint = Constants.dll_devcb, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ugWifiRegisterDevCallback(DevNotifyAction lpDevNotifyProc);

        /// <summary>
        /// 註冊回調函數 -- 客戶端數據
        /// </summary>
        /// <param name="lpDataProc">接收回調函數地址</param>
        /// <returns></returns>
        [DllImport(Constants.dll_name, EntryPoint = Constants.dll_datacb, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ugWifiRegisterDataCallback(DevDataAction lpDataProc);

        /// <summary>
        /// 發送命令
        /// </summary>
        /// <param name="pCmd"></param>
        /// <param name="nLength"></param>
        /// <param name="lpClient"></param>
        /// <returns></returns>
        [DllImport(Constants.dll_name, EntryPoint = Constants.dll_sendcmd, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ugWifiSendCommand(byte[] pCmd, int nLength, IntPtr lpClient);

        /// <summary>
        /// 設置休眠時間
        /// </summary>
        /// <param name="nMin">休眠時長，單位分鐘，在指定的時長內無響應的客戶端將會被刪除</param>
        /// <returns></returns>
        [DllImport(Constants.dll_name, EntryPoint = Constants.dll_sleeptm, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ugWifiSetSleepTimeout(int nMin);

        /// <summary>
        /// 設置最大客戶端數
        /// </summary>
        /// <param name="nCount">要設置的最大客戶端數量</param>
        /// <returns></returns>
        [DllImport(Constants.dll_name, EntryPoint = Constants.dll_maxclt, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ugWifiSetMaxClient(int nCount);

        /// <summary>
        /// 設置心跳間隔
        /// </summary>
        /// <param name="nSec">設置心跳時間間隔，單位秒，筆則在該時間間隔內未發送任何數據將被判為掉線，需要重新握手鏈接。通知中的心跳間隔要大於此時間間隔</param>
        /// <returns></returns>
        [DllImport(Constants.dll_name, EntryPoint = Constants.dll_heartintl, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ugWifiSetHeartInterval(int nSec);

        /// <summary>
        /// 發送學生信息
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="name"></param>
        /// <param name="nNoLow"></param>
        /// <param name="nNoHigh"></param>
        /// <param name="nLength"></param>
        /// <returns></returns>
        [DllImport(Constants.dll_name, EntryPoint = Constants.dll_stuinfo, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ugWifiSendStudentInfo(byte[] uid,
            byte[] name, int nNoLow = 0, int nNoHigh = 0, int nLength = 0);

        /// <summary>
        /// 發送學校名稱信息
        /// </summary>
        [DllImport(Constants.dll_name, EntryPoint = Constants.dll_schlinfo, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ugWifiSendSchoolInfo(byte[] uid,
            byte[] name, int nLength);

        /// <summary>
        /// 配置服務器
        /// </summary>
        [DllImport(Constants.dll_name, EntryPoint = Constants.dll_servercfg, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ugWifiServerConfig(byte[] ip,
            int nLength = 0, ushort usPort = 6000);

        /// <summary>
        /// 配置網絡
        /// </summary>
        [DllImport(Constants.dll_name, EntryPoint = Constants.dll_networkcfg, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ugWifiNetWorkConfig(byte[] ssid,
            byte[] pswd, int nSsidLength = 0, int nPswdLength = 0);

        /// <summary>
        /// 發送設備信息
        /// </summary>
        /// <param name="mac"></param>
        /// <param name="name"></param>
        /// <param name="nLength"></param>
        /// <returns></returns>
        [DllImport(Constants.dll_name, EntryPoint = Constants.dll_sdevinfo, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ugWifiSetDevInfo(byte[] mac,
            byte[] name, int nLength = 0);

        /// <summary>
        /// 獲取設備名稱命令
        /// </summary>
        /// <param name="mac"></param>
        /// <returns></returns>
        [DllImport(Constants.dll_name, EntryPoint = Constants.dll_gdevname, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ugWifiGetDevName(byte[] mac);

        /// <summary>
        /// 設置設備的工作模式
        /// </summary>
        /// <param name="nMode">工作模式</param>
        /// <param name="mac"></param>
        /// <returns></returns>
        [DllImport(Constants.dll_name, EntryPoint = Constants.dll_stbmode, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ugWifiSetTabletMode(enumTabletMode nMode, byte[] mac);

        /// <summary>
        /// 設置指定設備的作答題型
        /// </summary>
        /// <param name="nType"></param>
        /// <param name="nIndex"></param>
        /// <param name="mac"></param>
        /// <returns></returns>
        [DllImport(Constants.dll_name, EntryPoint = Constants.dll_sanstp, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ugWifiSetAnsType(enumAnsType nType, int nIndex, byte[] mac);

        /// <summary>
        /// 設置作答狀態
        /// </summary>
        /// <param name="nState"></param>
        /// <param name="mac"></param>
        /// <returns></returns>
        [DllImport(Constants.dll_name, EntryPoint = Constants.dll_sanssts, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ugWifiSetAnsStatus(enumAnsStatus nState, byte[] mac);

        /// <summary>
        /// 設置應答命令
        /// </summary>
        /// <param name="mac"></param>
        /// <param name="nType"></param>
        /// <returns></returns>
        [DllImport(Constants.dll_name, EntryPoint = Constants.dll_sansresp, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ugWifiSetAnsResponse(byte[] mac, int nType);

        /// <summary>
        /// 發送條形碼命令
        /// </summary>
        /// <param name="mac"></param>
        /// <returns></returns>
        [DllImport(Constants.dll_name, EntryPoint = Constants.dll_gbarcode, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ugWifiGetBarcode(byte[] mac);

        /// <summary>
        /// 主機推送消息
        /// </summary>
        /// <param name="info"></param>
        /// <param name="nLength"></param>
        /// <param name="mac"></param>
        /// <returns></returns>
        [DllImport(Constants.dll_name, EntryPoint = Constants.dll_ugWifiSetDisplayInfos, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ugWifiSetDisplayInfos(byte[] info, int nLength, byte[] mac);

        /// <summary>
        /// 主機下發單選題類型
        /// </summary>
        /// <param name="type">作答類型</param>
        /// <param name="nIndex">題號</param>
        /// <param name="mac">Mac地址</param>
        /// <returns></returns>
        [DllImport(Constants.dll_name, EntryPoint = Constants.dll_ugWifiSingleAnswer, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ugWifiSingleAnswer(enumAnsType type, int nIndex, byte[] mac);

        /// <summary>
        /// 主機下發多題類型
        /// </summary>
        /// <param name="type">作答類型</param>
        /// <param name="nIndex">題號陣列</param>
        /// <param name="nLength">題陣列號數</param>
        /// <param name="mac">Mac位址</param>
        /// <returns></returns>
        [DllImport(Constants.dll_name, EntryPoint = Constants.dll_ugWifiMultiAnswer, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ugWifiMultiAnswer(enumAnsType[] type, int[] nIndex, int nLength, byte[] mac);

        /// <summary>
        /// 主機下發整卷所有題目作答類型，作業下發
        /// </summary>
        /// <param name="ansType">作答類型</param>
        /// <param name="mac">Mac位址</param>
        /// <returns></returns>
        [DllImport(Constants.dll_name, EntryPoint = Constants.dll_ugWifiCommonAnswerState, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ugWifiCommonAnswerState(enumAnsStatus ansType, byte[] mac);

        #region ***** Delegate *****
        /// <summary>
        /// The library calls this with a pointer to a WIFICLIENT for a connection-state notice, and
        /// WritePadManager copies that struct with PtrToStructure and returns 0. A delegate handed
        /// to ugWifiRegisterDevCallback must stay referenced for as long as the library may call
        /// it, because the runtime frees the thunk behind a collected delegate.
        /// </summary>
        public delegate int DevNotifyAction(IntPtr client);
        /// <summary>
        /// The library calls this with a pointer to a WIFICLIENTINFO header followed by a payload
        /// that depends on infoType. The payload models read a 20-byte MAC right after the header,
        /// then a PENPACKET or an int key value, and barcode packets are located at the same
        /// offset. WritePadManager's handler reads only the header. The same lifetime rule holds
        /// for the delegate given to ugWifiRegisterDataCallback.
        /// </summary>
        public delegate int DevDataAction(IntPtr pcltInfo);
        #endregion
    }
}
