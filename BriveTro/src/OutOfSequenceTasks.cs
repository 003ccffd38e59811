/*
 * Flags tasks that have started or finished ahead of what their predecessor links allow. The first
 * pass maps each task's UniqueID string to the task, and TaskDependencyHelper supplies each task's
 * predecessor ids. For each predecessor, GetRelationship reads the link type from the
 * predecessor's successor list. Each pair is then judged by comparing which of the two tasks has
 * actual start and finish dates. A task is marked and counted once however many of its links
 * break, while every broken pair adds a line to additionalInformation. The score is the count of
 * flagged tasks.
 */
using System;
using System.Collections.Generic;
using MSProject = Microsoft.Office.Interop.MSProject;
using VeltaRen;

namespace BriveTro
{
	public class OutOfSequenceTasks : IBriveTro
	{
		private string lastError = "";
		private List<int> markedTasks = new List<int>();
		private int matchCount = 0;
		private int totalCount = 0;
		private float score = 0.0F;
        /// <summary>
        /// Holds one line of text per out-of-sequence predecessor pair from the latest run. It is
        /// returned by AdditionalInformation and emptied by Reset.
        /// </summary>
        private string additionalInformation = "";

		#region IBriveTro Members

		public string CriteriaName()
		{
			return "Out of Sequence Tasks";
		}

		public string Author()
		{
			return CriteriaGlobals.Author;
		}

		public string Description()
		{
			return "Determines tasks that have begun when their predecessors or successors are not 100% complete";
		}

		public string Version()
		{
			return CriteriaGlobals.CriteriaVersion;
		}

		public string id()
		{
            return "{92F70415-1188-4453-B6F3-EF7A0A4778A6}";
        }

		public string LastError()
		{
			return lastError;
		}

		public bool PerformCalculation(MSProject.Project project, List<MSProject.Task> tasks)
		{
			// Built from the full task list. Its Predecessors map is keyed by a task's UniqueID as
			// a string and holds the predecessor id strings walked below.
			TaskDependencyHelper TDHelper = new TaskDependencyHelper(tasks);
			Reset();
			CriteriaUtils criteriaUtils = new CriteriaUtils();

			// Lets predecessor ids be resolved back to tasks. If two entries share a UniqueID, the
			// first one is kept.
			Dictionary<String, MSProject.Task> taskDictionary = new Dictionary<String, MSProject.Task>();

			foreach (MSProject.Task task in tasks)
			{
                if (task != null)
                {
                    if (!taskDictionary.ContainsKey(task.UniqueID.ToString()))
                    {
                        taskDictionary.Add(task.UniqueID.ToString(), task);
                    }
                }
			}

			foreach (MSProject.Task task in tasks)
			{
				// Per-task flag so that a task with several out-of-sequence predecessors is marked
				// and counted only once, while each pair still gets its own line of text.
				bool markAndCount = false;
				if (task != null)
                {
					if (TDHelper.Predecessors.ContainsKey(task.UniqueID.ToString()))
					{
						List<string> predecessors = TDHelper.Predecessors[task.UniqueID.ToString()];
						foreach (string predecessor in predecessors)
						{
							MSProject.Task PredecessorTask = taskDictionary[predecessor];
							if (PredecessorTask != null)
                            {
								bool externalTask = PredecessorTask.ExternalTask;
								if (((PredecessorTask.UniqueID != task.UniqueID) || (externalTask)))
								{
									bool taskFinished = false, taskStarted = false, predecessorFinished = false, predecessorStarted = false;
									DateTime taskActualStart = criteriaUtils.GetProjectActualStart(task);
									DateTime taskActualFinish = criteriaUtils.GetProjectActualFinish(task);
									DateTime predecessorActualStart = criteriaUtils.GetProjectActualStart(PredecessorTask);
									DateTime predecessorActualFinish = criteriaUtils.GetProjectActualFinish(PredecessorTask);
									// DateTime.MinValue from the CriteriaUtils getters is treated
									// as having no actual date. These four flags therefore record
									// started and finished for each side.
									if (taskActualFinish != DateTime.MinValue)
									{
										taskFinished = true;
									}
									if (predecessorActualFinish != DateTime.MinValue)
									{
										predecessorFinished = true;
									}
									if (taskActualStart != DateTime.MinValue)
									{
										taskStarted = true;
									}
									if (predecessorActualStart != DateTime.MinValue)
									{
										predecessorStarted = true;
									}

									bool outOfSequence = false;
									// The link type of this predecessor pair, read from the
									// predecessor's successors; finish-to-start when absent.
									MSProject.PjTaskLinkType lType = GetRelationship(task, PredecessorTask.UniqueIDSuccessors);
									// A link is out of sequence when the task has passed the point
									// the link guards but the predecessor has not. For
									// finish-to-start, the task has started while the predecessor
									// has no actual finish. For start-to-finish, the task has
									// finished while the predecessor never started. A link type
									// outside these four cases leaves outOfSequence false.
									switch (lType)
									{
										case MSProject.PjTaskLinkType.pjFinishToFinish:
											if (taskFinished)
											{
												if (!predecessorFinished)
												{
													outOfSequence = true;
												}
											}
											break;
										case MSProject.PjTaskLinkType.pjFinishToStart:
											if (!predecessorFinished)
											{
												if (taskStarted)
												{
													outOfSequence = true;
												}
											}
											break;
										case MSProject.PjTaskLinkType.pjStartToFinish:
											if (taskFinished)
											{
												if (!predecessorStarted)
												{
													outOfSequence = true;
												}
											}
											break;
										case MSProject.PjTaskLinkType.pjStartToStart:
											if (taskStarted)
											{
												if (!predecessorStarted)
												{
													outOfSequence = true;
												}
											}
											break;
									}
									if (outOfSequence)
									{
                                        additionalInformation += "[" + PredecessorTask.Name + " (UID: " + PredecessorTask.UniqueID + ")] and [" + task.Name + " (UID: " + task.UniqueID + "] are out of sequence.\r\n";
										if (!markAndCount)
										{
											markedTasks.Add(task.UniqueID);
											matchCount++;
											markAndCount = true;
										}
									}
								}
							}
						}
						// Only tasks with an entry in the Predecessors map reach the total,
						// whether or not any predecessor was flagged. No percentage is computed,
						// so score stays at 0.
						totalCount++;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Parses a comma-separated successor list, strips any path before the last backslash, any
		/// lag and a two-letter link suffix, and returns the link type for the entry naming this
		/// task, or finish-to-start if none does.
		/// </summary>
		private MSProject.PjTaskLinkType GetRelationship(MSProject.Task task, string successors)
		{
			// Example: for task UID 15 and successors 12,15SS+2d, the second entry loses its lag
			// and becomes 15SS. The SS suffix sets start-to-start and leaves 15, which matches the
			// task and ends the loop.
			string[] taskRel = successors.Split(',');
			MSProject.PjTaskLinkType returnRel = MSProject.PjTaskLinkType.pjFinishToStart;
			foreach (string taskent in taskRel)
			{
				MSProject.PjTaskLinkType entRel = MSProject.PjTaskLinkType.pjFinishToStart;
				string nextId = taskent;
				int backslash = nextId.LastIndexOf('\\');
				if (backslash != -1)
				{
					// Keeps only the text after the last backslash, so a\15FF becomes 15FF.
					nextId = nextId.Substring(backslash, nextId.Length - backslash).Trim(new char[] { '\\' });
				}
				nextId = nextId.Split('+', '-')[0].Trim();
				// An id of two characters or fewer is never checked for a suffix, so a bare id
				// such as 15 is compared as it stands.
				if (nextId.Length > 2)
				{
					string lastchars = nextId.Substring(nextId.Length - 2, 2);
					switch (lastchars.ToUpper())
					{
						case "SS":
							entRel = MSProject.PjTaskLinkType.pjStartToStart;
							nextId = nextId.Substring(0, nextId.Length - 2);
							break;
						case "FF":
							entRel = MSProject.PjTaskLinkType.pjFinishToFinish;
							nextId = nextId.Substring(0, nextId.Length - 2);
							break;
						case "SF":
							entRel = MSProject.PjTaskLinkType.pjStartToFinish;
							nextId = nextId.Substring(0, nextId.Length - 2);
							break;
						case "FS":
							entRel = MSProject.PjTaskLinkType.pjFinishToStart;
							nextId = nextId.Substring(0, nextId.Length - 2);
							break;
					}
				}
				if (nextId == task.UniqueID.ToString())
				{
					returnRel = entRel;
					break;
				}
			}

			return returnRel;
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
			additionalInformation = "";
			markedTasks.Clear();
			score = 0.0F;
			matchCount = 0;
			totalCount = 0;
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
			defaultScoring.GradeType = GradingType.TooHighPercent;
			defaultScoring.Left = 0;
			defaultScoring.Middle = 1;
			defaultScoring.Right = 0;
			return defaultScoring;
		}

		public string AdditionalInformation()
		{
			return additionalInformation;
		}

		public ScoreType CriteriaScoreType()
		{
			return ScoreType.Count;
		}
		#endregion

		private void ResetLastError()
		{
			lastError = "";
		}
	}
}
