/*
 * Scores how many tasks have no assigned resources. PerformCalculation walks the task list once.
 * Tasks accepted by IsNoAssignedResourceTask are matches, and tasks accepted by IsIncompleteTask
 * make up the total. The UniqueID of each match is recorded. The score is matches as a percentage
 * of the total, and it stays zero when the total is zero. PerformCalculation calls Reset first, so
 * the getters only reflect the latest run and should be read after it.
 */
using System;
using System.Collections.Generic;
using MSProject = Microsoft.Office.Interop.MSProject;
using VeltaRen;

namespace BriveTro
{
	public class AssignedResourceTasks : IBriveTro
	{
		private string lastError = "";
		/// <summary>
		/// Holds the UniqueIDs of matched tasks in list order. GetMarkedTasks returns this same
		/// list object, so a caller's reference is emptied by the next Reset.
		/// </summary>
		private List<int> markedTasks = new List<int>();
		private int matchCount = 0;
		private int totalCount = 0;
		private float score = 0.0F;

		#region IBriveTro Members

		public string CriteriaName()
		{
			return "Tasks Without Assigned Resources";
		}

		public string Author()
		{
			return CriteriaGlobals.Author;
		}

		public string Description()
		{
			return "A resource loaded project schedule should have resources assigned to all discrete tasks and should not have resources assigned to summary tasks. Resource planning requires that all discrete tasks be resource loaded in order to analyze and identify resource constraints or overloaded resources.\r\n\r\nCalculation is tasks without assigned resources as a percentage of incomplete tasks.";
		}

		public string Version()
		{
			return CriteriaGlobals.CriteriaVersion;
		}

		public string id()
		{
			return "{E782515F-4A61-4652-B734-FBBA9629DBCA}";
		}

		public bool PerformCalculation(MSProject.Project project, List<MSProject.Task> tasks)
		{
			CriteriaUtils criteriaUtils = new CriteriaUtils();
			Reset();
			foreach (MSProject.Task task in tasks)
			{
				// Null entries are skipped and add to neither count.
				if (task != null)
                {
					// Only incomplete tasks are matched, so matches are part of the total.
					if (criteriaUtils.IsNoAssignedResourceTask(task))
					{
						matchCount++;
						markedTasks.Add(task.UniqueID);
					}
					if (criteriaUtils.IsIncompleteTask(task))
					{
						totalCount++;
					}
				}
			}
			if (totalCount > 0)
			{
				// The float cast stops integer division from truncating: 3 matches among 40
				// incomplete tasks give 7.5, where integer division would give 0.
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
			defaultScoring.Left = 5;
			defaultScoring.Middle = 10;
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
