/*
 * Declares P/Invoke bindings for six functions exported by GetComputerInfo.dll in the Module
 * folder; each returns a raw IntPtr that callers interpret themselves.
 */
using System;
using System.Runtime.InteropServices;


namespace FoneSign.Class
{
    public class GetComputerInfo
    {
        /// <summary>
        /// These constants hold the same path that the DllImport attributes spell out as literals.
        /// </summary>
        const string foldername = "\\Module\\";
        const string dllname = "\\Module\\GetComputerInfo.dll";

        //DLL 別忘了放入專案擺放路徑喔

        [DllImport("\\Module\\GetComputerInfo.dll", CharSet = CharSet.Unicode)]

        public static extern IntPtr GetOSVersion();



        [DllImport("\\Module\\GetComputerInfo.dll", CharSet = CharSet.Unicode)]

        public static extern IntPtr GetProcessor();

        [DllImport("\\Module\\GetComputerInfo.dll", CharSet = CharSet.Unicode)]

        public static extern IntPtr GetSystemLanguage();

        [DllImport("\\Module\\GetComputerInfo.dll", CharSet = CharSet.Unicode)]

        public static extern IntPtr GetMemoryLoad();

        [DllImport("\\Module\\GetComputerInfo.dll", CharSet = CharSet.Unicode)]

        public static extern IntPtr GetAvaliableMemory();

        [DllImport("\\Module\\GetComputerInfo.dll", CharSet = CharSet.Unicode)]

        public static extern IntPtr GetTotalMemory();
    }
}
