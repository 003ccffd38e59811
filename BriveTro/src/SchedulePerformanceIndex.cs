/*
 * Computes the schedule performance index as total BCWP divided by total BCWS across non-summary,
 * non-milestone tasks. Each task's two values come from CriteriaUtils by field name, falling back
 * to the task's own BCWP and BCWS properties. Tasks earning less than scheduled are counted and
 * marked. Reset clears all state at the start of each run, and the getters read it back
 * afterwards.
 */
using System;
using System.Collections.Generic;
using MSProject = Microsoft.Office.Interop.MSProject;
using VeltaRen;

namespace BriveTro
{
	public class SchedulePerformanceIndex : IBriveTro
	{
		int matchCount;
		int totalCount;
		double numeratorTotal;
		double denominatorTotal;
		float score;
		string lastError = "";
		/// <summary>
		/// GetMarkedTasks returns this same list object, so Reset in a later run empties any
		/// reference a caller kept.
		/// </summary>
		List<int> markedTasks = new List<int>();

		public SchedulePerformanceIndex()
		{
			
		}

		public string CriteriaName()
		{
			return "Schedule Performance Index";
		}

		public string Author()
		{
			return CriteriaGlobals.Author;
		}

		public string Description()
		{
			return "The SPI (Schedule Performance Index) is an Earned Value measure that indicates whether a project is ahead of or behind schedule.  If the value is less than 1.0, the project is behind schedule.  If the value is over 1.0, the project is ahead of schedule.";
		}

		public string Version()
		{
			return CriteriaGlobals.CriteriaVersion;
		}

		public string id()
		{
			return "{EF5E8FF5-0B33-430f-A5BD-AA07E3C2D237}";
		}

		public bool PerformCalculation(MSProject.Project project, List<MSProject.Task> tasks)
		{
			Reset();
			CriteriaUtils utils = new CriteriaUtils();
			foreach (MSProject.Task task in tasks)
			{
				if (null != task)
				{
					bool isSummary = utils.GetProjectSummaryTask(task);
					bool isMilestone = utils.GetProjectMilestone(task);
					if ((isSummary == false) &&
						(isMilestone == false))
					{
						double bcwp = 0;
						double bcws = 0;
						// The lookup by field name is tried first. Only when it reports failure is
						// the task property read; if that property is non-null its text is parsed,
						// and text that does not parse yields 0.
						if (!utils.GetProjectDoubleValue("BCWP", task, out bcwp))
						{
							if(null != task.BCWP)
								double.TryParse(task.BCWP.ToString(), out bcwp);
						}
						if (!utils.GetProjectDoubleValue("BCWS", task, out bcws))
						{
							if (null != task.BCWS)
								double.TryParse(task.BCWS.ToString(), out bcws);
						}
						
						numeratorTotal += bcwp;
						denominatorTotal += bcws;
						totalCount++;
						// Marks tasks behind schedule: e.g. BCWP 50 against BCWS 80 is a match.
						if (bcwp < bcws)
						{
							matchCount++;
							markedTasks.Add(task.UniqueID);
						}
					}
				}
			}
			
			// The score is a ratio of sums: tasks at 50/80 and 100/70 give 150/150 = 1.0. With no
			// positive scheduled total the score stays 0.
			if (0 < denominatorTotal)
				score = (float)(numeratorTotal / denominatorTotal);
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
			numeratorTotal = 0;
			denominatorTotal = 0;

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
			scoring.GradeType = GradingType.LetterTraditional;
			scoring.Left = 0;
			scoring.Middle = .95;
			scoring.Right = 0;
			scoring.ScaleLeft = 0;
			scoring.ScaleRight = 1.5;
			scoring.ColorCount = 2;
			return scoring;
		}

		public string AdditionalInformation()
		{
			return "";
		}

		public ScoreType CriteriaScoreType()
		{
			return ScoreType.ThresholdScore;
		}
	}
}
