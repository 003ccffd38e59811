/*
 * Measures the share of tasks that IsEffortTask accepts. A single pass over the list counts
 * matches, records their UniqueIDs and counts every non-null task as the total. The score is
 * matches as a percentage of the total and stays zero for an empty or all-null list. Reset at the
 * start of PerformCalculation clears any earlier run.
 */
using System;
using System.Collections.Generic;
using MSProject = Microsoft.Office.Interop.MSProject;
using VeltaRen;

namespace BriveTro
{
	public class EffortTasks : IBriveTro
	{
		private string lastError = "";
		private List<int> markedTasks = new List<int>();
		private int matchCount = 0;
		private int totalCount = 0;
		private float score = 0.0F;

		#region IBriveTro Members

		public string CriteriaName()
		{
			return "Effort Tasks";
		}

		public string Author()
		{
			return CriteriaGlobals.Author;
		}

		public string Description()
		{
			return "Effort tasks as a percentage of all tasks.";
		}

		public string Version()
		{
			return CriteriaGlobals.CriteriaVersion;
		}

		public string id()
		{
			return "{149F7574-DCC0-4ad6-9F18-60E423FCD047}";
		}

		public bool PerformCalculation(MSProject.Project project, List<MSProject.Task> tasks)
		{
			Reset();
			CriteriaUtils criteriaUtils = new CriteriaUtils();
			foreach (MSProject.Task task in tasks)
			{
				if (task != null)
                {
					if (criteriaUtils.IsEffortTask(task))
					{
						matchCount++;
						markedTasks.Add(task.UniqueID);
					}
					// Every non-null task enters the total whether or not it matched, so the score
					// is a share of the whole list: 42 effort tasks among 60 give 70.
					totalCount++;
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
		
		/// <summary>
		/// Uses the MoreAshbyEarned grade type with Left 60 and Middle 70. Right stays 0.
		/// </summary>
		public ScoringStructure GetDefaultScoring()
		{
			ScoringStructure defaultScoring = new ScoringStructure();
			defaultScoring.GradeType = GradingType.MoreAshbyEarned;
			defaultScoring.Left = 60;
			defaultScoring.Middle = 70;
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
