using MSProject = Microsoft.Office.Interop.MSProject;
using VeltaRen;
using System;
using System.Collections.Generic;

namespace BriveTro
{
    /// <summary>
    /// This class implements the Critical Path Length Index (CPLI).
    /// This index is calculated by taking the duration of the critical 
    /// path and adding the total amount of float for reporting project
    /// available time.  The index is the ratio of this sum to the value 
    /// of the critical path length.
    /// 
    /// Critical path as defined by Microsoft (March 2017):
    /// "The chain of tasks in a project that will determine the project end date.
    /// If any task in the critical path is delayed, the end date of the project 
    /// will be delayed by the same amount. The critical path always leads to the 
    /// task that finishes last.Use filters to show tasks, or levels of outlined tasks.
    /// For example you can use filters to show critical tasks or tasks assigned to 
    /// a particular resource. When you apply a filter, some tasks may not be visible."
    /// 
    /// From Microsoft Project on Critical Task:
    /// "A task on the critical path. The Critical field will show Yes if the task is 
    /// critical or No if the task is not critical. If your mouse is over a task, it 
    /// will be marked as critical in this field. Print this view to see the critical 
    /// path of your project."
    /// 
    /// </summary>
    public class CriticalPathLengthIndex : IBriveTro
    {
        private int markedCount;
        private int totalCount;
        private float score;
        private string lastError = "";
        private List<int> markedTasks = new List<int>();

        private DateTime statusDate = DateTime.Today;

        private List<CriteriaInput> inputs;
        private List<int>[] criticalPaths;
        private int[] criticalPathLengths;
        private MSProject.Tasks tasks;

        /// <summary>
        /// Simple contructor
        /// </summary>
        public CriticalPathLengthIndex()
        {
            inputs = new List<CriteriaInput>();
            // The checkbox value is cast straight to bool in PerformCalculation, so it must stay
            // the first input.
            inputs.Add(new CriteriaInput("Use float from immediate predecessor to last task", CriteriaInputType.CheckBox, false));
        }

        /// <summary>
        /// Retrieves the name of the criteria
        /// </summary>
        /// <returns>The criteria's name</returns>
        public string CriteriaName()
        {
            return "Critical Path Length Index";
        }

        /// <summary>
        /// Retrieves the author of the criteria
        /// </summary>
        /// <returns>The criteria's author</returns>
        public string Author()
        {
            return CriteriaGlobals.Author;
        }

        /// <summary>
        /// Retrieves a very brief description of the criteria
        /// </summary>
        /// <returns>A description of the criteria</returns>
        public string Description()
        {
            return "Ratio of critical path length including total float to critical path length";
        }

        /// <summary>
        /// Retrieves the version of the criteria
        /// </summary>
        /// <returns>The criteria's version</returns>
        public string Version()
        {
            return CriteriaGlobals.CriteriaVersion;
        }

        /// <summary>
        /// Retrieves id information for the criteria, this method is essential
        /// </summary>
        /// <returns>Criteria's id</returns>
        public string id()
        {
            return "{68d746a9-62a8-46d2-87b2-87c2a23ef049}";
        }

        /// <summary>
        /// This method performs the actual calculation of the criteria.
        /// </summary>
        /// <param name="project">The project to calculate the criteria on</param>
        /// <param name="filteredTasks">Not used: the paths run through all the project's tasks</param>
        /// <returns>True, as for every criteria; a failed path search leaves the score at 0</returns>
        public bool PerformCalculation(MSProject.Project project, List<MSProject.Task> filteredTasks)
        {
            tasks = project.Tasks;
            // Arrays are indexed by task ID, the number that predecessor entries give, and sized
            // NumberOfTasks + 1, so slot 0 is unused. Paths hold task IDs as well.
            this.criticalPaths = new List<int>[project.NumberOfTasks + 1];
            this.criticalPathLengths = new int[project.NumberOfTasks + 1];

            bool useFloat = (bool)inputs[0].InputValue;

            Reset();

            if (tasks.Count < 1)
            {
                score = 0;
                return true;
            }

            try
            {
                statusDate = DateTime.Today;
                // Project reports an unset status date as the text "NA". Today's date is then used
                // as the cut-off.
                if (project.StatusDate != null && project.StatusDate.ToString() != "NA")
                    statusDate = (DateTime)project.StatusDate;
                // Gets all the critical paths in the project 
                foreach (MSProject.Task task in tasks)
                {
                    if (task != null && task.Summary != null)
                    {
                        bool isSummary = (bool)task.Summary;
                        if (!isSummary)
                        {
                            // The slot may already be filled as a predecessor of an earlier task,
                            // and then it is not built again. totalCount still counts every
                            // non-summary task.
                            if (this.criticalPaths[task.ID] == null)
                            {
                                //get the longest path from the start of the project to this task in minutes
                                List<int> path = new List<int>(tasks.Count);
                                int pathDuration = 0;

                                BuildPathList(task, ref path, ref pathDuration);

                                this.criticalPaths[task.ID] = path;
                                this.criticalPathLengths[task.ID] = pathDuration;
                            }
                            totalCount++;
                        }
                    }
                }
            }
            catch (Exception)
            { }

            try
            {
                // Get most critical path
                int mostCriticalTaskId = 0;
                int mostCriticalPathLength = 0;
                int mostCriticalTotalSlack = 0;
                for (int idx = 1; idx <= tasks.Count; idx++)
                {
                    try
                    {
                        // Only paths ending at a task with no successors are candidates, which
                        // makes them chains that finish the project. The path tasks are looked up
                        // by their IDs.
                        if ((criticalPaths[idx] != null) && (criticalPaths[idx].Count > 0) && (tasks[criticalPaths[idx][0]].Successors == string.Empty))
                        {
                            // Get the float of the task
                            int taskTotalSlack = 0;
                            // When the option is on, and a path has more than one task, the float
                            // of the next task on the chain is used. That task is index 1, the
                            // immediate predecessor of the end task.
                            if (useFloat && criticalPaths[idx].Count > 1)
                            {
                                //Use the first tasks predecessor instead
                                taskTotalSlack = (int)tasks[criticalPaths[idx][1]].TotalSlack;
                            }
                            else
                            {
                                taskTotalSlack = (int)tasks[criticalPaths[idx][0]].TotalSlack;
                            }

                            // The longest chain wins. On equal length, the one with less float is
                            // more critical. Because mostCriticalTotalSlack starts at 0, a tie
                            // only wins with negative float.
                            if ((criticalPathLengths[idx] > mostCriticalPathLength)                                                                         //This task has the most critical path length 
                                || ((criticalPathLengths[idx] == mostCriticalPathLength) && (taskTotalSlack < mostCriticalTotalSlack)))                     // or more critical by having less slack 
                            {
                                mostCriticalTaskId = idx;
                                mostCriticalPathLength = criticalPathLengths[idx];
                                mostCriticalTotalSlack = taskTotalSlack;
                            }
                        }
                    }
                    catch (Exception)
                    { }
                }

                // Mark tasks on critical path
                if (criticalPaths[mostCriticalTaskId] != null)
                {
                    foreach (int taskId in criticalPaths[mostCriticalTaskId])
                    {
                        markedCount++;
                        markedTasks.Add(tasks[taskId].UniqueID);
                    }
                }
                // Calculate the CPLI score
                if (mostCriticalPathLength > 0)
                {
                    score = (float)(mostCriticalPathLength + mostCriticalTotalSlack) / mostCriticalPathLength * 100.0f;
                }
            }
            catch (Exception)
            { }

            return true;
        }

        /// <summary>
        /// Finds the longest path to the passed task from the start of the project
        /// </summary>
        /// <param name="task">The task to find the longest path from the start of the project</param>
        private void BuildPathList(MSProject.Task task, ref List<int> criticalPath, ref int criticalPathLength)
        {
            //Add tasks that are not completed and whose finish date is after the status date
            if (statusDate <= (DateTime)task.Finish)
            {
                criticalPath.Add(task.ID);
                int taskDuration = 0;

                // Tasks already started only count the working time still left after the status
                // date. For example, a 5 day task that began 2 working days before the status date
                // adds 3 days.
                if (statusDate <= (DateTime)task.Start)
                    taskDuration = (int)task.Duration;
                else
                    taskDuration = CalculateDuration(statusDate, (DateTime)task.Finish);

                criticalPathLength += taskDuration;

                try
                {
                    if (task.Predecessors != string.Empty)
                    {
                        char[] separator = { ',' };
                        char[] splittingChar = { 'F', 'S' };
                        // The Predecessors field is a comma-separated list. Each entry is parsed
                        // into a task ID and used to index both tasks and criticalPaths.
                        string[] preds = task.Predecessors.Split(separator);

                        int[] taskDurations = new int[preds.Length];
                        List<int>[] allPaths = new List<int>[preds.Length];
                        for (int idx = 0; idx < preds.Length; idx++)
                        {
                            // Each predecessor gets its own buffer so that the chains of several
                            // predecessors can be built side by side and then compared.
                            allPaths[idx] = new List<int>(tasks.Count);
                            taskDurations[idx] = 0;
                        }

                        for (int idx = 0; idx < preds.Length; idx++)
                        {
                            string pred = preds[idx];
                            // A backslash marks a predecessor given with a project path prefix.
                            // The id is the text after the last backslash, up to the link type
                            // letter F or S if one is present. Lag text, such as "+2d", only
                            // parses when no type letter comes before it.
                            int pathStartIdx = pred.LastIndexOf('\\');
                            int splitIdx = pred.IndexOfAny(splittingChar);

                            int predTaskId = 0;
                            if (pathStartIdx >= 0 && splitIdx >= 0)
                            {
                                int taskEndIdx = pred.IndexOfAny(splittingChar, pathStartIdx);
                                predTaskId = int.Parse(pred.Substring(pathStartIdx + 1, taskEndIdx - pathStartIdx - 1));
                            }
                            else if (splitIdx >= 0)
                            {
                                predTaskId = int.Parse(pred.Substring(0, splitIdx));
                            }
                            else if (pathStartIdx >= 0)
                            {
                                predTaskId = int.Parse(pred.Substring(pathStartIdx + 1));
                            }
                            else
                            {
                                predTaskId = int.Parse(pred);
                            }

                            // For links other than finish-to-start, such as SS, FF or SF, the
                            // overlap between this task and the predecessor is subtracted, so time
                            // shared by both is not counted twice. Substring(splitIdx, 2) throws
                            // if the type letter is the last character, and the catch below then
                            // drops the rest of this task's predecessors.
                            if ((splitIdx >= 0) && (pred.Substring(splitIdx, 2) != "FS"))
                            {
                                DateTime predTaskStart = (DateTime)tasks[predTaskId].Start;
                                DateTime predTaskFinish = (DateTime)tasks[predTaskId].Finish;
                                DateTime taskStart = (DateTime)task.Start;
                                DateTime taskFinish = (DateTime)task.Finish;

                                if (taskStart < predTaskStart)
                                {
                                    if (predTaskStart <= taskFinish)
                                    {
                                        if (taskFinish <= predTaskFinish)
                                            criticalPathLength -= CalculateDuration(predTaskStart, taskFinish);
                                        else
                                        {
                                            if (statusDate <= predTaskStart)
                                                criticalPathLength -= (int)tasks[predTaskId].Duration;
                                            else
                                                criticalPathLength -= CalculateDuration(statusDate, predTaskFinish);
                                        }
                                    }
                                }
                                else
                                {
                                    if (predTaskStart <= taskStart && taskStart <= predTaskFinish)
                                    {
                                        if (taskFinish <= predTaskFinish)
                                            criticalPathLength -= taskDuration;
                                        else
                                        {
                                            if (statusDate <= predTaskFinish)
                                                criticalPathLength -= CalculateDuration(taskStart, predTaskFinish);
                                        }
                                    }
                                }
                            }

                            // Memoised per task ID. A predecessor reached by several successors
                            // is walked once, and its chain and length are reused. A cycle in the
                            // links would recurse without end.
                            if (this.criticalPaths[predTaskId] == null)
                            {
                                BuildPathList(tasks[predTaskId], ref allPaths[idx], ref taskDurations[idx]);
                                this.criticalPaths[predTaskId] = allPaths[idx];
                                this.criticalPathLengths[predTaskId] = taskDurations[idx];
                            }
                            else
                            {
                                allPaths[idx] = this.criticalPaths[predTaskId];
                                taskDurations[idx] = this.criticalPathLengths[predTaskId];
                            }
                        }

                        int maxLength = 0;
                        int maxLengthPathCount = 0;
                        int maxLengthPathIndex = 0;
                        for (int idx = 0; idx < preds.Length; idx++)
                        {
                            // Ties on length go to the path with fewer tasks. The strict < on
                            // count together with maxLengthPathCount starting at 0 means a tie
                            // with the first zero-length path never replaces it, so index 0 wins
                            // when all predecessors contribute nothing.
                            if ((taskDurations[idx] > maxLength) || ((taskDurations[idx] == maxLength) && (allPaths[idx].Count < maxLengthPathCount)))
                            {
                                maxLength = taskDurations[idx];
                                maxLengthPathCount = allPaths[idx].Count;
                                maxLengthPathIndex = idx;
                            }
                        }
                        criticalPathLength += maxLength;
                        criticalPath.AddRange(allPaths[maxLengthPathIndex]);
                    }
                }
                catch (Exception)
                { }

            }
        }
        /// <summary>
        /// Method will calculate how long the task would be via:
        /// - returns the working duration between the start and the finish if the start is not before the status date
        /// - if the start is before the status date the working duration between the status date and the finish is returned
        /// </summary>
        private int CalculateDuration(DateTime start, DateTime finish)
        {
            // A temporary task is added so that Project works out working time using the project
            // calendar between the two dates. The start is clamped to the status date, and the
            // task is deleted again right after, so the plan is changed for a moment on every
            // call.
            MSProject.Task task = tasks.Add("Dummy Task", 1);

            // Start goes first: setting it moves the task and keeps its duration, while setting
            // Finish then stretches the task to the finish.
            if (statusDate > start)
                task.Start = statusDate;
            else
                task.Start = start;
            task.Finish = finish;
            int duration = (int)task.Duration;
            task.Delete();
            return duration;
        }

        /// <summary>
        /// Retrieve the final score for the criteria
        /// </summary>
        /// <returns>the index score for the criteria</returns>
        public float GetScore()
        {
            return score;
        }

        /// <summary>
        /// Retrieve the number of items matched for the criteria, this method is essential
        /// </summary>
        /// <returns>Number of items matched in calculation</returns>
        public int GetMatched()
        {
            return markedCount;
        }

        /// <summary>
        /// Retrieve the total number of items scored.  For instance if this index had a total
        /// of 100 tasks that used constraints, it would return 100.
        /// </summary>
        /// <returns>Total number of items scored</returns>
        public int GetTotal()
        {
            return totalCount;
        }

        /// <summary>
        /// Retrieve the ids of the matched tasks
        /// </summary>
        /// <returns>List of matched id's</returns>
        public List<int> GetMarkedTasks()
        {
            return markedTasks;
        }

        /// <summary>
        /// Resets the criteria values
        /// </summary>
        public void Reset()
        {
            ResetLastError();
            markedTasks.Clear();
            score = 0;
            markedCount = 0;
            totalCount = 0;
        }

        /// <summary>
        /// Returns the last error messages that occured
        /// </summary>
        /// <returns>List of all error messages seperated by new lines</returns>
        public string LastError()
        {
            return lastError;
        }

        /// <summary>
        /// Resets the error log text
        /// </summary>
        private void ResetLastError()
        {
            lastError = "";
        }

        /// <summary>
        /// Returns whether or not the options should be included on the parameter screen.
        /// </summary>
        /// <returns>True if this criteria has passable parameters that should be included in the parameter screen, else false.</returns>
        public bool HasInputs()
        {
            return true;
        }

        /// <summary>
        /// Gets the list of CriteriaInput's for the Criteria
        /// </summary>
        /// <returns>The list of CriteriaInput's for the Criteria</returns>
        public List<CriteriaInput> GetInputs()
        {
            return inputs;
        }

        /// <summary>
        /// Sets the CriteriaInput's for the Criteria
        /// </summary>
        /// <param name="inputs">List of CriteriaInput's for the Criteria</param>
        public void SetInputs(List<CriteriaInput> inputs)
        {
            if (inputs != null)
                this.inputs = inputs;
        }

        /// <summary>
        /// Gets the ScoringStructure for the criteria
        /// </summary>
        /// <returns>The default ScoringStructure for the criteria</returns>
        public ScoringStructure GetDefaultScoring()
        {
            // Higher is better. A score of 100 means zero float, and negative float pushes the
            // score below 100.
            ScoringStructure scoring = new ScoringStructure();
            scoring.GradeType = GradingType.Higher_is_Better;
            scoring.Left = 85;
            scoring.Middle = 95;
            scoring.Right = 0;
            return scoring;
        }

        /// <summary>
        /// Retrieves any additional information to be written to Excel output.
        /// The first line of the returned string will be written next to the criteria name column.
        /// All remaining lines will be written after 2 blank rows.
        /// </summary>
        /// <returns>Additional information to be written in the Excel output</returns>
        public string AdditionalInformation()
        {
            return "";
        }

        public ScoreType CriteriaScoreType()
        {
            return ScoreType.Percentage;
        }
    }
}
