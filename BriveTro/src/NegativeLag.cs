/*
 * Counts tasks whose predecessor text contains a minus sign, which this check treats as negative
 * lag. Every non-null task, summary or not, goes into the total, and each matched task is marked
 * by UniqueID. The score is the raw match count, not a percentage.
 */
using System;
using System.Collections.Generic;

using MSProject = Microsoft.Office.Interop.MSProject;
using VeltaRen;     

namespace BriveTro
{
    public class NegativeLag : IBriveTro
    {
        private int matchCount;
        private int totalCount;
        private float score;

        public string CriteriaName()
        {
            return "Predecessors With Negative Lag";
        }

        public string Author()
        {
            return CriteriaGlobals.Author;
        }

        public string Description()
        {
            return "Negative lag can sometimes be used as a shortcut to fix start and finish dates.";
        }

        public string Version()
        {
            return CriteriaGlobals.CriteriaVersion;
        }

        public string id()
        {
            return "{BEC3DA93-7E15-42bb-A548-A8274D3C1424}";
                
        }

        private string lastError = "";
        private List<int> markedTasks = new List<int>();

        private string statusDate = "";

        public bool PerformCalculation(MSProject.Project project, List<MSProject.Task> tasks)
        {
            Reset();

            CriteriaUtils util = new CriteriaUtils();
            string predecessors;

            foreach (MSProject.Task task in tasks)
            {
                if (task != null)
                {
                    // The predecessor text lists linked tasks with type and lag, such as "3FS-2
                    // days"; a minus anywhere in it is enough, so "3FS-2 days" matches and "3FS+2
                    // days" does not.
                    predecessors = task.Predecessors;
                    
                    // A task with several negative lags is still counted and marked only once.
                    if (predecessors.IndexOf('-') >= 0)
                    {
                        ++matchCount;
                        markedTasks.Add(task.UniqueID);
                    }

                    // Every non-null task enters the total, summary tasks included.
                    ++totalCount;
                }
            }

            // The score is the count itself, so two matching tasks give 2.
            score = matchCount;
            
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

            scoring.makeBoolean();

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
    }
}
