/*
 * Reports tasks flagged as missing successors as a percentage of unfinished non-summary tasks.
 * PerformCalculation resets the counters, then for each task asks the utility whether successors
 * are missing. Separately, it checks whether the task lacks an actual finish and is not a summary.
 * The two checks run independently, and matched task IDs go to the marked list.
 */
using System;
using System.Collections.Generic;

using VeltaRen;
using MSProject = Microsoft.Office.Interop.MSProject;

namespace BriveTro
{
    public class MissingSuccessors : VeltaRen.IBriveTro
    {
        private int matchCount;
        private int totalCount;
        private float score;
        private string lastError = "";
        private List<int> markedTasks = new List<int>();

        public string CriteriaName()
        {
            return "Missing Successors";
        }

        public string Author()
        {
            return CriteriaGlobals.Author;
        }
        public string Description()
        {
            string description = "Almost every task should have a successor, with a few exceptions like the end of project milestone.\r\n\r\n";
            description += "The question to ask is: 'If the output of the task's effort does not go to anyone else, why are we doing the work?'\r\n\r\n";
            // The text carries the entity &amp; as written; this method returns it unconverted.
            description += "The calculation is tasks that are missing successors as a percentage of incomplete tasks &amp; milestones.";

            return description;
        }

        public string Version()
        {
            return CriteriaGlobals.CriteriaVersion;
        }

        public string id()
        {
            return "{8D2852AE-4DC5-45e5-BE00-305AA31D00D9}"; 
        }

        public bool PerformCalculation(MSProject.Project project, List<MSProject.Task> tasks)
        {
            // Reset runs first so a repeated call does not add to the previous counts.
            Reset();

            CriteriaUtils utils = new CriteriaUtils();

            foreach (MSProject.Task task in tasks)
            {
                if (task != null)
                {
                    // The utility flags only unfinished non-summary tasks, which all count in
                    // the total.
                    if (utils.IsMissingSuccessors(task))
                    {
                        matchCount++;
                        markedTasks.Add(task.UniqueID);
                    }
                    // The interop ActualFinish prints as "NA" when no actual finish is recorded,
                    // so this string test selects unfinished tasks. Milestones are not excluded
                    // here, so an unfinished milestone counts.
                    if (task.ActualFinish.ToString() == "NA" && utils.GetProjectSummaryTask(task) == false)
                    {
                        totalCount++;
                    }
                }
            }

            // With no unfinished non-summary tasks, the score stays at the 0 set by Reset.
            if (totalCount > 0)
            {
                // Example: 3 tasks missing successors among 75 unfinished tasks give 3 / 75 × 100
                // = 4.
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
            scoring.Left = 2.0;
            scoring.Middle = 6.0;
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
