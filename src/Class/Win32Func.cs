/*
 * Groups the P/Invoke declarations and constants that other code uses for device-change
 * notification, language lookup, shell launch and debug output, and adds two pieces of logic of
 * its own. SendKeys builds keystrokes from keybd_event calls, and three methods set, test and
 * remove one named value under the per-user Run key. The registry methods share RunKeyPath, so
 * SetAutoStart followed by IsAutoStartEnabled with the same name and command gives true, and
 * UnSetAutoStart removes that value again.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace FoneSign.Class
{
    /// <summary>
    /// The Windows calls the program makes, the keys it sends to the focused window, and its
    /// entry under the current user's Run key.
    /// </summary>
    public static class Win32Func
    {
        /// <summary>
        /// The message code a window receives for device changes, and two event codes that come
        /// with it as its wParam.
        /// </summary>
        public const int WM_DEVICECHANGE = 0x0219;
        public const int DBT_DEVICEARRIVAL = 0x8000;
        public const int DBT_DEVICEREMOVECOMPLETE = 0x8004;

        const string RunKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Run";

        const uint KEYEVENTF_KEYUP = 0x0002;
        const byte VK_RETURN = 0x0D;
        const byte VK_CONTROL = 0x11;
        const byte VK_V = 0x56;

        public enum DBT
        {
            DEVTYP_DEVICEINTERFACE = 0x00000005
        }

        public enum DEVICE_NOTIFY : uint
        {
            DEVICE_NOTIFY_WINDOW_HANDLE = 0x00000000
        }

        public enum ShowCommands
        {
            SW_SHOWNORMAL = 1
        }

        /// <summary>
        /// Sequential Unicode layout matches the native structure, where dbcc_name is only the
        /// first wide character of a name that continues in memory past the end of the struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct DEV_BROADCAST_DEVICEINTERFACE
        {
            public int dbcc_size;
            public int dbcc_devicetype;
            public int dbcc_reserved;
            public Guid dbcc_classguid;
            public char dbcc_name;
        }

        /// <summary>
        /// The common header of every device broadcast; dbch_DeviceType, for example
        /// DEVTYP_DEVICEINTERFACE, tells which larger structure the pointer really holds.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct DEV_BROADCAST_HDR
        {
            public int dbch_Size;
            public int dbch_DeviceType;
            public int dbch_Reserved;
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern uint RegisterWindowMessageW(string lpString);

        [DllImport("kernel32.dll")]
        public static extern ushort GetSystemDefaultUILanguage();

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern void OutputDebugString(string lpOutputString);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation, string lpFile,
                                                 string lpParameters, string lpDirectory, ShowCommands nShowCmd);

        /// <summary>
        /// The filter is passed as a raw pointer, so the caller must marshal a
        /// DEV_BROADCAST_DEVICEINTERFACE with dbcc_size set into unmanaged memory; SetLastError
        /// lets Marshal.GetLastWin32Error explain a zero handle.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr RegisterDeviceNotification(IntPtr hRecipient, IntPtr NotificationFilter, uint Flags);

        [DllImport("user32.dll")]
        static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, UIntPtr dwExtraInfo);

        /// <summary>
        /// Sends "{PASTE}" as Ctrl+V or "{ENTER}" as Enter to the focused window, count times.
        /// Other keys are not sent.
        /// </summary>
        public static void SendKeys(string keys, int count)
        {
            // A count of zero or less sends nothing.
            for (int i = 0; i < count; i++)
            {
                switch (keys)
                {
                    case "{PASTE}":
                        // Ctrl must already be down when V goes down and be released after it, or
                        // the target sees a plain v instead of a paste.
                        keybd_event(VK_CONTROL, 0, 0, UIntPtr.Zero);
                        keybd_event(VK_V, 0, 0, UIntPtr.Zero);
                        keybd_event(VK_V, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                        keybd_event(VK_CONTROL, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                        break;
                    case "{ENTER}":
                        keybd_event(VK_RETURN, 0, 0, UIntPtr.Zero);
                        keybd_event(VK_RETURN, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
                        break;
                    // The unsupported string is logged once per pass, so a count of 3 writes three
                    // lines while logging is on.
                    default:
                        DebugWriter.WriteLog("{Win32Func}[SendKeys]...not supported : " + keys);
                        break;
                }
            }
        }

        public static void SetAutoStart(string name, string command)
        {
            // CreateSubKey opens the key for writing, creating it if absent, and SetValue
            // overwrites any existing value of that name.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RunKeyPath))
            {
                key.SetValue(name, command);
            }
        }

        public static bool IsAutoStartEnabled(string name, string command)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RunKeyPath))
            {
                // A missing value, or one that is not a string, gives null through the as cast and
                // so false; the match is exact and case-sensitive, and a null command throws.
                return key != null && command.Equals(key.GetValue(name) as string);
            }
        }

        public static void UnSetAutoStart(string name)
        {
            // Opened writable so DeleteValue may act; false makes a missing value no error.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RunKeyPath, true))
            {
                if (key != null)
                {
                    key.DeleteValue(name, false);
                }
            }
        }
    }
}
