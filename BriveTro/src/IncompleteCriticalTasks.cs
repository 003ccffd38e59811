/*
 * Reports critical tasks that are not yet complete as a percentage of all incomplete tasks.
 * PerformCalculation resets the counters and makes one pass over the list. For each task it asks
 * the utility whether the task is an incomplete critical task and, separately, whether it is
 * incomplete, then divides. The marked list carries the matching tasks' unique IDs for the host.
 */
using System;
using System.Collections.Generic;

using VeltaRen;
using MSProject = Microsoft.Office.Interop.MSProject;

namespace BriveTro
{
    public class IncompleteCriticalTasks : VeltaRen.IBriveTro
    {
        private int matchCount;
        private int totalCount;
        private float score;
        private string lastError = "";
        private List<int> markedTasks = new List<int>();

        public string CriteriaName()
        {
            return "Incomplete Critical Tasks";
        }

        public string Author()
        {
            return CriteriaGlobals.Author;
        }

        public string Description()
        {
            return "The Critical Path is one of the most important areas of the program schedule. It is usually the most difficult, time-consuming, and technically challenging portion of the schedule. It should represent a small portion of the overall program schedule.\r\n\r\nThis score measures the percent of all incomplete tasks that are critical.";
        }

        public string Version()
        {
            return CriteriaGlobals.CriteriaVersion;
        }

        public string id()
        {
            return "{524E04BA-9243-44de-9C6E-692998D91DA5}";
        }

        public bool PerformCalculation(MSProject.Project project, List<MSProject.Task> tasks)
        {
            // Reset runs first so counts and marks from an earlier call are discarded.
            Reset();

            CriteriaUtils utils = new CriteriaUtils();

            foreach (MSProject.Task task in tasks)
            {
                if (task != null)
                {
                    // Match and total come from two separate utility checks; neither is derived
                    // from the other here.
                    if (utils.IsIncompleteCriticalTask(task))
                    {
                        matchCount++;
                        markedTasks.Add(task.UniqueID);
                    }
                    if (utils.IsIncompleteTask(task))
                    {
                        totalCount++;
                    }
                }
            }

            // With no incomplete tasks, the division is skipped and the score stays 0.
            if (totalCount > 0)
            {
                // Example: 9 incomplete critical tasks among 60 incomplete tasks give 9 / 60 × 100
                // = 15.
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
            scoring.Left = 15.0;
            scoring.Middle = 25.0;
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
