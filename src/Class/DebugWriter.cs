using System;
using System.IO;

namespace FoneSign.Class
{
    /// <summary>
    /// Debug log of the program. Nothing is written until DebugOn is called (-debug, or an
    /// unhandled exception); from then on every line goes with its time to Debug.log in the
    /// roaming SollaNo\FoneSign folder. The worker threads log too, so writes are serialised.
    /// </summary>
    public static class DebugWriter
    {
        private static readonly object g_Lock = new object();
        private static bool g_bDebugOn = false;

        public static void DebugOn()
        {
            g_bDebugOn = true;
        }

        public static void WriteLog(string strLog)
        {
            if (!g_bDebugOn)
            {
                return;
            }
            string strFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\SollaNo\\FoneSign";
            lock (g_Lock)
            {
                Directory.CreateDirectory(strFolder);
                File.AppendAllText(strFolder + "\\Debug.log", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + strLog + Environment.NewLine);
            }
        }
    }
}
