/*
 * Computes the share of tasks that CriteriaUtils.WithNonFinishToStartPredecessors flags. Each
 * non-null task enters the total, and each matched task is marked by UniqueID. The score is the
 * matches over that total as a percentage.
 */
using System;
using System.Collections.Generic;


using MSProject = Microsoft.Office.Interop.MSProject;
using VeltaRen;     

namespace BriveTro
{
    public class NoFinishToStartPred : IBriveTro
    {
        private int matchCount;
        private int totalCount;
        private float score;

        public string CriteriaName()
        {
            return "Tasks Without Finish-To-Start Predecessors";
        }

        public string Author()
        {
            return CriteriaGlobals.Author;
        }

        public string Description()
        {
            return "The majority of the task dependencies should be Finish-to-Start. Since most of the tasks represent work that will have a start and an end date resulting in some product or document that is needed by someone else, the work is performed in some sequence most of the time. If the majority of the tasks require parallel linkages the tasks may be at too high a level.\r\n\r\n"+
                   "Calculation is tasks without finish-to-start predecessors as a percentage of effort tasks.";
        }

        public string Version()
        {
            return CriteriaGlobals.CriteriaVersion;
        }

        public string id()
        {
            return "{1098F5C3-BAD7-4c34-8C40-35520AEA8086}";
        }

        private string lastError = "";

        private List<int> markedTasks = new List<int>();

        public bool PerformCalculation(MSProject.Project project, List<MSProject.Task> tasks)
        {
            // Reset clears counts, score and markedTasks left from an earlier call before the new
            // run adds to them.
            Reset();

            CriteriaUtils utils = new CriteriaUtils();

            foreach (MSProject.Task task in tasks)
            {
                if (task != null)
                {

                    // Which predecessor links make a task match is decided entirely by
                    // CriteriaUtils.
                    if (utils.WithNonFinishToStartPredecessors(task))
                    {
                        ++matchCount;
                        markedTasks.Add(task.UniqueID);
                    }

                    // The total takes every non-null task without any filter, so summaries and
                    // milestones are in the denominator.
                    ++totalCount;
                }
            }

            // For example, 10 matches among 40 tasks give 25; an empty list leaves the score at 0.
            if (totalCount > 0)
                score = ((float) matchCount / totalCount) * 100;
            
            return true;
        }

        /// <summary>
        /// Returns the percentage from the last run, or 0 after Reset.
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
            scoring.Left = 15;
            scoring.Middle = 25;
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
