/*
 * Flags unfinished work tasks whose total slack, converted to whole days, meets a configurable
 * comparison. PerformCalculation first reads the operator and day count from the inputs by name,
 * then resets state and walks the tasks. Non-summary, non-milestone tasks with no actual finish
 * are tested by SlackConditionMet and marked when they match, while incomplete tasks form the
 * total. The score is matches as a percentage of that total, and SetInputs can replace the inputs
 * before a run.
 */
using System;
using System.Collections.Generic;
using MSProject = Microsoft.Office.Interop.MSProject;
using VeltaRen;

namespace BriveTro
{
	public class SlackTasks : IBriveTro
	{
		int matchCount;
		int totalCount;
		float score;
		/// <summary>
		/// Entries are looked up by InputName, so their order in the list does not matter.
		/// </summary>
		List<CriteriaInput> inputs;
		string lastError = "";
		List<int> markedTasks = new List<int>();

		public SlackTasks()
		{
			inputs = new List<CriteriaInput>();
			inputs.Add(new CriteriaInput("Comparison", CriteriaInputType.Operator, CriteriaOperatorType.LessThan));
			inputs.Add(new CriteriaInput("Days", CriteriaInputType.Numeric, 20));
			inputs.Add(new CriteriaInput("Actual Finish = NA", CriteriaInputType.Boolean, false));
		}

		public string CriteriaName()
		{
			return "Slack Tasks";
		}

		public string Author()
		{
			return CriteriaGlobals.Author;
		}

		public string Description()
		{
			return "All schedules should have a reasonably small amount of slack or float. Large positive or negative slack values may indicate a poorly constructed schedule. Large negative slack indicates a logic error or a program that is no longer on track to meet its commitment dates. Large positive slack may indicate poor or missing logic.";
		}

		public string Version()
		{
			return CriteriaGlobals.CriteriaVersion;
		}

		public string id()
		{
			return "{B4D315F2-E6DC-4427-89CA-2CE8AD47C4C2}";
		}

		public bool PerformCalculation(MSProject.Project project, List<MSProject.Task> tasks)
		{
			// These defaults apply when no input carries the matching name, giving an exact
			// comparison against 0 days.
			int days = 0;
			CriteriaOperatorType operatorType = CriteriaOperatorType.EqualTo;

			foreach (CriteriaInput input in inputs)
			{
				if (input.InputName == "Comparison")
				{
					operatorType = (CriteriaOperatorType)input.InputValue;
				}
				if (input.InputName == "Days")
				{
					// The unboxing cast needs the stored value to be a boxed int; any other
					// numeric type throws InvalidCastException.
					days = (int)input.InputValue;
				}
			}
			Reset();
			CriteriaUtils util = new CriteriaUtils();
			foreach (MSProject.Task task in tasks)
			{
				if (null != task)
				{
					bool isMilestone = util.IsMilestoneTask(task);
					bool isSummary = util.IsSummaryTask(task);
					DateTime actualFinish = util.GetProjectActualFinish(task);
					// An actual finish equal to DateTime.MinValue is treated as not finished, so
					// completed tasks are never tested against the slack condition.
					if (((isSummary == false) && (isMilestone == false)) &&
						(actualFinish == DateTime.MinValue))
					{
						if (SlackConditionMet(util, task, days, operatorType))
						{
							matchCount++;
							markedTasks.Add(task.UniqueID);
						}
					}
					// The total uses IsIncompleteTask separately from the match filter, so the two
					// sets of tasks need not coincide.
					if (util.IsIncompleteTask(task))
					{
						totalCount++;
					}
				}
				
			}
			// With the default LessThan 20, 6 matches among 24 incomplete tasks scores 25. If
			// there are no incomplete tasks the score stays 0.
			if (0 < totalCount)
				score = ((float)matchCount / totalCount) * 100;
			return true;
		}

		/// <summary>
		/// Returns false when slack reads as NaN or when the operator is not handled. For example,
		/// under LessThan 20, 4800 minutes is 10 days and matches, while 9600 minutes is 20 days
		/// and does not.
		/// </summary>
		bool SlackConditionMet(CriteriaUtils utils, MSProject.Task task, int days, CriteriaOperatorType opType)
		{
			bool condMet = false;
			double totalSlack = 0;
			// The named-field lookup takes priority; the task's TotalSlack property is converted
			// only when that lookup fails.
			if (!utils.GetProjectDoubleValue("Total Slack", task, out totalSlack))
			{
				totalSlack = System.Convert.ToDouble(task.TotalSlack);
			}
			if (double.IsNaN(totalSlack))
			{
				return condMet;
			}
			// Slack is held in minutes; dividing by 480 assumes an eight-hour day, e.g. 9600
			// minutes gives 20 days. The cast and the integer division truncate toward zero, so
			// -500 minutes becomes -1 day and 479.5 becomes 0.
			int totalSlackDays = (int)totalSlack;
			totalSlackDays = totalSlackDays / 480;
			switch (opType)
			{
				case CriteriaOperatorType.EqualTo:
					if (totalSlackDays == days)
					{
						condMet = true;
					}
					break;
				case CriteriaOperatorType.GreaterThan:
					if (totalSlackDays > days)
					{
						condMet = true;
					}
					break;
				case CriteriaOperatorType.GtEqTo:
					if (totalSlackDays >= days)
					{
						condMet = true;
					}
					break;
				case CriteriaOperatorType.LessThan:
					if (totalSlackDays < days)
					{
						condMet = true;
					}
					break;
				case CriteriaOperatorType.LtEqTo:
					if (totalSlackDays <= days)
					{
						condMet = true;
					}
					break;
				case CriteriaOperatorType.NotEqualTo:
					if (days != totalSlackDays)
					{
						condMet = true;
					}
					break;
				default:
					break;
			}

			return condMet;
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
			return true;
		}

		public List<CriteriaInput> GetInputs()
		{
			return inputs;
		}

		public void SetInputs(List<CriteriaInput> inputs)
		{
			if (null != inputs)
			{
				this.inputs = inputs;
			}
		}

		public ScoringStructure GetDefaultScoring()
		{
			ScoringStructure scoring = new ScoringStructure();
			scoring.GradeType = GradingType.StandardNine;
			scoring.Left = 10;
			scoring.Middle = 15;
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
