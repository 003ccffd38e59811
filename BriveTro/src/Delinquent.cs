/*
 * Counts non-summary tasks that are late to start or late to finish against the status date, and
 * reports that count directly as the score. PerformCalculation fixes the status date, resets the
 * counters, then checks each task's planned and actual start and finish dates. A task that is late
 * on both counts is still counted once. GetTotal gives the number of non-summary tasks checked.
 */
using System;
using System.Collections.Generic;

using VeltaRen;
using MSProject = Microsoft.Office.Interop.MSProject;

namespace BriveTro
{
    public class Delinquent : VeltaRen.IBriveTro
    {
        private int matchCount;
        private int totalCount;
        private float score;
        private string lastError = "";
        private List<int> markedTasks = new List<int>();


        public string CriteriaName()
        {
            return "Delinquent Tasks";
        }

        public string Author()
        {
            return CriteriaGlobals.Author;
        }

        public string Description()
        {

            string desc = "Tasks that should have started but didn't or should have finished (but didn't).\r\n";
            desc += "\r\n";
            desc += "Task.Summary is No\r\n";
            desc += "and\r\n";
            desc += "    Task.Start <= Project.StatusDate\r\n";
            desc += "    and\r\n";
            desc += "    ActualStart is not set\r\n";
            desc += "or\r\n";
            desc += "    Task.Finish <= Project.Status\r\n";
            desc += "    and\r\n";
            desc += "    ActualFinish is not set\r\n";

            return desc;
        }

        public string Version()
        {
            return CriteriaGlobals.CriteriaVersion;
        }

        public string id()
        {
            return "{1321B819-9529-4073-9F92-B28D1B1CF0E2}";
        }

        public bool PerformCalculation(MSProject.Project project, List<MSProject.Task> tasks)
        {
            // Without a status date, the current date and time is used, so planned dates earlier
            // today already count as passed.
            DateTime statusDate = DateTime.Now;
      
            if (project.StatusDate != null && 
                project.StatusDate.ToString() != "NA")
            {
                // A status date of "NA" is treated as absent and never reaches Convert.ToDateTime.
                statusDate = Convert.ToDateTime(project.StatusDate);
            }

            CriteriaUtils utils = new CriteriaUtils();

            // Reset comes after the status date is read. Nothing above depends on the counters, so
            // this order only keeps this call's counts apart from the last one's.
            Reset();
            foreach (MSProject.Task task in tasks)
            {
                // Summary tasks are skipped before any date is read, so they are neither matched
                // nor counted.
                if (task == null || utils.IsSummaryTask(task))
                {
                    continue;
                }

                DateTime start = utils.GetProjectPlannedStart(task);
                DateTime finish = utils.GetProjectPlannedFinish(task);
                // DateTime.MinValue from these reads means that actual date is not set.
                DateTime actualStart = utils.GetProjectActualStart(task);
                DateTime actualFinish = utils.GetProjectActualFinish(task);

            

                // Either clause alone is enough. With the status date on day 10, a task planned to
                // start on day 1 that has an actual start matches, through the second clause, if
                // it was planned to finish on day 8 and has no actual finish. A task planned to
                // start on day 12 and finish later matches neither clause.
                if ((start <= statusDate && actualStart == DateTime.MinValue) ||
                    (finish <= statusDate && actualFinish == DateTime.MinValue))
                {
                    matchCount++;
                    // Each task is added at most once here, because both clauses share one if.
                    markedTasks.Add(task.UniqueID);
                }

                if (utils.IsSummaryTask(task) == false)
                {
                    totalCount++;
                }
            }



            return true;
        }

        public float GetScore()
        {
            // The score is the raw number of delinquent tasks, not a ratio, which fits the integer
            // score type below.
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
            // Returns the live list, which Reset clears in place on the next calculation.
            return markedTasks;
        }

        public void Reset()
        {
            ResetLastError();
            markedTasks.Clear();
            score = 0.0f;
            matchCount = 0;
            totalCount = 0;
        }

        public string LastError()
        {
            return lastError;
        }

        private void ResetLastError()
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
            // nothing to set
        }

        public VeltaRen.ScoringStructure GetDefaultScoring()
        {
            VeltaRen.ScoringStructure scoring = new VeltaRen.ScoringStructure();
            scoring.GradeType = VeltaRen.GradingType.GTYPE_EQ;
            // These thresholds apply to a count of tasks, not to a percentage.
            scoring.Left = 0.0;
            scoring.Middle = 1.0;
            scoring.Right = 0.0;
            return scoring;
        }



        public string AdditionalInformation()
        {
            return "";
        }

        public ScoreType CriteriaScoreType()
        {
            return ScoreType.SCRTYPE_INTEGER;
        }
    }
}
