/*
 * Scores tasks that IsMissingWBS reports as lacking a work breakdown structure identifier. A
 * single pass records the UniqueID of each match and counts every non-null task in the total. The
 * score is matches as a percentage of all non-null tasks. Reset clears the previous run's counts,
 * marks and score before counting.
 */
using System;
using System.Collections.Generic;
using MSProject = Microsoft.Office.Interop.MSProject;
using VeltaRen;

namespace BriveTro
{
	public class MissingWBSTasks : IBriveTro
	{
		private string lastError = "";
		private List<int> markedTasks = new List<int>();
		private int matchCount = 0;
		private int totalCount = 0;
		private float score = 0.0F;

		#region IBriveTro Members

		public string CriteriaName()
		{
			return "Tasks With Missing WBS";
		}

		public string Author()
		{
			return CriteriaGlobals.Author;
		}

		public string Description()
		{
			return "All tasks should have a Work Breakdown Structure (WBS) identifier assigned. The WBS is the key to cost schedule integration. A missing WBS identifier gives the appearance of work being done that is not within the budget or scope of the program.\r\n\r\nCalculation is tasks with missing WBS as a percentage of all tasks.";
		}

		public string Version()
		{
			return CriteriaGlobals.CriteriaVersion;
		}

		public string id()
		{
			return "{BD5BCDE9-8BC5-4f97-A708-9A31E4E5DBF1}";
		}

		public bool PerformCalculation(MSProject.Project project, List<MSProject.Task> tasks)
		{
			// Reset only touches this object's fields, so building the CriteriaUtils instance
			// before it has no effect on the run.
			CriteriaUtils criteriaUtils = new CriteriaUtils();
			Reset();
			foreach (MSProject.Task task in tasks)
			{
				if(task != null)
                {
					if (criteriaUtils.IsMissingWBS(task))
					{
						matchCount++;
						markedTasks.Add(task.UniqueID);
					}
					// Every non-null task counts toward the total: 3 tasks missing WBS among 150
					// give a score of 2.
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

		public ScoringStructure GetDefaultScoring()
		{
			ScoringStructure defaultScoring = new ScoringStructure();

			defaultScoring.GradeType = GradingType.LessShiftedAboveAvg;
			defaultScoring.Left = 2;
			defaultScoring.Middle = 5;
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
