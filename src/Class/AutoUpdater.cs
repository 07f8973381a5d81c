/*
 * Launches the external updater PPupdwz.exe from the Module folder beside the application, passing
 * a language switch built from the UI language in the shared AppConfig resource. CheckNow starts
 * it with only that switch, while Check also adds a delay in days derived from a frequency index.
 */
using System;

using System.Diagnostics;
using System.Reflection;

namespace FoneSign.Class
{
    class AutoUpdater
    {
        /// <summary>
        /// Initialized on first use of the class, so Application.Current must already hold a
        /// resource keyed "AppConfig" by then.
        /// </summary>
        static AppConfig g_config = (AppConfig)System.Windows.Application.Current.FindResource("AppConfig");
        /// <summary>
        /// Maps the UI language to a Windows language identifier written in hex; any other language
        /// yields just "-lang" with no code after it.
        /// </summary>
        private static String GetLangParam()
        {
            String retCode = "";

            switch (g_config.UILang)
            {
                case (int)eLangID.LANGID_CHT: //ChineseTrad
                    retCode = "0404"; //zh-TW
                    break;

                case (int)eLangID.LANGID_CHS: //ChineseSimp
                    retCode = "0804"; //zh-CN
                    break;

                case (int)eLangID.LANGID_ENG: //English
                    retCode = "0409"; //en-US
                    break;

                case (int)eLangID.LANGID_JPN:
                    retCode = "0411";
                    break;

                default:
                    break;
            }

            return "-lang" + retCode;
        }

        public static void CheckNow() 
        {
            System.Diagnostics.Process iProcess = new System.Diagnostics.Process();
            // StartupPath is the folder of the running executable, so the updater is looked for in
            // its Module subfolder.
            iProcess.StartInfo.WorkingDirectory = System.Windows.Forms.Application.StartupPath + "\\Module";
            iProcess.StartInfo.FileName = "PPupdwz.exe";
            iProcess.StartInfo.Arguments = "";
            iProcess.StartInfo.Arguments += GetLangParam();
            iProcess.Start();
        }

        public static void Check(int CheckFrequence)
        {
            // Frequency 0 to 3 maps to 1, 7, 14 or 30 days; any other index keeps 0. For example
            // index 1 with English produces the arguments "-lang0409 -delayDay7".
            int delayDay = 0;
            switch (CheckFrequence)
            {
                case 0: //1 day
                    delayDay = 1;
                    break;

                case 1: // 7 days
                    delayDay = 7;
                    break;

                case 2: // 14 Day
                    delayDay = 14;
                    break;

                case 3: // 30 Day
                    delayDay = 30;
                    break;

                default:
                    break;
            }

            System.Diagnostics.Process iProcess = new System.Diagnostics.Process();
            iProcess.StartInfo.WorkingDirectory = System.Windows.Forms.Application.StartupPath + "\\Module";
            iProcess.StartInfo.FileName = "PPupdwz.exe";
            iProcess.StartInfo.Arguments = "";
            iProcess.StartInfo.Arguments += GetLangParam() + " ";
            iProcess.StartInfo.Arguments += "-delayDay" + delayDay.ToString();
            
            try
            {
                // Unlike CheckNow, a refusal to launch the updater is swallowed here instead of
                // reaching the caller.
                iProcess.Start();
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // It is ok if the updater.exe is rejected to run
            }
        }
    }
}
