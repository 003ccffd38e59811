/*
 * Reports incomplete effort tasks as a percentage of all effort tasks. CriteriaUtils decides both
 * what counts as incomplete and what counts as an effort task. PerformCalculation resets its
 * state, marks each matching task's UniqueID and divides the matches by the effort-task total.
 */
using System;
using System.Collections.Generic;

using MSProject = Microsoft.Office.Interop.MSProject;
using VeltaRen;     

namespace BriveTro
{
    public class IncompleteTasks : IBriveTro
    {
        private int matchCount;
        private int totalCount;
        private float score;

        public string CriteriaName()
        {
            return "Incomplete Tasks";
        }

        public string Author()
        {
            return CriteriaGlobals.Author;
        }

        public string Description()
        {
            return "The closer a project is to completion, the less we are able to influence its final financial and schedule outcome without a significant intervention.\r\n" +
                   "The calculation is incomplete tasks as a percentage of effort tasks.";
        }

        public string Version()
        {
            return CriteriaGlobals.CriteriaVersion;
        }

        public string id()
        {
            return "{65AF2B58-F45A-4ac7-A5B8-6C9A77918D28}";
                
        }

        private string lastError = "";
        private List<int> markedTasks = new List<int>();

        public bool PerformCalculation(MSProject.Project project, List<MSProject.Task> tasks)
        {
            // The utility object is made before Reset; Reset touches only fields, so the order
            // does not affect results.
            CriteriaUtils utils = new CriteriaUtils();
            Reset();

            foreach (MSProject.Task task in tasks)
            {
                // Null entries are skipped and enter neither count.
                if (task != null)
                {
                    // Only incomplete effort tasks are matched, so the score stays within 100.
                    if (utils.IsIncompleteTask(task) && utils.IsEffortTask(task))
                    {
                        ++matchCount;
                        markedTasks.Add(task.UniqueID);
                    }

                    // IsEffortTask is called again here so that complete effort tasks also enter
                    // the total.
                    if (utils.IsEffortTask(task))
                        ++totalCount;
                }
            }

            // For example, 12 incomplete tasks out of 40 effort tasks give 30; with no effort
            // tasks the score stays at the 0 left by Reset.
            if (totalCount > 0)
                score = ((float) matchCount / totalCount) * 100;
       
            return true;
        }
        
        /// <summary>
        /// Returns the percentage, not the count; GetMatched gives the count.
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

            scoring.GradeType = GradingType.both;
            scoring.Left = 25;
            scoring.Middle = 50;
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
