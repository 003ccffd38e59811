/*
 * Computes a baseline execution ratio: tasks finished, divided by tasks whose baseline finish
 * falls on or before the status date. PerformCalculation clears state with Reset, walks the task
 * list once, tallies the counters and sets the score. The getters then report those tallies until
 * the next call. Tasks with no baseline finish are left out of both counts and are listed in the
 * text that AdditionalInformation returns. The marked list holds unfinished tasks that were due by
 * the status date.
 */
using System;
using System.Collections.Generic;

using VeltaRen;
using MSProject = Microsoft.Office.Interop.MSProject;

namespace BriveTro
{
    public class BaselineExecutionIndex : VeltaRen.IBriveTro
    {
        /// <summary>
        /// Numerator: completed tasks that have a baseline finish, whether or not they were due
        /// yet.
        /// </summary>
        private int finishedCount;
        /// <summary>
        /// Denominator: completed tasks due by the status date plus unfinished tasks due by it.
        /// </summary>
        private int shouldBeFinishedCount;
        /// <summary>
        /// Unfinished tasks already past their baseline finish; reported through GetMatched.
        /// </summary>
        private int notFinishedButShouldBeCount;
        /// <summary>
        /// A ratio, not a percentage; it stays 0 when nothing was due.
        /// </summary>
        private float score;
        private string lastError = "";
        private List<int> markedTasks = new List<int>();
        /// <summary>
        /// Built during PerformCalculation; it stays empty unless some task lacks a baseline
        /// finish.
        /// </summary>
        private string additionalInformation = "";

        public string CriteriaName()
        {
            return "Baseline Execution Index";
        }

        public string Author()
        {
            return CriteriaGlobals.Author;
        }

        public string Description()
        {
            return "Finished tasks as a percentage of tasks that should be finished";
        }

        public string Version()
        {
            return CriteriaGlobals.CriteriaVersion;
        }

        public string id()
        {
            return "{a773c2bf-a100-4363-ad83-2438027a02f3}"; 
        }

        public bool PerformCalculation(MSProject.Project project, List<MSProject.Task> tasks)
        {
            // Reset runs first so a repeated call on the same instance does not add to the
            // previous run's counts or text.
            Reset();

            // Falls back to today when the project has no status date, which the interop value
            // reports as "NA". DateTime.Today has no time part, so tasks whose baseline finish is
            // midnight today count as due.
            DateTime statusDate = DateTime.Today;
            if (project.StatusDate != null && project.StatusDate.ToString() != "NA")
            {
                statusDate = (DateTime)project.StatusDate;
            }


            CriteriaUtils utils = new CriteriaUtils();

            foreach (MSProject.Task task in tasks)
            {
                if (task != null)
                {
                    DateTime bStart = utils.GetProjectBaselineStart(task);
                    DateTime bFinish = utils.GetProjectBaselineFinish(task);
                    // DateTime.MinValue is taken as "no baseline finish". Such tasks skip both
                    // counts, so they cannot move the ratio either way.
                    if (bFinish == DateTime.MinValue)
                    {
                        // The header is written only before the first listed task, so it appears
                        // once however many tasks lack a baseline.
                        if (additionalInformation.Length == 0)
                            additionalInformation = "The following tasks are missing a baseline finish.  This can cause the BEI calculation to be invalid.\r\n";
                        additionalInformation += "Task: "+ task.Name + " UID: " + task.UniqueID.ToString() + "\r\n";

                    }
                    else if (utils.IsCompleteTask(task) == true)
                    {
                        // A finished task raises the numerator even when its baseline finish is
                        // after the status date, so the score can exceed 1. For example, 5
                        // finished tasks, 3 of them due, with nothing else due, give 5 / 3 ≈ 1.67.
                        finishedCount++;

                        if (bFinish <= statusDate)
                        {
                            shouldBeFinishedCount++;
                        }
                    }
                    else if ((DateTime)task.BaselineFinish <= statusDate)
                    {
                        // An unfinished task that is due raises the denominator only, and it is
                        // marked for the caller.
                        shouldBeFinishedCount++;
                        notFinishedButShouldBeCount++;
                        markedTasks.Add(task.UniqueID);
                    }
                }
            }

            // This guard avoids dividing by zero when no task was due; the score then stays at the
            // 0 set by Reset.
            if (shouldBeFinishedCount > 0)
            {
                // Example: 8 finished tasks, of which 6 were due, plus 4 unfinished due tasks,
                // give 8 / (6 + 4) = 0.8.
                score = ((float)finishedCount / shouldBeFinishedCount);
            }


            return true;
        }

        public float GetScore()
        {
            return score;
        }

        public int GetMatched()
        {
            // Reports unfinished-but-due tasks as matches, against GetTotal's count of all due
            // tasks.
            return notFinishedButShouldBeCount;
        }

        public int GetTotal()
        {
            return shouldBeFinishedCount;
        }

        public List<int> GetMarkedTasks()
        {
            // Returns the live list. Reset clears it in place, so a caller holding this reference
            // sees it emptied by the next PerformCalculation.
            return markedTasks;
        }

        public void Reset()
        {
            ResetLastError();
            markedTasks.Clear();
            additionalInformation = "";
            score = 0.0f;
            finishedCount = 0;
            shouldBeFinishedCount = 0;
            notFinishedButShouldBeCount = 0;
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
            // These thresholds are written as ratios, on the same scale as the score above, not as
            // percentages.
            scoring.Left = 0.85;
            scoring.Middle = 0.95;
            scoring.Right = 0.0;
            return scoring;
        }

        public string AdditionalInformation()
        {
            return additionalInformation;
        }

        public ScoreType CriteriaScoreType()
        {
            return ScoreType.SCRTYPE_FLOAT;
        }
    }
}
