/*
 * Checks that each summary task's baseline dates enclose those of its direct outline children. For
 * every task CriteriaUtils reports as a summary, each child whose baseline start is earlier or
 * whose baseline finish is later than the parent's is counted as a match, and both the child's and
 * the parent's UniqueIDs go into markedTasks. The total counts every non-null task, summary or
 * not, and no percentage is computed, so GetScore returns the match count. ParseProjectDate turns
 * missing or "NA" baseline dates into DateTime.MinValue before any comparison.
 */
using System;
using System.Collections.Generic;


using MSProject = Microsoft.Office.Interop.MSProject;
using VeltaRen;     

namespace BriveTro
{
    public class BaselineVerticalScheduleIntegration : IBriveTro
    {
        private int matchCount;
        private int totalCount;
        private float score;

        public string CriteriaName()
        {
            return "Baseline Vertical Schedule Integration Error";
        }

        public string Author()
        {
            return CriteriaGlobals.Author;
        }

        public string Description()
        {
            return  "Looks at each summary task and makes sure that the next level tasks all roll up.  "+
                    "The calculation compares the baseline start and finish dates of the summary tasks to those of the lower level details tasks.";
        }

        public string Version()
        {
            return CriteriaGlobals.CriteriaVersion;
        }

        public string id()
        {
            return "{7FBB3468-EDF5-49b3-914C-2028FCBC0776}";
        }

        private string lastError = "";

        private List<int> markedTasks = new List<int>();

        public bool PerformCalculation(MSProject.Project project, List<MSProject.Task> tasks)
        {
            Reset();
            
            CriteriaUtils utils = new CriteriaUtils();
            
            foreach (MSProject.Task task in tasks)
            {
                if (task != null)
                {
                    if (utils.IsSummaryTask(task))
                    {
                        bool outsideSummary = false;

                        // Only direct outline children are compared; deeper tasks are checked when
                        // their own summary parent comes up in the list.
                        foreach (MSProject.Task child in task.OutlineChildren)
                        {
                            // Cleared per child so one child's result does not carry over to the
                            // next.
                            outsideSummary = false;
                            
                            // A child with no baseline start becomes DateTime.MinValue, which is
                            // earlier than any real parent start, so it matches; if the parent has
                            // none either, MinValue < MinValue is false.
                            if (ParseProjectDate(child.BaselineStart) < ParseProjectDate(task.BaselineStart))
                            {
                                outsideSummary = true;
                            }

                            // A parent with no baseline finish becomes MinValue, so any child with
                            // a real baseline finish counts as later.
                            if (ParseProjectDate(child.BaselineFinish) > ParseProjectDate(task.BaselineFinish))
                            {
                                outsideSummary = true;
                            }

                            if (outsideSummary)
                            {
                                ++matchCount;

                                markedTasks.Add(child.UniqueID);
                                // A parent with several out-of-range children is added once per
                                // child, so markedTasks can hold the same ID more than once.
                                markedTasks.Add(task.UniqueID);
                            }
                        }
                    }

                    // Every non-null task enters the total, summary or not.
                    ++totalCount;
                }
            }

            return true;
        }

        public float GetScore()
        {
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
            scoring.Left = 0;
            scoring.Middle = 1;
            scoring.Right = 0;

            return scoring;
        }

        public string AdditionalInformation()
        {
            return "";
        }

        public ScoreType CriteriaScoreType()
        {
            return ScoreType.Low;
        }

        /// <summary>
        /// Returns MinValue for null or the text "NA"; any other value goes through
        /// Convert.ToDateTime, which throws on text it cannot parse.
        /// </summary>
        DateTime ParseProjectDate(object date)
        {
            DateTime time = DateTime.MinValue;

            if (date != null && date.ToString() != "NA")
            {
                time = Convert.ToDateTime(date);
            }

            return time;
        }
    }
}
