/*
 * Reports summary tasks as a percentage of all tasks in the list. PerformCalculation resets the
 * counters and counts each non-null task toward the total. It adds the tasks the utility calls
 * summaries to the matches and the marked list. The remaining members expose those results and
 * fixed metadata; this criterion takes no inputs.
 */
using System;
using System.Collections.Generic;

using VeltaRen;
using MSProject = Microsoft.Office.Interop.MSProject;

namespace BriveTro
{
    public class SummaryItem : VeltaRen.IBriveTro
    {
        private int matchCount;
        private int totalCount;
        private float score;
        private List<int> markedTasks = new List<int>();

        public string CriteriaName()
        {
            return "Summary Tasks";
        }

        public string Author()
        {
            return CriteriaGlobals.Author;
        }

        public string Description()
        {
            return "The schedule should be primarily made up of discrete tasks that have work associated with them.\r\n" +
                 "Summaries are needed for reporting and program tracking but should not be the majority of the line items.";
        }

        public string Version()
        {
            return CriteriaGlobals.CriteriaVersion;
        }

        public string id()
        {
            return "{6748BDF1-B90C-43ad-9423-A4C81B3E957F}";
        }

        private string lastError = "";
        public string LastError()
        {
            return lastError;
        }

        public bool PerformCalculation(MSProject.Project project, List<MSProject.Task> tasks)
        {
            // Reset runs first so a repeated call starts from zero counts and an empty marked
            // list.
            Reset();

            CriteriaUtils utils = new CriteriaUtils();
            foreach (MSProject.Task task in tasks)
            {
                if (task != null)
                {
                    if (utils.IsSummaryTask(task))
                    {
                        matchCount++;
                        markedTasks.Add(task.UniqueID);
                    }
                    // Summaries are in both the numerator and the denominator, so the result stays
                    // between 0 and 100.
                    totalCount++;
                }
            }

            // An empty or all-null list leaves the score at 0.
            if (totalCount > 0)
            {
                // Example: 15 summaries among 60 tasks give 15 / 60 × 100 = 25.
                score = (((float)matchCount / totalCount) * 100.0f);
            }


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
            scoring.GradeType = VeltaRen.GradingType.GTYPE_LT;
            // These thresholds are percentages on the score's 0 to 100 scale.
            scoring.Left = 20.0;
            scoring.Middle = 30.0;
            scoring.Right = 0.0;
            return scoring;
        }


        public string AdditionalInformation()
        {
            return "";
        }

        public ScoreType CriteriaScoreType()
        {
            return ScoreType.SCRTYPE_PERCENT;
        }
    }
}
