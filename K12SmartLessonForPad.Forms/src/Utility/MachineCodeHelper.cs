/*
 * Produces a per-machine identifier string. GetMachineCode returns a GUID kept in a file under a
 * hidden, system-flagged folder at the root of the drive the application starts from. The file is
 * written on the first call and read back on later calls, so the value stays the same across runs
 * as long as the file survives. GetOldMachineCode instead joins the WMI processor ID with the
 * volume serial number of the first logical disk. Errors are logged and returned as empty strings
 * rather than thrown.
 */
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Utility;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.Utility
{
    public class MachineCodeHelper
    {
        const string rootFolder = ".SmartLessonConfig";
        const string MachineCodeFolder = "MachineCode.record";
        static MachineCodeHelper instance;
        private MachineCodeHelper()
        { }
        /// <summary>
        /// Created on first access and shared afterwards; the class keeps no other state.
        /// </summary>
        public static MachineCodeHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MachineCodeHelper();
                }
                return instance;
            }
        }

        private string MachineCodeFullFilePath
        {
            get
            {
                // For a startup path of C:\App\bin this gives
                // C:\.SmartLessonConfig\MachineCode.record.
                return Path.Combine(Path.GetPathRoot(Application.StartupPath), rootFolder, MachineCodeFolder);
            }
        }

        private string GetCPUNumber()
        {
            try
            {
                string cpuid = " ";
                using (ManagementClass mcProc = new ManagementClass("Win32_Processor"))
                {
                    // With several processor instances, the last one enumerated sets the result.
                    foreach (ManagementObject mo in mcProc.GetInstances())
                    {
                        cpuid = mo.Properties["ProcessorId"].Value.ToString();
                        mo.Dispose();
                    }
                }
                return cpuid.ToString();
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("获取处理器信息失败", ex);
                return string.Empty;
            }
        }


        private string GetDiskVolumeSerialNumber()
        {
            try
            {
                List<string> lst = GetLogicalDisk();
                ManagementClass cimobject1 = new ManagementClass("Win32_NetworkAdapterConfiguration");
                // Builds a WMI object path keyed on the first disk name, for example
                // win32_logicaldisk.deviceid="C:".
                ManagementObject mo = new ManagementObject("win32_logicaldisk.deviceid=\"" + lst.FirstOrDefault() + "\"");
                mo.Get();
                return mo.GetPropertyValue("VolumeSerialNumber").ToString();
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("获取盘符数据失败", ex);
                return string.Empty;
            }
        }

        private List<string> GetLogicalDisk()
        {
            List<string> lst = new List<string>();

            ManagementObjectSearcher searcher = new ManagementObjectSearcher(new SelectQuery("select * from win32_logicaldisk"));

            foreach (ManagementObject mo in searcher.Get())
            {
                // Name holds the drive letter with its colon, such as "C:".
                lst.Add(mo["Name"].ToString());
            }
            return lst;
        }

        /// <summary>
        /// 获取
        /// </summary>
        public string GetOldMachineCode()
        {
            String cpuNumber = GetCPUNumber();
            String diskSerialNumer = GetDiskVolumeSerialNumber();


            if (String.IsNullOrWhiteSpace(cpuNumber) || String.IsNullOrWhiteSpace(diskSerialNumer))
            {
                // When both parts are blank, only the CPU message is logged, because the second
                // check is an else-if.
                if (String.IsNullOrWhiteSpace(cpuNumber))
                {
                    LoggerManager.LogInstance.Error("获取CPU序号失败");
                }
                else if (String.IsNullOrWhiteSpace(diskSerialNumer))
                {
                    LoggerManager.LogInstance.Error("获取磁盘序号失败");
                }
                return String.Empty;
            }

            // Joined with no separator, so the result is the processor ID immediately followed by
            // the volume serial.
            string machineCode = cpuNumber + diskSerialNumer;
            return machineCode;
        }

        public string GetMachineCode()
        {
            return CreateOrGetLocalMachineCode();
        }


        private string CreateOrGetMachineCode()
        {
            try
            {
                // Opens HKLM\SOFTWARE\K12, creating the keys if needed; this usually needs
                // administrator rights, and failure falls through to the catch.
                RegistryKey subKey = Registry.LocalMachine.CreateSubKey("SOFTWARE").CreateSubKey("K12");
                if (subKey.GetValue("MachineGuid") == null)
                {
                    subKey.SetValue("MachineGuid", Guid.NewGuid().ToString());
                }
                return subKey.GetValue("MachineGuid").ToString();
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
                return string.Empty;
            }
        }

        private string CreateOrGetLocalMachineCode()
        {
            try
            {
                // The folder must exist before WriteAllText, which does not create directories.
                CheckConfigFloder();
                if (!File.Exists(MachineCodeFullFilePath))
                {
                    string code = Guid.NewGuid().ToString();
                    File.WriteAllText(MachineCodeFullFilePath, code);
                }
                // Returns the file contents exactly as stored, with no trimming or format check.
                return File.ReadAllText(MachineCodeFullFilePath);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }

            return string.Empty;
        }

        private void CheckConfigFloder()
        {
            string folder = Path.Combine(Path.GetPathRoot(Application.StartupPath), rootFolder);
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            // Existing attributes are kept and System and Hidden are added on every call, even
            // when the folder already existed.
            FileAttributes attr = File.GetAttributes(folder);

            File.SetAttributes(folder, attr | FileAttributes.System | FileAttributes.Hidden);
        }
    }
}
