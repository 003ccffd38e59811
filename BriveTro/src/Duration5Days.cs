/*
 * Measures what share of effort tasks are shorter than five days. For each task,
 * CriteriaUtils.DurationEvaluation tests the duration in days against 5, and tasks that are
 * neither milestones nor summaries are matched and marked by UniqueID. The total is the number of
 * tasks that CriteriaUtils.IsEffortTask accepts, and the score is the matches over that total as a
 * percentage.
 */
using System;
using System.Collections.Generic;

using MSProject = Microsoft.Office.Interop.MSProject;
using VeltaRen;     

namespace BriveTro
{
    public class Duration5Days : IBriveTro
    {
        private int matchCount;
        private int totalCount;
        private float score;

        public string CriteriaName()
        {
            return "Duration < 5 Days";
        }

        public string Author()
        {
            return CriteriaGlobals.Author;
        }

        public string Description()
        {
            // The description is built by appending paragraphs, each ending in a blank line except
            // the last.
            string info = "Task durations should generally be between 5 and 20 working days.\r\n\r\n";
            info += "Too much detail can make the schedule unreadable, unmaintainable, and ultimately unusable as a management tool. Too little detail can make the schedule little more than window dressing. Sufficient detail must exist to clearly identify all the key deliverables and must contain enough information to know what state the project is in at any given point in time.\r\n\r\n";
            info += "Industry consensus is that near term tasks should be a week to a month in length. When less than a week, you will spend more time maintaining and updating the schedule than is practical. When more than a month, you will not be able to get an accurate estimate of progress and forecasted completion dates.\r\n\r\n";
            info += "Calculation is tasks with a duration of less than 5 days as a percentage of effort tasks.";

            return info;
        }

        public string Version()
        {
            return CriteriaGlobals.CriteriaVersion;
        }

        public string id()
        {
            return "{42F6FE7C-37DA-484f-BAC5-705192CB8B21}";
                
        }

        private string lastError = "";

        private List<int> markedTasks = new List<int>();

        public bool PerformCalculation(MSProject.Project project, List<MSProject.Task> tasks)
        {
            // Reset clears the fields before the loop, so results from an earlier call are not
            // added in.
            Reset();

            CriteriaUtils utils = new CriteriaUtils();

            foreach (MSProject.Task task in tasks)
            {
                if (task != null)
                {

                    // DurationEvaluation is asked whether the duration in days is less than 5;
                    // Milestone and Summary come from the interop layer as objects and are unboxed
                    // with bool casts.
                    if (utils.DurationEvaluation(task, DurationUnits.Days, DurationEvalutator.less, 5) &&
                        !(bool) task.Milestone && !(bool) task.Summary)
                    {
                        ++matchCount;
                        markedTasks.Add(task.UniqueID);
                    }

                    // The total uses IsEffortTask while the match test reads the Milestone and
                    // Summary flags directly, so the two counts are filtered separately.
                    if (utils.IsEffortTask(task))
                        ++totalCount;
                }
            }

            // The score stays 0 when there are no effort tasks; 7 matches over 20 effort tasks
            // give 35.
            if (totalCount > 0)
                score = ((float) matchCount / totalCount) * 100;
            
            return true;
        }

        /// <summary>
        /// Returns the percentage computed in PerformCalculation.
        /// </summary>
        public float GetScore()
        {
            return score;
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

            scoring.GradeType = GradingType.low;
            scoring.Left = 25;
            scoring.Middle = 35;
            scoring.Right = 0;

            return scoring;
        }

        public string AdditionalInformation()
        {
            return "";
        }

        public ScoreType CriteriaScoreType()
        {
            return ScoreType.High;
        }
    }
}
