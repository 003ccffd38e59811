/*
 * Scores a project by its share of long-running tasks. PerformCalculation walks the supplied task
 * list once. It counts non-milestone, non-summary tasks longer than 20 days as matches and effort
 * tasks as the total, then stores matches as a percentage of that total. The counts, score and
 * marked-task IDs live in fields that Reset clears at the start of each run, so the getters only
 * report meaningful values after PerformCalculation has been called.
 */
using System;
using System.Collections.Generic;
using MSProject = Microsoft.Office.Interop.MSProject;
using VeltaRen;

namespace BriveTro
{
	public class Duration20Days : IBriveTro
	{
		int matchCount;
		int totalCount;
		float score;
		string lastError = "";
		/// <summary>
		/// Holds the UniqueID of each matching task. GetMarkedTasks returns this same list object,
		/// so a caller's reference is emptied by the next Reset.
		/// </summary>
		List<int> markedTasks = new List<int>();

		public Duration20Days()
		{
			
		}

		public string CriteriaName()
		{
			return "Duration > 20 Days";
		}

		public string Author()
		{
			return CriteriaGlobals.Author;
		}

		public string Description()
		{
			string desc = "Task durations should generally be between 5 and 20 working days.\r\n\r\n";
			desc += "Too much detail can make the schedule unreadable, unmaintainable, and ultimately unusable as a management tool. Too little detail can make the schedule little more than window dressing. Sufficient detail must exist to clearly identify all the key deliverables and must contain enough information to know what state the project is in at any given point in time.\r\n\r\n";
			desc += "Industry consensus is that near term tasks should be a week to a month in length. When less than a week, you will spend more time maintaining and updating the schedule than is practical. When more than a month, you will not be able to get an accurate estimate of progress and forecasted completion dates.\r\n\r\n";
			desc += "Calculation is tasks with a duration of greater than 20 days as a percentage of effort tasks.";
			return desc;
		}

		public string Version()
		{
			return CriteriaGlobals.CriteriaVersion;
		}

		public string id()
		{
			return "{5C42D6CE-7539-42c1-BE17-E34C45497130}";
		}

		public bool PerformCalculation(MSProject.Project project, List<MSProject.Task> tasks)
		{
			CriteriaUtils utils = new CriteriaUtils();
			Reset();
			foreach (MSProject.Task task in tasks)
			{
				if (null != task)
				{
					// The match test and the effort-task count are separate checks, so a task can
					// count as a match without also being counted in the total.
					if (utils.DurationEvaluation(task, DurationUnits.Days, DurationEvalutator.GreaterThan, 20) &&
						(false == (bool)task.Milestone) &&
						(false == (bool)task.Summary))
					{
						matchCount++;
						markedTasks.Add(task.UniqueID);
					}
					if (utils.IsEffortTask(task))
					{
						totalCount++;
					}
				}
			}
			
			// With no effort tasks the score stays at the 0 set by Reset instead of dividing by
			// zero; e.g. 3 matches out of 12 effort tasks gives 25.
			if (0 < totalCount)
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

		/// <summary>
		/// Clears every counter and the marked list so that repeated runs do not accumulate.
		/// </summary>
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
			scoring.GradeType = GradingType.StandardNine;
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
			return ScoreType.PercentScore;
		}
	}
}
