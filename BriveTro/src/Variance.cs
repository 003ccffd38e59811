/*
 * Flags tasks whose actual dates differ from their expected dates, measured against the project
 * status date. Baseline dates are used where present and planned dates otherwise. The test depends
 * on whether the expected finish, the expected start or neither falls before the status date. The
 * score is flagged tasks as a percentage of every task in the list.
 */
using System;
using System.Collections.Generic;
using MSProject = Microsoft.Office.Interop.MSProject;
using VeltaRen;

namespace BriveTro
{
	internal class Variance : IBriveTro
	{
		private string lastError = "";
        private List<int> markedTasks = new List<int>();
        private int matchCount = 0;
        private int totalCount = 0;
        private float score = 0.0F;

		public string CriteriaName()
		{
			return "Variance";
		}

		public string Author()
		{
			return CriteriaGlobals.Author;
		}

		public string Description()
		{
			return "Is there variance between the planned and actual start and finish dates?";
		}

		public string Version()
		{
			return CriteriaGlobals.CriteriaVersion;
		}

		public string id()
		{
            return "{5DC8F2AE-FD88-46ec-902C-DA15D5997830}";
        }

		public bool PerformCalculation(MSProject.Project project, List<MSProject.Task> tasks)
		{
			Reset();
			// DateTime.Now is used as the status date when the project's StatusDate renders as NA.
			DateTime statusDate = DateTime.Now;
			if (project.StatusDate.ToString() != "NA")
			{
				statusDate = (DateTime)project.StatusDate;
			}
			CriteriaUtils criteriaUtils = new CriteriaUtils();

			foreach (MSProject.Task task in tasks)
			{
				bool addBecauseVariance = false;
				DateTime baselineStart = criteriaUtils.GetProjectBaselineStart(task);
				DateTime baselineFinish = criteriaUtils.GetProjectBaselineFinish(task);
				DateTime plannedStart = criteriaUtils.GetProjectPlannedStart(task);
				DateTime plannedFinish = criteriaUtils.GetProjectPlannedFinish(task);
				DateTime actualStart = criteriaUtils.GetProjectActualStart(task);
				DateTime actualFinish = criteriaUtils.GetProjectActualFinish(task);
				DateTime baseStart, baseFinish;

				// A missing baseline (DateTime.MinValue) falls back to the planned date, so a task
				// that was never baselined is judged against its current plan.
				if (baselineStart != DateTime.MinValue)
				{
					baseStart = baselineStart;
				}
				else
				{
					baseStart = plannedStart;
				}

				if (baselineFinish != DateTime.MinValue)
				{
					baseFinish = baselineFinish;
				}
				else
				{
					baseFinish = plannedFinish;
				}

				// If the base finish has passed, both actual dates must equal the base dates
				// exactly, to the tick. If only the base start has passed, only the start must
				// match. If neither has passed, any actual start counts as variance.
				if (baseFinish < statusDate)
				{
					// Example: a task due to finish before the status date but still open has
					// actualFinish at MinValue. That differs from baseFinish, so the task is
					// flagged even if it started on time.
					if ((baseStart != actualStart) || !(baseFinish.Equals(actualFinish)))
					{
						addBecauseVariance = true;
					}
				}
				else if (baseStart < statusDate)
				{
					if (baseStart != actualStart)
					{
						addBecauseVariance = true;
					}
				}
				else if (actualStart != DateTime.MinValue)
				{
					addBecauseVariance = true;
				}

				if (addBecauseVariance)
				{
					matchCount++;
					markedTasks.Add(task.UniqueID);
				}
				// Every task in the list enters the total, so 4 flagged tasks among 80 give a
				// score of 5.
				totalCount++;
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

		public bool IsCountOnly()
		{
			return false;
		}

		public ScoreType CriteriaScoreType()
		{
			return ScoreType.Percentage;
		}
	}
}
