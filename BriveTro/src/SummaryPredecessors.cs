/*
 * Counts summary tasks that have predecessors. PerformCalculation resets state, then checks each
 * non-null task. It adds a match and marks the UniqueID when CriteriaUtils reports a summary with
 * predecessors, and counts every summary task toward the total. It also stores matches as a
 * percentage of summary tasks in score. Default scoring is binary and the score type is a total.
 */
using System;
using System.Collections.Generic;
using MSProject = Microsoft.Office.Interop.MSProject;
using VeltaRen;

namespace BriveTro
{
	public class SummaryPredecessors : IBriveTro
	{
		int matchCount;
		int totalCount;
		float score;
		string lastError = "";
		/// <summary>
		/// GetMarkedTasks returns this same list object, so a caller's reference is cleared by the
		/// next Reset.
		/// </summary>
		List<int> markedTasks = new List<int>();

		public SummaryPredecessors()
		{
			
		}

		public string CriteriaName()
		{
			return "Summary Tasks with Predecessors";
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
			return "{B16177D2-4704-4030-B48E-B5ACC76BFD6D}";
		}

		public bool PerformCalculation(MSProject.Project project, List<MSProject.Task> tasks)
		{
			Reset();
			CriteriaUtils utils = new CriteriaUtils();
			foreach (MSProject.Task task in tasks)
			{
				if (null != task)
				{
					// Match and total come from separate utility checks, so the total does not
					// gate the match.
					if (utils.IsSummaryWithPredecessors(task))
					{
						matchCount++;
						markedTasks.Add(task.UniqueID);
					}
					if (utils.IsSummaryTask(task))
					{
						totalCount++;
					}
				}
			}
			
			// For example, 2 of 8 summary tasks gives 25. With no summary tasks the score stays 0.
			if (0 < totalCount)
				score = ((float)matchCount / totalCount) * 100;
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
			scoring.GradeType = GradingType.Binary;
			scoring.Left = 0;
			scoring.Middle = 1;
			scoring.Right = 0;
			return scoring;
		}

		public string AdditionalInformation()
		{
			return "";
		}

		public ScoreType CriteriaScoreType()
		{
			return ScoreType.TotalScore;
		}
	}
}
