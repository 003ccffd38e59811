/*
 * Counts summary tasks that IsSummaryWithSuccessors reports as having successors. One pass records
 * the UniqueID of each match and counts every non-null task in the total. The score is the plain
 * number of matches, not a percentage, which fits the Count score type. Grading defaults come from
 * makeBoolean, and Reset clears the previous run before counting.
 */
using System;
using System.Collections.Generic;
using MSProject = Microsoft.Office.Interop.MSProject;
using VeltaRen;

namespace BriveTro
{
	public class SummarySuccesors : IBriveTro
	{
		private string lastError = "";
		private List<int> markedTasks = new List<int>();
		private int matchCount = 0;
		private int totalCount = 0;
		private float score = 0.0F;
		#region IBriveTro Members

		public string CriteriaName()
		{
			return "Summary Tasks with Successors";
		}

		public string Author()
		{
			return CriteriaGlobals.Author;
		}

		public string Description()
		{
			return "Summary tasks should not have predecessors or successors. Many scheduling software applications have difficulty calculating dates and critical paths when summary tasks and detail tasks are linked.";
		}

		public string Version()
		{
			return CriteriaGlobals.CriteriaVersion;
		}

		public string id()
		{
            return "{E61353EA-02D5-4513-A63E-8357D5BE8514}";
        }

		public bool PerformCalculation(MSProject.Project project, List<MSProject.Task> tasks)
		{
			Reset();
			CriteriaUtils criteriaUtils = new CriteriaUtils();
			foreach (MSProject.Task task in tasks)
			{
				if (task != null)
                {
					if (criteriaUtils.IsSummaryWithSuccessors(task))
					{
						matchCount += 1;
						markedTasks.Add(task.UniqueID);
					}
					// Every non-null task is counted in the total, summary or not.
					totalCount += 1;
				}
			}
			// The score is the raw match count. totalCount is still kept so that GetTotal can
			// report it.
			score = matchCount;
			return true;
		}

		public float GetScore()
		{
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
			score = 0;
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
			return ScoreType.Count;
		}
		#endregion
	}
}
