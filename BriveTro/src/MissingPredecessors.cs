/*
 * Computes the share of unfinished non-summary tasks that CriteriaUtils reports as missing
 * predecessors. The match test is left to IsMissingPredecessors. The total is built here from
 * tasks whose ActualFinish text is "NA" and that GetProjectSummaryTask does not report as
 * summaries. Matched tasks are marked by UniqueID, and the score is a percentage of that total.
 */
using System;
using System.Collections.Generic;

using MSProject = Microsoft.Office.Interop.MSProject;
using VeltaRen;     

namespace BriveTro
{
    public class MissingPredecessors : IBriveTro
    {
        private int matchCount;
        private int totalCount;
        private float score;

        public string CriteriaName()
        {
            return "Missing Predecessors";
        }

        public string Author()
        {
            return CriteriaGlobals.Author;
        }

        public string Description()
        {
            return "All tasks should have a predecessor, with a few exceptions like starting milestones.\r\n\r\n"+
                   "The calculation is tasks that are missing predecessors as a percentage of incomplete tasks &amp; milestones.";
        }

        public string Version()
        {
            return CriteriaGlobals.CriteriaVersion;
        }

        public string id()
        {
            return "{B024FB4D-97D7-4ad7-8DEC-870A5289E562}";
        }

        private string lastError = "";

        private List<int> markedTasks = new List<int>();

        public bool PerformCalculation(MSProject.Project project, List<MSProject.Task> tasks)
        {
            // Reset must come first, since counts and markedTasks are fields kept between calls.
            Reset();

            CriteriaUtils utils = new CriteriaUtils();

            foreach (MSProject.Task task in tasks)
            {
                if (task != null)
                {

                    // The utility flags only unfinished non-summary tasks, which all count in
                    // the total.
                    if (utils.IsMissingPredecessors(task))
                    {
                        ++matchCount;
                        markedTasks.Add(task.UniqueID);
                    }

                    // A task whose ActualFinish reads as the text "NA" is treated as not finished;
                    // tasks with a real finish, and tasks GetProjectSummaryTask reports as
                    // summaries, are left out of the total.
                    if (task.ActualFinish.ToString() == "NA" && !utils.GetProjectSummaryTask(task))
                    {
                        ++totalCount;
                    }
                }
            }

            // For example, 3 tasks without predecessors among 50 unfinished tasks give 6; with no
            // unfinished tasks the score stays 0.
            if (totalCount > 0)
                score = ((float) matchCount / totalCount) * 100;
            
            return true;
        }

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
            scoring.Left = 2;
            scoring.Middle = 6;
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
