/*
 * Counts tasks that the utility flags as summaries with resources, and reports that count as the
 * score, with the number of effort tasks as the total. PerformCalculation resets state and makes
 * one pass over the list. It applies the flag test and the effort-task test to each task
 * independently. No ratio is computed; GetScore returns the match count.
 */
using System;
using System.Collections.Generic;

using VeltaRen;
using MSProject = Microsoft.Office.Interop.MSProject;

namespace BriveTro
{
    public class SummaryResourceTasks : VeltaRen.IBriveTro
    {
        private int matchCount;
        private int totalCount;
        private float score;
        private string lastError = "";
        private List<int> markedTasks = new List<int>();

        public string CriteriaName()
        {
            return "Summaries With Resources";
        }

        public string Author()
        {
            return CriteriaGlobals.Author;
        }
        public string Description()
        {
            string description = "As a general rule, summary tasks should not have resources assigned to them. They are strictly an outlining or rolling up feature and should not drive schedule dates or resource loading.\r\n\r\n";
            description += "There may be instances when it is acceptable to assign resources to summary tasks instead of detail tasks. This is acceptable as long as resources are not loaded at both levels where they would be double counted.\r\n\r\n";
            description += "The calculation is tasks with summary resources as a percentage of effort tasks.";

            return description;
        }

        public string Version()
        {
            return CriteriaGlobals.CriteriaVersion;
        }
        public string id()
        {
            return "{0EB8EC48-5FDF-4373-B22E-D6B14800C4AB}";
        }
        public bool PerformCalculation(MSProject.Project project, List<MSProject.Task> tasks)
        {
            // Reset runs first so a repeated call does not add to the previous counts or marks.
            Reset();

            CriteriaUtils utils = new CriteriaUtils();
            foreach (MSProject.Task task in tasks)
            {
                if (task != null)
                {
                    // The match test and the total test are separate, so a flagged task is counted
                    // as a match whether or not it is an effort task.
                    if (utils.IsSummariesWithResources(task))
                    {
                        matchCount++;
                        markedTasks.Add(task.UniqueID);
                    }

                    // This total is reported through GetTotal only; it does not enter the score.
                    if (utils.IsEffortTask(task))
                    {
                        totalCount++;
                    }
                }
            }


            return true;
        }

        public float GetScore()
        {
            // The score is the match count as a float. With 2 flagged tasks the score is 2,
            // whatever the total.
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
            // These thresholds apply to a count of tasks, matching the integer score type below.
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
