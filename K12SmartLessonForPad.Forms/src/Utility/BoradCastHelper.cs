/*
 * Reports whether the Intel Media SDK is installed by looking for one fixed-version key under
 * HKEY_LOCAL_MACHINE, opened in the registry view that matches the OS bitness.
 */
using Microsoft.Win32;
using System;

namespace K12SmartLessonForPad.Forms.Utility
{
    /// <summary>
    /// 多屏广播帮助类
    /// </summary>
    public class BoradCastHelper
    {
        /// <summary>
        /// 检查是否安装IntelMediaSDK  
        /// </summary>
        /// <returns></returns>
        public static bool CheckIntelMediaSDK()
        {
            try
            {
                RegistryKey localMachine;
                if (Environment.Is64BitOperatingSystem)
                {
                    // Asking for the 64-bit view explicitly keeps a 32-bit process from being
                    // redirected to the WOW6432Node branch.
                    localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                }
                else
                {
                    localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                }

                return localMachine.OpenSubKey(@"SOFTWARE\Intel\MediaSDK\7.0.0000.487") != null;
            }
            catch (Exception)
            {
                // Any registry error is treated as not installed.
                return false;
            }
        }
    }
}
