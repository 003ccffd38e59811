using System;
using System.Diagnostics;
using System.IO;

namespace spalib
{
    /// <summary>
    /// Names and places the whole add-in shares, and its log.
    /// </summary>
    public class Globals
    {
        public static readonly string ApplicationTitle = "Belrovel Project Analyzer";

        /// <summary>
        /// The criteria input presets, kept in the data folder.
        /// </summary>
        public const string CriteriaInputFile = "CriteriaInputs.xml";

        /// <summary>
        /// The data folder is created when Globals is first used, before TraceManager opens the
        /// log inside it.
        /// </summary>
        static Globals()
        {
            FileUtils.createFolderIfNotExisting(DataFolder);
        }

        /// <summary>
        /// The add-in's folder under the user's application data: the license key, the scorecard
        /// copy, the presets, the log and the tools' reports go here.
        /// </summary>
        public static string DataFolder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ApplicationTitle); }
        }

        /// <summary>
        /// Writes through Trace, so the listeners that TraceManager sets up receive every line.
        /// </summary>
        public static class Log
        {
            public static void WriteLogLine(LogType type, string message)
            {
                Trace.WriteLine(DateTime.Now.ToString("s") + " " + type + ": " + message);
            }

            public static void Flush()
            {
                Trace.Flush();
            }
        }
    }
}
