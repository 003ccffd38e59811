//----------------------------------------------------------------------- 
// PURPOSE 
//  Class representing loader/saver functions
//---------------------------------------------------------------------

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using VeltaRen;
using MSProject = Microsoft.Office.Interop.MSProject;

namespace spalib.tools
{
    /// <summary>
    /// ToolUtils encapsulates common logic for the schedule controls indicators and scorecard indicators in one
    /// place for all tools.
    /// </summary>
    class ToolUtils
    {
        /// <summary>
        /// Number of lines written between size checks of the current spill file.
        /// </summary>
        private const int maxLines = 1000000;
        private MSProject.Project project;
        private int totalNodes;
        private Dictionary<String, List<String>> successors;
        private Dictionary<String, List<String>> predecessors;
        private int jobNumber;

        /// <summary>
        /// 1,000,000,000 bytes. A new spill file is started only when a size check finds the
        /// current file larger than this.
        /// </summary>
        private int maxFileSize = 1000 * 1000 * 1000;
        private long numWrites;
        private TextReader reader;
        private int readerNumber;
        private String readerFilename;
        private TextWriter writer;
        private int writerNumber;
        private String writerFilename;

        private ArrayList summaries;
        private Dictionary<String,int> durations;
        private Dictionary<String,MSProject.Task> tasks;
        private Dictionary<String,int> slackOf;
        private bool excludeSummaries;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="project">project</param>
        /// <param name="excludeSummaries">bool</param>
        public ToolUtils(MSProject.Project project, bool excludeSummaries)
        {
            this.project = project;
            this.excludeSummaries = excludeSummaries;
            // Assign a random job number for file naming
            Random r = new Random();
            // Spill file names embed this number (range 100000–999999) so separate instances use
            // separate files. Two instances can still draw the same number.
            jobNumber = r.Next(100000, 999999);
        }

        /// <summary>
        /// TotalNodes gets the number of nodes in the network
        /// </summary>
        public int TotalNodes
        {
            get { return totalNodes; }
        }

        /// <summary>
        /// JobNumber gets the job number
        /// </summary>
        public int JobNumber
        {
            get { return jobNumber; }
        }

        /// <summary>
        /// buildData creates task dictionary and other convenient references
        /// </summary>
        public void buildData()
        {
            // Must run before isSummary, duration, slack and task, and before buildSuccessors when
            // summaries are excluded, since those read the dictionaries filled here.
            MSProject.Tasks tasks = project.Tasks;   
            summaries = new ArrayList();
            durations = new Dictionary<String, int>();
            this.tasks = new Dictionary<String,MSProject.Task>();
            slackOf = new Dictionary<String, int>();
            foreach (MSProject.Task xTask in tasks)
            {
                // Skip null tasks and subproject tasks
                if (xTask != null && xTask.Subproject.Length <= 0)
                {
                    // Create UID key
                    String UID = xTask.UniqueID.ToString();
                    if ((bool)xTask.Summary)
                    {
                        summaries.Add(UID);
                    }
                    // Dictionary.Add throws on a repeated UniqueID. Duration and TotalSlack are
                    // cast to int and treated as minutes.
                    durations.Add(UID, (int)xTask.Duration);
                    this.tasks.Add(UID,xTask);
                    slackOf.Add(UID, (int)xTask.TotalSlack);
                }
            }
        }
 
        /// <summary>
        /// isSummary determines if the UID is a summary
        /// </summary>
        /// <param name="uid">uid</param>
        /// <returns>bool</returns>
        public bool isSummary(String uid)
        {
            return summaries.Contains(uid);
        }

        /// <summary>
        /// duration gets the duration of a given task
        /// </summary>
        /// <param name="uid">uid</param>
        /// <returns>int in minutes</returns>
        public int duration(String uid)
        {
            return durations[uid];
        }

        /// <summary>
        /// slack gets the slack computed by MS Project
        /// </summary>
        /// <param name="uid">uid</param>
        /// <returns>int in minutes</returns>
        public int slack(String uid)
        {
            return slackOf[uid];
        }

        /// <summary>
        /// task gets the Microsoft Project Task for a given uid
        /// </summary>
        /// <param name="uid">uid</param>
        /// <returns>MSProject.Task</returns>
        public MSProject.Task task(String uid)
        {
            return tasks[uid];
        }

        /// <summary>
        /// BuildSuccessors constructs a Dictionary whose keys are UIDs for "tasks", and whose
        /// values are arrays of UIDs of "successors".
        /// </summary>
        public Dictionary<String, List<String>> buildSuccessors()
        {
            // Reset so that repeated calls count only the network built by this call.
            totalNodes = 0;
            Dictionary<String, String> lookup = new Dictionary<String, String>();
            successors = new Dictionary<String, List<String>>();
            MSProject.Tasks tasks = project.Tasks;
            
            // First pass maps "project\ID" to UniqueID, because the Successors field refers to
            // tasks by ID. External tasks are left out so a reference resolves to the real task. A
            // repeated key throws.
            foreach (MSProject.Task xTask in tasks)
            {
                // Skip null tasks and external tasks
                if (xTask != null && xTask.Subproject.Length <= 0 && !xTask.ExternalTask)
                {
                    // Look up using project + ID
                    lookup.Add(xTask.Project + "\\" + xTask.ID, xTask.UniqueID.ToString());
                }
            }
            // Second pass gives every kept task an entry, even with an empty list, so TotalNodes
            // also counts tasks that have no successors.
            foreach (MSProject.Task xTask in tasks)
            {
                // Skip null tasks and subproject tasks
                if (xTask != null && xTask.Subproject.Length <= 0)
                {
                    if (excludeSummaries && (bool)xTask.Summary)
                    {
                        // Exclude Summary tasks
                    }
                    else
                    {
                        List<String> list = new List<String>();
                        if (xTask.Successors.Length > 0)
                        {
                            char[] seps = {','};
                            String[] tags = xTask.Successors.Split(seps);
                            // Resolve successor tags
                            foreach (String t in tags)
                            {
                                // Strips the link type and lag, e.g. "12FS+2 days" becomes "12".
                                String s = trimDep(t);
                                // A bare local ID is qualified with this task's project so it
                                // matches the lookup keys.
                                if (!s.Contains("\\"))
                                {
                                    s = xTask.Project + "\\" + s;
                                }
                                else if (t.Contains("\\"))
                                {
                                    // A cross-project reference is rewritten from the trimmed
                                    // tag.
                                    s = convertSuccessor(s);
                                }
                                // Tags that resolve to no looked-up task are dropped without
                                // notice.
                                if (lookup.ContainsKey(s))
                                {
                                    // Only the first occurrence of a successor is kept.
                                    if(!list.Contains(lookup[s]))
                                    {
                                        String uid = lookup[s];
                                        // When summaries are excluded, they are removed from the
                                        // targets too, not just from the keys.
                                        if(!excludeSummaries || !isSummary(uid))
                                        { 
                                            list.Add(lookup[s]);
                                        }
                                    }
                                }
                            }
                        }
                        successors.Add(xTask.UniqueID.ToString(), list);
                        ++totalNodes;
                    }
                }
            }
            return successors;
        }

        /// <summary>
        /// trimDep trims tags like AA123+13day and AA123-1day
        /// </summary>
        /// <param name="tag">predecessor tag</param>
        /// <returns>String</returns>
        private static string trimDep(string tag)
        {
            // Searching starts after the last backslash, so a '+' or '-' in a project path is not
            // taken for a lag sign.
            int first = 0;
            int lastSlash = tag.LastIndexOf('\\');
            if(lastSlash >= 0)
            {
                first = lastSlash + 1;
            }

            int final = tag.Length - 1;
            int plus = tag.IndexOf('+', first);
            if(plus >= 0)
            {
                final = plus - 1;
            }
            // Checked after '+', so when both signs are present the '-' position wins.
            int minus = tag.IndexOf('-', first);
            if(minus >= 0)
            {
                final = minus - 1;
            }
            // Walks back over link-type letters to the last digit. Example: "7SS-1day" has '-' at
            // 3, so final starts at 2 and steps back to 0, giving "7". Any project path prefix is
            // kept.
            while(!Char.IsNumber(tag[final]))
            {
                --final;
            }
            return tag.Substring(0, final+1);
        }

        /// <summary>
        /// convertSuccessor converts a successor such as MPID123\ID123 to a form like ABCD\ID123
        /// </summary>
        /// <param name="tag">request string</param>
        /// <returns>converted string</returns>
        private static string convertSuccessor(string tag)
        {
            char[] seps = { '\\' };
            String[] tokens = tag.Split(seps);
            int n = tokens.Length;
            // Uses the last two backslash-separated segments and drops the final four characters
            // of the first one. Example: "X\ABCDEFGH\12" becomes "ABCD\12".
            String left = tokens[n-2];
            String sub = left.Substring(0, left.Length-4);
            return sub + @"\" + tokens[n-1];
        }

        /// <summary>
        /// BuildPredecessors constructs a Dictionary whose keys are UIDs for "tasks", and whose
        /// values are arrays of UIDs of "predecessors".
        /// </summary>
        public Dictionary<String, List<String>> buildPredecessors()
        {
            // Built entirely from successors, so buildSuccessors must run first. Tasks with no
            // predecessors get no key.
            predecessors = new Dictionary<String, List<string>>();   

            foreach (String uid in successors.Keys)
            {
                List<String> list = successors[uid];
                foreach (String succ in list)
                {
                    List<String> addend;
                    if (predecessors.ContainsKey(succ))
                    {
                        addend = predecessors[succ];
                        addend.Add(uid);
                    }
                    else
                    {
                        addend = new List<String>();
                        addend.Add(uid);
                        predecessors.Add(succ, addend);
                    }
                }
            }
            return predecessors;
        }

        /// <summary>
        /// bufferedWriteLine writes a line to disk for large networks
        /// </summary>
        /// <param name="str">line to write</param>
        public void bufferedWriteLine(String str)
        {
            // The first write opens both a writer and a reader on the same file.
            // FileShare.ReadWrite lets the reader follow lines as the writer appends them.
            if (writer == null)
            {
                writerFilename = Globals.DataFolder + @"\job-" + jobNumber + "-" + writerNumber++ + ".dat";
                writer = new StreamWriter(writerFilename);
                readerFilename = writerFilename;
                FileStream s = new FileStream(readerFilename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                reader = new StreamReader(s);
            }
            // The file size is checked only once every maxLines+1 writes rather than on every
            // line. The counter resets whether or not a new file is started.
            if (numWrites++ == maxLines)
            {
                FileInfo info = new FileInfo(writerFilename);
                long length = info.Length;
                if (length > maxFileSize)
                {
                    // The finished file stays open for the reader. New lines go to the next
                    // numbered file.
                    writer.Close();
                    writer.Dispose();
                    writer = null;
                    GC.Collect();
                    writerFilename = Globals.DataFolder + @"\job-" + jobNumber + "-" + writerNumber++ + ".dat";
                    writer = new StreamWriter(writerFilename);
                }
                numWrites = 0;
            }
            writer.WriteLine(str);
            // Flushing each line makes it visible to the reader straight away.
            writer.Flush();
        }

        /// <summary>
        /// bufferedReadLine reads a line from disk for large networks
        /// </summary>
        /// <returns>String</returns>
        public String bufferedReadLine()
        {
            // Reading before any write creates an empty first file, so the end-of-file handling
            // below works the same way.
            if (reader == null)
            {
                writerFilename = Globals.DataFolder + @"\job-" + jobNumber + "-" + writerNumber++ + ".dat";
                writer = new StreamWriter(writerFilename);
                readerFilename = writerFilename;
                FileStream s = new FileStream(readerFilename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                reader = new StreamReader(s);
            }
            String line = reader.ReadLine();
            // End of the current file. If the writer is still on it, the writer is closed first.
            // The file is then deleted and the next numbered file, if any, is opened.
            if (line == null)
            {
                if (writerFilename == readerFilename)
                {
                    writer.Close();
                    writer.Dispose();
                    writer = null;
                    GC.Collect();
                }
                reader.Close();
                reader.Dispose();
                reader = null;
                GC.Collect();
                File.Delete(readerFilename);
                // readerNumber advances in step with the writerNumber values used for file names,
                // so files are read in the order they were written.
                readerFilename = Globals.DataFolder + @"\job-" + jobNumber + "-" + ++readerNumber + ".dat";
                if (File.Exists(readerFilename))
                {
                    FileStream s = new FileStream(readerFilename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    reader = new StreamReader(s);
                    line = reader.ReadLine();
                }
                else
                {
                    // No further file exists, so every spill file has been consumed.
                    return null;
                }
            }
            return line;
        }
    }
} 
