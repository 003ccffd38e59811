/*
 * Finds non-summary tasks that have not started although all their predecessors are complete, as a
 * percentage of non-summary tasks. PerformCalculation builds a dependency map with
 * TaskDependencyHelper and a lookup from unique-ID text to task. It then walks the list again,
 * checking each not-started task's predecessors through that lookup. The lookup must be complete
 * before the second pass, because a predecessor may appear later in the list than its successor.
 */
using System;
using System.Collections.Generic;

using VeltaRen;
using MSProject = Microsoft.Office.Interop.MSProject;

namespace BriveTro
{
    public class PredsCompleteNotStarted : VeltaRen.IBriveTro
    {
        private int matchCount;
        private int totalCount;
        private float score;
        private string lastError = "";
        private List<int> markedTasks = new List<int>();

        public string CriteriaName()
        {
            return "Predecessors Complete Task Not Started";
        }

        public string Author()
        {
            return CriteriaGlobals.Author;
        }

        public string Description()
        {
            return "Schedule progress should drive the end dates of the program. Not scheduling forward or leaving incomplete work in the past does not allow for a true picture of the project status and projected end date.";
        }

        public string Version()
        {
            return CriteriaGlobals.CriteriaVersion;
        }

        public string id()
        {
            return "{8368B679-A677-4251-BE49-49FFA82D3342}";
        }

        public bool PerformCalculation(MSProject.Project project, List<MSProject.Task> tasks)
        {
            Reset();

            CriteriaUtils utils = new CriteriaUtils();
            // Predecessors is keyed by a task's unique ID as text, with each value listing
            // predecessor IDs as text. The dictionary below uses the same string keys, so the two
            // can be joined.
            TaskDependencyHelper depHelper = new TaskDependencyHelper( tasks );

            Dictionary<string,MSProject.Task> taskDict = new Dictionary<string,MSProject.Task>();
            foreach (MSProject.Task task in tasks)
            {
                if (task != null)
                {
                    // Unique IDs must be distinct: Dictionary.Add throws ArgumentException on a
                    // repeated key.
                    taskDict.Add(task.UniqueID.ToString(),task);
                }
            }

            foreach (MSProject.Task task in tasks)
            {
                if (task != null)
                {
                    bool sumTask = utils.IsSummaryTask(task);

                    if (sumTask == false)
                    {
                        // Every non-summary task counts in the total, whether or not it has
                        // predecessors or has started.
                        totalCount++;

                        // Tasks the utility reports as missing predecessors are never matched.
                        if (utils.IsMissingPredecessors(task) == false)
                        {
                            // Starts true and is cleared by the first predecessor below 100
                            // percent complete.
                            bool foundMatch = true;

                            if (utils.PctEqZero(task))
                            {

                                // A task with no entry in the dependency map is not matched,
                                // because the match check sits inside this branch.
                                if (depHelper.Predecessors.ContainsKey(task.UniqueID.ToString()))
                                {
                                    List<string> preds = depHelper.Predecessors[task.UniqueID.ToString()];
                                    foreach (string predUid in preds)
                                    {
                                        // Every predecessor ID must be in the passed list; a
                                        // missing one throws KeyNotFoundException.
                                        MSProject.Task predTask = taskDict[predUid];

                                        if (utils.PctLT100(predTask))
                                        {
                                            foundMatch = false;
                                            // One unfinished predecessor settles the result, so
                                            // the rest are not examined.
                                            break;
                                        }
                                   }

                                   // Example: a task at 0 percent whose predecessors are both at
                                   // 100 percent matches. If one predecessor is at 60 percent, it
                                   // does not.
                                   if (foundMatch)
                                   {
                                       matchCount++;
                                       markedTasks.Add(task.UniqueID);
                                   }
                                }
                            }     
                        }
                    }
                }
            }

            if (totalCount > 0)
            {
                // Example: 4 matches among 80 non-summary tasks give 4 / 80 × 100 = 5.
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
            scoring.Left = 10.0;
            scoring.Middle = 15.0;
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
