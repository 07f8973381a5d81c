using System;
using System.IO;

namespace FoneSign.Class
{
    /// <summary>
    /// Debug log of the program. Nothing is written until DebugOn is called (-debug, or an
    /// unhandled exception); from then on every line goes with its time to Debug.log in the
    /// roaming SollaNo\FoneSign folder, which DebugOn makes. The worker threads log too, so
    /// writes are serialised.
    /// </summary>
    public static class DebugWriter
    {
        private static readonly object g_Lock = new object();
        private static string g_strLogPath = null;

        public static void DebugOn()
        {
            string strFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\SollaNo\\FoneSign";
            Directory.CreateDirectory(strFolder);
            g_strLogPath = strFolder + "\\Debug.log";
        }

        public static void WriteLog(string strLog)
        {
            if (g_strLogPath == null)
            {
                return;
            }
            lock (g_Lock)
            {
                File.AppendAllText(g_strLogPath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + strLog + Environment.NewLine);
            }
        }
    }
}
