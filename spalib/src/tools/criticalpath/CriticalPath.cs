/*
 * Finds the longest dependency chains in a Microsoft Project plan, weighting each task by the part
 * of its duration (or baseline duration) that falls inside a start–finish window. doCalculation
 * takes successor and predecessor maps keyed by task UniqueID strings from ToolUtils and seeds the
 * tasks that have no predecessors. It then repeatedly extends lengths from tasks whose
 * predecessors have all been handled and erases those tasks from the maps, so a task is extended
 * only after all of its predecessors. For each task it keeps the longest length (cplen), the
 * predecessors that give that length (cpref) and how many chains reach it (cpstats). A
 * calculatePath overload then picks the end tasks and the path count. CriticalPaths and
 * SmallestSlack walk cpref backwards, so they need a successful calculatePath call first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MSProject = Microsoft.Office.Interop.MSProject;

namespace spalib.tools.criticalpath
{
    class CriticalPath
    {
        /// <summary>
        /// Longest chain length, in task duration units, from any chain start up to and including
        /// the keyed task.
        /// </summary>
        private Dictionary<string, int> cplen;
        /// <summary>
        /// For each task, the predecessor UIDs that give its longest length; "0" means the chain
        /// starts at this task, as for entry tasks or a finish-to-finish link whose successor
        /// outlasts the predecessor's chain.
        /// </summary>
        private Dictionary<string, List<string>> cpref;
        /// <summary>
        /// Every critical path, each ordered from first task to end task, filled by the
        /// CriticalPaths getter.
        /// </summary>
        private List<List<string>> criticalPaths = new List<List<string>>();
        /// <summary>
        /// Number of longest chains, summed over longestNodes from cpstats.
        /// </summary>
        private long totalPaths;
        /// <summary>
        /// End tasks whose length equals longestPathLength; holds a single task when showOnePath is
        /// set.
        /// </summary>
        private List<string> longestNodes;
        /// <summary>
        /// Number of distinct chains that reach each task at its longest length.
        /// </summary>
        private Dictionary<string, long> cpstats;
        int longestPathLength;
        private int smallestSlack = 100000;
        bool useBaseline;
        /// <summary>
        /// userStart and userFinish bound the window that getDuration clips each task to.
        /// </summary>
        DateTime userStart;
        DateTime userFinish;
        /// <summary>
        /// Project duration (or baseline duration), used for tasks that span the whole window.
        /// </summary>
        int userDuration;
        string status;
        /// <summary>
        /// Set before a -1 return so the caller can show why the calculation stopped.
        /// </summary>
        string calcError;
        MSProject.Project project;
        ToolUtils toolUtils;
        /// <summary>
        /// Maps each UID to its successor UIDs; eraseNode shrinks it as tasks are processed.
        /// </summary>
        Dictionary<string, List<string>> successors;
        /// <summary>
        /// A task's key is removed once it has no predecessors left, which is what makes it an
        /// entry node.
        /// </summary>
        Dictionary<string, List<string>> predecessors;
        /// <summary>
        /// When set, ties keep a single reference and a single end task instead of collecting all
        /// of them.
        /// </summary>
        bool showOnePath;
        bool excludeSummaries = true;


        /// <summary>
        /// Field initializers run before this body, so ToolUtils receives excludeSummaries as true.
        /// </summary>
        public CriticalPath(MSProject.Project project)
        {
            this.project = project;
            toolUtils = new ToolUtils(project, excludeSummaries);

        }

        /// <summary>
        /// Uses the project's start and finish, or its baseline dates, as the window; returns 0, or
        /// -1 with CalcError set.
        /// </summary>
        public int calculatePath()
        {
            if (!useBaseline)
            {
                return calculatePath((DateTime)project.Start, (DateTime)project.Finish);
            }
            else
            {
                // These reads only test that the baseline dates exist; the cast throws when the
                // property does not hold a date.
                try
                {
                    DateTime baselineStart = (DateTime)project.BaselineStart;
                    DateTime baselineFinish = (DateTime)project.BaselineFinish;
                }
                catch (Exception)
                {
                    calcError = "The project baseline start or finish date was not set.";
                    return -1;
                }
                return calculatePath((DateTime)project.BaselineStart, (DateTime)project.BaselineFinish);
            }
        }

        /// <summary>
        /// Returns 0 on success; otherwise returns -1 or doCalculation's nonzero code, with
        /// CalcError set.
        /// </summary>
        public int calculatePath(DateTime s, DateTime f)
        {
            int retval;
            

            if (useBaseline)
            {
                if (!goodBaseline()) return -1;
            }

            retval = doCalculation(s , f);

            if (retval != 0) return retval;

            try
            {
                // Picks the tasks with the greatest length. For example, with cplen {A:960,
                // B:1440, C:1440}, longestNodes becomes [B, C] and the length 1440. With
                // showOnePath, a tie replaces the earlier task, leaving only the one enumerated
                // last. Because the test is >= against a starting value of 0, a plan whose lengths
                // are all 0 keeps every task.
                foreach (string node in cplen.Keys)
                {
                    if (cplen[node] >= longestPathLength)
                    {
                        if (!showOnePath &&
                            cplen[node] == longestPathLength )
                        {
                            longestNodes.Add(node);
                        }
                        else
                        {
                            longestPathLength = cplen[node];

                            longestNodes.Clear();
                            longestNodes.Add(node);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.Log.WriteLogLine(LogType.Error, "Exception locating longest path");
                Globals.Log.WriteLogLine(LogType.Error, ex.Message);
                Globals.Log.WriteLogLine(LogType.Error, ex.StackTrace);
            }

            // For example, with cpstats B=2 and C=1, totalPaths is 3.
            totalPaths = 0;
            foreach (string node in longestNodes)
            {
                totalPaths += cpstats[node];
            }
            return 0;
        }

        /// <summary>
        /// Ends the chain at the selected task: the window closes at that task's finish, and only
        /// that task becomes the end node.
        /// </summary>
        public int calculatePath(DateTime s, MSProject.Task finishTask)
        {
            string targetUID = finishTask.UniqueID.ToString();
            DateTime f;
            if (useBaseline)
            {
                if (!goodBaseline()) return -1;
                f = (DateTime)finishTask.BaselineFinish;
            }
            else
            {
                f = (DateTime)finishTask.Finish;
            }

            int retval = doCalculation(s, f);

            if (retval != 0) return retval;

            // The task has no length if it is missing from the maps or if no chain reached it.
            if (cplen.ContainsKey(targetUID))
            {
                longestPathLength = cplen[targetUID];
                longestNodes.Add(targetUID);
                totalPaths = cpstats[targetUID];
            }
            else
            {
                calcError = "A longest path could not be calculated for the selected task.";
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Returns the tasks that are keys in successors but have no predecessors key; with
        /// includeNoSucc false, tasks with no successors are left out, since there is nothing left
        /// to extend from them.
        /// </summary>
        private List<string> buildEntryNodes(bool includeNoSucc)
        {
            List<string> entryNodes = new List<string>();

            foreach (string key in successors.Keys)
            {
                if (!predecessors.ContainsKey(key))
                {
                    if (includeNoSucc || successors[key].Count > 0)
                    entryNodes.Add(key);
                }
            }

            return entryNodes;
        }

        private void eraseNode(string targetuid)
        {

            successors.Remove(targetuid);
            foreach (string key in successors.Keys)
            {
                List<string> value = successors[key];
                if (value.Contains(targetuid))
                {
                    value.Remove(targetuid);
                }
            }

            predecessors.Remove(targetuid);

            // Keys are collected and removed after the loop because removing Dictionary keys while
            // enumerating it throws.
            List<string> toDelete = new List<string>();
            foreach (string key in predecessors.Keys)
            {
                List<string> value = predecessors[key];
                if (value.Contains(targetuid))
                {
                    value.Remove(targetuid);
                    // A task whose last predecessor is erased loses its key, so the next
                    // buildEntryNodes call returns it as an entry node.
                    if (value.Count == 0) toDelete.Add(key);
                }
            }

            foreach (string key in toDelete)
            {
                predecessors.Remove(key);
            }

        }

        /// <summary>
        /// Resets all results, rebuilds the graph and propagates lengths in rounds; returns 0, or
        /// colorSuccessors' -1.
        /// </summary>
        private int doCalculation(DateTime s, DateTime f)
        {
            
            longestPathLength = 0;
            
            userStart = s;
            userFinish = f;


            if (!useBaseline)
            {
                userDuration = (int)(((MSProject._IProjectDoc)project).Duration);
            }
            else
            {
                userDuration = (int)(((MSProject._IProjectDoc)project).BaselineDuration);
            }

            // Fresh maps on each run keep results of earlier calls from mixing in; clearing
            // criticalPaths makes the getter rebuild.
            cplen = new Dictionary<string, int>();
            cpref = new Dictionary<string, List<string>>();
            cpstats = new Dictionary<string, long>();
            longestNodes = new List<string>();
            criticalPaths.Clear();


            // buildData has to run before the successor and predecessor maps are built.
            toolUtils.buildData();

            successors = toolUtils.buildSuccessors();
            predecessors = toolUtils.buildPredecessors();

            // Isolated tasks are included so they get a length and a count and can be the longest
            // chain on their own.
            List<string> entryNodes = buildEntryNodes(true);

            // color entry nodes
            foreach (string entryNode in entryNodes)
            {
                // An entry task's length is its own clipped duration.
                cplen[entryNode] = getDuration(entryNode);
                List<string> valueList = new List<string>();
                valueList.Add("0");
                cpref[entryNode] = valueList;
                cpstats[entryNode] = 1;

            }
            entryNodes.Clear();
            entryNodes = buildEntryNodes(false);

            
            

            // The list holds only tasks with successors, so the loop runs while it is non-empty; a
            // task whose predecessors are never all erased is never extended.
            while (haveSuccessors(entryNodes))
            {
                status = successors.Keys.Count + " nodes to process.";
                // DoEvents lets the UI redraw and read Status between rounds.
                Application.DoEvents();

                foreach (string entryNode in entryNodes)
                {
                    // A nonzero result aborts the whole calculation with calcError already set.
                    int sc = colorSuccessors(entryNode);
                    if (sc != 0)
                    {
                        return sc;
                    }
                    // Erasing after coloring lets successors that lost their last predecessor
                    // enter the next round.
                    eraseNode(entryNode);
                }
                entryNodes.Clear();
                entryNodes = buildEntryNodes(false);

            }

            return 0;
        }

        private bool haveSuccessors(List<string> nodes)
        {
            foreach (string key in nodes)
            {
                if (successors[key].Count > 0) return true;
            }
            return false;
        }

        private enum Actions { append, replace };
        /// <summary>
        /// For each successor of uid, computes a candidate length from the link type and merges it
        /// into cplen, cpref and cpstats. The count for uid is already final, because all of its
        /// predecessors were erased before it became an entry node.
        /// </summary>
        private int colorSuccessors(string uid)
        {
            foreach (string successor in successors[uid])
            {
                int predCPL = 0;

                try
                {
                    // Throws when uid never received a length, which ends the calculation with -1.
                    predCPL = cplen[uid];
                }
                catch (Exception)
                {
                    calcError = "Calculation cannot be performed because some dependency information is missing in the file.\r\n";
                    calcError += "This is usually a result of the option not being set to show external successors and predecessors.\r\n";
                    calcError += "In the View tab of Project options, make sure \"Show External Successors\" and \r\n";
                    calcError += "\"Show External Predecessors\" are both checked.\r\n";
                    return -1;
                }

                MSProject.TaskDependency td = null;


                // Looks for the link from uid in the successor's dependency list; if none is found
                // or an exception occurs, the default finish-to-start link with zero lag is used.
                try
                {
                    MSProject.Task successorTask = toolUtils.task(successor);
                    MSProject.TaskDependencies tds = successorTask.TaskDependencies;

                    foreach (MSProject.TaskDependency curTD in tds)
                    {   
                        MSProject.Task predecessor = curTD.From;
                        if (predecessor != null)
                        {
                            if (predecessor.UniqueID.ToString() == uid)
                            {
                                td = curTD;
                                break;
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    Globals.Log.WriteLogLine(LogType.Error, "Exception locating dependency: ");
                    Globals.Log.WriteLogLine(LogType.Error, ex.Message);
                    Globals.Log.WriteLogLine(LogType.Error, ex.StackTrace);
                }

                
                

                int newCPLen = 0;
                
                
                MSProject.PjTaskLinkType depType = MSProject.PjTaskLinkType.pjFinishToStart;
                int lag = 0;
                Actions action = Actions.append;

                if (td != null)
                {
                    depType = td.Type;
                    lag = (int)td.Lag;
                }
                

                switch (depType)
                {

                    case MSProject.PjTaskLinkType.pjFinishToStart:

                        // Example: predecessor length 480 + successor duration 960 + lag 0 gives
                        // 1440. A candidate shorter than the stored length leaves the successor
                        // unchanged; every case makes the same test.
                        newCPLen = predCPL + getDuration(successor) + lag;
                        if (cplen.ContainsKey(successor) && newCPLen < cplen[successor])
                        {
                            continue;
                        }
                        break;

                    case MSProject.PjTaskLinkType.pjStartToStart:

                        // Subtracting the predecessor's duration measures from its start. For
                        // example, 1440 − 960 + 480 + 0 gives 960.
                        newCPLen = predCPL - getDuration(uid) + getDuration(successor) + lag;
                        if (cplen.ContainsKey(successor) && newCPLen < cplen[successor])
                        {
                            continue;
                        }
                        break;

                    case MSProject.PjTaskLinkType.pjFinishToFinish:

                        // When the successor alone outlasts the predecessor's chain plus lag, its
                        // own duration becomes the length and the chain restarts at it ("0"). For
                        // example, with predCPL 1440 and lag 0, a successor of 2400 gives 2400
                        // (replace), while a successor of 480 gives 1440.
                        if (getDuration(successor) > (predCPL + lag))
                        {
                            
                            newCPLen = getDuration(successor);

                            if (cplen.ContainsKey(successor) && newCPLen < cplen[successor])
                            {
                                continue;
                            }
                            else
                            {
                                action = Actions.replace;
                            }
                        }
                        else
                        {
                            newCPLen = predCPL + lag;
                            if (cplen.ContainsKey(successor) && newCPLen < cplen[successor])
                            {
                                continue;
                            }
                        }
                        break;

                    case MSProject.PjTaskLinkType.pjStartToFinish:

                       
                        // The successor's duration is not added; the length is the predecessor's
                        // chain plus lag.
                        newCPLen = predCPL + lag;
                        if (cplen.ContainsKey(successor) && newCPLen < cplen[successor])
                        {
                            continue;
                        }
                        break;

                    default:
                        break;
                }

                // The first time a successor is reached it takes this predecessor's path count;
                // "0" marks the start of a chain, which is one path.
                if (!cplen.ContainsKey(successor))
                {
                    cplen.Add(successor, newCPLen);

                    List<string> valueList = new List<string>();
                    string entry = (action == Actions.append) ? uid : "0";
                    valueList.Add(entry);

                    cpref[successor] = valueList;
                    cpstats[successor] = (action == Actions.append) ? cpstats[uid] : 1;
                    
                    


                }
                else
                {
                    // Only equal or longer candidates reach here, since shorter ones were skipped
                    // with continue.
                    if (newCPLen >= cplen[successor])
                    {
                        
                        

                        // On a tie, the new reference is added and the count is rebuilt. With
                        // showOnePath, a tie falls to the else branch, where the > test fails, so
                        // the first reference stays.
                        if (!showOnePath && newCPLen == cplen[successor])
                        {
                            if (action == Actions.append)
                            {
                                cpref[successor].Add(uid);

                            }
                            if (action == Actions.replace)
                            {
                                cpref[successor].Add("0");
                            }

                            // For example, references [A, B, "0"] with counts 2 and 3 give 2 + 3 +
                            // 1 = 6.
                            long numPaths = 0;

                            foreach (string pred in cpref[successor])
                            {
                                if (pred != "0")
                                {
                                    numPaths += cpstats[pred];
                                }
                                else
                                {
                                    numPaths++;
                                }
                            }

                            cpstats[successor] = numPaths;
                        }
                        else
                        {
                            // A strictly longer path throws away earlier references and counts;
                            // a new "0" reference starts a chain of one path.
                            if (newCPLen > cplen[successor])
                            {
                                // Remove followed by Add replaces the stored length.
                                cplen.Remove(successor);
                                cplen.Add(successor, newCPLen);



                                string templateEntry = (action == Actions.append) ? uid : "0";
                                cpref[successor].Clear();
                                cpref[successor].Add(templateEntry);

                                if (templateEntry != "0")
                                {
                                    cpstats[successor] = cpstats[templateEntry];
                                }
                                else
                                {
                                    cpstats[successor] = 1;
                                }
                                


                            }
                        }

                    }


                }
            }

            return 0;
        }

        public void debugTaskList(string name, List<MSProject.Task> taskList)
        {
            foreach (MSProject.Task t in taskList)
            {
            }
        }

        /// <summary>
        /// Each path runs from a chain start to an end task in longestNodes; calculatePath must
        /// have succeeded first.
        /// </summary>
        public List<List<string>> CriticalPaths
        {
            get
            {
                // The paths are built only when the stored count differs from totalPaths, so
                // reading the property again does not build them a second time.
                if (criticalPaths.Count != totalPaths) // don't want to build this twice if they are the same size
                {
                    criticalPaths.Clear();
                    foreach (string lastUID in longestNodes)
                    {
                        buildPath(lastUID);
                        // buildPath leaves its result in the paths field.
                        criticalPaths.AddRange(paths);
                    }
                }
                return criticalPaths;
            }

        }

        public int LongestPathLength
        {
            get { return longestPathLength; }
        }

        public bool UseBaseline
        {
            set { useBaseline = value; }
            get { return useBaseline; }
        }

        public bool ShowOnePath
        {
            get { return showOnePath; }
            set { showOnePath = value; }
        }

        /// <summary>
        /// Clips the task's duration to the window. For example, a task that starts before the
        /// window and finishes two calendar days after userStart counts as 2 × 480 = 960.
        /// </summary>
        private int getDuration(string uid)
        {
            MSProject.Task t = toolUtils.task(uid);

            int retval = 0;

            try
            {
                DateTime taskStart = (DateTime)t.Start;
                DateTime taskFinish = (DateTime)t.Finish;
                retval = (int)t.Duration;


                if (useBaseline)
                {
                    taskStart = (DateTime)t.BaselineStart;
                    taskFinish = (DateTime)t.BaselineFinish;
                    retval = (int)t.BaselineDuration;
                }
                if (taskStart >= userStart && taskFinish <= userFinish)
                {
                    return retval;
                }
                else if (taskFinish < userStart)
                {
                    return 0;
                }
                else if (taskStart > userFinish)
                {
                    return 0;
                }
                else if (taskStart < userStart && taskFinish > userFinish)
                {
                    // A task covering the whole window counts as the project's duration, not the
                    // window's length.
                    return userDuration;
                }
                else if (taskStart < userStart && taskFinish <= userFinish)
                {
                    return calculateDuration(userStart, taskFinish);
                }
                else if (taskStart >= userStart && taskFinish > userFinish)
                {
                    return calculateDuration(taskStart, userFinish);
                }
            }
            catch (Exception ex)
            {
                Globals.Log.WriteLogLine(LogType.Error, "Exception in getDuration(): ");
                Globals.Log.WriteLogLine(LogType.Error, ex.Message );
                Globals.Log.WriteLogLine(LogType.Error, ex.StackTrace); 
            }

            // The six branches cover every ordering of dates, so this line is reached only after
            // an exception; it returns the full duration if it was read, otherwise 0.
            return retval;


        }

        /// <summary>
        /// Smallest slack over every task on the critical paths; 100000 is the starting value and
        /// is returned unchanged when there are no paths.
        /// </summary>
        private int calcSmallestSlack()
        {
            // Reset on each call; each read of SmallestSlack enumerates CriticalPaths again.
            smallestSlack = 100000;
            try
            {
                foreach (List<string> path in CriticalPaths)
                {

                    foreach (string uid in path)
                    {
                        int tmpSlack = toolUtils.slack(uid);

                        if (tmpSlack < smallestSlack)
                        {
                            smallestSlack = tmpSlack;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.Log.WriteLogLine(LogType.Error, "Exception in calcSmallestSlackFromAllCriticalTasks: ");
                Globals.Log.WriteLogLine(LogType.Error, ex.Message);
                Globals.Log.WriteLogLine(LogType.Error, ex.StackTrace);
            }
            return smallestSlack;
        }

        /// <summary>
        /// Turns the date span into minutes at 8 working hours per calendar day, the unit of task
        /// durations, e.g. 1.5 days gives 720.
        /// </summary>
        private static int calculateDuration(DateTime start, DateTime finish)
        {
            // Both callers pass start no later than finish, so the span is never negative.
            // Calendar days count in full, and the cast truncates the fraction, so 3 days give
            // 1440.
            long ticks = finish.Ticks - start.Ticks;
            TimeSpan ti = new TimeSpan(ticks);
            double retDur = ti.TotalDays * 8.0 * 60.0;


            return (int)retDur;
        }


        public int SmallestSlack
        {
            get { return calcSmallestSlack(); }
        }

        /// <summary>
        /// Maps a path's UIDs to their tasks, keeping the order.
        /// </summary>
        public List<MSProject.Task> taskListFromPath(List<string> path)
        {
            List<MSProject.Task> t = new List<MSProject.Task>();
            foreach (string uid in path)
            {
                t.Add(toolUtils.task(uid));
            }

            return t;
        }

        /// <summary>
        /// Scratch list shared by buildPath and process; replaced on each buildPath call.
        /// </summary>
        List<List<string>> paths;
        /// <summary>
        /// Follows cpref back from endNode. For example, with E→[C], C→[A, B] and A, B→["0"], it
        /// yields [A, C, E] and [B, C, E].
        /// </summary>
        private void buildPath(string endNode)
        {
                

            paths = new List<List<string>>();
            
            List<string> path;
            foreach (string s in cpref[endNode])
            {
                path = new List<string>();
                path.Add(endNode);
                paths.Add(path);
                process(s, path);
            }


            foreach (List<string> sublist in paths)
            {
                sublist.Reverse();
            }


        }


        /// <summary>
        /// Appends node and follows its references. A single reference extends the same list;
        /// several references fork copies of it, and the copies are recursed into.
        /// </summary>
        private void process(string node, List<string> inList)
        {
            if (node == "0") return;

            inList.Add(node);

            if (cpref[node].Count == 1)
            {
                process(cpref[node][0], inList);
                return;
            }

            List<string> outList;
            foreach (string s in cpref[node])
            {
                outList = new List<string>(inList);
                paths.Add(outList);
                process(s, outList);
            }
            // The forked copies replace inList, so the unfinished prefix is dropped from paths.
            paths.Remove(inList);

        }

        /// <summary>
        /// Returns false with calcError set if the project or any counted task lacks a baseline
        /// start, finish or duration.
        /// </summary>
        private bool goodBaseline()
        {
            try
            {
                DateTime bstart = (DateTime)project.BaselineStart;
            }
            catch (Exception)
            {
                calcError = "Calculation cannot be performed for baseline values.\r\n";
                calcError += "The project baseline start date was not set.";
                return false;
            }

            try
            {
                DateTime bfinish = (DateTime)project.BaselineFinish;
            }
            catch (Exception)
            {
                calcError = "Calculation cannot be performed for baseline values.\r\n";
                calcError += "The project baseline finish date was not set.";
                return false;
            }
            


            foreach (MSProject.Task t in project.Tasks)
            {
                // Null entries and tasks that have a subproject are skipped.
                if (t != null && t.Subproject.Length <= 0)
                {
                    // Summary tasks are skipped when excludeSummaries is set, as in ToolUtils.
                    if (!excludeSummaries || !(bool)t.Summary)
                    {
                        try
                        {
                            DateTime bStart = (DateTime)t.BaselineStart;
                            DateTime bFinish = (DateTime)t.BaselineFinish;
                            // These reads only test that a value exists; a failed cast reports the
                            // task's UID and name.
                            int bDur = (int)t.BaselineDuration;
                        }
                        catch (Exception)
                        {
                            calcError = "Calculation cannot be performed for baseline values.\r\n";
                            calcError += "At least one task is missing a baseline value.\r\n";
                            calcError += "Task: (uid = " + t.UniqueID + ") " + t.Name;
                            return false;

                        }
                    }
                }
            }

            return true;
        }

        public string Status
        {
            get { return status; }
        }

        public long TotalPaths
        {
            get { return totalPaths; }
        }

        public string CalcError
        {
            get { return calcError; }
        }
    }
}
