/*
 * Scores tasks that carry a constrained date. A single pass counts tasks accepted by
 * IsConstrainedTask as matches and records their UniqueIDs. The total counts tasks with no actual
 * finish that are not summary tasks. The score is matches as a percentage of that total. The
 * criterion takes no inputs, so SetInputs does nothing.
 */
using System;
using System.Collections.Generic;
using MSProject = Microsoft.Office.Interop.MSProject;
using VeltaRen;

namespace BriveTro
{
	public class ConstrainedTasks : IBriveTro
	{
		private string lastError = "";
		private List<int> markedTasks = new List<int>();
		private int matchCount = 0;
		private int totalCount = 0;
		private float score = 0.0F;

		#region IBriveTro Members

		public string CriteriaName()
		{
			return "Tasks With Constrained Date";
		}

		public string Author()
		{
			return CriteriaGlobals.Author;
		}

		public string Description()
		{
			return "Tasks should rarely be artificially tied to dates. Durations and/or Resources combined with schedule logic and work day calendars should determine schedule dates. If a significant number of constrained dates are used, the schedule may not calculate the critical path and near critical paths correctly.\r\n\r\nCalculation is tasks with a constrained date as a percentage of total without an actual finish.";
		}

		public string Version()
		{
			return CriteriaGlobals.CriteriaVersion;
		}

		public string id()
		{
			return "{128DA9D1-528B-49e5-87C8-F2891C7D391A}";
		}
		
		public bool PerformCalculation(MSProject.Project project, List<MSProject.Task> tasks)
		{
			// Reset runs before any counting, so a second call on the same instance does not add
			// to the previous run's counts or marked tasks.
			Reset();
			CriteriaUtils criteriaUtils = new CriteriaUtils();
			foreach (MSProject.Task task in tasks)
			{
				if (task != null)
                {
                    // Only unfinished non-summary tasks are matched, and they all enter the total.
                    if (criteriaUtils.IsConstrainedTask(task))
                    {
                        matchCount++;
                        markedTasks.Add(task.UniqueID);
                    }
                    // The total counts tasks whose ActualFinish renders as the text NA, meaning no
                    // actual finish recorded. Tasks that GetProjectSummaryTask reports as summary
                    // tasks are left out.
                    if ((task.ActualFinish.ToString() == "NA") && (!criteriaUtils.GetProjectSummaryTask(task)))
                    {
                        totalCount++;
                    }
                }
			}
			// With no unfinished tasks the score stays at the 0 set by Reset, which avoids
			// dividing by zero. Otherwise, 6 constrained tasks among 30 give a score of 20.
			if (totalCount > 0)
			{
				score = ((float)matchCount / totalCount) * 100;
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
			score = 0.0F;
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
		}
        
		public ScoringStructure GetDefaultScoring()
		{
			ScoringStructure defaultScoring = new ScoringStructure();
			defaultScoring.GradeType = GradingType.LessShiftedAboveAvg;
			defaultScoring.Left = 15;
			defaultScoring.Middle = 20;
			defaultScoring.Right = 0;
			return defaultScoring;
		}
		
		public string AdditionalInformation()
		{
			return "";
		}

		public ScoreType CriteriaScoreType()
		{
			return ScoreType.Percentage;
		}
		#endregion
	}
}
