/*
 * Counts non-summary tasks whose calendar name differs from that of the first non-summary task in
 * the list. PerformCalculation takes that first calendar as the reference, marks each later task
 * whose calendar differs, and counts every non-summary task in the total. The score is the raw
 * match count rather than a percentage, and GetScore returns it.
 */
using System;
using System.Collections.Generic;

using MSProject = Microsoft.Office.Interop.MSProject;
using VeltaRen;     

namespace BriveTro
{
    public class DifferentCalendars : IBriveTro
    {
        private int matchCount;
        private int totalCount;
        private float score;

        public string CriteriaName()
        {
            return "Tasks With Different Calendars";
        }

        public string Author()
        {
            return CriteriaGlobals.Author;
        }

        public string Description()
        {
            return "While in some cases it is appropriate for tasks to have different calendars, if your project team is supposed to be on the same calendar, you may need to know if this is not the case.";
        }

        public string Version()
        {
            return CriteriaGlobals.CriteriaVersion;
        }

        public string id()
        {
            return "{6941B9AE-E8F8-49f7-AAD6-91B67C5C1C13}";
        }

        private string lastError = "";
        private List<int> markedTasks = new List<int>();

        private string statusDate = "";

        public bool PerformCalculation(MSProject.Project project, List<MSProject.Task> tasks)
        {
            Reset();

            CriteriaUtils utils = new CriteriaUtils();
            // Empty means no reference yet, so the first non-summary task's calendar becomes the
            // reference and task order decides the norm: calendars A, B, A give one match, while
            // B, A, A give two.
            String defaultCalendar = "";
            String taskCalendar;

            foreach (MSProject.Task task in tasks)
            {
                if (task != null)
                {
                    if(!utils.IsSummaryTask(task)) {
                        taskCalendar = task.Calendar;
                        // If a task's calendar is itself empty, the reference stays empty and the
                        // next task is taken as the reference; such tasks enter the total but are
                        // never matched.
                        if (defaultCalendar == "")
                        {
                            defaultCalendar = taskCalendar;
                        }
                        else if (taskCalendar != defaultCalendar)
                        {
                            ++matchCount;
                            markedTasks.Add(task.UniqueID);
                        }
                        // The reference task is counted in the total too, so totalCount is every
                        // non-summary task.
                        ++totalCount;
                    }
                }
            }

            // The score is the count itself, so three tasks on other calendars give 3.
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
