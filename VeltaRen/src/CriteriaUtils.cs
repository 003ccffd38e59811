/*
 * Answers yes/no scheduling checks and value reads for Microsoft Project tasks: whether a task is
 * a summary, a milestone, finished, critical or constrained, whether it lacks links, baselines or
 * resources, and how long it runs in a chosen unit. Most reads first look up a display name in an
 * XML field map kept beside the running assembly. A hit names a plugin provider that fetches the
 * value; a miss falls back to the matching interop property on the task. One instance keeps the
 * map path and the last loaded provider, so reusing it across many tasks avoids reloading. Other
 * members read raw task properties by a field enumeration, with sentinel values for empty fields,
 * and parse predecessor text to find link types.
 */
using System;
using System.IO;
using System.Reflection;
using MSProject = Microsoft.Office.Interop.MSProject;
using FieldCommon;
using PluginManager;
using BriveTro;

namespace VeltaRen
{
  /// <summary>
  /// Holds the lazy caches shared by the mapped lookups; nothing is set up at construction, so the
  /// map path and the provider are filled in on first use and then reused by every later call on
  /// the same instance.
  /// </summary>
  public class CriteriaUtils
  {
    /// <summary>
    /// The provider of the last mapped field read; a field mapped to another provider loads that
    /// one in its place.
    /// </summary>
    IFieldProvider provider;
    /// <summary>
    /// Created once and reused for every lookup; it is handed the map file path on each call rather
    /// than storing it.
    /// </summary>
    private FieldMapManager mapManager = new FieldMapManager();
    /// <summary>
    /// Empty until the first mapped lookup, which sets it to FieldMap.xml in the assembly's folder;
    /// the path then stays fixed for the instance, while File.Exists is checked again on every
    /// call, so a file created there later is still found.
    /// </summary>
    private string mapFileName = "";

    #region GetProjectFieldValue

    /// <summary>
    /// Each typed wrapper calls the full lookup with throwaway out variables for the other four
    /// types and passes back only the requested one. The result is true only when a mapping, a
    /// provider and a non-null value were all found. If the mapped field has a different type than
    /// the wrapper asks for, the result is still true but the requested value stays at its default
    /// (0, "", false or DateTime.MinValue).
    /// </summary>
    public bool GetProjectDoubleValue(string realWorldName, MSProject.Task task, out double dVal)
    {
      string outStr;
      bool outBool;
      int outInt;
      DateTime outDate;

      return GetProjectFieldValue(realWorldName, task, out dVal, out outStr, out outBool, out outInt, out outDate);
    }

    public bool GetProjectStringValue(string realWorldName, MSProject.Task task, out string sVal)
    {
      double outDbl;
      bool outBool;
      int outInt;
      DateTime outDate;

      return GetProjectFieldValue(realWorldName, task, out outDbl, out sVal, out outBool, out outInt, out outDate);
    }

    public bool GetProjectBoolValue(string realWorldName, MSProject.Task task, out bool bVal)
    {
      string outStr;
      double outDbl;
      int outInt;
      DateTime outDate;

      return GetProjectFieldValue(realWorldName, task, out outDbl, out outStr, out bVal, out outInt, out outDate);
    }

    public bool GetProjectIntValue(string realWorldName, MSProject.Task task, out int intVal)
    {
      bool outBool;
      string outStr;
      double outDbl;
      DateTime outDate;

      return GetProjectFieldValue(realWorldName, task, out outDbl, out outStr, out outBool, out intVal, out outDate);
    }


    public bool GetProjectDateTimeValue(string realWorldName, MSProject.Task task, out DateTime dateTimeVal)
    {
      bool outBool;
      string outStr;
      double outDbl;
      int outInt;

      return GetProjectFieldValue(realWorldName, task, out outDbl, out outStr, out outBool, out outInt, out dateTimeVal);
    }

    /// <summary>
    /// Resolves a display field name to a provider and a destination field through the map file,
    /// then delegates to the provider overload. Any exception thrown while checking for or reading
    /// the map is swallowed and handled like a missing map, so an absent or unreadable FieldMap.xml
    /// sends every caller to its task-property fallback instead of failing.
    /// </summary>
    public bool GetProjectFieldValue(string realWorldName, MSProject.Task task, out double doubleVal, out string stringVal, out bool boolVal, out int intVal, out DateTime dateTimeVal)
    {
      FieldMap map = null;

      // The path is worked out once, on the first call, and the same string is used on every call
      // after that.
      if (string.IsNullOrEmpty(mapFileName))
      {
        mapFileName = GetSPALocation() + @"FieldMap.xml";
      }

      try
      {
        // Without the file the map manager is never called, the map stays null, and the method
        // returns false below.
        if (File.Exists(mapFileName))
        {
          // A name that has no entry in the map comes back null and takes the same path as a
          // missing file.
          map = mapManager.GetMapByName(mapFileName, realWorldName);
        }
      }
      catch (Exception)
      {
      }

      // No mapping: every out value gets a default so the compiler's definite-assignment rule is
      // met, and false tells the caller to read the task property instead.
      if (map == null)
      {
        doubleVal = 0;
        stringVal = "";
        boolVal = false;
        intVal = 0;
        dateTimeVal = DateTime.MinValue;
        return false;
      }

      // ProviderId chooses the plugin and DestinationField tells it which field to read and which
      // out value should receive it.
      return GetProjectFieldValue(map.ProviderId, map.DestinationField, task, out doubleVal, out stringVal, out boolVal, out intVal, out dateTimeVal);
    }

    private string GetSPALocation()
    {
      string path = Assembly.GetExecutingAssembly().CodeBase;
      // It is a file:/// URI; take its local path.
      path = new Uri(path).LocalPath.Replace('\\', '/');
      // Find the last / and keep everything before it.
      path = path.Substring(0, path.LastIndexOf('/'));
      // Replace the / with \
      path = path.Replace('/', '\\');
      // The trailing separator lets the caller append a bare file name such as FieldMap.xml
      // directly.
      return path + '\\';
    }

    /// <summary>
    /// Fetches a field through a plugin provider. The cached provider is reused while its Id
    /// matches; otherwise a new loader loads the requested provider and replaces the cache, so
    /// calls that alternate between two providers reload on every switch. The result is true only
    /// when a provider is available and returns a non-null value.
    /// </summary>
    public bool GetProjectFieldValue(string providerId, FieldDefinition fieldType, MSProject.Task task, out double doubleVal, out string stringVal, out bool boolVal, out int intVal, out DateTime dateTimeVal)
    {
      // The null test comes first so Id() is never called on a missing provider.
      if (provider == null || provider.Id() != providerId)
      {
        PluginLoader loader = new PluginLoader();
        provider = loader.LoadProviderPlugin(providerId);
      }

      // Defaults are set after loading but before any early return, so every path below leaves all
      // five out values assigned.
      boolVal = false;
      doubleVal = 0;
      intVal = 0;
      stringVal = "";
      dateTimeVal = DateTime.MinValue;

      // A failed load leaves the cache null, so the next call tries to load again instead of
      // reusing a dead entry.
      if (provider == null)
      {
        return false;
      }

      // A null from the provider means no value, and the method returns false so the caller falls
      // back to the task property.
      object value = provider.RetrieveField(fieldType, task);

      if (value == null)
      {
        return false;
      }

      // The map's declared field type chooses which out value receives the result. The casts
      // unbox, so the provider must return exactly a boxed bool, DateTime, double or int for those
      // types, or an InvalidCastException is thrown; any other field type is turned into text with
      // ToString.
      switch (fieldType.FieldType)
      {
        case FieldMapType.BooleanFieldMap:
          boolVal = (bool)value;
          break;
        case FieldMapType.DateTimeFieldMap:
          dateTimeVal = (DateTime)value;
          break;
        case FieldMapType.DoubleFieldMap:
          doubleVal = (double)value;
          break;
        case FieldMapType.IntegerFieldMap:
          intVal = (int)value;
          break;
        default:
          stringVal = value.ToString();
          break;

      }

      // True is returned even when the value went to an out other than the one a typed wrapper
      // asked for.
      return true;
    }

    /// <summary>
    /// Actual start: the mapped field comes first, and then the task's interop ActualStart
    /// property, where the text "NA" means no date. DateTime.MinValue is the class-wide marker for
    /// "no date" and is returned when neither source has one.
    /// </summary>
    public DateTime GetProjectActualStart(MSProject.Task task)
    {
      DateTime dt = DateTime.MinValue;

      // A failed lookup has already reset dt to DateTime.MinValue through its out parameter, so
      // only a real task date replaces it.
      if (!GetProjectDateTimeValue("Actual Start", task, out dt))
      {
        if (task.ActualStart.ToString() != "NA")
        {
          // The date goes through its string form, so it depends on Convert.ToDateTime parsing,
          // under the current culture, the same text that ToString produced.
          dt = Convert.ToDateTime(task.ActualStart.ToString());
        }
      }

      return dt;
    }

    /// <summary>
    /// Same two-step read for "Actual Finish" and ActualFinish; many checks below treat the
    /// MinValue result from here as "not finished yet".
    /// </summary>
    public DateTime GetProjectActualFinish(MSProject.Task task)
    {
      DateTime dt = DateTime.MinValue;

      if (!GetProjectDateTimeValue("Actual Finish", task, out dt))
      {
        if (task.ActualFinish.ToString() != "NA")
        {
          dt = Convert.ToDateTime(task.ActualFinish.ToString());
        }
      }

      return dt;
    }

    /// <summary>
    /// Planned start: mapped "Start (Planned)" first, then the task's Start property, and MinValue
    /// when neither gives a date.
    /// </summary>
    public DateTime GetProjectPlannedStart(MSProject.Task task)
    {
      DateTime dt = DateTime.MinValue;

      if (!GetProjectDateTimeValue("Start (Planned)", task, out dt))
      {
        if (task.Start.ToString() != "NA")
        {
          dt = Convert.ToDateTime(task.Start.ToString());
        }
      }

      return dt;
    }

    /// <summary>
    /// Planned finish: mapped "Finish (Planned)" first, then the task's Finish property, and
    /// MinValue when neither gives a date.
    /// </summary>
    public DateTime GetProjectPlannedFinish(MSProject.Task task)
    {
      DateTime dt = DateTime.MinValue;
      if (!GetProjectDateTimeValue("Finish (Planned)", task, out dt))
      {
        if (task.Finish.ToString() != "NA")
        {
          dt = Convert.ToDateTime(task.Finish.ToString());
        }
      }
      return dt;
    }

    /// <summary>
    /// Baseline start in the same two steps; MinValue here means no baseline start, which
    /// IsMissingBaselineTask tests.
    /// </summary>
    public DateTime GetProjectBaselineStart(MSProject.Task task)
    {
      DateTime dt = DateTime.MinValue;

      if (!GetProjectDateTimeValue("Baseline Start", task, out dt))
      {
        if (task.BaselineStart.ToString() != "NA")
        {
          dt = Convert.ToDateTime(task.BaselineStart.ToString());
        }
      }

      return dt;
    }

    /// <summary>
    /// Baseline finish in the same two steps; MinValue here means no baseline finish.
    /// </summary>
    public DateTime GetProjectBaselineFinish(MSProject.Task task)
    {
      DateTime dt = DateTime.MinValue;

      if (!GetProjectDateTimeValue("Baseline Finish", task, out dt))
      {
        if (task.BaselineFinish.ToString() != "NA")
        {
          dt = Convert.ToDateTime(task.BaselineFinish.ToString());
        }
      }

      return dt;
    }

    /// <summary>
    /// Summary flag: mapped "Summary" first, then the task's Summary property. A mapped field of
    /// another type makes the lookup succeed while false stays in place, so the task property is
    /// never consulted in that case.
    /// </summary>
    public bool GetProjectSummaryTask(MSProject.Task task)
    {
      bool isSummary = false;

      if (!GetProjectBoolValue("Summary", task, out isSummary))
      {
        // Convert.ToBoolean accepts a boxed bool or a number, and any non-zero number counts as
        // true.
        if (task.Summary != null)
        {
          isSummary = Convert.ToBoolean(task.Summary);
        }
      }

      return isSummary;
    }

    /// <summary>
    /// Milestone flag in the same pattern with "Milestone". This reads the task's flag, not the
    /// zero-duration test in IsMilestoneTask, so the two can disagree for the same task.
    /// </summary>
    public bool GetProjectMilestone(MSProject.Task task)
    {
      bool isMilestone = false;

      if (!GetProjectBoolValue("Milestone", task, out isMilestone))
      {
        if (task.Milestone != null)
        {
          isMilestone = Convert.ToBoolean(task.Milestone);
        }
      }

      return isMilestone;
    }

    /// <summary>
    /// Percent complete: mapped "Percent Complete" as a double first, otherwise the task's
    /// PercentComplete; 0 when neither exists.
    /// </summary>
    public double GetProjectPercentComplete(MSProject.Task task)
    {
      double pctComplete = 0;

      if (!GetProjectDoubleValue("Percent Complete", task, out pctComplete))
      {
        if (task.PercentComplete != null)
        {
          // Convert.ToInt32 makes the fallback a whole number; a fractional value is rounded, with
          // a midpoint going to the even integer, so 50.5 gives 50.
          pctComplete = Convert.ToInt32(task.PercentComplete);
        }
      }

      return pctComplete;
    }

    #endregion

    //**********************************************************************************
    public bool IsSummaryTask(MSProject.Task task)
    {
      // Same steps and same result as GetProjectSummaryTask; the Is* checks that follow use this
      // one to leave summary rows out.
      bool isSummary = false;

      if (!GetProjectBoolValue("Summary", task, out isSummary))
      {
        if (task.Summary != null)
        {
          isSummary = Convert.ToBoolean(task.Summary);
        }
      }

      return isSummary;
    }
    //**********************************************************************************
    public bool IsEffortTask(MSProject.Task task)
    {
      // Effort means a non-summary task whose Duration property is non-null and whose length in
      // days is above zero. For example, 240 minutes is 0.5 days and qualifies, while 0 minutes
      // does not. The null test applies to the task property even when the length itself comes
      // from the map.
      bool isEffort = false;

      if (!IsSummaryTask(task))
      {
        if (task.Duration != null)
        {
          // Days are raw minutes divided by 480 and are not truncated here, so any positive
          // fraction of a day counts.
          double duration = DurationValueIn(DurationUnits.Days, task);

          if (duration > 0)
          {
            isEffort = true;
          }
        }
      }

      return isEffort;
    }
    //**********************************************************************************
    public bool IsMilestoneTask(MSProject.Task task)
    {
      // Milestone here means a non-summary task whose length in days is zero or less, read through
      // DurationValueIn; the task's Milestone flag is not consulted, and no null test is made on
      // Duration first.
      bool isMilestone = false;

      if (! IsSummaryTask(task))
      {
        double duration = DurationValueIn(DurationUnits.Days, task);

        if (duration <= 0)
        {
          isMilestone = true;
        }
      }

      return isMilestone;
    }
    //**********************************************************************************
    public bool IsCompleteTask(MSProject.Task task)
    {
      // Complete means a non-summary task, not flagged as a milestone, that has an actual finish
      // date. Flagged milestones are neither complete here nor incomplete in IsIncompleteTask, so
      // they fall outside both sets.
      bool isComplete = false;

      if (! IsSummaryTask(task))
      {
        bool ms = GetProjectMilestone(task);
        DateTime af = GetProjectActualFinish(task);

        if (!ms && af != DateTime.MinValue )
        {
          isComplete = true;
        }
      }
      return isComplete;
    }
    //**********************************************************************************
    public bool IsIncompleteTask(MSProject.Task task)
    {
      // Mirror of IsCompleteTask for non-summary, non-milestone tasks with no actual finish; for
      // any such task exactly one of the two checks is true.
      bool isIncompleteTask = false;

      if (! IsSummaryTask(task))
      {
        bool ms = GetProjectMilestone(task);
        DateTime af = GetProjectActualFinish(task);
        
        if (!ms && af == DateTime.MinValue)
        {
          isIncompleteTask = true;
        }
      }
      return isIncompleteTask;
    }
    //**********************************************************************************
    public bool IsIncompleteCriticalTask(MSProject.Task task)
    {
      // True only for a task that is flagged critical, has no actual finish, is not a summary and
      // is not flagged as a milestone. All four values are read before the test, and each read may
      // go to the map or to the task.
      bool isIncompleteCriticalTask = false;

      bool ms = GetProjectMilestone(task);

      bool critical = false;
      bool summary = GetProjectSummaryTask(task);
      DateTime af = GetProjectActualFinish(task);

      // Critical flag: mapped "Critical" first, then the task's Critical property; it stays false
      // when neither has a value.
      if (!GetProjectBoolValue("Critical", task, out critical))
      {
        if (task.Critical != null)
        {
          critical = Convert.ToBoolean(task.Critical);
        }
      }

      if (critical && af == DateTime.MinValue && !summary && !ms)
      {
        isIncompleteCriticalTask = true;
      }

      return isIncompleteCriticalTask;
    }

    //**********************************************************************************
    public bool IsMissingSuccessors(MSProject.Task task)
    {
      // Flags unfinished, non-summary tasks whose successor text is empty.
      bool isMissingSuccessor = false;
      
      bool summaryTask = GetProjectSummaryTask(task);
      string successors = "";
      
      DateTime af = GetProjectActualFinish(task);
      
      // Successors come from the mapped "Successors" field, or failing that from the task's
      // Successors text.
      if (!GetProjectStringValue("Successors", task, out successors))
      {
        successors = task.Successors;
      }

      // The test is equality with ""; an unfinished, non-summary task with any successor text at
      // all, even a single link, is not flagged.
      if (successors == "" && af == DateTime.MinValue &&
        !summaryTask)
      {
        isMissingSuccessor = true;
      }

      return isMissingSuccessor;
    }
    //**********************************************************************************
    public bool IsMissingPredecessors(MSProject.Task task)
    {
      // Predecessor counterpart of IsMissingSuccessors: unfinished, non-summary tasks whose
      // predecessor text is empty, read from mapped "Predecessors" first and then from the task.
      bool isMissingPred = false;
      
      bool summaryTask = GetProjectSummaryTask(task);
      string preds = "";
      
      DateTime af = GetProjectActualFinish(task);

      if (!GetProjectStringValue("Predecessors", task, out preds))
      {
        preds = task.Predecessors;
      }

      if (preds == "" && af == DateTime.MinValue &&
        !summaryTask)
      {
        isMissingPred = true;
      }

      return isMissingPred;
    }
    //**********************************************************************************
    public bool IsSummaryWithSuccessors(MSProject.Task task)
    {
      // Flags summary tasks that have any successor text, whether or not they are finished.
      bool isSummaryWithSucc = false;
      bool summaryTask = GetProjectSummaryTask(task);
      string successors = "";

      if (!GetProjectStringValue("Successors", task, out successors))
      {
        successors = task.Successors;
      }

      if (successors != "")
      {
        if (summaryTask)
        {
          isSummaryWithSucc = true;
        }
      }
      
      return isSummaryWithSucc;
    }
    //**********************************************************************************
    public bool IsSummaryWithPredecessors(MSProject.Task task)
    {
      // Flags summary tasks that have any predecessor text, whether or not they are finished.
      bool isSummaryWithPred = false;
      
      bool summaryTask = GetProjectSummaryTask(task);
      string preds = "";
      
      if (!GetProjectStringValue("Predecessors", task, out preds))
      {
        preds = task.Predecessors;
      }

      if (preds != "")
      {
        if (summaryTask)
        {
          isSummaryWithPred = true;
        }
      }

      return isSummaryWithPred;
    }
    //**********************************************************************************
    public bool IsConstrainedTask(MSProject.Task task)
    {
      // Flags unfinished, non-summary tasks whose constraint is anything other than pjASAP. The
      // summary flag and the actual finish are read before the null test on ConstraintType, so
      // both reads happen even when there is no constraint value.
      bool isConstrained = false;
      bool summaryTask = GetProjectSummaryTask(task);
      DateTime af = GetProjectActualFinish(task);

      if (task.ConstraintType != null)
      {
        // The constraint arrives as an object; Enum.Parse on its text accepts either a member name
        // or a numeric string, so either form becomes a PjConstraint, and text that is neither
        // makes it throw ArgumentException.
        MSProject.PjConstraint constraintType = (MSProject.PjConstraint)(Enum.Parse(typeof(MSProject.PjConstraint), task.ConstraintType.ToString()));

        if (!summaryTask && 
          constraintType != MSProject.PjConstraint.pjASAP && af == DateTime.MinValue)
        {
          isConstrained = true;
        }
      }

      return isConstrained;
    }
    //**********************************************************************************
    public bool IsMissingBaselineTask(MSProject.Task task)
    {
      // Flags unfinished, non-summary tasks that are missing either baseline date; one missing
      // side is enough.
      bool missingBaseline = false;

      bool summaryTask = GetProjectSummaryTask(task);
      DateTime baselineStart = GetProjectBaselineStart(task);
      DateTime baselineFinish = GetProjectBaselineFinish(task);
      DateTime af = GetProjectActualFinish(task);
      
      if (!summaryTask && af == DateTime.MinValue)
      {
        if (baselineStart == DateTime.MinValue ||
        baselineFinish == DateTime.MinValue)
        {
          missingBaseline = true;
        }
      }

      return missingBaseline;
    }
    //**********************************************************************************
    public bool IsNoAssignedResourceTask(MSProject.Task task)
    {
      // Flags unfinished, non-summary, non-milestone tasks whose resource-name text is empty.
      bool noAssignedResourceTask = false;
      
      bool ms = GetProjectMilestone(task);
      bool summaryTask = GetProjectSummaryTask(task);
      DateTime af = GetProjectActualFinish(task);
      string resNames = "";

      // Resource names come from mapped "Resource Names" first, otherwise from the task's
      // ResourceNames text.
      if (!GetProjectStringValue("Resource Names", task, out resNames))
      {
        resNames = task.ResourceNames;
      }

      if (!summaryTask && !ms && resNames == "" && af == DateTime.MinValue)
      {
        noAssignedResourceTask = true;
      }
      return noAssignedResourceTask;
    }
    //**********************************************************************************
    public bool WithNonFinishToStartPredecessors(MSProject.Task task)
    {
      // True when the predecessor text contains FF, SS or SF anywhere. For example, "3,4SS+1d" is
      // true, while "3FS+2d" and "3" are false. No summary or finish filter is applied.
      bool nonFinishToStartPreds = false;

      string preds = "";

      if (!GetProjectStringValue("Predecessors", task, out preds))
      {
        preds = task.Predecessors;
      }

      // The search runs over the whole list rather than over each link, so one such pair in any
      // entry is enough.
      if (preds.IndexOf("FF") != -1 || preds.IndexOf("SS") != -1 || preds.IndexOf("SF") != -1)
      {
        nonFinishToStartPreds = true;
      }

      return nonFinishToStartPreds;
    }
    //**********************************************************************************
    public bool IsSummariesWithResources(MSProject.Task task)
    {
      // Flags unfinished summary tasks that have at least one entry in their Resources collection,
      // which is read from the task and not through the map.
      bool summariesWithResources = false;
      bool summaryTask = GetProjectSummaryTask(task);
      DateTime af = GetProjectActualFinish(task);

      // The count is read only when the collection exists; a null collection leaves the result
      // false.
      if (task.Resources != null)
      {
        if (summaryTask && task.Resources.Count > 0 && af == DateTime.MinValue)
        {
          summariesWithResources = true;
        }
      }
      return summariesWithResources;
    }
    //**********************************************************************************
    public bool IsActualFinishBeforeStart(MSProject.Task task)
    {
      // Flags non-summary, non-milestone tasks whose actual finish is set and earlier than their
      // actual start. Without an actual start, the start is MinValue, no finish can be earlier,
      // and the result is false.
      bool finishBeforeStart = false; 
      bool summaryTask = GetProjectSummaryTask(task);
      DateTime af = GetProjectActualFinish(task);
      bool ms = GetProjectMilestone(task);
      DateTime actStart = GetProjectActualStart(task);

      if (!summaryTask && !ms &&
        af != DateTime.MinValue && af < actStart)
      {
        finishBeforeStart = true;
      }

      return finishBeforeStart;
    }
    //**********************************************************************************
    public bool IsMissingWBS(MSProject.Task task)
    {
      // Flags non-summary tasks with empty WBS text; unlike most checks here, finished tasks are
      // included.
      bool missingWBSTask = false;
      bool summaryTask = GetProjectSummaryTask(task);
      string wbs = "";

      // WBS comes from the mapped "WBS" field first, otherwise from the task's WBS text.
      if (!GetProjectStringValue("WBS", task, out wbs))
      {
        wbs = task.WBS;
      }

      if (wbs == "" && !summaryTask)
      {
        missingWBSTask = true;
      }

      return missingWBSTask;
    }
    //**********************************************************************************
    public bool PctEqZero(MSProject.Task task)
    {
      // The int cast truncates, so 0.4 becomes 0 and counts as zero here.
      int pctComp = (int)GetProjectPercentComplete(task);

      if (pctComp == 0)
      {
        return true;
      }

      return false;
    }
    //**********************************************************************************
    public bool PctGTZero(MSProject.Task task)
    {
      // After truncation, only values of 1 or more count; 0.9 becomes 0 and gives false.
      int pctComp = (int)GetProjectPercentComplete(task);

      if (pctComp > 0)
      {
        return true;
      }
      
      return false;
    }
    //**********************************************************************************
    public bool PctLT100(MSProject.Task task)
    {
      // After truncation, 99.9 becomes 99 and gives true; only 100 or more gives false.
      int pctComp = (int)GetProjectPercentComplete(task);

      if (pctComp < 100)
      {
        return true;
      }
      
      return false;
    }
    //**********************************************************************************
    public TaskRelationship GetTaskRelationship(MSProject.Task task, MSProject.Task predTask)
    {
      // Finds the link type from task to predTask by scanning task's comma-separated Predecessors
      // text for the first entry whose ID equals predTask.ID. FinishToStart is the default and is
      // also the result when no entry matches. The text is always read from the task, never
      // through the map.
      char[] sep = { ',' };
      char[] linkTypeLetters = { 'F', 'S' };
      string[] preds;
      string myPred = string.Empty;
      int predID;
      int theID;
      int endID;
      int slashID;
      TaskRelationship relationship = TaskRelationship.FinishToStart;

      predID = predTask.ID;

      string predecessorsString = task.Predecessors;
      preds = predecessorsString.Split(sep);

      foreach (string s in preds)
      {
        // The ID runs from just after the last backslash to the first 'F' or 'S' after it. For
        // example, "Other\7FF" gives 7, and "12SS+2d" gives 12.
        slashID = s.LastIndexOf('\\');
        // With no backslash slashID is -1, so the search for a link letter starts at index 0.
        endID = s.IndexOfAny(linkTypeLetters, slashID + 1);

        // Four entry shapes are handled: backslash and letters ("Other\7FF" gives 7), letters only
        // ("12SS" gives 12), backslash only ("Other\7" gives 7) and bare digits ("7"). int.Parse
        // throws FormatException when the ID part is not an integer; for example, an empty
        // Predecessors text splits into one empty entry, and parsing it throws.
        if (slashID >= 0 && endID >= 0)
        {
          theID = int.Parse(s.Substring(slashID + 1, endID - slashID - 1));
        }
        else if (endID >= 0)
        {
          theID = int.Parse(s.Substring(0, endID));
        }
        else if (slashID >= 0)
        {
          theID = int.Parse(s.Substring(slashID + 1));
        }
        else
        {
          theID = int.Parse(s);
        }

        // The first matching entry wins, and the break stops the scan.
        if (theID == predID)
        {
          myPred = s;
          break;
        }
      }

      // The tests run in the order FF, SS, FS, SF, and each match overwrites the one before, so
      // the last pair found decides. For example, "5SS" gives StartToStart, "5FS+2d" gives
      // FinishToStart, and "5" keeps the default.
      if (myPred.IndexOf("FF") >= 0)
      {
        relationship = TaskRelationship.FinishToFinish;
      }
      if (myPred.IndexOf("SS") >= 0)
      {
        relationship = TaskRelationship.StartToStart;
      }
      if (myPred.IndexOf("FS") >= 0)
      {
        relationship = TaskRelationship.FinishToStart;
      }
      if (myPred.IndexOf("SF") >= 0)
      {
        relationship = TaskRelationship.StartToFinish;
      }

      return relationship;
    }
    //**********************************************************************************
    public bool IsFinishToStart(MSProject.Task task, MSProject.Task predTask)
    {
      // Uses the same entry search as GetTaskRelationship, with the same FormatException on an ID
      // part that is not an integer.
      char[] sep = { ',' };
      char[] linkTypeLetters = { 'F', 'S' };
      string[] preds;
      string myPred = string.Empty;
      int predID;
      int theID;
      int endID;
      int slashID;

      predID = predTask.ID;

      string predecessorsString = task.Predecessors;
      preds = predecessorsString.Split(sep);

      foreach (string s in preds)
      {
        slashID = s.LastIndexOf('\\');
        endID = s.IndexOfAny(linkTypeLetters, slashID + 1);

        if (slashID >= 0 && endID >= 0)
        {
          theID = int.Parse(s.Substring(slashID + 1, endID - slashID - 1));
        }
        else if (endID >= 0)
        {
          theID = int.Parse(s.Substring(0, endID));
        }
        else if (slashID >= 0)
        {
          theID = int.Parse(s.Substring(slashID + 1));
        }
        else
        {
          theID = int.Parse(s);
        }

        if (theID == predID)
        {
          myPred = s;
          break;
        }
      }


      // False only when the matched entry contains SS, FF or SF; no match leaves myPred empty, so
      // a missing entry, or one with FS or with no letters, counts as finish-to-start.
      if (myPred.IndexOf("SS") >= 0 || myPred.IndexOf("FF") >= 0 || myPred.IndexOf("SF") >= 0)
      {
        return false;
      }

      return true;
    }
    //**********************************************************************************
    public bool DurationEvaluation(MSProject.Task task, DurationUnits units, CriteriaOperatorType evaluator, int value)
    {
      // The length in the chosen unit is truncated to int before the comparison. For example, 1.9
      // days becomes 1, so EqualTo 1 is true and GreaterThan 1 is false. Operators without a case
      // give false.
      int durationValue = (int)DurationValueIn(units, task);
      bool outVal = false;
      
      switch (evaluator)
      {
        case CriteriaOperatorType.EqualTo:
          if (durationValue == value)
          {
            outVal = true;
          }
          break;
        case CriteriaOperatorType.GreaterThan:
          if (durationValue > value)
          {
            outVal = true;
          }
          break;
        case CriteriaOperatorType.GreaterThanOrEqualTo:
          if (durationValue >= value)
          {
            outVal = true;
          }
          break;
        case CriteriaOperatorType.LessThan:
          if (durationValue < value)
          {
            outVal = true;
          }
          break;
        case CriteriaOperatorType.LessThanOrEqualTo:
          if (durationValue <= value)
          {
            outVal = true;
          }
          break;
        case CriteriaOperatorType.NotEqual:
          // Operand order does not affect inequality, so this matches the other cases'
          // comparisons.
          if (value != durationValue)
          {
            outVal = true;
          }
          break;
        default:
          outVal = false;
          break;
      }

      return outVal;
    }

    public bool DurationEvaluation(MSProject.Task task, DurationUnits units, DurationEvalutator evaluator, int value)
    {
      // Takes the same truncation as the other overload but supports only EqualTo, GreaterThan and
      // LessThan; any other DurationEvalutator value leaves the result false.
      int durationValue = (int)DurationValueIn(units, task);
      bool outVal = false;

      switch (evaluator)
      {
        case DurationEvalutator.EqualTo:
          if (durationValue == value)
          {
            outVal = true;
          }
          break;
        case DurationEvalutator.GreaterThan:
          if (durationValue > value)
          {
            outVal = true;
          }
          break;
        case DurationEvalutator.LessThan:
          if (durationValue < value)
          {
            outVal = true;
          }
          break;
      }

      return outVal;
    }

    //**********************************************************************************
    public double DurationValueIn(DurationUnits units, MSProject.Task task)
    {
      // The raw length is treated as minutes, as the divisors below show. It comes from mapped
      // "Duration (Planned)" first, otherwise from the task's Duration property, and stays 0 when
      // neither exists.
      double durationVal = 0;

      if (!GetProjectDoubleValue("Duration (Planned)", task, out durationVal))
      {
        if (task.Duration != null)
        {
          durationVal = Convert.ToDouble(task.Duration);
        }
      }

      // The working day is fixed at 8 hours, so a day is 480 minutes; this length is not read from
      // any project calendar.
      int hoursInWorkingDay = 8;

      // For example, 4800 minutes gives 80 hours, 10 days (4800/480), about 0.33 months
      // (4800/14611.68) and about 0.027 years (4800/175320). Minutes, and any unit without a case,
      // return the raw value unchanged.
      switch (units)
      {
        case DurationUnits.Hours:
          durationVal = durationVal / 60;
          break;
        case DurationUnits.Days:
          durationVal = durationVal / (hoursInWorkingDay * 60);
          break;
        case DurationUnits.Months:
          durationVal = durationVal / (hoursInWorkingDay * 60 * 30.441);
          break;
        case DurationUnits.Years:
          durationVal = durationVal / (hoursInWorkingDay * 60 * 365.25);
          break;
        case DurationUnits.Minutes:
          break;
      }

      return durationVal;
    }

    #region ProjectTypeCasters

    /// <summary>
    /// Null gives -1 as the "no value" marker, so a stored -1 and an empty field look the same to
    /// callers; a non-null value must be a boxed double, or unboxing throws InvalidCastException.
    /// </summary>
    private double ParseProjectDouble(Object obj)
    {
      double outDouble = -1;

      if (obj != null)
      {
        outDouble = (double)obj;
      }

      return outDouble;
    }

    /// <summary>
    /// Null gives false, so an empty flag cannot be told apart from a false one; a non-null value
    /// must be a boxed bool.
    /// </summary>
    private bool ParseProjectBool(Object boolValue)
    {
      bool outBool = false;

      if (boolValue != null)
      {
        outBool = (bool)boolValue;
      }

      return outBool;
    }

    /// <summary>
    /// Null gives -1 as the "no value" marker; a non-null value must be a boxed int.
    /// </summary>
    private int ParseProjectInt(Object intValue)
    {
      int outInt = -1;

      if (intValue != null)
      {
        outInt = (int)intValue;
      }

      return outInt;
    }

    /// <summary>
    /// Null, or the text "NA" used for an empty date, gives MinValue; anything else goes through
    /// Convert.ToDateTime, which throws FormatException on text it cannot parse.
    /// </summary>
    private DateTime ParseProjectDate(Object date)
    {
      DateTime outDate = DateTime.MinValue;

      if (date != null && date.ToString() != "NA")
      {
        outDate = Convert.ToDateTime(date);
      }

      return outDate;
    }

    private bool TestNull(Object obj)
    {
      bool isNull = false;
      
      if (obj == null)
      {
        isNull = true;
      }

      return isNull;
    }
    #endregion

    /// <summary>
    /// Reads the property chosen by the field enumeration straight from the interop task, with no
    /// field-map lookup. Only the out value that matches the field's kind is set. For example,
    /// Flag1 sets boolVal and leaves doubleVal at -1, so callers must know which out applies. False
    /// is returned only for enumeration values with no case.
    /// </summary>
    public bool GetProjectFieldValue(CriteriaFieldType fieldType, MSProject.Task task,
      out double doubleVal, out string stringVal, out bool boolVal, out int intVal, out DateTime dateTimeVal)
    {
      // Stays true for every handled field, even when the property was empty and the sentinel is
      // left in place.
      bool retVal = true;

      // Numeric defaults are -1 here rather than the 0 used by the mapped overload, which matches
      // what the Parse helpers return for null.
      doubleVal = -1;
      stringVal = "";
      boolVal = false;
      intVal = -1;
      dateTimeVal = DateTime.MinValue;

      switch (fieldType)
      {
        // ACWP, BaselineDurationEstimated, BaselineWork and Critical are unboxed directly rather
        // than through the helpers, so for these a null property throws NullReferenceException
        // instead of leaving the default.
        case CriteriaFieldType.ACWP:
          doubleVal = (double)task.ACWP;
          break;
        case CriteriaFieldType.BCWP:
          doubleVal = ParseProjectDouble(task.BCWP);
          break;
        case CriteriaFieldType.BCWS:
          doubleVal = ParseProjectDouble(task.BCWS);
          break;
        case CriteriaFieldType.Cost1:
          doubleVal = ParseProjectDouble(task.Cost1);
          break;
        case CriteriaFieldType.Cost2:
          doubleVal = ParseProjectDouble(task.Cost2);
          break;
        case CriteriaFieldType.Cost3:
          doubleVal = ParseProjectDouble(task.Cost3);
          break;
        case CriteriaFieldType.Cost4:
          doubleVal = ParseProjectDouble(task.Cost4);
          break;
        case CriteriaFieldType.Cost5:
          doubleVal = ParseProjectDouble(task.Cost5);
          break;
        case CriteriaFieldType.Cost6:
          doubleVal = ParseProjectDouble(task.Cost6);
          break;
        case CriteriaFieldType.Cost7:
          doubleVal = ParseProjectDouble(task.Cost7);
          break;
        case CriteriaFieldType.Cost8:
          doubleVal = ParseProjectDouble(task.Cost8);
          break;
        case CriteriaFieldType.Cost9:
          doubleVal = ParseProjectDouble(task.Cost9);
          break;
        case CriteriaFieldType.Cost10:
          doubleVal = ParseProjectDouble(task.Cost10);
          break;
        case CriteriaFieldType.ActualCost:
          doubleVal = ParseProjectDouble(task.ActualCost);
          break;
        case CriteriaFieldType.ActualDuration:
          doubleVal = ParseProjectDouble(task.ActualDuration);
          break;
        case CriteriaFieldType.ActualFinish:
          dateTimeVal = ParseProjectDate(task.ActualFinish);
          break;
        case CriteriaFieldType.ActualOvertimeCost:
          doubleVal = ParseProjectDouble(task.ActualOvertimeCost);
          break;
        case CriteriaFieldType.ActualOvertimeWork:
          doubleVal = ParseProjectDouble(task.ActualOvertimeWork);
          break;
        case CriteriaFieldType.ActualStart:
          dateTimeVal = ParseProjectDate(task.ActualStart);
          break;
        case CriteriaFieldType.ActualWork:
          doubleVal = ParseProjectDouble(task.ActualWork);
          break;
        case CriteriaFieldType.BaselineCost:
          doubleVal = ParseProjectDouble(task.BaselineCost);
          break;
        case CriteriaFieldType.BaselineDuration:
          doubleVal = ParseProjectDouble(task.BaselineDuration);
          break;
        case CriteriaFieldType.BaselineDurationEstimated:
          boolVal = (bool)task.BaselineDurationEstimated;
          break;
        case CriteriaFieldType.BaselineFinish:
          dateTimeVal = ParseProjectDate(task.BaselineFinish);
          break;
        case CriteriaFieldType.BaselineStart:
          dateTimeVal = ParseProjectDate(task.BaselineStart);
          break;
        case CriteriaFieldType.BaselineWork:
          doubleVal = (double)task.BaselineWork;
          break;
        case CriteriaFieldType.ConstraintDate:
          dateTimeVal = ParseProjectDate(task.ConstraintDate);
          break;
        case CriteriaFieldType.ConstraintType:
          // ConstraintType, FixedCostAccrual and Priority go to intVal through ParseProjectInt;
          // every other numeric field goes to doubleVal.
          intVal = ParseProjectInt(task.ConstraintType);
          break;
        case CriteriaFieldType.Contact:
          // Contact, CV, Deadline, VAC and the hyperlink fields are returned as text through
          // ToString behind a null guard, so null leaves ""; Deadline therefore arrives in
          // stringVal, not in dateTimeVal.
          if (task.Contact != null)
          {
            stringVal = task.Contact.ToString();
          }
          break;
        case CriteriaFieldType.CostVariance:
          doubleVal = ParseProjectDouble(task.CostVariance);
          break;
        case CriteriaFieldType.Created:
          dateTimeVal = ParseProjectDate(task.Created);
          break;
        case CriteriaFieldType.Critical:
          boolVal = (bool)task.Critical;
          break;
        case CriteriaFieldType.CV:
          if (task.CV != null)
          {
            stringVal = task.CV.ToString();
          }
          break;
        case CriteriaFieldType.Date1:
          dateTimeVal = ParseProjectDate(task.Date1);
          break;
        case CriteriaFieldType.Date2:
          dateTimeVal = ParseProjectDate(task.Date2);
          break;
        case CriteriaFieldType.Date3:
          dateTimeVal = ParseProjectDate(task.Date3);
          break;
        case CriteriaFieldType.Date4:
          dateTimeVal = ParseProjectDate(task.Date4);
          break;
        case CriteriaFieldType.Date5:
          dateTimeVal = ParseProjectDate(task.Date5);
          break;
        case CriteriaFieldType.Date6:
          dateTimeVal = ParseProjectDate(task.Date6);
          break;
        case CriteriaFieldType.Date7:
          dateTimeVal = ParseProjectDate(task.Date7);
          break;
        case CriteriaFieldType.Date8:
          dateTimeVal = ParseProjectDate(task.Date8);
          break;
        case CriteriaFieldType.Date9:
          dateTimeVal = ParseProjectDate(task.Date9);
          break;
        case CriteriaFieldType.Date10:
          dateTimeVal = ParseProjectDate(task.Date10);
          break;
        case CriteriaFieldType.Deadline:
          if (task.Deadline != null)
          {
            stringVal = task.Deadline.ToString();
          }
          break;
        case CriteriaFieldType.Duration1:
          doubleVal = ParseProjectDouble(task.Duration1);
          break;
        case CriteriaFieldType.Duration2:
          doubleVal = ParseProjectDouble(task.Duration2);
          break;
        case CriteriaFieldType.Duration3:
          doubleVal = ParseProjectDouble(task.Duration3);
          break;
        case CriteriaFieldType.Duration4:
          doubleVal = ParseProjectDouble(task.Duration4);
          break;
        case CriteriaFieldType.Duration5:
          doubleVal = ParseProjectDouble(task.Duration5);
          break;
        case CriteriaFieldType.Duration6:
          doubleVal = ParseProjectDouble(task.Duration6);
          break;
        case CriteriaFieldType.Duration7:
          doubleVal = ParseProjectDouble(task.Duration7);
          break;
        case CriteriaFieldType.Duration8:
          doubleVal = ParseProjectDouble(task.Duration8);
          break;
        case CriteriaFieldType.Duration9:
          doubleVal = ParseProjectDouble(task.Duration9);
          break;
        case CriteriaFieldType.Duration10:
          doubleVal = ParseProjectDouble(task.Duration10);
          break;
        case CriteriaFieldType.DurationEstimated1:
          boolVal = ParseProjectBool(task.Duration1Estimated);
          break;
        case CriteriaFieldType.DurationEstimated2:
          boolVal = ParseProjectBool(task.Duration2Estimated);
          break;
        case CriteriaFieldType.DurationEstimated3:
          boolVal = ParseProjectBool(task.Duration3Estimated);
          break;
        case CriteriaFieldType.DurationEstimated4:
          boolVal = ParseProjectBool(task.Duration4Estimated);
          break;
        case CriteriaFieldType.DurationEstimated5:
          boolVal = ParseProjectBool(task.Duration5Estimated);
          break;
        case CriteriaFieldType.DurationEstimated6:
          boolVal = ParseProjectBool(task.Duration6Estimated);
          break;
        case CriteriaFieldType.DurationEstimated7:
          boolVal = ParseProjectBool(task.Duration7Estimated);
          break;
        case CriteriaFieldType.DurationEstimated8:
          boolVal = ParseProjectBool(task.Duration8Estimated);
          break;
        case CriteriaFieldType.DurationEstimated9:
          boolVal = ParseProjectBool(task.Duration9Estimated);
          break;
        case CriteriaFieldType.DurationEstimated10:
          boolVal = ParseProjectBool(task.Duration10Estimated);
          break;
        case CriteriaFieldType.DurationVariance:
          doubleVal = ParseProjectDouble(task.DurationVariance);
          break;
        case CriteriaFieldType.EarlyFinish:
          dateTimeVal = ParseProjectDate(task.EarlyFinish);
          break;
        case CriteriaFieldType.EarlyStart:
          dateTimeVal = ParseProjectDate(task.EarlyStart);
          break;
        case CriteriaFieldType.EffortDriven:
          boolVal = ParseProjectBool(task.EffortDriven);
          break;
        case CriteriaFieldType.Estimated:
          boolVal = ParseProjectBool(task.Estimated);
          break;
        case CriteriaFieldType.Finish:
          dateTimeVal = ParseProjectDate(task.Finish);
          break;
        case CriteriaFieldType.Finish1:
          dateTimeVal = ParseProjectDate(task.Finish1);
          break;
        case CriteriaFieldType.Finish2:
          dateTimeVal = ParseProjectDate(task.Finish2);
          break;
        case CriteriaFieldType.Finish3:
          dateTimeVal = ParseProjectDate(task.Finish3);
          break;
        case CriteriaFieldType.Finish4:
          dateTimeVal = ParseProjectDate(task.Finish4);
          break;
        case CriteriaFieldType.Finish5:
          dateTimeVal = ParseProjectDate(task.Finish5);
          break;
        case CriteriaFieldType.Finish6:
          dateTimeVal = ParseProjectDate(task.Finish6);
          break;
        case CriteriaFieldType.Finish7:
          dateTimeVal = ParseProjectDate(task.Finish7);
          break;
        case CriteriaFieldType.Finish8:
          dateTimeVal = ParseProjectDate(task.Finish8);
          break;
        case CriteriaFieldType.Finish9:
          dateTimeVal = ParseProjectDate(task.Finish9);
          break;
        case CriteriaFieldType.Finish10:
          dateTimeVal = ParseProjectDate(task.Finish10);
          break;
        case CriteriaFieldType.FinishSlack:
          doubleVal = ParseProjectDouble(task.FinishSlack);
          break;
        case CriteriaFieldType.FinishVariance:
          doubleVal = ParseProjectDouble(task.FinishVariance);
          break;
        case CriteriaFieldType.FixedCost:
          doubleVal = ParseProjectDouble(task.FixedCost);
          break;
        case CriteriaFieldType.FixedCostAccrual:
          intVal = ParseProjectInt(task.FixedCostAccrual);
          break;
        case CriteriaFieldType.Flag1:
          boolVal = ParseProjectBool(task.Flag1);
          break;
        case CriteriaFieldType.Flag2:
          boolVal = ParseProjectBool(task.Flag2);
          break;
        case CriteriaFieldType.Flag3:
          boolVal = ParseProjectBool(task.Flag3);
          break;
        case CriteriaFieldType.Flag4:
          boolVal = ParseProjectBool(task.Flag4);
          break;
        case CriteriaFieldType.Flag5:
          boolVal = ParseProjectBool(task.Flag5);
          break;
        case CriteriaFieldType.Flag6:
          boolVal = ParseProjectBool(task.Flag6);
          break;
        case CriteriaFieldType.Flag7:
          boolVal = ParseProjectBool(task.Flag7);
          break;
        case CriteriaFieldType.Flag8:
          boolVal = ParseProjectBool(task.Flag8);
          break;
        case CriteriaFieldType.Flag9:
          boolVal = ParseProjectBool(task.Flag9);
          break;
        case CriteriaFieldType.Flag10:
          boolVal = ParseProjectBool(task.Flag10);
          break;
        case CriteriaFieldType.Flag11:
          boolVal = ParseProjectBool(task.Flag11);
          break;
        case CriteriaFieldType.Flag12:
          boolVal = ParseProjectBool(task.Flag12);
          break;
        case CriteriaFieldType.Flag13:
          boolVal = ParseProjectBool(task.Flag13);
          break;
        case CriteriaFieldType.Flag14:
          boolVal = ParseProjectBool(task.Flag14);
          break;
        case CriteriaFieldType.Flag15:
          boolVal = ParseProjectBool(task.Flag15);
          break;
        case CriteriaFieldType.Flag16:
          boolVal = ParseProjectBool(task.Flag16);
          break;
        case CriteriaFieldType.Flag17:
          boolVal = ParseProjectBool(task.Flag17);
          break;
        case CriteriaFieldType.Flag18:
          boolVal = ParseProjectBool(task.Flag18);
          break;
        case CriteriaFieldType.Flag19:
          boolVal = ParseProjectBool(task.Flag19);
          break;
        case CriteriaFieldType.Flag20:
          boolVal = ParseProjectBool(task.Flag20);
          break;
        case CriteriaFieldType.FreeSlack:
          doubleVal = ParseProjectDouble(task.FreeSlack);
          break;
        case CriteriaFieldType.GroupBySummary:
          boolVal = ParseProjectBool(task.GroupBySummary);
          break;
        case CriteriaFieldType.Hyperlink:
          if (task.Hyperlink != null)
          {
            stringVal = task.Hyperlink.ToString();
          }
          break;
        case CriteriaFieldType.HyperlinkAddress:
          if (task.HyperlinkAddress != null)
          {
            stringVal = task.HyperlinkAddress.ToString();
          }
          break;
        case CriteriaFieldType.HyperlinkHREF:
          if (task.HyperlinkHREF != null)
          {
            stringVal = task.HyperlinkHREF.ToString();
          }
          break;
        case CriteriaFieldType.HyperlinkSubAddress:
          if (task.HyperlinkSubAddress != null)
          {
            stringVal = task.HyperlinkSubAddress.ToString();
          }
          break;
        case CriteriaFieldType.ID:
          // ID and UniqueID are turned into text, so they arrive in stringVal and not in intVal.
          stringVal = task.ID.ToString();
          break;
        case CriteriaFieldType.IgnoreResourceCalendar:
          boolVal = ParseProjectBool(task.IgnoreResourceCalendar);
          break;
        case CriteriaFieldType.LateFinish:
          dateTimeVal = ParseProjectDate(task.LateFinish);
          break;
        case CriteriaFieldType.LateStart:
          dateTimeVal = ParseProjectDate(task.LateStart);
          break;
        case CriteriaFieldType.LevelIndividualAssignments:
          boolVal = ParseProjectBool(task.LevelIndividualAssignments);
          break;
        case CriteriaFieldType.LevelingCanSplit:
          boolVal = ParseProjectBool(task.LevelingCanSplit);
          break;
        case CriteriaFieldType.LevelingDelay:
          doubleVal = ParseProjectDouble(task.LevelingDelay);
          break;
        case CriteriaFieldType.LinkedFields:
          boolVal = ParseProjectBool(task.LinkedFields);
          break;
        case CriteriaFieldType.Marked:
          boolVal = ParseProjectBool(task.Marked);
          break;
        case CriteriaFieldType.Milestone:
          boolVal = ParseProjectBool(task.Milestone);
          break;
        case CriteriaFieldType.Name:
          // Text properties such as Name, Notes, the outline codes, Text1 to Text30, WBS and the
          // link lists are assigned without a guard, so whatever the property returns is passed
          // through as it is.
          stringVal = task.Name;
          break;
        case CriteriaFieldType.Notes:
          stringVal = task.Notes;
          break;
        case CriteriaFieldType.Number1:
          doubleVal = ParseProjectDouble(task.Number1);
          break;
        case CriteriaFieldType.Number2:
          doubleVal = ParseProjectDouble(task.Number2);
          break;
        case CriteriaFieldType.Number3:
          doubleVal = ParseProjectDouble(task.Number3);
          break;
        case CriteriaFieldType.Number4:
          doubleVal = ParseProjectDouble(task.Number4);
          break;
        case CriteriaFieldType.Number5:
          doubleVal = ParseProjectDouble(task.Number5);
          break;
        case CriteriaFieldType.Number6:
          doubleVal = ParseProjectDouble(task.Number6);
          break;
        case CriteriaFieldType.Number7:
          doubleVal = ParseProjectDouble(task.Number7);
          break;
        case CriteriaFieldType.Number8:
          doubleVal = ParseProjectDouble(task.Number8);
          break;
        case CriteriaFieldType.Number9:
          doubleVal = ParseProjectDouble(task.Number9);
          break;
        case CriteriaFieldType.Number10:
          doubleVal = ParseProjectDouble(task.Number10);
          break;
        case CriteriaFieldType.Number11:
          doubleVal = ParseProjectDouble(task.Number11);
          break;
        case CriteriaFieldType.Number12:
          doubleVal = ParseProjectDouble(task.Number12);
          break;
        case CriteriaFieldType.Number13:
          doubleVal = ParseProjectDouble(task.Number13);
          break;
        case CriteriaFieldType.Number14:
          doubleVal = ParseProjectDouble(task.Number14);
          break;
        case CriteriaFieldType.Number15:
          doubleVal = ParseProjectDouble(task.Number15);
          break;
        case CriteriaFieldType.Number16:
          doubleVal = ParseProjectDouble(task.Number16);
          break;
        case CriteriaFieldType.Number17:
          doubleVal = ParseProjectDouble(task.Number17);
          break;
        case CriteriaFieldType.Number18:
          doubleVal = ParseProjectDouble(task.Number18);
          break;
        case CriteriaFieldType.Number19:
          doubleVal = ParseProjectDouble(task.Number19);
          break;
        case CriteriaFieldType.Number20:
          doubleVal = ParseProjectDouble(task.Number20);
          break;
        case CriteriaFieldType.OutlineCode1:
          stringVal = task.OutlineCode1;
          break;
        case CriteriaFieldType.OutlineCode2:
          stringVal = task.OutlineCode2;
          break;
        case CriteriaFieldType.OutlineCode3:
          stringVal = task.OutlineCode3;
          break;
        case CriteriaFieldType.OutlineCode4:
          stringVal = task.OutlineCode4;
          break;
        case CriteriaFieldType.OutlineCode5:
          stringVal = task.OutlineCode5;
          break;
        case CriteriaFieldType.OutlineCode6:
          stringVal = task.OutlineCode6;
          break;
        case CriteriaFieldType.OutlineCode7:
          stringVal = task.OutlineCode7;
          break;
        case CriteriaFieldType.OutlineCode8:
          stringVal = task.OutlineCode8;
          break;
        case CriteriaFieldType.OutlineCode9:
          stringVal = task.OutlineCode9;
          break;
        case CriteriaFieldType.OutlineCode10:
          stringVal = task.OutlineCode10;
          break;
        case CriteriaFieldType.OutlineNumber:
          stringVal = task.OutlineNumber;
          break;
        case CriteriaFieldType.Overallocated:
          boolVal = ParseProjectBool(task.Overallocated);
          break;
        case CriteriaFieldType.OvertimeCost:
          doubleVal = ParseProjectDouble(task.OvertimeCost);
          break;
        case CriteriaFieldType.OvertimeWork:
          doubleVal = ParseProjectDouble(task.OvertimeWork);
          break;
        case CriteriaFieldType.Predecessors:
          // This is the same comma-separated link text that GetTaskRelationship and
          // IsFinishToStart parse.
          stringVal = task.Predecessors;
          break;
        case CriteriaFieldType.PreleveledFinish:
          dateTimeVal = ParseProjectDate(task.PreleveledFinish);
          break;
        case CriteriaFieldType.PreleveledStart:
          dateTimeVal = ParseProjectDate(task.PreleveledStart);
          break;
        case CriteriaFieldType.Priority:
          intVal = ParseProjectInt(task.Priority);
          break;
        case CriteriaFieldType.Project:
          stringVal = task.Project;
          break;
        case CriteriaFieldType.Recurring:
          boolVal = ParseProjectBool(task.Recurring);
          break;
        case CriteriaFieldType.RegularWork:
          doubleVal = ParseProjectDouble(task.RegularWork);
          break;
        case CriteriaFieldType.RemainingCost:
          doubleVal = ParseProjectDouble(task.RemainingCost);
          break;
        case CriteriaFieldType.RemainingDuration:
          doubleVal = ParseProjectDouble(task.RemainingDuration);
          break;
        case CriteriaFieldType.RemainingOvertimeCost:
          doubleVal = ParseProjectDouble(task.RemainingOvertimeCost);
          break;
        case CriteriaFieldType.RemainingOvertimeWork:
          doubleVal = ParseProjectDouble(task.RemainingOvertimeWork);
          break;
        case CriteriaFieldType.RemainingWork:
          doubleVal = ParseProjectDouble(task.RemainingWork);
          break;
        case CriteriaFieldType.ResourceGroup:
          stringVal = task.ResourceGroup;
          break;
        case CriteriaFieldType.ResourceInitials:
          stringVal = task.ResourceInitials;
          break;
        case CriteriaFieldType.ResourceNames:
          stringVal = task.ResourceNames;
          break;
        case CriteriaFieldType.ResponsePending:
          boolVal = ParseProjectBool(task.ResponsePending);
          break;
        case CriteriaFieldType.Resume:
          dateTimeVal = ParseProjectDate(task.Resume);
          break;
        case CriteriaFieldType.Rollup:
          boolVal = ParseProjectBool(task.Rollup);
          break;
        case CriteriaFieldType.Start:
          dateTimeVal = ParseProjectDate(task.Start);
          break;
        case CriteriaFieldType.Start1:
          dateTimeVal = ParseProjectDate(task.Start1);
          break;
        case CriteriaFieldType.Start2:
          dateTimeVal = ParseProjectDate(task.Start2);
          break;
        case CriteriaFieldType.Start3:
          dateTimeVal = ParseProjectDate(task.Start3);
          break;
        case CriteriaFieldType.Start4:
          dateTimeVal = ParseProjectDate(task.Start4);
          break;
        case CriteriaFieldType.Start5:
          dateTimeVal = ParseProjectDate(task.Start5);
          break;
        case CriteriaFieldType.Start6:
          dateTimeVal = ParseProjectDate(task.Start6);
          break;
        case CriteriaFieldType.Start7:
          dateTimeVal = ParseProjectDate(task.Start7);
          break;
        case CriteriaFieldType.Start8:
          dateTimeVal = ParseProjectDate(task.Start8);
          break;
        case CriteriaFieldType.Start9:
          dateTimeVal = ParseProjectDate(task.Start9);
          break;
        case CriteriaFieldType.Start10:
          dateTimeVal = ParseProjectDate(task.Start10);
          break;
        case CriteriaFieldType.StartSlack:
          doubleVal = ParseProjectDouble(task.StartSlack);
          break;
        case CriteriaFieldType.StartVariance:
          doubleVal = ParseProjectDouble(task.StartVariance);
          break;
        case CriteriaFieldType.Stop:
          dateTimeVal = ParseProjectDate(task.Stop);
          break;
        case CriteriaFieldType.Subproject:
          stringVal = task.Subproject;
          break;
        case CriteriaFieldType.SubprojectReadOnly:
          boolVal = ParseProjectBool(task.SubProjectReadOnly);
          break;
        case CriteriaFieldType.Successors:
          stringVal = task.Successors;
          break;
        case CriteriaFieldType.Summary:
          boolVal = ParseProjectBool(task.Summary);
          break;
        case CriteriaFieldType.SV:
          doubleVal = ParseProjectDouble(task.SV);
          break;
        case CriteriaFieldType.TeamStatusPending:
          boolVal = ParseProjectBool(task.TeamStatusPending);
          break;
        case CriteriaFieldType.Text1:
          stringVal = task.Text1;
          break;
        case CriteriaFieldType.Text2:
          stringVal = task.Text2;
          break;
        case CriteriaFieldType.Text3:
          stringVal = task.Text3;
          break;
        case CriteriaFieldType.Text4:
          stringVal = task.Text4;
          break;
        case CriteriaFieldType.Text5:
          stringVal = task.Text5;
          break;
        case CriteriaFieldType.Text6:
          stringVal = task.Text6;
          break;
        case CriteriaFieldType.Text7:
          stringVal = task.Text7;
          break;
        case CriteriaFieldType.Text8:
          stringVal = task.Text8;
          break;
        case CriteriaFieldType.Text9:
          stringVal = task.Text9;
          break;
        case CriteriaFieldType.Text10:
          stringVal = task.Text10;
          break;
        case CriteriaFieldType.Text11:
          stringVal = task.Text11;
          break;
        case CriteriaFieldType.Text12:
          stringVal = task.Text12;
          break;
        case CriteriaFieldType.Text13:
          stringVal = task.Text13;
          break;
        case CriteriaFieldType.Text14:
          stringVal = task.Text14;
          break;
        case CriteriaFieldType.Text15:
          stringVal = task.Text15;
          break;
        case CriteriaFieldType.Text16:
          stringVal = task.Text16;
          break;
        case CriteriaFieldType.Text17:
          stringVal = task.Text17;
          break;
        case CriteriaFieldType.Text18:
          stringVal = task.Text18;
          break;
        case CriteriaFieldType.Text19:
          stringVal = task.Text19;
          break;
        case CriteriaFieldType.Text20:
          stringVal = task.Text20;
          break;
        case CriteriaFieldType.Text21:
          stringVal = task.Text21;
          break;
        case CriteriaFieldType.Text22:
          stringVal = task.Text22;
          break;
        case CriteriaFieldType.Text23:
          stringVal = task.Text23;
          break;
        case CriteriaFieldType.Text24:
          stringVal = task.Text24;
          break;
        case CriteriaFieldType.Text25:
          stringVal = task.Text25;
          break;
        case CriteriaFieldType.Text26:
          stringVal = task.Text26;
          break;
        case CriteriaFieldType.Text27:
          stringVal = task.Text27;
          break;
        case CriteriaFieldType.Text28:
          stringVal = task.Text28;
          break;
        case CriteriaFieldType.Text29:
          stringVal = task.Text29;
          break;
        case CriteriaFieldType.Text30:
          stringVal = task.Text30;
          break;
        case CriteriaFieldType.TotalSlack:
          doubleVal = ParseProjectDouble(task.TotalSlack);
          break;
        case CriteriaFieldType.UniqueID:
          stringVal = task.UniqueID.ToString();
          break;
        case CriteriaFieldType.UniqueIDPredecessors:
          stringVal = task.UniqueIDPredecessors;
          break;
        case CriteriaFieldType.UniqueIDSuccessors:
          stringVal = task.UniqueIDSuccessors;
          break;
        case CriteriaFieldType.UpdateNeeded:
          boolVal = ParseProjectBool(task.UpdateNeeded);
          break;
        case CriteriaFieldType.VAC:
          if (task.VAC != null)
          {
            stringVal = task.VAC.ToString();
          }
          break;
        case CriteriaFieldType.WBS:
          stringVal = task.WBS;
          break;
        case CriteriaFieldType.WBSPredecessors:
          stringVal = task.WBSPredecessors;
          break;
        case CriteriaFieldType.WBSSuccessors:
          stringVal = task.WBSSuccessors;
          break;
        case CriteriaFieldType.Work:
          doubleVal = ParseProjectDouble(task.Work);
          break;
        case CriteriaFieldType.WorkVariance:
          doubleVal = ParseProjectDouble(task.WorkVariance);
          break;
        // An enumeration value with no case keeps every out at its default and makes the method
        // return false.
        default:
          retVal = false;
          break;
      }

      return retVal;
    }

    /// <summary>
    /// Returns a double for ACWP, BCWP, BCWS and Cost1 to Cost10 only, unboxing each property
    /// directly; any other field type returns 0, and a null property throws NullReferenceException
    /// rather than giving the -1 that GetProjectFieldValue uses.
    /// </summary>
    public double GetFieldValue(MSProject.Task task, CriteriaFieldType fieldType)
    {
      double theVal = 0;
      switch (fieldType)
      {
        case CriteriaFieldType.ACWP:
          theVal = (double)task.ACWP;
          break;
        case CriteriaFieldType.BCWP:
          theVal = (double)task.BCWP;
          break;
        case CriteriaFieldType.BCWS:
          theVal = (double)task.BCWS;
          break;
        case CriteriaFieldType.Cost1:
          theVal = (double)task.Cost1;
          break;
        case CriteriaFieldType.Cost2:
          theVal = (double)task.Cost2;
          break;
        case CriteriaFieldType.Cost3:
          theVal = (double)task.Cost3;
          break;
        case CriteriaFieldType.Cost4:
          theVal = (double)task.Cost4;
          break;
        case CriteriaFieldType.Cost5:
          theVal = (double)task.Cost5;
          break;
        case CriteriaFieldType.Cost6:
          theVal = (double)task.Cost6;
          break;
        case CriteriaFieldType.Cost7:
          theVal = (double)task.Cost7;
          break;
        case CriteriaFieldType.Cost8:
          theVal = (double)task.Cost8;
          break;
        case CriteriaFieldType.Cost9:
          theVal = (double)task.Cost9;
          break;
        case CriteriaFieldType.Cost10:
          theVal = (double)task.Cost10;
          break;
      }
      return theVal;
    }
  }
}
