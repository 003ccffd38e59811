/*
 * Reports milestone tasks as a percentage of all tasks in the list. PerformCalculation resets
 * state and counts every non-null task toward the total, summaries included. A task counts as a
 * match when the utility calls it a milestone and its Duration value is present. Matching IDs go
 * to the marked list.
 */
using System;
using System.Collections.Generic;

using VeltaRen;
using MSProject = Microsoft.Office.Interop.MSProject;

namespace BriveTro
{
    public class MilestoneTasks : VeltaRen.IBriveTro
    {
        private int matchCount;
        private int totalCount;
        private float score;
        private string lastError = "";
        private List<int> markedTasks = new List<int>();

        public string CriteriaName()
        {
            return "Milestone Tasks";
        }

        public string Author()
        {
            return CriteriaGlobals.Author;
        }

        public string Description()
        {
            return "The schedule should be primarily made up of discrete tasks that have work associated with them. " +
                "Summaries and Milestones are needed for reporting and program tracking but should not be the majority of the line items.";
        }

        public string Version()
        {
            return CriteriaGlobals.CriteriaVersion;
        }

        public string id()
        {
            return "{8B0874BA-4695-4815-867D-43648423BEE7}";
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
                    // Both conditions are needed; a milestone whose interop Duration is null
                    // counts in the total but is not matched.
                    if (utils.IsMilestoneTask(task) && task.Duration != null)
                    {
                        matchCount++;
                        markedTasks.Add(task.UniqueID);
                    }
                    // This runs for every non-null task regardless of type, so summaries and the
                    // milestones themselves widen the denominator.
                    totalCount++;
                }
            }

            // An empty or all-null list leaves the score at 0.
            if (totalCount > 0)
            {
                // Example: 10 milestones among 50 tasks give 10 / 50 × 100 = 20.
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
