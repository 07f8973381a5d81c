using System;
using System.IO;

namespace FoneSign.Class
{
    /// <summary>
    /// The interface strings of one language ("CHT", "CHS" or "ENGLISH"), read from
    /// Lang\{language}.ini beside the exe, section [String], one ID=text line per string.
    /// </summary>
    public class StringTable
    {
        private INIFile g_Table;

        public StringTable(string strLang)
        {
            DebugWriter.WriteLog("{StringTable}[StringTable]..." + strLang);
            g_Table = new INIFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lang", strLang + ".ini"));
        }

        /// <summary>
        /// An ID the table does not hold gives "".
        /// </summary>
        public string GetStringByID(string strID)
        {
            return g_Table.Read("String", strID);
        }
    }
}
