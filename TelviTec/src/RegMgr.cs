/*
 * Writes Windows registry values under HKLM and reports the outcome as text. The text is "success"
 * or the exception message, which Main prints as the result. Without administrator rights, opening
 * a key for writing throws, and that message is returned.
 */
using Microsoft.Win32;
using System;

namespace TelviTec
{
    class RegMgr
    {
        public static string RegisterLongPath()
        {
            try
            {
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\FileSystem", true);
                if (rk != null)
                {
                    // The string "1" is converted to the number 1 and stored as a DWORD. A key
                    // that cannot be found is skipped, yet the method still reports success.
                    rk.SetValue(@"LongPathsEnabled", "1", RegistryValueKind.DWord);
                    rk.Close();
                }
                return "success";
            }
            catch (Exception ex)
            {
                return ex.Message;

            }
        }
        public static string RegisterShare()
        {
            try
            {
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System", true);
                if (rk != null)
                {
                    rk.SetValue(@"LocalAccountTokenFilterPolicy", "1", RegistryValueKind.DWord);
                    rk.Close();
                }
                // If this second key throws, the value already written above stays in place and
                // only the error message is returned.
                rk = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Lsa", true);
                if (rk != null)
                {
                    rk.SetValue(@"RestrictAnonymous", "1", RegistryValueKind.DWord);
                    rk.Close();
                }
                return "success";
            }
            catch (Exception ex)
            {
                return ex.Message;

            }
        }
    }
}
