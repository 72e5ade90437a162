using System;
using System.Runtime.InteropServices;

namespace K12AnswerAdapter
{
    /// <summary>
    /// 设备状态改变的结构体
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal struct DEV_BROADCAST_DEVICEINTERFACE
    {
        /// <summary>
        /// 创建该结构体实例的大小
        /// </summary>
        public uint dbcc_size;

        /// <summary>
        /// 设备类型
        /// </summary>
        public uint dbcc_devicetype;

        /// <summary>
        /// 保留
        /// </summary>
        public uint dbcc_reserved;

        /// <summary>
        /// 设备类型的GUID
        /// </summary>
        public Guid dbcc_classguid;

        /// <summary>
        /// 设备名称
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
        public string dbcc_name;
    }


    /// <summary>
    /// Fields must keep this order, matching the leading fields of DEV_BROADCAST_DEVICEINTERFACE,
    /// so the device type can be read before choosing the full structure.
    /// </summary>
    internal struct DEV_BROADCAST_HDR
    {
        public uint dbch_size;
        public uint dbch_devicetype;
        public uint dbch_reserved;
    };
}
