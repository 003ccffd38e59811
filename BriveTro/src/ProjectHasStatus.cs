/*
 * Checks only whether the project has a status date, without looking at the task list.
 * PerformCalculation sets the score to 0 and keeps the date text when a status date is present, or
 * sets it to -1 when the date is null or reads "NA". GetMatched returns that score cast to int.
 * AdditionalInformation reports the stored date only when the score is 0.
 */
using System;
using System.Collections.Generic;


using MSProject = Microsoft.Office.Interop.MSProject;
using VeltaRen;

namespace BriveTro
{
    public class ProjectHasStatus : IBriveTro
    {
        private int matchCount;
        private int totalCount;
        private float score;

        public string CriteriaName()
        {
            return "Project Has Status Date";
        }

        public string Author()
        {
            return CriteriaGlobals.Author;
        }

        public string Description()
        {
            return "Without a status date, it isn't known whether the status information in the file is up to date.";
        }

        public string Version()
        {
            return CriteriaGlobals.CriteriaVersion;
        }

        public string id()
        {
            return "{CDB6E2A9-606A-45bc-BA45-6E090F8CE033}";
        }

        private string lastError = "";

        private List<int> markedTasks = new List<int>();

        private string statusDate = "";

        public bool PerformCalculation(MSProject.Project project, List<MSProject.Task> tasks)
        {
            Reset();

            // Is there a status date?
            if (project.StatusDate != null && project.StatusDate.ToString() != "NA")
            {
                score = 0;
                // The date is kept as the text ToString produces, so its format follows the
                // current culture.
                statusDate = project.StatusDate.ToString();
            }
            // If not then score is -1
            else
            {
                score = -1;
            }

            return true;
        }

        public float GetScore()
        {
            return score;
        }

        /// <summary>
        /// With a status date this returns 0; without one it returns -1.
        /// </summary>
        public int GetMatched()
        {
            return (int) score;
        }

        public int GetTotal()
        {
            // totalCount stays 0 after Reset, since this check counts no tasks.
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

            scoring.GradeType = GradingType.neither;
            scoring.Left = 0;
            scoring.Middle = 1;
            scoring.Right = 0;
            scoring.ColorCount = 2;

            return scoring;
        }

        public string AdditionalInformation()
        {
            // Reset does not clear statusDate, so checking the score keeps a date from an earlier
            // run from showing after a run that found none.
            if (score == 0)
            {
                return "The project status date is: " + statusDate;
            }
            else
            {
                return "";
            }
        }

        public ScoreType CriteriaScoreType()
        {
            return ScoreType.Low;
        }
    }
}
