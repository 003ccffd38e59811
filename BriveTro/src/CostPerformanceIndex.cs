/*
 * Computes a cost performance index: the sum of earned value (BCWP) over the sum of actual cost
 * (ACWP) across work tasks. It also flags each task whose own earned value is below its actual
 * cost. PerformCalculation resets the counters, reads both values for each non-summary,
 * non-milestone task, adds them to the two totals and divides at the end. The getters report the
 * ratio, the over-budget count against the number of tasks examined, and the over-budget task IDs.
 */
using System;
using System.Collections.Generic;

using VeltaRen;
using MSProject = Microsoft.Office.Interop.MSProject;

namespace BriveTro
{
    public class CostPerformanceIndex : VeltaRen.IBriveTro
    {
        /// <summary>
        /// Tasks whose own BCWP is below their own ACWP.
        /// </summary>
        private int matchCount;
        /// <summary>
        /// Non-summary, non-milestone tasks examined, including those whose values both came out as
        /// zero.
        /// </summary>
        private int totalCount;
        /// <summary>
        /// Running sums of BCWP and ACWP. The score uses these totals, so one large task can
        /// outweigh many small ones.
        /// </summary>
        private double numeratorTotal;
        private double denominatorTotal;
        private float score;
        private string lastError = "";
        private List<int> markedTasks = new List<int>();


        public string CriteriaName()
        {
            return "Cost Performance Index";
        }

        public string Author()
        {
            return CriteriaGlobals.Author;
        }

        public string Description()
        {
            return 
                "The CPI (Cost Performance Index) is an earned value measure that indicates whether a project is over or under budget.  If less than 1.0, the project is over budget, and if greater than 1.00, the project is under budget.  If the value is under 1.0, there may or may not be a problem, and the reasons bear investigation.";
        }

        public string Version()
        {
            return CriteriaGlobals.CriteriaVersion;
        }

        public string id()
        {
            return "{CB4E8DE8-6FAE-4018-BB55-423E767F25D8}";
        }

        public bool PerformCalculation(MSProject.Project project, List<MSProject.Task> tasks)
        {
            // Reset runs first so totals from an earlier call are not carried into this one.
            Reset();

            CriteriaUtils utils = new CriteriaUtils();

            foreach (MSProject.Task task in tasks)
            {
                if (task != null)
                {
                    bool sumTask = utils.GetProjectSummaryTask(task);
                    bool milestone = utils.GetProjectMilestone(task);

                    // Summaries and milestones add nothing to the sums or the counts.
                    if (sumTask == false &&
                        milestone == false)
                    {
                        double bcwp = 0.0;
                        double acwp = 0.0;

                        // If the utility read fails, the task's own interop field is parsed as
                        // text. If that field is null or does not parse, the value stays 0,
                        // because TryParse writes 0 on failure.
                        if( utils.GetProjectDoubleValue("BCWP", task, out bcwp) == false)
                        {
                            if( task.BCWP != null )
                                Double.TryParse(task.BCWP.ToString(), out bcwp);
                        }

                        if( utils.GetProjectDoubleValue("ACWP", task, out acwp) == false)
                        {
                            if( task.ACWP != null )
                                Double.TryParse(task.ACWP.ToString(), out acwp);
                        }
                    
                        // A task whose values both fell back to 0 still counts in totalCount but
                        // does not change the ratio.
                        numeratorTotal += bcwp;
                        denominatorTotal += acwp;

                        totalCount++;

                        // match criteria if BCWP is less than ACWP - Over budget
                        if (bcwp < acwp)
                        {
                            matchCount++;
                            markedTasks.Add(task.UniqueID);
                        }
                    }
                }
            }

            // With no actual cost at all, the division is skipped and the score stays at the 0 set
            // by Reset.
            if (denominatorTotal > 0.0)
            {
                // Example: BCWP totalling 900 against ACWP of 1000 gives 0.9. A single task with
                // BCWP 100 and ACWP 150 is still marked even when the overall ratio is above 1.
                score = (float)(numeratorTotal / denominatorTotal);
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
            // Returns the live list, which Reset clears in place at the start of the next
            // calculation.
            return markedTasks;
        }

        public void Reset()
        {
            ResetLastError();
            markedTasks.Clear();
            numeratorTotal = 0.0;
            denominatorTotal = 0.0;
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
            scoring.GradeType = VeltaRen.GradingType.GTYPE_GT;
            scoring.Left = 0.0;
            scoring.Middle = 0.95;
            scoring.Right = 0.0;
            // ScaleLeft and ScaleRight, 0 and 1.5, are on the ratio's scale, so they straddle the
            // 1.0 break-even value named in the description.
            scoring.ScaleLeft = 0.0;
            scoring.ScaleRight = 1.50;
            scoring.ColorCount = 2;
            return scoring;
        }


        public string AdditionalInformation()
        {
            // This criterion produces no extra text, unlike the baseline index.
            return "";
        }

        public ScoreType CriteriaScoreType()
        {
            return ScoreType.SCRTYPE_FLOAT;
        }
    }
}
