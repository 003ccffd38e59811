/*
 * Scores tasks that IsMissingBaselineTask reports as lacking a baseline finish. One pass records
 * the UniqueID of each match. The total counts non-summary tasks with no actual finish, read
 * through GetProjectActualFinish. The score is matches as a percentage of that total and stays
 * zero when the total is zero.
 */
using System;
using System.Collections.Generic;
using MSProject = Microsoft.Office.Interop.MSProject;
using VeltaRen;

namespace BriveTro
{
	public class TasksNoBaselineFinish : IBriveTro
	{
		private string lastError = "";
		private List<int> markedTasks = new List<int>();
		private int matchCount = 0;
		private int totalCount = 0;
		private float score = 0.0F;
		
		#region IBriveTro Members

		public string CriteriaName()
		{
			return "Tasks Without Baseline Finish";
		}

		public string Author()
		{
			return CriteriaGlobals.Author;
		}

		public string Description()
		{
			return "Baseline dates for tasks and milestones should be established in the project schedule early in the program. For large projects involving a customer, the contract may require this to be done in 60 to 90 days after the start date and prior to a formal review.\r\n\r\nCalculation is tasks with out a baseline finish as a percentage of incomplete tasks and milestones.";
		}

		public string Version()
		{
			return CriteriaGlobals.CriteriaVersion;
		}

		public string id()
		{
			return "{DAFC5796-91F5-4409-9BB8-D9B29874AEFE}";
		}

		public bool PerformCalculation(MSProject.Project project, List<MSProject.Task> tasks)
		{
			Reset();
			CriteriaUtils criteriaUtils = new CriteriaUtils();
			foreach (MSProject.Task task in tasks)
			{
				if (task != null)
                {
					// Read once and reused for the total test below. DateTime.MinValue here is
					// taken to mean the task has no actual finish.
					DateTime actualFinish = criteriaUtils.GetProjectActualFinish(task);
					// Only unfinished non-summary tasks are matched.
					if (criteriaUtils.IsMissingBaselineTask(task))
					{
						matchCount++;
						markedTasks.Add(task.UniqueID);
					}
					// This total relies on the CriteriaUtils date getter, whereas ConstrainedTasks
					// tests the ActualFinish text for NA. Summary tasks are left out either way.
					if ((actualFinish == DateTime.MinValue) && (!criteriaUtils.GetProjectSummaryTask(task)))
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
			// The percentage: 3 tasks missing a baseline among 60 score 5.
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
			// Grading comes from makeBoolean alone; no thresholds are set here.
			defaultScoring.makeBoolean();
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
