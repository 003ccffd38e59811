//----------------------------------------------------------------------- 
// PURPOSE 
//  Class representing SPA support functions
//---------------------------------------------------------------------

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

using VeltaRen;


namespace spalib
{
    [Serializable]
    public class CriteriaInputItem
    {
        private List<CriteriaInput> input;
        public List<CriteriaInput> Input
        {
            get { return input; }
            set { input = value; }
        }

        private string criteriaName;
        public string CriteriaName
        {
            get { return criteriaName; }
            set { criteriaName = value; }
        }
    }

    public class TraceManager
    {
        /// <summary>
        /// Appends to spa.log in a folder named by Globals.ApplicationTitle under the user's
        /// application data directory; FileShare.ReadWrite lets other processes open the log while
        /// this stream holds it.
        /// </summary>
        public static void SetupListeners()
        {
            const string logname = "\\spa.log";
            // The title must name an existing folder, because FileStream does not create missing
            // directories.
            string logPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Globals.ApplicationTitle + logname);
            FileStream stream = new FileStream(logPath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
            TextWriterTraceListener traceListener = new TextWriterTraceListener(stream);
            Trace.Listeners.Add(traceListener);
            // AutoFlush pushes each trace write straight to the file, so entries survive an abrupt
            // exit.
            Trace.AutoFlush = true;
        }    
    }
}
