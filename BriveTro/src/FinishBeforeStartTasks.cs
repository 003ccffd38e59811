/*
 * Finds tasks whose actual finish falls before their actual start, as judged by
 * IsActualFinishBeforeStart. One pass records the UniqueID of each match and counts effort tasks
 * as the total. A percentage of that total is computed into score, but GetScore reports the raw
 * match count, which fits CriteriaScoreType returning Count.
 */
using System;
using System.Collections.Generic;
using MSProject = Microsoft.Office.Interop.MSProject;
using VeltaRen;

namespace BriveTro
{
	public class FinishBeforeStartTasks : IBriveTro
	{
		private string lastError = "";
		private List<int> markedTasks = new List<int>();
		private int matchCount = 0;
		private int totalCount = 0;
		private float score = 0.0F;

		#region IBriveTro Members

		public string CriteriaName()
		{
			return "Actual Finish Before Actual Start";
		}

		public string Author()
		{
			return CriteriaGlobals.Author;
		}

		public string Description()
		{
			return "An actual finish date should never be before an actual start date.\r\n\r\nCalculation is tasks with actual finish dates before the actual start dates as a percentage of effort tasks.";
		}

		public string Version()
		{
			return CriteriaGlobals.CriteriaVersion;
		}

		public string id()
		{
			return "{412F29BA-5A84-48e0-8717-0EBD2BECE04F}";
		}

		public bool PerformCalculation(MSProject.Project project, List<MSProject.Task> tasks)
		{
			Reset();
			CriteriaUtils criteriaUtils = new CriteriaUtils();
			foreach (MSProject.Task task in tasks)
			{
				if (task != null)
                {
					if (criteriaUtils.IsActualFinishBeforeStart(task))
					{
						matchCount++;
						markedTasks.Add(task.UniqueID);
					}
					// The total depends only on IsEffortTask, not on the match test. A matched
					// task that is not an effort task still adds to matchCount but not to
					// totalCount.
					if (criteriaUtils.IsEffortTask(task))
					{
						totalCount++;
					}
				}
			}
			if (totalCount > 0)
			{
				score = ((float)matchCount / totalCount) * 100;
			}
			return true;
		}

		public float GetScore()
		{
			// Returns matchCount rather than the percentage held in score, in line with the Count
			// score type.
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

			defaultScoring.GradeType = GradingType.TooHighPercent;
			defaultScoring.Left = 0;
			defaultScoring.Middle = 1;
			defaultScoring.Right = 0;
			return defaultScoring;
		}

		public string AdditionalInformation()
		{
			return "";
		}

		public ScoreType CriteriaScoreType()
		{
			return ScoreType.Count;
		}
		#endregion
	}
}
