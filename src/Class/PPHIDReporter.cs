/*
 * Declares P/Invoke entry points into a native HID reporting library. Open takes iVid, iPid, a
 * window handle and a message number, and returns a handle that each other import takes as its
 * first argument. The raw-data imports work on the pointer returned by GetHidRawDatasObj, and the
 * data call writes into a buffer pointer that the caller supplies.
 */
using System;
using System.Runtime.InteropServices;

namespace FoneSign.Class
{
    static class PPHIDReporter
    {
        const string foldername = "\\Module\\";
        /// <summary>
        /// The runtime loads this library when one of these imports is first called, so a missing
        /// file only shows up then, as a DllNotFoundException.
        /// </summary>
        const string dllname = "\\Module\\PPHidReporter.dll";

        [DllImport(dllname, EntryPoint = "PPOn", CharSet = CharSet.Ansi)]
        public static extern IntPtr Open(uint iVid, uint iPid, IntPtr hWnd, int iMsg);

        [DllImport(dllname, EntryPoint = "PPCn", CharSet = CharSet.Ansi)]
        public static extern void Close(IntPtr oneOpenH);

        [DllImport(dllname, EntryPoint = "PPCD")]
        public static extern int CompareDevice(IntPtr oneOpenH, IntPtr hDevice);

        [DllImport(dllname, EntryPoint = "PPGHRDO", CharSet = CharSet.Ansi)]
        public static extern IntPtr GetHidRawDatasObj(IntPtr oneOpenH);

        [DllImport(dllname, EntryPoint = "PPGHRDOL", CharSet = CharSet.Ansi)]
        public static extern int GetHidRawDatasObj_Length(IntPtr oneOpenH, IntPtr oneRawObjP);

        [DllImport(dllname, EntryPoint = "PPGHRDOD", CharSet = CharSet.Ansi)]
        public static extern int GetHidRawDatasObj_Data(IntPtr oneOpenH, IntPtr oneRawObjP, IntPtr outDataP);

        [DllImport(dllname, EntryPoint = "PPGHRDOF", CharSet = CharSet.Ansi)]
        public static extern void GetHidRawDatasObj_Free(IntPtr oneOpenH, IntPtr oneRawObjP);

        /// <summary>
        /// Sequential layout keeps SrcLang and then id in their declared order, eight bytes in all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct Data
        {
            public int SrcLang;
            public int id;
        }

        public struct BREAKPOINT
        {
            public int id;
        }
    }
}
