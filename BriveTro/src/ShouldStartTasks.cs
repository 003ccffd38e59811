/*
 * Measures the share of non-summary tasks that should have started or resumed by the project
 * status date. PerformCalculation first reads the status date, builds predecessor lists with
 * TaskDependencyHelper and an index from UniqueID text to task, and only then resets its counts. A
 * task is matched when it has predecessors that are all finished and it has not started. Otherwise
 * it is matched when it has started but is unfinished with a resume date before the status date,
 * or when its planned start is before the status date and it has not started. The score is the
 * matches over non-summary tasks as a percentage.
 */
using System;
using System.Collections.Generic;

using MSProject = Microsoft.Office.Interop.MSProject;
using VeltaRen;

namespace BriveTro
{
    public class ShouldStartTasks : IBriveTro
    {
        private int matchCount;
        private int totalCount;
        private float score;

        public ShouldStartTasks()
        {
        }

        public string CriteriaName()
        {
            return "Should Start Tasks";
        }

        public string Author()
        {
            return CriteriaGlobals.Author;
        }

        public string Description()
        {
            return "Tasks that have a start date that has passed as a percentage of non-summary tasks";
        }

        public string Version()
        {
            return CriteriaGlobals.CriteriaVersion;
        }

        public string id()
        {
            return "{648D90A5-B09D-4931-9C9F-CAF10F850995}";
                
        }

        private string lastError = "";

        private List<int> markedTasks = new List<int>();

        public bool PerformCalculation(MSProject.Project project, List<MSProject.Task> tasks)
        {
            // MinValue stands for no status date and stays so when StatusDate is null or reads
            // "NA".
            DateTime statusDate = DateTime.MinValue;
            CriteriaUtils utils = new CriteriaUtils();

            if (project.StatusDate != null && project.StatusDate.ToString() != "NA")
            {
                statusDate = Convert.ToDateTime(project.StatusDate);
            }

            // The helper's Predecessors map is keyed by UniqueID text, the same keys used for
            // taskUIDDictionary, and its lists hold predecessor UniqueID text.
            TaskDependencyHelper dependencyHelper = new TaskDependencyHelper(tasks);
            Dictionary<string, MSProject.Task> taskUIDDictionary = new Dictionary<string, MSProject.Task>();
            foreach (MSProject.Task task in tasks)
            {
                if (task != null)
                {
                    // Dictionary.Add throws ArgumentException on a repeated key, so each UniqueID
                    // may occur only once in the list.
                    taskUIDDictionary.Add(task.UniqueID.ToString(), task);
                }
            }

            // Reset comes after the setup, which touches no fields, so moving it does not change
            // the results.
            Reset();

            foreach (MSProject.Task task in tasks)
            {
                if (task != null)
                {
                    if (!utils.IsSummaryTask(task))
                    {
                        bool added = false;
                        DateTime actualFinish = utils.GetProjectActualFinish(task);
                        DateTime actualStart = utils.GetProjectActualStart(task);
                        DateTime plannedStart = utils.GetProjectPlannedStart(task);
                        DateTime resume = DateTime.MinValue;

                        // When GetProjectDateTimeValue returns false and the task's Resume does
                        // not read "NA", the Resume text is parsed instead.
                        if (!utils.GetProjectDateTimeValue("Resume", task, out resume))
                            if (task.Resume.ToString() != "NA")
                                resume = Convert.ToDateTime(task.Resume.ToString());

                        if (dependencyHelper.Predecessors.ContainsKey(task.UniqueID.ToString()))
                        {
                            List<string> predecessorUIDs = dependencyHelper.Predecessors[task.UniqueID.ToString()];

                            // Any predecessor whose actual finish is MinValue clears the flag;
                            // with two predecessors of which only one is finished, the task falls
                            // through to the date tests below.
                            bool allPredecessorsCompleted = true;
                            foreach (string predecessorUID in predecessorUIDs)
                            { 
                                MSProject.Task predTask = taskUIDDictionary[predecessorUID];
                                
                                if (predTask != null)
                                {  
                                    if (utils.GetProjectActualFinish(predTask) == DateTime.MinValue)
                                        allPredecessorsCompleted = false;
                                }
                            }

                            // A task that has predecessors is matched here when they are all
                            // finished and it has not started. The added flag stops it from being counted a second
                            // time below.
                            if (allPredecessorsCompleted && actualStart == DateTime.MinValue)
                            {
                                added = true;
                                ++matchCount;
                                markedTasks.Add(task.UniqueID);
                            }
                        }

                        if (!added)
                        {
                            // The first branch covers a started, unfinished task whose resume date
                            // is before the status date. The second matches a task planned to
                            // start before the status date that has not started.
                            if ((actualStart != DateTime.MinValue && resume < statusDate && actualFinish == DateTime.MinValue && statusDate != DateTime.MinValue) 
                                || (plannedStart < statusDate && actualStart == DateTime.MinValue))
                            {
                                // With a status date of day 10, an unstarted task planned for day
                                // 8 matches, while a task started on day 5 that resumes on day 12
                                // does not; with no status date the planned-start test is never
                                // true, since no date is before MinValue.
                                ++matchCount;
                                markedTasks.Add(task.UniqueID);
                            }
                        }

                        // Every non-summary task enters the total, matched or not.
                        ++totalCount;
                    }
                }
            }
            // For example, 4 matches among 16 non-summary tasks give 25.
            if (totalCount > 0)
                score = ((float)matchCount / totalCount) * 100;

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

            scoring.GradeType = GradingType.low;
            scoring.Left = 5;
            scoring.Middle = 10;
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
