/*
 * Finds circular task dependencies in the active Microsoft Project plan and shows them as an HTML
 * report inside this control. A Begin click runs doit, which loads successor and predecessor
 * tables from ToolUtils, strips tasks with no predecessor entry and, pass after pass, tasks with
 * no successors, and walks paths if any tasks remain. The walk is a work list of (task uid, path
 * so far) pairs passed through ToolUtils' buffer: findChains seeds it from a pseudo task "0", and
 * surf either records a closed loop in thePaths or extends the path and writes its successors back
 * as new pairs. buildReport turns thePaths into dependencies.html, and clicking a chain link there
 * marks that chain's tasks in Project and applies a Marked filter. The two tables, processed and
 * thePaths are shared by these methods and are rebuilt in doit's order before each walk.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using spalib.gui;
using spalib.gui.scorecard;
using MSProject = Microsoft.Office.Interop.MSProject;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace spalib.tools.dependency {
    /// <summary>
    /// As an IDocument it offers only printing; the other capability checks return false and their
    /// methods do nothing.
    /// </summary>
    public class DependencyChecker: UserControl, IDocument {
        private string displayName;
        private string internalName;
        private MSProject.Project project;
        /// <summary>
        /// Task uid to the uids of its successors; rebuilt by doit, cut down in place by the
        /// trimming passes, and given the pseudo key "0" during the walk.
        /// </summary>
        private Dictionary < string, List < string > > successors;
        /// <summary>
        /// Task uid to the uids of its predecessors; lists lose members through erasePred and gain
        /// "0" in attachToFirstUnprocessed, but no key is removed.
        /// </summary>
        private Dictionary < string, List < string > > predecessors;
        /// <summary>
        /// Uids already handled by surf; null until the first attachToFirstUnprocessed call, and a
        /// task in it is never picked as a new start.
        /// </summary>
        private List < string > processed;
        /// <summary>
        /// Each loop found, as a slash-delimited path that starts and ends with the same uid, such
        /// as "/5/7/9/5/".
        /// </summary>
        private List < string > thePaths = new List < string > ();
        private string firstSuccessor;
        /// <summary>
        /// Remaining task count: taken from ToolUtils after the successor table is built, lowered
        /// by one per trimmed task and shown by the timer; zero after trimming means no loop
        /// exists.
        /// </summary>
        private int totalNodes;

        /// <summary>
        /// Jobs written to the buffer, one per seed and one per successor written by surf.
        /// </summary>
        private long totalPaths;
        /// <summary>
        /// Jobs read back from the buffer and handed to surf.
        /// </summary>
        private long numPathsChecked;
        private delegate void ShowLabelDelegate(Label lbl, string msg);
        private ToolUtils toolUtils;
        /// <summary>
        /// Passed for each optional argument of the Project COM calls that stays at its default.
        /// </summary>
        private object missing = Type.Missing;
        private string instructions = "This is the help text.";

        public DependencyChecker(MSProject._MSProject app) {
            InitializeComponent();
            project = app.ActiveProject;
            toolUtils = new ToolUtils(project, false);
            // The name carries the creation time, so checkers created at different moments get
            // different internal names.
            internalName = "Dependency Checker: " + DateTime.Now;
        }

        #region IDocument presentation methods

        public string DisplayName {
            get {
                return "Dependency Checker";
            }
            set {
                displayName = value;
            }
        } // DisplayName

        public string InternalName {
            get {
                return internalName;
            }
            set {
                internalName = value;
            }
        }

        // InternalName

        #endregion

        #region can methods

        public bool CanSave() {
            return false;
        }

        /// <summary>
        /// Printing is the one capability offered; Print hands it to the browser holding the
        /// report.
        /// </summary>
        public bool CanPrint() {
            return true;
        }

        public bool CanPrintPreview() {
            return false;
        }

        public bool CanScore() {
            return false;
        }

        public bool CanExportExcel() {
            return false;
        }

        public bool CanExportPowerPoint() {
            return false;
        }

        public bool CanCopy() {
            return false;
        }

        public bool CanEdit() {
            return false;
        }

        #endregion

        public void UpdateSettings() {

        }

        public void Save() {

        }

        /// <summary>
        /// Prints whatever the browser is showing, normally the last report; the page event
        /// arguments are not used.
        /// </summary>
        public void Print(Object sender, System.Drawing.Printing.PrintPageEventArgs e) {
            webBrowserDC.Print();
        }

        public void Score() {
        }

        public void ExportExcel(System.IO.StreamWriter writer) {
        }

        public void ExportPowerPoint(PowerPoint.Presentation objPres, string fileName) {
        }

        // This is called when another document becomes active.
        public void DeactivateDocument() {
        }

        /// <summary>
        /// Removes every task that has no key in the predecessor table, dropping it from the
        /// successor table and from all predecessor lists and counting it off totalNodes; a pass
        /// that removes nothing ends the loop. Keys are gathered first and deleted afterwards
        /// because removing from a Dictionary while enumerating its Keys throws
        /// InvalidOperationException.
        /// </summary>
        private void trimEntryNodes() {

            textBoxMessages.AppendText("First Processing Phase . . .\r\n");

            bool keepGoing = true;
            List < string > toBeDeleted = new List < string > ();
            while (keepGoing) {

                keepGoing = false;

                foreach (string key in successors.Keys) {
                    if (!predecessors.ContainsKey(key)) {
                        keepGoing = true;
                        toBeDeleted.Add(key);
                    }
                    // Pumps messages so the form stays responsive and the display timer can show
                    // the node count during long passes.
                    Application.DoEvents();
                }

                foreach (string key in toBeDeleted) {
                    successors.Remove(key);
                    erasePred(key);
                    totalNodes--;
                    Application.DoEvents();
                }
                toBeDeleted.Clear();
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Removes tasks whose successor list is empty and strikes them from every other list,
        /// which can empty further lists, so passes repeat until none is empty. For A→B→C: pass one
        /// removes C and leaves B empty, pass two removes B, pass three A, pass four finds nothing.
        /// Every task left afterwards has a nonempty successor list.
        /// </summary>
        private void trimExitNodes() {

            textBoxMessages.AppendText("Second Processing Phase . . .\r\n");

            bool keepGoing = true;
            List < string > toBeDeleted = new List < string > ();
            while (keepGoing) {
                keepGoing = false;

                foreach (string key in successors.Keys) {
                    if (successors[key].Count == 0) {
                        keepGoing = true;
                        toBeDeleted.Add(key);
                    }
                    Application.DoEvents();
                }

                foreach (string key in toBeDeleted) {
                    successors.Remove(key);
                    eraseSucc(key);
                    totalNodes--;
                    Application.DoEvents();
                }
                toBeDeleted.Clear();
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Strikes one uid from every predecessor list; a list left empty stays in the table.
        /// </summary>
        private void erasePred(string preduid) {
            foreach (string key in predecessors.Keys) {
                List < string > p = predecessors[key];
                if (p.Contains(preduid)) {
                    p.Remove(preduid);
                }
            }
        }

        /// <summary>
        /// Strikes one uid from every successor list, which is how a trimmed exit task can leave
        /// its predecessors with empty lists for the next pass.
        /// </summary>
        private void eraseSucc(string succuid) {
            foreach (string key in successors.Keys) {
                List < string > p = successors[key];
                if (p.Contains(succuid)) {
                    p.Remove(succuid);
                }
            }
        }

        /// <summary>
        /// Sets a label's text on the UI thread: from another thread it posts itself through
        /// BeginInvoke and waits on EndInvoke, so the call returns only after the label changed; on
        /// the UI thread it sets the text and forces an immediate repaint.
        /// </summary>
        private void ShowLabel(Label label, string msg) {
            if (InvokeRequired) {
                ShowLabelDelegate d = new ShowLabelDelegate(ShowLabel);
                IAsyncResult ar = BeginInvoke(d, new object[] {
                    label,
                    msg
                });
                EndInvoke(ar);
            } else {
                label.Text = msg;
                Update();
            }
        }

        /// <summary>
        /// Fires every second; ticks arrive during a check because its loops call
        /// Application.DoEvents.
        /// </summary>
        private void displayTimer_Tick(object sender, EventArgs e) {
            ShowLabel(labelTotalNodes, totalNodes.ToString());
        }

        /// <summary>
        /// Returns list from the first "/uid/" on, or list unchanged when that is absent; for
        /// "/0/3/5/7/5/" and uid 5 it gives "/5/7/5/". The slashes keep uid 5 from matching inside
        /// "/15/".
        /// </summary>
        public string trim(string list, string uid) {

            string target = "/" + uid + "/";
            int i = list.IndexOf(target);
            if (i < 0) {
                return list;
            }

            return list.Substring(i);
        }

        /// <summary>
        /// Handles one job: uid is the task reached and cp_in the path that led to it, such as
        /// "/0/3/". If uid is already on the path a loop is closed and stored; otherwise uid and
        /// any following run of single-successor, single-predecessor tasks are appended, and each
        /// successor of the run's last task is written back to the buffer with the extended path as
        /// a new job.
        /// </summary>
        public void surf(string uid, string cp_in) {
            processed.Add(uid);

            string cp;
            if (cp_in.Contains("/" + uid + "/")) {
                cp_in = cp_in + uid.ToString() + "/";
                // For cp_in "/0/5/7/9/" and uid 5 this gives "/5/7/9/5/", the loop without its
                // lead-in.
                cp = trim(cp_in, uid);
                // A loop reached again, perhaps entered at another of its tasks, is found once:
                // "/5/7/9/5/" is "/7/9/5/7/" turned round.
                string loop = cp.Substring(cp.IndexOf('/', 1));
                // The loop is stored only if no stored path of the same length has its tail inside
                // the doubled loop: for loop "/7/9/5/" the test string is "/7/9/5/7/9/5/", which
                // contains "/9/5/7/", the tail of a stored "/7/9/5/7/", so the new one counts as a
                // rotation and is skipped.
                if (!thePaths.Exists(p => p.Length == cp.Length && (loop + loop.Substring(1)).Contains(p.Substring(p.IndexOf('/', 1))))) {
                    thePaths.Add(cp);
                    textBoxMessages.AppendText("Found: " + cp + "\r\n");
                }
                // A closed loop ends this job, so the walk does not go round the same loop again
                // along this path.
                return;
            }

            //   Add me in.

            cp_in = cp_in + uid.ToString() + "/";

            //   Peek at next
            List < string > sucs = successors[uid];

            //   If we can optimze it, let's go for it.
            while (sucs != null && sucs.Count == 1) {
                // Follows a straight run: the sole successor is appended in place, with no job of
                // its own, only while it has a single predecessor and so is reachable only through
                // this task.
                uid = sucs[0];
                if (predecessors[uid].Count != 1) {
                    // A successor with several predecessors stays off the path; sucs still holds
                    // just that uid, so it goes out below as a job and its own surf call checks it
                    // for a loop.
                    break;
                }
                cp_in = cp_in + uid + "/";
                sucs = successors[uid];
                // Tasks in a run are marked processed here because they never pass through surf
                // themselves.
                processed.Add(uid);
            }
            if (sucs != null) {
                // Each successor becomes a job of two lines, uid then path, the pair findChains
                // reads back.
                foreach(string suc in sucs) {
                    toolUtils.bufferedWriteLine(suc);
                    toolUtils.bufferedWriteLine(cp_in);
                    totalPaths++;
                }
            }
        }

        /// <summary>
        /// Picks the first successor-table key not yet processed as the next start and makes the
        /// pseudo task "0" its entry point: "0" gets it as sole successor, is struck from every
        /// predecessor list left from the last start, and is added to the new start's predecessors.
        /// Returns false once every key is processed. The predecessor lookup relies on
        /// trimEntryNodes having removed every key with no predecessor entry.
        /// </summary>
        private bool attachToFirstUnprocessed() {

            if (processed == null) {
                processed = new List < string > ();
            }

            bool found = false;
            foreach(string key in successors.Keys) {
                if (!processed.Contains(key)) {
                    firstSuccessor = key;
                    found = true;
                    break;
                }
            }

            if (!found) {
                return (false);
            }

            List < string > theList = new List < string > ();
            theList.Add(firstSuccessor);
            successors["0"] = theList;
            erasePred("0");
            predecessors[firstSuccessor].Add("0");
            return (true);
        }

        private void findChains() {
            // One round per start task: the seed job ("0", "/") is written, then jobs are read in
            // pairs and passed to surf, which may write more, until the buffer returns null.
            // surf("0", "/") marks "0" processed, so the pseudo task is never picked as a start,
            // and every path begins "/0/".
            while (attachToFirstUnprocessed()) {
                textBoxMessages.AppendText("Found an unprocessed chain, creating a job . . .\r\n");
                toolUtils.bufferedWriteLine("0");
                toolUtils.bufferedWriteLine("/");
                totalPaths++;
                textBoxMessages.AppendText("Traversing paths . . .\r\n");
                string uid = toolUtils.bufferedReadLine();

                while (uid != null) {
                    numPathsChecked++;
                    string cp = toolUtils.bufferedReadLine();
                    surf(uid, cp);
                    uid = toolUtils.bufferedReadLine();
                    Application.DoEvents();
                }
            }
        }

        /// <summary>
        /// Runs one full check on the UI thread; both tables must exist before trimming, and
        /// findChains relies on the trimmed tables.
        /// </summary>
        private void doit() {
            // Each check starts afresh, with no task processed and no loop found.
            processed = null;
            thePaths.Clear();
            textBoxMessages.AppendText(DateTime.Now + "\r\n");
            textBoxMessages.AppendText("Building successor table . . .\r\n");

            // Successor Table
            successors = toolUtils.buildSuccessors();
            totalNodes = toolUtils.TotalNodes;

            textBoxMessages.AppendText("Building Predecessor Table . . .\r\n");

            // Predecessor Table
            predecessors = toolUtils.buildPredecessors();

            //   Trim the entries
            trimEntryNodes();

            //   Trim the exits
            trimExitNodes();

            // When trimming removed every task no loop can exist, so the walk is skipped and the
            // report lists zero chains.
            if (totalNodes == 0) {
                textBoxMessages.AppendText("There are no circular dependency chains in the project.");
            } else {
                //   Find Chains
                findChains();
            }

            textBoxMessages.AppendText(DateTime.Now + "\r\n");
            textBoxMessages.AppendText("Job Complete.\r\n");

            string filePath = buildReport();
            // An empty path means the report could not be written, which has been said.
            if (filePath != "") {
                // Loading the file raises webBrowserDC_Navigating, whose test lets this .html
                // address through.
                webBrowserDC.Url = new Uri(filePath);
                webBrowserDC.Refresh(WebBrowserRefreshOption.Completely);
            }
        }

        private void buttonBegin_Click(object sender, EventArgs e) {
            doit();
        }

        /// <summary>
        /// Builds an HTML page with one table per stored loop, giving project, ID, unique ID and
        /// name of each task, with Project text HTML-encoded, and returns writeFile's result: the
        /// file path, or an empty string when writing failed.
        /// </summary>
        private string buildReport() {
            StringBuilder sb = new StringBuilder();

            string timestamp = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();

            sb.AppendLine("<HTML>");
            sb.AppendLine("<HEAD>");
            sb.AppendLine("<TITLE>Belrovel Project Analyzer - Dependency Checker - " + timestamp + "</TITLE>");
            sb.AppendLine("<meta http-equiv=\"expires\" content=\"-1\" />");
            sb.AppendLine("<link href=\"spa.css\" rel=\"stylesheet\" type=\"text/css\" media=\"all\" />");
            sb.AppendLine("</HEAD>");
            sb.AppendLine("<BODY>");
            sb.AppendLine(timestamp);
            sb.AppendLine("<br>");

            sb.AppendLine("Project File: <b>" + WebUtility.HtmlEncode(project.Name) + "</b>");
            sb.AppendLine("<p>");
            sb.AppendLine("Chains Found: <b>" + thePaths.Count + "</b>");
            sb.AppendLine("<p />");

            // Loop through the paths and print out the tasks.
            int chainNum = 1;
            foreach(string path in thePaths) {
                Dictionary < string, MSProject.Task > taskDict = getTaskDictFromPath(path);
                char[] sep = {
                    '/'
                };
                // A loop "/5/7/9/5/" splits into 5, 7, 9, 5, so the count shown is uids.Length - 1
                // = 3 and the table lists the first task again at the end.
                string[] uids = path.Split(sep, StringSplitOptions.RemoveEmptyEntries);

                // The link carries the raw path in a data: URL; the navigating handler reads it
                // back to filter Project to this chain.
                sb.AppendLine("Chain #" + chainNum++ + ":  <a href=\"data:text/html;charset=utf-8," + path + "\">" + (uids.Length - 1) + " tasks</a><br />");

                sb.AppendLine("<table class=\"basic\" border=\"1\" cellspacing=\"0\" cellpadding=\"4\">");
                sb.AppendLine("<tr>");
                sb.AppendLine("<td>Project</td>");
                sb.AppendLine("<td>ID</td>");
                sb.AppendLine("<td>UID</td>");
                sb.AppendLine("<td>Name</td>");
                sb.AppendLine("</tr>");

                foreach(string uid in uids) {
                    // Every uid on the path must be in taskDict, or the indexer throws
                    // KeyNotFoundException.
                    MSProject.Task t = taskDict[uid];

                    sb.AppendLine("<tr>");
                    sb.AppendLine("<td>" + WebUtility.HtmlEncode(t.Project) + "</td>");
                    sb.AppendLine("<td>" + t.ID + "</td>");
                    sb.AppendLine("<td>" + t.UniqueID + "</td>");
                    sb.AppendLine("<td>" + WebUtility.HtmlEncode(t.Name) + "</td>");
                    sb.AppendLine("</tr>");
                }
                sb.AppendLine("</table><p />");
            }

            sb.AppendLine("</BODY>");
            sb.AppendLine("</HTML>");

            return writeFile(sb.ToString());
        }

        /// <summary>
        /// Collects the tasks whose unique ID appears on the path, matched as "/uid/"; null entries
        /// and rows with a subproject path are skipped.
        /// </summary>
        private Dictionary < string, MSProject.Task > getTaskDictFromPath(string path) {
            Dictionary < string, MSProject.Task > retVal = new Dictionary < string, MSProject.Task > ();

            foreach (MSProject.Task t in project.Tasks) {
                if (t == null || t.Subproject.Length > 0) {
                    continue;
                }
                string target = "/" + t.UniqueID + "/";
                int i = path.IndexOf(target);
                if (i < 0) {
                    continue;
                }
                retVal.Add(t.UniqueID.ToString(), t);
            }
            return retVal;
        }

        /// <summary>
        /// Writes the report to dependencies.html in the data folder and returns that path, or an
        /// empty string after a message box if the file cannot be opened or written. spa.css is
        /// copied beside it first when missing there, since the page links it by relative name; a
        /// failed copy is reported but the report is still written.
        /// </summary>
        private static string writeFile(string html) {
            string output_dir = Globals.DataFolder;
            string fname = output_dir + "\\dependencies.html";

            if (!System.IO.File.Exists(output_dir + "\\spa.css") && System.IO.File.Exists(Win32Helper.GetLocalPath("spa.css"))) {
                try {
                    System.IO.File.Copy(Win32Helper.GetLocalPath("spa.css"), output_dir + "\\spa.css");
                } catch(Exception copyException) {
                    MessageBox.Show("Could not copy file <" + Win32Helper.GetLocalPath("spa.css") + " to file <" + output_dir + "\\spa.css>.  Error: <" + copyException + ">", Globals.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            System.IO.StreamWriter sw;

            try {
                sw = new System.IO.StreamWriter(fname);
            } catch (Exception) {
                MessageBox.Show("Could not create or open the circular dependency results file.", Globals.ApplicationTitle);
                return ("");
            }

            try {
                sw.WriteLine(html);
            } catch (Exception) {
                MessageBox.Show("Could not write to the circular dependency results file.", Globals.ApplicationTitle);
                return ("");
            } finally {
                // Closes the writer on success and failure alike, so the file is not left open.
                sw.Close();
            }
            return fname;
        }

        private void webBrowserDC_Navigating(object sender, WebBrowserNavigatingEventArgs e) {
            string url = e.Url.OriginalString;
            // Only .html files may load, so the report itself opens while other links are
            // cancelled; a data link filters its chain instead.
            if (!url.EndsWith(".html")) {
                e.Cancel = true;
            }

            if (!url.StartsWith("data")) {
                return;
            }

            // The prefix "data:text/html;charset=utf-8," is 29 characters, so this leaves the
            // chain path, such as "/5/7/9/5/".
            string path = url.Substring(29);
            filter(path);
        }

        /// <summary>
        /// Marks the path's tasks in Project and clears the mark on the others, then shows only
        /// marked tasks. Automatic calculation is switched off for the loop and switched back on
        /// afterwards only if it was automatic before, even when marking throws.
        /// </summary>
        private void filter(string path) {
            this.Cursor = Cursors.WaitCursor;
            List < ErrorTasks > errorTasks = new List < ErrorTasks > ();
            MSProject.PjCalculation calculationMethod = project.Application.Calculation;
            try {
                project.Application.OptionsCalculation(false, missing, missing, missing, missing, missing, missing, missing, missing, missing);
                foreach (MSProject.Task t in project.Tasks) {
                    if (t == null || t.Subproject.Length > 0) {
                        continue;
                    }
                    try {
                        string target = "/" + t.UniqueID + "/";
                        int i = path.IndexOf(target);
                        if (i >= 0) {
                            t.Marked = true;
                            continue;
                        }
                        // Tasks whose project name starts with "<>\" keep whatever mark they had.
                        if (t.Project.Substring(0, 3) == "<>\\") {
                            continue;
                        }
                        t.Marked = false;
                    } catch (COMException) {
                        // A task that refuses the change is collected and listed afterwards in
                        // ErrorMarkingForm, so the loop goes on.
                        errorTasks.Add(new ErrorTasks(t.UniqueID, t.Project, t.Name));
                        continue;
                    }
                }
            } finally {
                if (calculationMethod == MSProject.PjCalculation.pjAutomatic) {
                    project.Application.OptionsCalculation(true, missing, missing, missing, missing, missing, missing, missing, missing, missing);
                }
            }

            if (errorTasks.Count > 0) {
                ErrorMarkingForm errorMarkingForm = new ErrorMarkingForm(errorTasks);
                errorMarkingForm.ShowDialog();
            }

            // Get the filter working.
            RunMarkedTaskFilter();
            this.Cursor = Cursors.Default;
            // Hides the window holding this control once the filter is applied.
            this.TopLevelControl.Hide();
        }

        /// <summary>
        /// Applies the "SPA: Marked Tasks" filter, creating it first with the criterion Marked
        /// equals 1 when ProjectUtils.FilterExists reports it absent. If the first apply fails, the
        /// Gantt Chart view is applied, and a failure of that is only logged.
        /// </summary>
        private void RunMarkedTaskFilter() {
            string filterName = "SPA: Marked Tasks";
            try {
                project.Application.FilterApply(filterName, false);
            } catch (Exception) {
                // Need to select a view that will work before creating a new filter.
                // If it is the first time ever (after install) the filter wont exist until
                // we create one.  If it is already there it is an exception, unless it has the wrong fields.
                try {
                    project.Application.ViewApply("&Gantt Chart");
                } catch (Exception e) {
                    Globals.Log.WriteLogLine(LogType.Error, "Exception in ViewApply");
                    Globals.Log.WriteLogLine(LogType.Error, e.Message);
                    Globals.Log.WriteLogLine(LogType.Error, e.StackTrace);
                }
            }

            if (!ProjectUtils.FilterExists(project.Application, filterName)) {
                project.Application.FilterEdit(filterName, true, true, true, false, "", "Marked", "", "equals", 1, "And", false, false);
            }

            project.Application.FilterApply(filterName, false);
        }

        /// <summary>
        /// Wraps text at spaces so lines stay within width where words allow; null, empty or
        /// shorter text comes back unchanged. spaceCount is the builder length at which the current
        /// line is full: with width 10, "aaa bbb ccc" builds "aaa bbb " (8), then 8 + 3 &gt; 10
        /// starts a new line and "ccc " follows. Each word keeps a trailing space and existing line
        /// breaks are kept.
        /// </summary>
        private string WrapString(string text, int width) {
            if (string.IsNullOrEmpty(text) || text.Length < width) {
                return (text);
            }

            StringBuilder builder = new StringBuilder();
            int spaceCount = width;
            string[] lines = text.Replace("\r", "").Split("\n".ToCharArray());
            foreach(string line in lines) {
                string[] words = line.Split(" ".ToCharArray());
                foreach(string word in words) {
                    if ((builder.Length + word.Length) > spaceCount) {
                        builder.AppendLine("");
                        spaceCount = builder.Length + width;
                    }
                    builder.AppendFormat("{0} ", word);
                }
                builder.AppendLine("");

                spaceCount = builder.Length + width;
            }

            return builder.ToString();
        }

        /// <summary>
        /// Opens the local help page; any failure is logged instead of shown.
        /// </summary>
        private void linkLabelHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            try {
                string helpFile = Win32Helper.GetLocalPath(@"help\tools\dependency\default.htm");
                Help.ShowHelp(null, helpFile);
            } catch (System.Exception ex) {
                Globals.Log.WriteLogLine(LogType.Error, "Exception in linkLabelHelp_LinkClicked");
                Globals.Log.WriteLogLine(LogType.Error, ex.Message);
                Globals.Log.WriteLogLine(LogType.Error, ex.StackTrace);
            }
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxMessages;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label labelTotalNodes;
        private System.Windows.Forms.Timer displayTimer;
        private System.Windows.Forms.Button buttonBegin;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.WebBrowser webBrowserDC;
        private LinkLabel linkLabelHelp;

        /// <summary>
        /// Disposing components also disposes displayTimer, which was created in that container, so
        /// its ticks stop.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the controls and wires their events; displayTimer starts enabled at 1000 ms, so
        /// labelTotalNodes refreshes about once a second from construction on, including while a
        /// check pumps messages through DoEvents.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxMessages = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.labelTotalNodes = new System.Windows.Forms.Label();
            this.displayTimer = new System.Windows.Forms.Timer(this.components);
            this.buttonBegin = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.webBrowserDC = new System.Windows.Forms.WebBrowser();
            this.linkLabelHelp = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(8, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(246, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "Circular Dependency Checker";
            // 
            // textBoxMessages
            // 
            this.textBoxMessages.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxMessages.Location = new System.Drawing.Point(12, 94);
            this.textBoxMessages.Multiline = true;
            this.textBoxMessages.Name = "textBoxMessages";
            this.textBoxMessages.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxMessages.Size = new System.Drawing.Size(413, 85);
            this.textBoxMessages.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 49);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(44, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Nodes: ";
            // 
            // labelTotalNodes
            // 
            this.labelTotalNodes.AutoSize = true;
            this.labelTotalNodes.Location = new System.Drawing.Point(65, 49);
            this.labelTotalNodes.Name = "labelTotalNodes";
            this.labelTotalNodes.Size = new System.Drawing.Size(0, 13);
            this.labelTotalNodes.TabIndex = 3;
            // 
            // displayTimer
            // 
            this.displayTimer.Enabled = true;
            this.displayTimer.Interval = 1000;
            this.displayTimer.Tick += new System.EventHandler(this.displayTimer_Tick);
            // 
            // buttonBegin
            // 
            this.buttonBegin.Location = new System.Drawing.Point(322, 63);
            this.buttonBegin.Name = "buttonBegin";
            this.buttonBegin.Size = new System.Drawing.Size(89, 23);
            this.buttonBegin.TabIndex = 4;
            this.buttonBegin.Text = "Begin Check";
            this.buttonBegin.UseVisualStyleBackColor = true;
            this.buttonBegin.Click += new System.EventHandler(this.buttonBegin_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 73);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(51, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Progress:";
            // 
            // webBrowserDC
            // 
            this.webBrowserDC.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.webBrowserDC.Location = new System.Drawing.Point(12, 191);
            this.webBrowserDC.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowserDC.Name = "webBrowserDC";
            this.webBrowserDC.Size = new System.Drawing.Size(413, 237);
            this.webBrowserDC.TabIndex = 6;
            this.webBrowserDC.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.webBrowserDC_Navigating);
            // 
            // linkLabelHelp
            // 
            this.linkLabelHelp.AutoSize = true;
            this.linkLabelHelp.Location = new System.Drawing.Point(396, 21);
            this.linkLabelHelp.Name = "linkLabelHelp";
            this.linkLabelHelp.Size = new System.Drawing.Size(29, 13);
            this.linkLabelHelp.TabIndex = 7;
            this.linkLabelHelp.TabStop = true;
            this.linkLabelHelp.Text = "Help";
            this.linkLabelHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelHelp_LinkClicked);
            // 
            // DependencyChecker
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Linen;
            this.Controls.Add(this.linkLabelHelp);
            this.Controls.Add(this.webBrowserDC);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.buttonBegin);
            this.Controls.Add(this.labelTotalNodes);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBoxMessages);
            this.Controls.Add(this.label1);
            this.Name = "DependencyChecker";
            this.Size = new System.Drawing.Size(438, 441);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
