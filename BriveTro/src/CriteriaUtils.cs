/*
 * Classifies tasks from the MSProject library against schedule checks, and reads single task
 * fields for criteria evaluation. The static checks each take one Task, test its Summary,
 * Milestone, ActualFinish, link text, resources or Duration, and return one flag; most skip
 * summary tasks and treat an ActualFinish whose string form is "NA" as not yet finished. Duration
 * checks convert the raw Duration, taken as minutes, through DurationValueIn with an eight-hour
 * working day. The link helpers split the Predecessors text on commas to find one predecessor's
 * link type. The instance methods switch on a field type and hand back one typed value, mapping
 * null and "NA" to sentinel values.
 */
using System;
using MSProject;

namespace BriveTro
{
	/// <summary>
	/// Holds no state. The checks and duration helpers are static, but GetProjectFieldValue and
	/// GetFieldValue are instance methods because the private parse helpers they rely on are
	/// instance members, so callers need an object to read field values.
	/// </summary>
	public class CriteriaUtils
	{
		/// <summary>
		/// Empty constructor; it exists only so callers can create the instance that the
		/// field-value methods need.
		/// </summary>
		public CriteriaUtils()
		{
		}

		#region checker test functions

		/// <summary>
		/// A null Summary is read as false, so a task with no summary flag counts as a detail task
		/// in every check below that calls this method.
		/// </summary>
		public static bool IsSummaryTask(Task task)
		{
			bool bOut = false;

			// Summary is read as an object; it is unboxed only after the null test, so a task with
			// no value gives false instead of a failed cast.
			if (task.Summary != null)
			{
				bOut = (bool)task.Summary;
			}

			return bOut;
		}

        /// <summary>
        /// True for a detail task whose Duration is more than zero working days. For example 240
        /// minutes is 0.5 days, so the task counts here and also in IsMilestoneTask, because the
        /// two checks overlap below one day.
        /// </summary>
        public static bool IsEffortTask(Task task)
		{
			bool bOut = false;

            // The summary check runs first; a summary task is never an effort task, whatever its
            // duration.
            if (!IsSummaryTask(task) && task.Duration != null)
            {
                // Days come from minutes divided by 480 (eight hours of sixty minutes), so 960
                // minutes gives 2.0.
                double dDays = DurationValueIn(DurationUnits.Days, task);

                if (dDays > 0.0)
                {
                    bOut = true;
                }
			}

			return bOut;
		}

        /// <summary>
        /// Classifies by length, not by the Milestone flag: any detail task shorter than one
        /// eight-hour day qualifies, including zero duration. 479 minutes gives about 0.998 days
        /// and passes; 480 gives exactly 1.0 and fails.
        /// </summary>
        public static bool IsMilestoneTask(Task task)
        {
            bool bOut = false;

            // A null Duration leaves the result false, so a task with no duration is never called
            // a milestone here.
            if (!IsSummaryTask(task) && task.Duration != null)
            {
				double dDays = DurationValueIn(DurationUnits.Days, task);

				if (dDays < 1.0)
				{
					bOut = true;
				}
			}

            return bOut;
        }

        /// <summary>
        /// True only for a detail task whose Milestone flag is present and false and whose
        /// ActualFinish text is anything other than "NA". A null Milestone or a milestone task
        /// always gives false.
        /// </summary>
        public static bool IsCompleteTask(Task task)
		{
			bool bOut = false;

            if (!IsSummaryTask(task))
            {
                if (task.Milestone!=null)
                {
                    if (!(bool)task.Milestone)
                    {
						// The code treats the string "NA" as the marker for no actual finish; any
						// other text, such as a date, means the task has finished.
						if (task.ActualFinish.ToString() != "NA")
						{
							bOut = true;
						}
                    }
                }
            }

			return bOut;
		}

        /// <summary>
        /// Mirror of IsCompleteTask with the same summary and milestone filters; only the final
        /// test flips, so for a detail non-milestone task exactly one of the two methods returns
        /// true.
        /// </summary>
        public static bool IsIncompleteTask(Task task)
		{
            bool bOut = false;

            if (!IsSummaryTask(task))
            {
				if (task.Milestone != null)
				{
					if (!(bool)task.Milestone)
					{
						// ActualFinish is turned into text before the compare, so the check relies
						// on the unset date rendering as "NA".
						if (task.ActualFinish.ToString() == "NA")
						{
							bOut = true;
						}
					}
				}
			}

            return bOut;
		}

        /// <summary>
        /// All four fields must be non-null before any unboxing; if one is missing the method
        /// returns false instead of guessing.
        /// </summary>
        public static bool IsIncompleteCriticalTask(Task task)
		{
            bool bOut = false;  

            if (task.Critical != null && task.ActualFinish != null && task.Summary !=null && task.Milestone!=null)
            {
                // A task matches only when it is critical, unfinished, not a summary and not a
                // milestone; each of the four conditions must hold together.
                if ((bool) task.Critical && task.ActualFinish.ToString()=="NA" && !(bool)task.Summary && !(bool)task.Milestone)
                {
                    bOut = true;
                }
            }

            return bOut;
		}

        /// <summary>
        /// Flags an unfinished detail task whose Successors text is empty. A finished task or a
        /// summary is never reported, even with no links.
        /// </summary>
        public static bool IsMissingSuccessors(Task task)
        {
            bool bOut = false;

            if (task.ActualFinish != null && task.Summary != null)
            {
                // The compare is against the empty string, so a null Successors value does not
                // count as missing here.
                if (task.Successors=="" && task.ActualFinish.ToString()=="NA" && !(bool)task.Summary)
                {
                    bOut = true;
                }
            }

            return bOut;
        }

        /// <summary>
        /// Same rule as IsMissingSuccessors applied to the Predecessors text: unfinished, not a
        /// summary, and an empty link list.
        /// </summary>
        public static bool IsMissingPredecessors(Task task)
        {
            bool bOut = false;

            if (task.ActualFinish != null && task.Summary != null)
			{
                if (task.Predecessors=="" && task.ActualFinish.ToString()=="NA" && !(bool)task.Summary)
                {
                    bOut = true;
                }
            }

            return bOut;
        }

        /// <summary>
        /// The reverse of the missing-link checks: reports a summary task that still carries
        /// successor links of its own. A null Summary gives false.
        /// </summary>
        public static bool IsSummaryWithSuccessors(Task task)
        {
            bool bOut = false;

            if (task.Summary != null)
			{
                if (task.Successors !="" && (bool)task.Summary)
                {
                    bOut = true;
                }
            }

            return bOut;
        }

        /// <summary>
        /// Reports a summary task with a non-empty Predecessors list; detail tasks are never
        /// reported by this check.
        /// </summary>
        public static bool IsSummaryWithPredecessors(Task task)
		{
			bool bOut = false;

			if (task.Summary != null)
			{
                if (task.Predecessors !="" && (bool)task.Summary)
                {
                    bOut = true;
                }
			}

			return bOut;
		}

        /// <summary>
        /// Flags an unfinished detail task whose constraint is anything other than pjASAP; pjALAP
        /// and the date-based constraints all count.
        /// </summary>
        public static bool IsConstrainedTask(Task task)
		{
			bool bOut = false;

            if (task.Summary != null && task.ConstraintType != null && task.ActualFinish !=null)
            {
                // The constraint value is converted by text through Enum.Parse, which accepts
                // either a member name or its number; text matching neither makes Enum.Parse
                // throw.
                PjConstraint pjConstraint = (PjConstraint) Enum.Parse(typeof(PjConstraint),task.ConstraintType.ToString());
                bool bSummary = (bool) task.Summary;

                // The summary flag is unboxed before the compare; all three tests must pass, so
                // finished tasks are never reported whatever their constraint.
                if (!bSummary && pjConstraint != PjConstraint.pjASAP && task.ActualFinish.ToString()=="NA")
                {
                    bOut = true;
                }
            }

            return bOut;
		}

        /// <summary>
        /// Flags an unfinished detail task that lacks either a baseline start or a baseline finish;
        /// one missing side is enough.
        /// </summary>
        public static bool IsMissingBaselineTask(Task task)
		{
			bool bOut = false;

            // Both baseline fields must be non-null objects before their text is checked, so
            // "missing" here means the value renders as "NA", not that it is null.
            if (task.Summary != null && task.BaselineFinish!=null && task.BaselineStart != null)
            {
                bool bSummary = (bool) task.Summary;

                if (!bSummary && task.ActualFinish.ToString() == "NA")
                {
                    // The OR means a baseline with a start but "NA" finish, or the reverse, is
                    // reported just like one with neither.
                    if (task.BaselineStart.ToString()=="NA" || task.BaselineFinish.ToString()=="NA")
                    {
                        bOut = true;
                    }
                }
            }
			
			return bOut;
		}

        /// <summary>
        /// Reports an unfinished task that is neither a summary nor a milestone and has an empty
        /// ResourceNames string; milestones are left out because they carry no work.
        /// </summary>
        public static bool IsNoAssignedResourceTask(Task task)
		{
			bool bOut = false;

            if (task.Summary != null && task.Milestone != null && task.ActualFinish != null)
            {
                bool bSummary = (bool) task.Summary;
                bool bMilestone = (bool) task.Milestone;

                if (!bSummary && !bMilestone && task.ResourceNames == "" && task.ActualFinish.ToString() == "NA")
                {
                    bOut = true;
                }
            }
			
			return bOut;
		}

        /// <summary>
        /// Scans the whole Predecessors text as one string, so the result is true if any single
        /// link, from any predecessor, is FF, SS or SF. A list of only FS links, or plain IDs,
        /// gives false.
        /// </summary>
        public static bool WithNonFinishToStartPredecessors(Task task)
        {
            bool bOut = false;

            // find all tasks with type other than FS

            if (task.Predecessors.IndexOf("FF") != -1 || task.Predecessors.IndexOf("SS") != -1 || task.Predecessors.IndexOf("SF") != -1)
            {
                bOut = true;
            }

            return bOut;
        }

        /// <summary>
        /// Reports an unfinished summary task that has one or more resources attached directly;
        /// Resources.Count decides, not the ResourceNames text.
        /// </summary>
        public static bool IsSummariesWithResources(Task task)
        {
            bool bOut = false;

            if (task.Summary != null && task.Resources != null && task.ActualFinish != null)
            {
                bool bSummary = (bool) task.Summary;

                if (bSummary && task.Resources.Count > 0  && task.ActualFinish.ToString()=="NA")
                {
                    bOut = true;
                }
            }

            return bOut;
        }

        /// <summary>
        /// Compares actual dates on a detail non-milestone task; all four fields must be non-null
        /// first.
        /// </summary>
        public static bool IsActualFinishBeforeStart(Task task)
		{
			bool bOut = false;

			if (task.Summary != null && task.Milestone != null && task.ActualFinish != null && task.ActualStart != null)
			{
				bool bSummary = (bool) task.Summary;
				bool bMilestone = (bool) task.Milestone;

				if (!bSummary && !bMilestone)
				{
					// Both dates start at DateTime.MinValue so a "NA" field can be told apart from
					// a real date after parsing.
					DateTime fd = DateTime.MinValue;
					DateTime sd = DateTime.MinValue;

					if (task.ActualFinish.ToString() != "NA")
					{
						fd = Convert.ToDateTime(task.ActualFinish);
					}
					if (task.ActualStart.ToString() != "NA")
					{
						sd = Convert.ToDateTime(task.ActualStart);
					}

					// Nothing is reported unless an actual finish exists. If the finish is set but
					// the start is "NA", sd stays MinValue and fd < sd is false, so the task is
					// not flagged.
					if (fd != DateTime.MinValue)
					{
						// Strictly earlier only: a finish on the same instant as the start is not
						// reported.
						if(fd<sd)
						{
							bOut = true;
						}
					}
				}
			}

			return bOut;
		}

		/// <summary>
		/// Reports a detail task whose WBS code is the empty string; summaries are skipped, and a
		/// null Summary gives false.
		/// </summary>
		public static bool IsMissingWBS(Task task)
		{
			bool bOut = false;
			
			if (task.Summary != null)
			{
				bool bSummary = (bool) task.Summary;

				if (task.WBS == "" && !bSummary)
				{
					bOut = true;
				}
			}

			return bOut;
		}

		#endregion

		#region helper functions

		/// <summary>
		/// PercentComplete is parsed from its text. int.TryParse sets iPct to zero when parsing
		/// fails, so an unreadable value also counts as zero percent.
		/// </summary>
		public static bool PctEqZero(Task task)
		{
			int iPct = 0;
			int.TryParse(task.PercentComplete.ToString(), out iPct);

			if (iPct==0)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// True for any parsed percentage above zero, such as "1" or "50"; text that will not parse
		/// gives zero and so returns false.
		/// </summary>
		public static bool PctGTZero(Task task)
		{
			int iPct = 0;
			int.TryParse(task.PercentComplete.ToString(), out iPct);

			if (iPct>0)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// True for values below 100; "50" gives true, "100" gives false, and unparseable text
		/// reads as zero and gives true.
		/// </summary>
		public static bool PctLT100(Task task)
		{
			int iPct = 0;
			int.TryParse(task.PercentComplete.ToString(), out iPct);

			if (iPct<100)
			{
				return true;
			}

			return false;
		}

        /// <summary>
        /// Finds predecessor predTask in the comma-separated Predecessors text of task and returns
        /// that link's type. If no entry matches the predecessor's ID, strValue stays empty and
        /// FinishToStart is returned.
        /// </summary>
        public static TaskRelationship GetTaskRelationship(Task task, Task predTask)
        {
            // Only commas split entries, so a list like "3,5FS+2 days" yields "3" and "5FS+2
            // days".
            char[] delim = { ',' };
            // F and S are the only letters that start a link type, so the first of them after the
            // ID marks where the number ends.
            char[] relations = { 'F', 'S' };
            TaskRelationship enumRelationship = TaskRelationship.FinishToStart;
            // Entries are matched on the ID of predTask, so the IDs in the text must be in the
            // same numbering as Task.ID.
            int predid = predTask.ID;

            string strPreds = "";
            strPreds = task.Predecessors;
            string[] arPreds = strPreds.Split(delim);
            string strValue = string.Empty;

            foreach (String pred in arPreds)
            {
                // lets extract the first pred that matches the conditions
                int start = pred.LastIndexOf('\\');
                // The first F or S after the path marks where the link type starts, and
                // therefore where the numeric ID ends.
                int ctr = pred.IndexOfAny(relations, start + 1);
                // The four branches cover each mix of path and link type, and each ends in
                // int.Parse, which throws FormatException if the text it is given is not a bare
                // number.
                int taskid;
                
                if (start >= 0 && ctr >= 0)
                {
                    // Path and type both present: for "C:\p\12SS" the digits between the backslash
                    // and the S give 12.
                    taskid = int.Parse(pred.Substring(start + 1, ctr - start - 1));
                }
                else if (ctr >= 0)
                {
                    // No path but a type: "5FS+2 days" has its first F at 1, so Substring(0, 1)
                    // gives 5.
                    taskid = int.Parse(pred.Substring(0, ctr));
                }
                else if (start >= 0)
                {
                    // Path with no type letters after it: everything after the last backslash is
                    // the ID.
                    taskid = int.Parse(pred.Substring(start + 1));
                }
                else
                {
                    // A bare entry like "7" is parsed whole; whitespace around a number is
                    // accepted by int.Parse.
                    taskid = int.Parse(pred);
                }

                // The loop stops at the first entry whose ID matches, so a later duplicate link to
                // the same task is ignored.
                if (taskid == predid)
                {
                    strValue = pred;
                    break;
                }
            }

            // The four tests run in order and each can overwrite the last, so if a matched entry
            // contained more than one pair, the later test (SF last) decides.
            if (strValue.IndexOf("FF")>=0)
            {
                enumRelationship = TaskRelationship.FinishToFinish;
            }

            if (strValue.IndexOf("SS")>=0)
			{
                enumRelationship = TaskRelationship.StartToStart;
            }

            if (strValue.IndexOf("FS") >= 0)
			{
                enumRelationship = TaskRelationship.FinishToStart;
            }

            if (strValue.IndexOf("SF") >= 0)
            {
                enumRelationship = TaskRelationship.StartToFinish;
            }

            return enumRelationship;
        }

        /// <summary>
        /// Same entry search as GetTaskRelationship, reduced to a yes/no answer: true unless the
        /// matched entry names SS, FF or SF.
        /// </summary>
        public static bool IsFinishToStart(Task task, Task predTask)
        {
            char[] delim = { ',' };
            char[] relations = { 'F', 'S' };
            // Starts as true, so a predecessor not found in the list, or an empty list, counts as
            // finish-to-start.
            bool bFinishToStart = true;
            int predid = predTask.ID;

            string strPreds = "";
            strPreds = task.Predecessors;
            string[] arPreds = strPreds.Split(delim);
            string strValue = string.Empty;

            foreach (String pred in arPreds)
            {
                // lets extract the first pred that matches the conditions
                int start = pred.LastIndexOf('\\');
                // Search for F or S starts just past the last backslash; with no backslash start
                // is -1 and the search begins at index 0.
                int ctr = pred.IndexOfAny(relations, start + 1);
                int taskid;
                
                if (start >= 0 && ctr >= 0)
                {
                    taskid = int.Parse(pred.Substring(start + 1, ctr - start - 1));
                }
                else if (ctr >= 0)
                {
                    taskid = int.Parse(pred.Substring(0, ctr));
                }
                else if (start >= 0)
                {
                    taskid = int.Parse(pred.Substring(start + 1));
                }
                else
                {
                    taskid = int.Parse(pred);
                }

                if (taskid == predid)
                {
                    strValue = pred;
                    break;
                }
            }

            // FS is not tested; a matched entry with no type letters, or with FS, leaves the
            // result true.
            if (strValue.IndexOf("SS")>=0 || strValue.IndexOf("FF")>=0 || strValue.IndexOf("SF") >= 0)
			{
                bFinishToStart = false;
            }

            return bFinishToStart;
        }

        /// <summary>
        /// Compares the task's duration in the chosen unit with an integer using the criteria
        /// operator. The converted value is truncated toward zero first, so 1.9 days becomes 1 and
        /// GreaterThan 1 returns false.
        /// </summary>
        public static bool DurationEvaluation(Task task, DurationUnits units, VeltaRen.CriteriaOperatorType evaluator, int value)
        {
            int actualValue = (int) DurationValueIn(units, task);
            bool bOut = false;
            // Any operator without a case here leaves bOut false.
            switch(evaluator)
            {
                case VeltaRen.CriteriaOperatorType.EqualTo:
                {
                    if (actualValue==value)
                    {
                        bOut = true;
                    }
                    break;
                }
                case VeltaRen.CriteriaOperatorType.GreaterThan:
                {
                    if (actualValue>value)
                    {
                        bOut = true;
                    }
                    break;
                }
                case VeltaRen.CriteriaOperatorType.GreaterThanEqualTo:
                {
                    if (actualValue>=value)
                    {
                        bOut = true;
                    }
                    break;
                }
                case VeltaRen.CriteriaOperatorType.LessThan:
                {
                    if (actualValue<value)
                    {
                        bOut = true;
                    }
                    break;
                }
                case VeltaRen.CriteriaOperatorType.LessThanEqualTo:
                {
                    if (actualValue<=value)
                    {
                        bOut = true;
                    }
                    break;
                }
                case VeltaRen.CriteriaOperatorType.NotEqualTo:
                {
                    // Operands are in the reverse order of the other cases; for inequality this
                    // gives the same result.
                    if (value!=actualValue)
                    {
                        bOut = true;
                    }
                    break;
                }
            }

            return bOut;
        }

        /// <summary>
        /// Overload for the three-way DurationEvalutator type; it truncates the same way, and
        /// operators other than EqualTo, GreaterThan and LessThan return false.
        /// </summary>
        public static bool DurationEvaluation(Task task, DurationUnits units, DurationEvalutator evaluator, int value)
        {
            int actualValue = (int) DurationValueIn(units, task);
            bool bOut = false;
            switch(evaluator)
            {
                case DurationEvalutator.EqualTo:
                    {
                        if (actualValue==value)
                        {
                            bOut = true;
                        }
                        break;
                    }
                case DurationEvalutator.GreaterThan:
                    {
                        if (actualValue>value)
                        {
                            bOut = true;
                        }
                        break;
                    }
                case DurationEvalutator.LessThan:
                    {
                        if (actualValue<value)
                        {
                            bOut = true;
                        }
                        break;
                    }
            }

            return bOut;
        }

        /// <summary>
        /// Converts the task's Duration, read as whole minutes, into the requested unit. A null
        /// Duration returns 0.0. A unit with no case, such as minutes, leaves the raw minute count
        /// unchanged.
        /// </summary>
        public static double DurationValueIn(DurationUnits units, Task task)
        {
            double dResult = 0.0;

            if (task.Duration==null)
            {
                return dResult;
            }
            // Duration is unboxed as int, so the value must be stored as a boxed integer for this
            // cast to succeed.
            dResult = (int) task.Duration;

            // Fixed eight working hours per day; every day-based unit below uses it, not a project
            // calendar.
            int ctrWorkingHoursPerDay = 8;

            switch(units)
            {
                case DurationUnits.Hours:
                    // 90 minutes gives 1.5 hours.
                    dResult = (dResult/60);
                    break;
                case DurationUnits.Days:
                    // One day is 480 minutes, so 2400 minutes gives 5.0 days.
                    dResult = (dResult/(ctrWorkingHoursPerDay*60));
                    break;
                case DurationUnits.Months:
                    // A month is taken as 30.441 working days of 480 minutes, about 14612 minutes;
                    // 29223 minutes gives close to 2.0.
                    dResult = (dResult/((ctrWorkingHoursPerDay*60)*30.441));
                    break;
                case DurationUnits.Years:
                    // A year is taken as 365.25 working days of 480 minutes, 175320 minutes in
                    // all.
                    dResult = (dResult/((ctrWorkingHoursPerDay*60)*365.25));
                    break;
            }

            return dResult;
        }

		#endregion

		#region field value functions

		/// <summary>
		/// Returns -1.0 for a null field, so callers cannot tell a null from a stored -1. The cast
		/// unboxes, so a non-null value must be a boxed double or the cast throws
		/// InvalidCastException.
		/// </summary>
		private double ParseProjectDouble(object obj)
		{
            double dOut = -1.0;
            if (obj != null)
			{
				dOut = (double) obj;
			}

            return dOut;
		}

        /// <summary>
        /// A null flag reads as false; a non-null value must be a boxed bool.
        /// </summary>
        private bool ParseProjectBool(object boolValue)
		{
            bool bOut = false;
            if (boolValue != null)
			{
                bOut = (bool) boolValue;
			}

            return bOut;
		}

        /// <summary>
        /// A null value reads as -1; a non-null value must be a boxed int for the unboxing cast to
        /// succeed.
        /// </summary>
        private int ParseProjectInt(object intValue)
		{
            int iOut = -1;
            if (intValue != null)
			{
                iOut = (int) intValue;
			}

            return iOut;
		}

        /// <summary>
        /// Null and the "NA" text both give DateTime.MinValue, which callers read as no date. Other
        /// text goes through Convert.ToDateTime and throws FormatException if it is not a date.
        /// </summary>
        private DateTime ParseProjectDate(object date)
        {
            DateTime dtOut = DateTime.MinValue;

			if (date != null && date.ToString() != "NA")
			{
				dtOut = Convert.ToDateTime(date);
			}

            return dtOut;
        }

		/// <summary>
		/// Returns true for null and false for anything else.
		/// </summary>
		private bool TestNull(object obj)
		{
			bool bOut = false;
			if (obj == null)
			{
				bOut = true;
			}

			return bOut;
		}

		/// <summary>
		/// Reads one task field chosen by field.FieldType and writes it into the out parameter of
		/// matching type. Only that one out value carries data; the rest keep their defaults.
		/// Returns false only for a field type with no case.
		/// </summary>
		public bool GetProjectFieldValue(VeltaRen.CriteriaFieldDefinition field, Task task, out double doubleVal, out string stringVal, out bool boolVal, out int intVal, out DateTime dateTimeVal)
		{
			bool bOut = true;

			// Defaults are set before the switch so every out parameter is assigned on every path,
			// and unused ones hold fixed markers: -1.0, empty text, false, -1 and
			// DateTime.MinValue.
			doubleVal = -1.0;
			stringVal = "";
			boolVal = false;
			intVal = -1;
			dateTimeVal = DateTime.MinValue;

			switch(field.FieldType)
			{
				case VeltaRen.CriteriaFieldType.ACWP:
					// ACWP is unboxed directly, without the null fallback that the
					// ParseProjectDouble helper gives the other cost fields.
					doubleVal = (double) task.ACWP;
					break;
				case VeltaRen.CriteriaFieldType.BCWP:
					doubleVal = ParseProjectDouble(task.BCWP);
					break;
				case VeltaRen.CriteriaFieldType.BCWS:
					doubleVal = ParseProjectDouble(task.BCWS);
					break;
				case VeltaRen.CriteriaFieldType.Cost1:
					doubleVal = ParseProjectDouble(task.Cost1);
					break;
				case VeltaRen.CriteriaFieldType.Cost2:
					doubleVal = ParseProjectDouble(task.Cost2);
					break;
				case VeltaRen.CriteriaFieldType.Cost3:
					doubleVal = ParseProjectDouble(task.Cost3);
					break;
				case VeltaRen.CriteriaFieldType.Cost4:
					doubleVal = ParseProjectDouble(task.Cost4);
					break;
				case VeltaRen.CriteriaFieldType.Cost5:
					doubleVal = ParseProjectDouble(task.Cost5);
					break;
				case VeltaRen.CriteriaFieldType.Cost6:
					doubleVal = ParseProjectDouble(task.Cost6);
					break;
				case VeltaRen.CriteriaFieldType.Cost7:
					doubleVal = ParseProjectDouble(task.Cost7);
					break;
				case VeltaRen.CriteriaFieldType.Cost8:
					doubleVal = ParseProjectDouble(task.Cost8);
					break;
				case VeltaRen.CriteriaFieldType.Cost9:
					doubleVal = ParseProjectDouble(task.Cost9);
					break;
				case VeltaRen.CriteriaFieldType.Cost10:
					doubleVal = ParseProjectDouble(task.Cost10);
					break;
				case VeltaRen.CriteriaFieldType.ActualCost:
					doubleVal = ParseProjectDouble(task.ActualCost);
					break;
				case VeltaRen.CriteriaFieldType.ActualDuration:
					doubleVal = ParseProjectDouble(task.ActualDuration);
					break;
				case VeltaRen.CriteriaFieldType.ActualFinish:
					dateTimeVal = ParseProjectDate(task.ActualFinish);
					break;
				case VeltaRen.CriteriaFieldType.ActualOvertimeCost:
					doubleVal = ParseProjectDouble(task.ActualOvertimeCost);
					break;
				case VeltaRen.CriteriaFieldType.ActualOvertimeWork:
					doubleVal = ParseProjectDouble(task.ActualOvertimeWork);
					break;
				case VeltaRen.CriteriaFieldType.ActualStart:
					dateTimeVal = ParseProjectDate(task.ActualStart);
					break;
				case VeltaRen.CriteriaFieldType.ActualWork:
					doubleVal = ParseProjectDouble(task.ActualWork);
					break;
				case VeltaRen.CriteriaFieldType.BaselineCost:
					doubleVal = ParseProjectDouble(task.BaselineCost);
					break;
				case VeltaRen.CriteriaFieldType.BaselineDuration:
					doubleVal = ParseProjectDouble(task.BaselineDuration);
					break;
				case VeltaRen.CriteriaFieldType.BaselineDurationEstimated:
					// Unboxed directly rather than through ParseProjectBool, so the value must be
					// a non-null boxed bool.
					boolVal = (bool) task.BaselineDurationEstimated;
					break;
				case VeltaRen.CriteriaFieldType.BaselineFinish:
					dateTimeVal = ParseProjectDate(task.BaselineFinish);
					break;
				case VeltaRen.CriteriaFieldType.BaselineStart:
					dateTimeVal = ParseProjectDate(task.BaselineStart);
					break;
				case VeltaRen.CriteriaFieldType.BaselineWork:
					// Read by a direct cast, like ACWP, instead of through ParseProjectDouble.
					doubleVal = (double) task.BaselineWork;
					break;
				case VeltaRen.CriteriaFieldType.ConstraintDate:
					dateTimeVal = ParseProjectDate(task.ConstraintDate);
					break;
				case VeltaRen.CriteriaFieldType.ConstraintType:
					// The constraint is returned as its number through intVal, with -1 when null.
					intVal = ParseProjectInt(task.ConstraintType);
					break;
				case VeltaRen.CriteriaFieldType.Contact:
					// Text-like fields that come back as objects are null-checked before ToString,
					// so a missing value leaves stringVal as the empty string.
					if (task.Contact!=null)
					{
						stringVal = task.Contact.ToString();
					}
					break;
				case VeltaRen.CriteriaFieldType.CostVariance:
					doubleVal = ParseProjectDouble(task.CostVariance);
					break;
				case VeltaRen.CriteriaFieldType.Created:
					dateTimeVal = ParseProjectDate(task.Created);
					break;
				case VeltaRen.CriteriaFieldType.Critical:
					// Critical is unboxed directly and needs a non-null value.
					boolVal = (bool) task.Critical;
					break;
				case VeltaRen.CriteriaFieldType.CV:
					if (task.CV!=null)
					{
						stringVal = task.CV.ToString();
					}
					break;
				case VeltaRen.CriteriaFieldType.Date1:
					dateTimeVal = ParseProjectDate(task.Date1);
					break;
				case VeltaRen.CriteriaFieldType.Date2:
					dateTimeVal = ParseProjectDate(task.Date2);
					break;
				case VeltaRen.CriteriaFieldType.Date3:
					dateTimeVal = ParseProjectDate(task.Date3);
					break;
				case VeltaRen.CriteriaFieldType.Date4:
					dateTimeVal = ParseProjectDate(task.Date4);
					break;
				case VeltaRen.CriteriaFieldType.Date5:
					dateTimeVal = ParseProjectDate(task.Date5);
					break;
				case VeltaRen.CriteriaFieldType.Date6:
					dateTimeVal = ParseProjectDate(task.Date6);
					break;
				case VeltaRen.CriteriaFieldType.Date7:
					dateTimeVal = ParseProjectDate(task.Date7);
					break;
				case VeltaRen.CriteriaFieldType.Date8:
					dateTimeVal = ParseProjectDate(task.Date8);
					break;
				case VeltaRen.CriteriaFieldType.Date9:
					dateTimeVal = ParseProjectDate(task.Date9);
					break;
				case VeltaRen.CriteriaFieldType.Date10:
					dateTimeVal = ParseProjectDate(task.Date10);
					break;
				case VeltaRen.CriteriaFieldType.Deadline:
					if (task.Deadline!=null)
					{
						stringVal = task.Deadline.ToString();
					}
					break;
				case VeltaRen.CriteriaFieldType.Duration1:
					doubleVal = ParseProjectDouble(task.Duration1);
					break;
				case VeltaRen.CriteriaFieldType.Duration2:
					doubleVal = ParseProjectDouble(task.Duration2);
					break;
				case VeltaRen.CriteriaFieldType.Duration3:
					doubleVal = ParseProjectDouble(task.Duration3);
					break;
				case VeltaRen.CriteriaFieldType.Duration4:
					doubleVal = ParseProjectDouble(task.Duration4);
					break;
				case VeltaRen.CriteriaFieldType.Duration5:
					doubleVal = ParseProjectDouble(task.Duration5);
					break;
				case VeltaRen.CriteriaFieldType.Duration6:
					doubleVal = ParseProjectDouble(task.Duration6);
					break;
				case VeltaRen.CriteriaFieldType.Duration7:
					doubleVal = ParseProjectDouble(task.Duration7);
					break;
				case VeltaRen.CriteriaFieldType.Duration8:
					doubleVal = ParseProjectDouble(task.Duration8);
					break;
				case VeltaRen.CriteriaFieldType.Duration9:
					doubleVal = ParseProjectDouble(task.Duration9);
					break;
				case VeltaRen.CriteriaFieldType.Duration10:
					doubleVal = ParseProjectDouble(task.Duration10);
					break;
				case VeltaRen.CriteriaFieldType.Duration1Estimated:
					boolVal = ParseProjectBool(task.Duration1Estimated);
					break;
				case VeltaRen.CriteriaFieldType.Duration2Estimated:
					boolVal = ParseProjectBool(task.Duration2Estimated);
					break;
				case VeltaRen.CriteriaFieldType.Duration3Estimated:
					boolVal = ParseProjectBool(task.Duration3Estimated);
					break;
				case VeltaRen.CriteriaFieldType.Duration4Estimated:
					boolVal = ParseProjectBool(task.Duration4Estimated);
					break;
				case VeltaRen.CriteriaFieldType.Duration5Estimated:
					boolVal = ParseProjectBool(task.Duration5Estimated);
					break;
				case VeltaRen.CriteriaFieldType.Duration6Estimated:
					boolVal = ParseProjectBool(task.Duration6Estimated);
					break;
				case VeltaRen.CriteriaFieldType.Duration7Estimated:
					boolVal = ParseProjectBool(task.Duration7Estimated);
					break;
				case VeltaRen.CriteriaFieldType.Duration8Estimated:
					boolVal = ParseProjectBool(task.Duration8Estimated);
					break;
				case VeltaRen.CriteriaFieldType.Duration9Estimated:
					boolVal = ParseProjectBool(task.Duration9Estimated);
					break;
				case VeltaRen.CriteriaFieldType.Duration10Estimated:
					boolVal = ParseProjectBool(task.Duration10Estimated);
					break;
				case VeltaRen.CriteriaFieldType.DurationVariance:
					doubleVal = ParseProjectDouble(task.DurationVariance);
					break;
				case VeltaRen.CriteriaFieldType.EarlyFinish:
					dateTimeVal = ParseProjectDate(task.EarlyFinish);
					break;
				case VeltaRen.CriteriaFieldType.EarlyStart:
					dateTimeVal = ParseProjectDate(task.EarlyStart);
					break;
				case VeltaRen.CriteriaFieldType.EffortDriven:
					boolVal = ParseProjectBool(task.EffortDriven);
					break;
				case VeltaRen.CriteriaFieldType.Estimated:
					boolVal = ParseProjectBool(task.Estimated);
					break;
				case VeltaRen.CriteriaFieldType.Finish:
					dateTimeVal = ParseProjectDate(task.Finish);
					break;
				case VeltaRen.CriteriaFieldType.Finish1:
					dateTimeVal = ParseProjectDate(task.Finish1);
					break;
				case VeltaRen.CriteriaFieldType.Finish2:
					dateTimeVal = ParseProjectDate(task.Finish2);
					break;
				case VeltaRen.CriteriaFieldType.Finish3:
					dateTimeVal = ParseProjectDate(task.Finish3);
					break;
				case VeltaRen.CriteriaFieldType.Finish4:
					dateTimeVal = ParseProjectDate(task.Finish4);
					break;
				case VeltaRen.CriteriaFieldType.Finish5:
					dateTimeVal = ParseProjectDate(task.Finish5);
					break;
				case VeltaRen.CriteriaFieldType.Finish6:
					dateTimeVal = ParseProjectDate(task.Finish6);
					break;
				case VeltaRen.CriteriaFieldType.Finish7:
					dateTimeVal = ParseProjectDate(task.Finish7);
					break;
				case VeltaRen.CriteriaFieldType.Finish8:
					dateTimeVal = ParseProjectDate(task.Finish8);
					break;
				case VeltaRen.CriteriaFieldType.Finish9:
					dateTimeVal = ParseProjectDate(task.Finish9);
					break;
				case VeltaRen.CriteriaFieldType.Finish10:
					dateTimeVal = ParseProjectDate(task.Finish10);
					break;
				case VeltaRen.CriteriaFieldType.FinishSlack:
					doubleVal = ParseProjectDouble(task.FinishSlack);
					break;
				case VeltaRen.CriteriaFieldType.FinishVariance:
					doubleVal = ParseProjectDouble(task.FinishVariance);
					break;
				case VeltaRen.CriteriaFieldType.FixedCost:
					doubleVal = ParseProjectDouble(task.FixedCost);
					break;
				case VeltaRen.CriteriaFieldType.FixedCostAccrual:
					intVal = ParseProjectInt(task.FixedCostAccrual);
					break;
				case VeltaRen.CriteriaFieldType.Flag1:
					boolVal = ParseProjectBool(task.Flag1);
					break;
				case VeltaRen.CriteriaFieldType.Flag2:
					boolVal = ParseProjectBool(task.Flag2);
					break;
				case VeltaRen.CriteriaFieldType.Flag3:
					boolVal = ParseProjectBool(task.Flag3);
					break;
				case VeltaRen.CriteriaFieldType.Flag4:
					boolVal = ParseProjectBool(task.Flag4);
					break;
				case VeltaRen.CriteriaFieldType.Flag5:
					boolVal = ParseProjectBool(task.Flag5);
					break;
				case VeltaRen.CriteriaFieldType.Flag6:
					boolVal = ParseProjectBool(task.Flag6);
					break;
				case VeltaRen.CriteriaFieldType.Flag7:
					boolVal = ParseProjectBool(task.Flag7);
					break;
				case VeltaRen.CriteriaFieldType.Flag8:
					boolVal = ParseProjectBool(task.Flag8);
					break;
				case VeltaRen.CriteriaFieldType.Flag9:
					boolVal = ParseProjectBool(task.Flag9);
					break;
				case VeltaRen.CriteriaFieldType.Flag10:
					boolVal = ParseProjectBool(task.Flag10);
					break;
				case VeltaRen.CriteriaFieldType.Flag11:
					boolVal = ParseProjectBool(task.Flag11);
					break;
				case VeltaRen.CriteriaFieldType.Flag12:
					boolVal = ParseProjectBool(task.Flag12);
					break;
				case VeltaRen.CriteriaFieldType.Flag13:
					boolVal = ParseProjectBool(task.Flag13);
					break;
				case VeltaRen.CriteriaFieldType.Flag14:
					boolVal = ParseProjectBool(task.Flag14);
					break;
				case VeltaRen.CriteriaFieldType.Flag15:
					boolVal = ParseProjectBool(task.Flag15);
					break;
				case VeltaRen.CriteriaFieldType.Flag16:
					boolVal = ParseProjectBool(task.Flag16);
					break;
				case VeltaRen.CriteriaFieldType.Flag17:
					boolVal = ParseProjectBool(task.Flag17);
					break;
				case VeltaRen.CriteriaFieldType.Flag18:
					boolVal = ParseProjectBool(task.Flag18);
					break;
				case VeltaRen.CriteriaFieldType.Flag19:
					boolVal = ParseProjectBool(task.Flag19);
					break;
				case VeltaRen.CriteriaFieldType.Flag20:
					boolVal = ParseProjectBool(task.Flag20);
					break;
				case VeltaRen.CriteriaFieldType.FreeSlack:
					doubleVal = ParseProjectDouble(task.FreeSlack);
					break;
				case VeltaRen.CriteriaFieldType.GroupBySummary:
					boolVal = ParseProjectBool(task.GroupBySummary);
					break;
				case VeltaRen.CriteriaFieldType.Hyperlink:
					if (task.Hyperlink!=null)
					{
						stringVal = task.Hyperlink.ToString();
					}
					break;
				case VeltaRen.CriteriaFieldType.HyperlinkAddress:
					if (task.HyperlinkAddress!=null)
					{
						stringVal = task.HyperlinkAddress.ToString();
					}
					break;
				case VeltaRen.CriteriaFieldType.HyperlinkHREF:
					if (task.HyperlinkHREF!=null)
					{
						stringVal = task.HyperlinkHREF.ToString();
					}
					break;
				case VeltaRen.CriteriaFieldType.HyperlinkSubAddress:
					if (task.HyperlinkSubAddress!=null)
					{
						stringVal = task.HyperlinkSubAddress.ToString();
					}
					break;
				case VeltaRen.CriteriaFieldType.ID:
					// The numeric ID is returned as text in stringVal, not through intVal.
					stringVal = task.ID.ToString();
					break;
				case VeltaRen.CriteriaFieldType.IgnoreResourceCalendar:
					boolVal = ParseProjectBool(task.IgnoreResourceCalendar);
					break;
				case VeltaRen.CriteriaFieldType.LateFinish:
					dateTimeVal = ParseProjectDate(task.LateFinish);
					break;
				case VeltaRen.CriteriaFieldType.LateStart:
					dateTimeVal = ParseProjectDate(task.LateStart);
					break;
				case VeltaRen.CriteriaFieldType.LevelIndividualAssignments:
					boolVal = ParseProjectBool(task.LevelIndividualAssignments);
					break;
				case VeltaRen.CriteriaFieldType.LevelingCanSplit:
					boolVal = ParseProjectBool(task.LevelingCanSplit);
					break;
				case VeltaRen.CriteriaFieldType.LevelingDelay:
					doubleVal = ParseProjectDouble(task.LevelingDelay);
					break;
				case VeltaRen.CriteriaFieldType.LinkedFields:
					boolVal = ParseProjectBool(task.LinkedFields);
					break;
				case VeltaRen.CriteriaFieldType.Marked:
					boolVal = ParseProjectBool(task.Marked);
					break;
				case VeltaRen.CriteriaFieldType.Milestone:
					boolVal = ParseProjectBool(task.Milestone);
					break;
				case VeltaRen.CriteriaFieldType.Name:
					// String-typed fields are copied as they are, so stringVal can be null here,
					// unlike the null-checked object fields.
					stringVal = task.Name;
					break;
				case VeltaRen.CriteriaFieldType.Notes:
					stringVal = task.Notes;
					break;
				case VeltaRen.CriteriaFieldType.Number1:
					doubleVal = ParseProjectDouble(task.Number1);
					break;
				case VeltaRen.CriteriaFieldType.Number2:
					doubleVal = ParseProjectDouble(task.Number2);
					break;
				case VeltaRen.CriteriaFieldType.Number3:
					doubleVal = ParseProjectDouble(task.Number3);
					break;
				case VeltaRen.CriteriaFieldType.Number4:
					doubleVal = ParseProjectDouble(task.Number4);
					break;
				case VeltaRen.CriteriaFieldType.Number5:
					doubleVal = ParseProjectDouble(task.Number5);
					break;
				case VeltaRen.CriteriaFieldType.Number6:
					doubleVal = ParseProjectDouble(task.Number6);
					break;
				case VeltaRen.CriteriaFieldType.Number7:
					doubleVal = ParseProjectDouble(task.Number7);
					break;
				case VeltaRen.CriteriaFieldType.Number8:
					doubleVal = ParseProjectDouble(task.Number8);
					break;
				case VeltaRen.CriteriaFieldType.Number9:
					doubleVal = ParseProjectDouble(task.Number9);
					break;
				case VeltaRen.CriteriaFieldType.Number10:
					doubleVal = ParseProjectDouble(task.Number10);
					break;
				case VeltaRen.CriteriaFieldType.Number11:
					doubleVal = ParseProjectDouble(task.Number11);
					break;
				case VeltaRen.CriteriaFieldType.Number12:
					doubleVal = ParseProjectDouble(task.Number12);
					break;
				case VeltaRen.CriteriaFieldType.Number13:
					doubleVal = ParseProjectDouble(task.Number13);
					break;
				case VeltaRen.CriteriaFieldType.Number14:
					doubleVal = ParseProjectDouble(task.Number14);
					break;
				case VeltaRen.CriteriaFieldType.Number15:
					doubleVal = ParseProjectDouble(task.Number15);
					break;
				case VeltaRen.CriteriaFieldType.Number16:
					doubleVal = ParseProjectDouble(task.Number16);
					break;
				case VeltaRen.CriteriaFieldType.Number17:
					doubleVal = ParseProjectDouble(task.Number17);
					break;
				case VeltaRen.CriteriaFieldType.Number18:
					doubleVal = ParseProjectDouble(task.Number18);
					break;
				case VeltaRen.CriteriaFieldType.Number19:
					doubleVal = ParseProjectDouble(task.Number19);
					break;
				case VeltaRen.CriteriaFieldType.Number20:
					doubleVal = ParseProjectDouble(task.Number20);
					break;
				case VeltaRen.CriteriaFieldType.OutlineCode1:
					stringVal = task.OutlineCode1;
					break;
				case VeltaRen.CriteriaFieldType.OutlineCode2:
					stringVal = task.OutlineCode2;
					break;
				case VeltaRen.CriteriaFieldType.OutlineCode3:
					stringVal = task.OutlineCode3;
					break;
				case VeltaRen.CriteriaFieldType.OutlineCode4:
					stringVal = task.OutlineCode4;
					break;
				case VeltaRen.CriteriaFieldType.OutlineCode5:
					stringVal = task.OutlineCode5;
					break;
				case VeltaRen.CriteriaFieldType.OutlineCode6:
					stringVal = task.OutlineCode6;
					break;
				case VeltaRen.CriteriaFieldType.OutlineCode7:
					stringVal = task.OutlineCode7;
					break;
				case VeltaRen.CriteriaFieldType.OutlineCode8:
					stringVal = task.OutlineCode8;
					break;
				case VeltaRen.CriteriaFieldType.OutlineCode9:
					stringVal = task.OutlineCode9;
					break;
				case VeltaRen.CriteriaFieldType.OutlineCode10:
					stringVal = task.OutlineCode10;
					break;
				case VeltaRen.CriteriaFieldType.OutlineNumber:
					stringVal = task.OutlineNumber;
					break;
				case VeltaRen.CriteriaFieldType.Overallocated:
					boolVal = ParseProjectBool(task.Overallocated);
					break;
				case VeltaRen.CriteriaFieldType.OvertimeCost:
					doubleVal = ParseProjectDouble(task.OvertimeCost);
					break;
				case VeltaRen.CriteriaFieldType.OvertimeWork:
					doubleVal = ParseProjectDouble(task.OvertimeWork);
					break;
				case VeltaRen.CriteriaFieldType.Predecessors:
					stringVal = task.Predecessors;
					break;
				case VeltaRen.CriteriaFieldType.PreleveledFinish:
					dateTimeVal = ParseProjectDate(task.PreleveledFinish);
					break;
				case VeltaRen.CriteriaFieldType.PreleveledStart:
					dateTimeVal = ParseProjectDate(task.PreleveledStart);
					break;
				case VeltaRen.CriteriaFieldType.Priority:
					intVal = ParseProjectInt(task.Priority);
					break;
				case VeltaRen.CriteriaFieldType.Project:
					stringVal = task.Project;
					break;
				case VeltaRen.CriteriaFieldType.Recurring:
					boolVal = ParseProjectBool(task.Recurring);
					break;
				case VeltaRen.CriteriaFieldType.RegularWork:
					doubleVal = ParseProjectDouble(task.RegularWork);
					break;
				case VeltaRen.CriteriaFieldType.RemainingCost:
					doubleVal = ParseProjectDouble(task.RemainingCost);
					break;
				case VeltaRen.CriteriaFieldType.RemainingDuration:
					doubleVal = ParseProjectDouble(task.RemainingDuration);
					break;
				case VeltaRen.CriteriaFieldType.RemainingOvertimeCost:
					doubleVal = ParseProjectDouble(task.RemainingOvertimeCost);
					break;
				case VeltaRen.CriteriaFieldType.RemainingOvertimeWork:
					doubleVal = ParseProjectDouble(task.RemainingOvertimeWork);
					break;
				case VeltaRen.CriteriaFieldType.RemainingWork:
					doubleVal = ParseProjectDouble(task.RemainingWork);
					break;
				case VeltaRen.CriteriaFieldType.ResourceGroup:
					stringVal = task.ResourceGroup;
					break;
				case VeltaRen.CriteriaFieldType.ResourceInitials:
					stringVal = task.ResourceInitials;
					break;
				case VeltaRen.CriteriaFieldType.ResourceNames:
					stringVal = task.ResourceNames;
					break;
				case VeltaRen.CriteriaFieldType.ResponsePending:
					boolVal = ParseProjectBool(task.ResponsePending);
					break;
				case VeltaRen.CriteriaFieldType.Resume:
					dateTimeVal = ParseProjectDate(task.Resume);
					break;
				case VeltaRen.CriteriaFieldType.Rollup:
					boolVal = ParseProjectBool(task.Rollup);
					break;
				case VeltaRen.CriteriaFieldType.Start:
					dateTimeVal = ParseProjectDate(task.Start);
					break;
				case VeltaRen.CriteriaFieldType.Start1:
					dateTimeVal = ParseProjectDate(task.Start1);
					break;
				case VeltaRen.CriteriaFieldType.Start2:
					dateTimeVal = ParseProjectDate(task.Start2);
					break;
				case VeltaRen.CriteriaFieldType.Start3:
					dateTimeVal = ParseProjectDate(task.Start3);
					break;
				case VeltaRen.CriteriaFieldType.Start4:
					dateTimeVal = ParseProjectDate(task.Start4);
					break;
				case VeltaRen.CriteriaFieldType.Start5:
					dateTimeVal = ParseProjectDate(task.Start5);
					break;
				case VeltaRen.CriteriaFieldType.Start6:
					dateTimeVal = ParseProjectDate(task.Start6);
					break;
				case VeltaRen.CriteriaFieldType.Start7:
					dateTimeVal = ParseProjectDate(task.Start7);
					break;
				case VeltaRen.CriteriaFieldType.Start8:
					dateTimeVal = ParseProjectDate(task.Start8);
					break;
				case VeltaRen.CriteriaFieldType.Start9:
					dateTimeVal = ParseProjectDate(task.Start9);
					break;
				case VeltaRen.CriteriaFieldType.Start10:
					dateTimeVal = ParseProjectDate(task.Start10);
					break;
				case VeltaRen.CriteriaFieldType.StartSlack:
					doubleVal = ParseProjectDouble(task.StartSlack);
					break;
				case VeltaRen.CriteriaFieldType.StartVariance:
					doubleVal = ParseProjectDouble(task.StartVariance);
					break;
				case VeltaRen.CriteriaFieldType.Stop:
					dateTimeVal = ParseProjectDate(task.Stop);
					break;
				case VeltaRen.CriteriaFieldType.Subproject:
					stringVal = task.Subproject;
					break;
				case VeltaRen.CriteriaFieldType.SubProjectReadOnly:
					boolVal = ParseProjectBool(task.SubProjectReadOnly);
					break;
				case VeltaRen.CriteriaFieldType.Successors:
					stringVal = task.Successors;
					break;
				case VeltaRen.CriteriaFieldType.Summary:
					boolVal = ParseProjectBool(task.Summary);
					break;
				case VeltaRen.CriteriaFieldType.SV:
					doubleVal = ParseProjectDouble(task.SV);
					break;
				case VeltaRen.CriteriaFieldType.TeamStatusPending:
					boolVal = ParseProjectBool(task.TeamStatusPending);
					break;
				case VeltaRen.CriteriaFieldType.Text1:
					stringVal = task.Text1;
					break;
				case VeltaRen.CriteriaFieldType.Text2:
					stringVal = task.Text2;
					break;
				case VeltaRen.CriteriaFieldType.Text3:
					stringVal = task.Text3;
					break;
				case VeltaRen.CriteriaFieldType.Text4:
					stringVal = task.Text4;
					break;
				case VeltaRen.CriteriaFieldType.Text5:
					stringVal = task.Text5;
					break;
				case VeltaRen.CriteriaFieldType.Text6:
					stringVal = task.Text6;
					break;
				case VeltaRen.CriteriaFieldType.Text7:
					stringVal = task.Text7;
					break;
				case VeltaRen.CriteriaFieldType.Text8:
					stringVal = task.Text8;
					break;
				case VeltaRen.CriteriaFieldType.Text9:
					stringVal = task.Text9;
					break;
				case VeltaRen.CriteriaFieldType.Text10:
					stringVal = task.Text10;
					break;
				case VeltaRen.CriteriaFieldType.Text11:
					stringVal = task.Text11;
					break;
				case VeltaRen.CriteriaFieldType.Text12:
					stringVal = task.Text12;
					break;
				case VeltaRen.CriteriaFieldType.Text13:
					stringVal = task.Text13;
					break;
				case VeltaRen.CriteriaFieldType.Text14:
					stringVal = task.Text14;
					break;
				case VeltaRen.CriteriaFieldType.Text15:
					stringVal = task.Text15;
					break;
				case VeltaRen.CriteriaFieldType.Text16:
					stringVal = task.Text16;
					break;
				case VeltaRen.CriteriaFieldType.Text17:
					stringVal = task.Text17;
					break;
				case VeltaRen.CriteriaFieldType.Text18:
					stringVal = task.Text18;
					break;
				case VeltaRen.CriteriaFieldType.Text19:
					stringVal = task.Text19;
					break;
				case VeltaRen.CriteriaFieldType.Text20:
					stringVal = task.Text20;
					break;
				case VeltaRen.CriteriaFieldType.Text21:
					stringVal = task.Text21;
					break;
				case VeltaRen.CriteriaFieldType.Text22:
					stringVal = task.Text22;
					break;
				case VeltaRen.CriteriaFieldType.Text23:
					stringVal = task.Text23;
					break;
				case VeltaRen.CriteriaFieldType.Text24:
					stringVal = task.Text24;
					break;
				case VeltaRen.CriteriaFieldType.Text25:
					stringVal = task.Text25;
					break;
				case VeltaRen.CriteriaFieldType.Text26:
					stringVal = task.Text26;
					break;
				case VeltaRen.CriteriaFieldType.Text27:
					stringVal = task.Text27;
					break;
				case VeltaRen.CriteriaFieldType.Text28:
					stringVal = task.Text28;
					break;
				case VeltaRen.CriteriaFieldType.Text29:
					stringVal = task.Text29;
					break;
				case VeltaRen.CriteriaFieldType.Text30:
					stringVal = task.Text30;
					break;
				case VeltaRen.CriteriaFieldType.TotalSlack:
					doubleVal = ParseProjectDouble(task.TotalSlack);
					break;
				case VeltaRen.CriteriaFieldType.UniqueID:
					// As with ID, the unique ID is returned as text.
					stringVal = task.UniqueID.ToString();
					break;
				case VeltaRen.CriteriaFieldType.UniqueIDPredecessors:
					stringVal = task.UniqueIDPredecessors;
					break;
				case VeltaRen.CriteriaFieldType.UniqueIDSuccessors:
					stringVal = task.UniqueIDSuccessors;
					break;
				case VeltaRen.CriteriaFieldType.UpdateNeeded:
					boolVal = ParseProjectBool(task.UpdateNeeded);
					break;
				case VeltaRen.CriteriaFieldType.VAC:
					if (task.VAC!=null)
					{
						stringVal = task.VAC.ToString();
					}
					break;
				case VeltaRen.CriteriaFieldType.WBS:
					stringVal = task.WBS;
					break;
				case VeltaRen.CriteriaFieldType.WBSPredecessors:
					stringVal = task.WBSPredecessors;
					break;
				case VeltaRen.CriteriaFieldType.WBSSuccessors:
					stringVal = task.WBSSuccessors;
					break;
				case VeltaRen.CriteriaFieldType.Work:
					doubleVal = ParseProjectDouble(task.Work);
					break;
				case VeltaRen.CriteriaFieldType.WorkVariance:
					doubleVal = ParseProjectDouble(task.WorkVariance);
					break;
				// Unlisted field types leave all out values at their defaults and make the method
				// return false so callers can tell the field was not read.
				default:
					bOut = false;
					break;
			}

			return bOut;
		}

		/// <summary>
		/// Returns one cost or earned-value field as a double. Only ACWP, BCWP, BCWS and Cost1 to
		/// Cost10 are handled; any other field type returns 0.0.
		/// </summary>
		public double GetFieldValue(Task task, VeltaRen.CriteriaFieldType fieldType)
		{
			double dOut = 0.0;

			switch(fieldType)
			{
				case VeltaRen.CriteriaFieldType.ACWP:
					// Each case unboxes the field directly, so the stored value must be a non-null
					// boxed double.
					dOut = (double) task.ACWP;
					break;
				case VeltaRen.CriteriaFieldType.BCWP:
					dOut = (double) task.BCWP;
					break;
				case VeltaRen.CriteriaFieldType.BCWS:
					dOut = (double) task.BCWS;
					break;
				case VeltaRen.CriteriaFieldType.Cost1:
					dOut = (double) task.Cost1;
					break;
				case VeltaRen.CriteriaFieldType.Cost2:
					dOut = (double) task.Cost2;
					break;
				case VeltaRen.CriteriaFieldType.Cost3:
					dOut = (double) task.Cost3;
					break;
				case VeltaRen.CriteriaFieldType.Cost4:
					dOut = (double) task.Cost4;
					break;
				case VeltaRen.CriteriaFieldType.Cost5:
					dOut = (double) task.Cost5;
					break;
				case VeltaRen.CriteriaFieldType.Cost6:
					dOut = (double) task.Cost6;
					break;
				case VeltaRen.CriteriaFieldType.Cost7:
					dOut = (double) task.Cost7;
					break;
				case VeltaRen.CriteriaFieldType.Cost8:
					dOut = (double) task.Cost8;
					break;
				case VeltaRen.CriteriaFieldType.Cost9:
					dOut = (double) task.Cost9;
					break;
				case VeltaRen.CriteriaFieldType.Cost10:
					dOut = (double) task.Cost10;
					break;
			}

			return dOut;
		}

		#endregion
	}
}
