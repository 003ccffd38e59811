/*
 * Measures how many tasks have a duration in days that satisfies a configurable comparison, as a
 * percentage of effort tasks. The constructor seeds two inputs, a day count and a comparison
 * operator. The host can read them with GetInputs and replace them with SetInputs before calling
 * PerformCalculation. PerformCalculation reads both inputs by position, tests each task through
 * the utility's duration evaluation, and divides the matches by the effort-task count.
 */
using System;
using System.Collections.Generic;

using VeltaRen;
using MSProject = Microsoft.Office.Interop.MSProject;

namespace BriveTro
{
    public class DurationTasks : VeltaRen.IBriveTro
    {
        private int matchCount;
        private int totalCount;
        private float score;
        /// <summary>
        /// Order matters: index 0 holds the day count and index 1 the operator, and
        /// PerformCalculation reads them by index, not by name.
        /// </summary>
        private List<CriteriaInput> inputs;
        private string lastError = "";
        private List<int> markedTasks = new List<int>();

        public DurationTasks()
        {
            inputs = new List<CriteriaInput>();
            // The defaults are 20 days with the OPTYPE_GT operator.
            inputs.Add(new CriteriaInput("Days", CriteriaInputType.CRIT_INTEGER, 20));
            inputs.Add(new CriteriaInput("Comparison", CriteriaInputType.CRIT_OPERATOR, VeltaRen.CriteriaOperatorType.OPTYPE_GT));
        }

        public string CriteriaName()
        {
            return "Duration Tasks";
        }

        public string Author()
        {
            return CriteriaGlobals.Author;
        }

        public string Description()
        {
            return "Tasks with a duration that meets the specified inputs as a percentage of effort tasks";
        }

        public string Version()
        {
            return CriteriaGlobals.CriteriaVersion;
        }

        public string id()
        {
            return "{18824EA7-67BE-4894-8419-DE20FE4C5454}";
        }

        public bool PerformCalculation(MSProject.Project project, List<MSProject.Task> tasks)
        {
            Reset();
            // The day value passes through its text form and is parsed as base 10. Any input whose
            // ToString is an integer string works; anything else makes Convert throw.
            int numDays = Convert.ToInt32(inputs[0].InputValue.ToString(), 10);
            // This is an unboxing cast: the stored value must be of the operator type, or of its
            // underlying integer type, or it throws InvalidCastException.
            CriteriaOperatorType comparison = (CriteriaOperatorType)inputs[1].InputValue;

            CriteriaUtils utils = new CriteriaUtils();

            foreach (MSProject.Task task in tasks)
            {
                if (task != null)
                {
                    // Duration is tested first, and summaries and milestones are then dropped from
                    // the matches.
                    if (utils.DurationEvaluation(task, DurationUnits.DUNITS_DAYS, comparison, numDays))
                    {
                        bool sumTask = utils.IsSummaryTask(task);
                        bool milestone = utils.GetProjectMilestone(task);
                        if (milestone == false && sumTask == false)
                        {
                            matchCount++;
                            markedTasks.Add(task.UniqueID);
                        }
                    }
                    // The total is decided separately by IsEffortTask, not by the match test
                    // above.
                    if (utils.IsEffortTask(task))
                    {
                        totalCount++;
                    }
                }
            }

            // With no effort tasks, the score stays at the 0 set by Reset.
            if (totalCount > 0)
            {
                // Example: 12 matches among 40 effort tasks give 12 / 40 × 100 = 30.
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
            return true;
        }

        public List<CriteriaInput> GetInputs()
        {
            // Returns the live list, so changes the caller makes to its entries take effect on the
            // next calculation.
            return inputs;
        }

        public void SetInputs(List<CriteriaInput> inputs)
        {
            // A null list is ignored and the current inputs are kept. Otherwise the given list
            // replaces them, so it must follow the same index order.
            if (inputs != null)
            {
                this.inputs = inputs;
            }
        }

        public VeltaRen.ScoringStructure GetDefaultScoring()
        {
            VeltaRen.ScoringStructure scoring = new VeltaRen.ScoringStructure();
            // These thresholds are percentages, on the same 0 to 100 scale as the score.
            scoring.GradeType = VeltaRen.GradingType.GTYPE_LT;
            scoring.Left = 25.0;
            scoring.Middle = 35.0;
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
