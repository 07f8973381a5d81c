/*
 * Wraps a native library that sends text, keeping one service id for the whole session. Init gets
 * the id from SWMG_Init and stores it in dwServiceID. SendWord and Unit pass that id to SWMG_Send
 * and SWMG_UnInit, so Init has to run before SendWord. Unit sets the id back to zero. Failures are
 * only written to the log and are never thrown.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace FoneSign.Class
{
    public class PPSendWord
    {
        const string foldername = @"\Module\";
        const string PPSendWord_Path = @"\Module\PPSendWordMG.dll";

        /// <summary>
        /// Init and Unit treat any return other than RTN_SWMG_SUCCESS as a failure and log the raw
        /// value.
        /// </summary>
        const int RTN_SWMG_SUCCESS = 1;
        const int RTN_SWMG_FAIL = 0x0C000000;
        const int RTN_SWMG_PARAM = 0x0BFFFFFF;

        /// <summary>
        /// Zero means no service. SWMG_Init fills it through the ref parameter, every later native
        /// call passes it, and Unit resets it to zero.
        /// </summary>
        uint dwServiceID =0;
        /// <summary>
        /// CharSet.Unicode makes the StringBuilder marshal as a writable wide-character buffer.
        /// </summary>
        [DllImport(PPSendWord_Path, CharSet = CharSet.Unicode)]
        public static extern int SWMG_Init(ref UInt32 pdwServiceID, StringBuilder szAppID);

        [DllImport(PPSendWord_Path)]
        public static extern int SWMG_UnInit(UInt32 dwServiceID);
        [DllImport(PPSendWord_Path)]
        private static extern int SWMG_Send(UInt32 dwServiceID, [MarshalAs(UnmanagedType.LPWStr)] string lpszwData, UInt32 uSize, Boolean bTail);

        public void Init()
        {
            DebugWriter.WriteLog("{PPSendWord}[Init]...");
            // The buffer is created with a capacity of 260 characters, and the native side
            // receives it as writable memory rather than a read-only string.
            StringBuilder strAPPID = new StringBuilder(260);
            strAPPID.Append("FoneSign"); 
            int dRet = SWMG_Init(ref dwServiceID, strAPPID);
            // On failure the id keeps whatever the native call left in it, which the next log line
            // records. Nothing stops a later SendWord.
            if (RTN_SWMG_SUCCESS != dRet)
            {
                DebugWriter.WriteLog("SWMG_Init failed!, return " + dRet.ToString());
            }
            DebugWriter.WriteLog("ServiceID :" + dwServiceID.ToString());
            DebugWriter.WriteLog("{PPSendWord}[Init]...done");

        }
        public void Unit()
        {
            DebugWriter.WriteLog("{PPSendWord}[Unit]...");
            // A zero id is only logged. SWMG_UnInit is still called with it, and the field is then
            // cleared whatever the result.
            if (dwServiceID == 0)
            {
                DebugWriter.WriteLog("dwServiceID is null");
            }
            int dRet = SWMG_UnInit(dwServiceID);
            if (RTN_SWMG_SUCCESS != dRet)
            {
                DebugWriter.WriteLog("SWMG_UnInit failed, return " + dRet.ToString());
            }
            dwServiceID = 0;
            DebugWriter.WriteLog("{PPSendWord}[Unit]...done");
        }

        /// <summary>
        /// uSize is strSend.Length, counted in UTF-16 characters rather than bytes: "abc" sends 3.
        /// A null string sends a null pointer with size 0, with bSendNow still passed as bTail.
        /// </summary>
        public void SendWord(string strSend, Boolean bSendNow = false)
        {
            DebugWriter.WriteLog("{PPSendWord}[SendWord]...");
            DebugWriter.WriteLog("Word : " + strSend + "bSendNow : " + bSendNow.ToString());
            if (strSend == null)
            {
                SWMG_Send(dwServiceID, null, 0,bSendNow);
            }
            else
            {
                SWMG_Send(dwServiceID, strSend, (UInt32)strSend.Length, bSendNow);
            }
            DebugWriter.WriteLog("{PPSendWord}[SendWord]...done");
        }
    }
}
