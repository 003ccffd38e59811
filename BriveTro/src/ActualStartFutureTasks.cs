/*
 * Counts tasks whose actual start or actual finish date lies after today and reports them against
 * the non-summary tasks. PerformCalculation first clears all state with Reset, then reads each
 * task's summary flag, milestone flag and actual dates through CriteriaUtils. Each matched task's
 * UniqueID goes into markedTasks for GetMarkedTasks. The total counts only tasks that
 * IsSummaryTask rejects, and a percentage is computed only when that total is above zero, though
 * GetScore reports the match count.
 */
using System;
using System.Collections.Generic;

using MSProject = Microsoft.Office.Interop.MSProject;
using VeltaRen;     

namespace BriveTro
{
    public class ActualStartFutureTasks : IBriveTro
    {
        private int matchCount;
        private int totalCount;
        private float score;
        private List<CriteriaInput> inputs;

        /// <summary>
        /// Builds one Date input whose default text is the short date form of DateTime.MinValue.
        /// </summary>
        public ActualStartFutureTasks()
        {
            inputs = new List<CriteriaInput>();
            inputs.Add(new CriteriaInput("Date", CriteriaInputType.Date, DateTime.MinValue.ToShortDateString()));
        }

        public string CriteriaName()
        {
            return "Actual Start / Finish Dates in the Future";
        }

        public string Author()
        {
            return CriteriaGlobals.Author;
        }

        public string Description()
        {
            return "Actual dates must reflect when a task started and or completed. They should not be auto-generated and should not exist in the future. An actual finish date cannot be earlier than the actual start date for a task.\r\n\r\n"+
                   "Tasks with start / finish dates in the future as a percentage of effort tasks";

        }

        public string Version()
        {
            return CriteriaGlobals.CriteriaVersion;
        }

        public string id()
        {
            return "{A10B0F77-090A-40f5-9793-3436AC061766}";
        }

        private string lastError = "";

        private List<int> markedTasks = new List<int>();

        public bool PerformCalculation(MSProject.Project project, List<MSProject.Task> tasks)
        {
            // DateTime.Today has no time part, so an actual date later today, say 09:00, compares
            // greater and counts as future.
            DateTime today = DateTime.Today;
            CriteriaUtils utils = new CriteriaUtils();
            
            // Counts, score and markedTasks are fields, so Reset must run first or a second call
            // would add to the first call's results.
            Reset();

            bool projectSummaryTask;
            bool projectMilestone;
            DateTime actualFinish;
            DateTime actualStart;

            foreach (MSProject.Task task in tasks)
            {
                // Null entries are skipped and enter neither count.
                if (task != null)
                {
                    projectSummaryTask = utils.GetProjectSummaryTask(task);
                    projectMilestone = utils.GetProjectMilestone(task);
                    actualFinish = utils.GetProjectActualFinish(task);
                    actualStart = utils.GetProjectActualStart(task);

                    // Summaries, which the total leaves out, are never matched. A future actual
                    // start counts for tasks that are not milestones, a future actual finish for
                    // every task.
                    if (!projectSummaryTask && ((actualStart.CompareTo(today) > 0 && !projectMilestone) || (actualFinish.CompareTo(today) > 0)))
                    {
                        ++matchCount;
                        // The UniqueID, not the task object, is kept for GetMarkedTasks.
                        markedTasks.Add(task.UniqueID);
                    }

                    if (!utils.IsSummaryTask(task))
                        ++totalCount;
                }
            }

            // With no counted tasks the score keeps the 0 set by Reset; 1 match out of 4 gives 25.
            if (totalCount > 0)
                score = ((float) matchCount / totalCount) * 100;
            
            return true;
        }

        /// <summary>
        /// Returns the raw match count rather than the percentage held in score.
        /// </summary>
        public float GetScore()
        {
            return matchCount;
        }

        public int GetMatched()
        {
            return matchCount;
        }

        public int GetTotal()
        {
            return totalCount;
        }

        public List<int> GetMarkedTasks()
        {
            return markedTasks;
        }

        /// <summary>
        /// Clears the last error, the marked IDs, the score and both counts before a new
        /// calculation.
        /// </summary>
        public void Reset()
        {
            ResetLastError();
            markedTasks.Clear();

            score = 0;

            matchCount = 0;
            totalCount = 0;
        }

        public string LastError()
        {
            return lastError;
        }

        void ResetLastError()
        {
            lastError = "";
        }

        public bool HasInputs()
        {
            return false;
        }

        public List<CriteriaInput> GetInputs()
        {
            return null;
        }

        public void SetInputs(List<CriteriaInput> inputs)
        {
        }

        public ScoringStructure GetDefaultScoring()
        {
            ScoringStructure scoring = new ScoringStructure();
            
            scoring.GradeType = GradingType.neither;
            scoring.Left = 0;
            scoring.Middle = 1;
            scoring.Right = 0;

            return scoring;
        }

        public string AdditionalInformation()
        {
            return "";
        }

        public ScoreType CriteriaScoreType()
        {
            return ScoreType.Low;
        }
    }
}
