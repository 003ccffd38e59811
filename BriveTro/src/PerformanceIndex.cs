/*
 * Computes a ratio of two task fields chosen through inputs, defaulting to BCWP over ACWP.
 * PerformCalculation reads the two field choices from the input list by position, resets its
 * state, then sums both fields over every non-summary, non-milestone task and stores the ratio of
 * the sums as the score. Tasks whose numerator is below their denominator are counted and marked.
 * SetInputs can swap the list before a run, and the getters report the last run's results.
 */
using System;
using System.Collections.Generic;
using MSProject = Microsoft.Office.Interop.MSProject;
using VeltaRen;


namespace BriveTro
{
	public class PerformanceIndex : IBriveTro
	{
		int matchCount;
		int totalCount;
		double numeratorTotal;
		double denominatorTotal;
		float score;
		/// <summary>
		/// Position matters: entry 0 is the numerator field and entry 1 the denominator.
		/// PerformCalculation indexes both, so a list with fewer than two entries throws there.
		/// </summary>
		List<CriteriaInput> inputs;
		string lastError = "";
		List<int> markedTasks = new List<int>();

		public PerformanceIndex()
		{
			inputs = new List<CriteriaInput>();
			inputs.Add(new CriteriaInput("Numerator", CriteriaInputType.ProjectField, CriteriaFieldType.BCWP));
			inputs.Add(new CriteriaInput("Denominator", CriteriaInputType.ProjectField, CriteriaFieldType.ACWP));
		}

		public string CriteriaName()
		{
			return "Performance Index";
		}

		public string Author()
		{
			return CriteriaGlobals.Author;
		}

		public string Description()
		{
			return "The ratio of two fields selectable through criteria input";
		}

		public string Version()
		{
			return CriteriaGlobals.CriteriaVersion;
		}

		public string id()
		{
			return "{6ff4c1c3-39df-4cc8-b239-73a18a5dc54c}";
		}

		public bool PerformCalculation(MSProject.Project project, List<MSProject.Task> tasks)
		{
			// The casts require each InputValue to hold a CriteriaFieldType value.
			CriteriaFieldType numeratorField = (CriteriaFieldType)inputs[0].InputValue;
			CriteriaFieldType denominatorField = (CriteriaFieldType)inputs[1].InputValue;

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
						 
						double numeratorValue = utils.GetFieldValue(task, numeratorField);
						double denominatorValue = utils.GetFieldValue(task, denominatorField);
						numeratorTotal += numeratorValue;
						denominatorTotal += denominatorValue;
						totalCount++;
						if (numeratorValue < denominatorValue)
						{
							matchCount++;
							markedTasks.Add(task.UniqueID);
						}
					}
				}
			}

			// The score is a ratio of sums, not an average of per-task ratios: tasks at 10/20 and
			// 30/20 give 40/40 = 1.0, while only the first is marked. A denominator total of zero
			// or less leaves the score at 0.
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
			return true;
		}

		public List<CriteriaInput> GetInputs()
		{
			return inputs;
		}

		public void SetInputs(List<CriteriaInput> inputs)
		{
			// A null argument is ignored, so the existing inputs stay in place.
			if (null != inputs)
			{
				this.inputs = inputs;
			}
		}

		public ScoringStructure GetDefaultScoring()
		{
			ScoringStructure scoring = new ScoringStructure();
			scoring.GradeType = GradingType.LetterTraditional;
			scoring.Left = 0.85;
			scoring.Middle = 0.95;
			scoring.Right = 0;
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
