/*
 * Scores a list of scorecard criteria against a Microsoft Project schedule through COM interop.
 * score() stores the application and the filtered tasks and collects the project's task filter
 * names. It then scores every prerequisite criteria once, runs the Before_Scoring macro, and
 * scores each criteria in order, flagging any score whose prerequisites' grades fail their
 * required colour. ScoreCriteria either counts tasks by applying named filters, cached per filter
 * in countersByFilter, or loads a plugin and copies its results. GradeScore maps a percent to a
 * colour using bell-curve or threshold bands. TheApp, TotNumTasks and the filter caches are set by
 * score(), so ScoreCriteria and CountByFilter depend on score() having run first.
 */
namespace spalib.scorecard
{
  using System;
  using System.Collections.Generic;

  using VeltaRen;
  using MSProject = Microsoft.Office.Interop.MSProject;

  public class ScoringEngine
  {

    /// <summary>
    /// Returns true only when the application reports that the macro ran. Any exception from the
    /// call is swallowed and gives false, including the NullReferenceException raised when TheApp
    /// has not been set.
    /// </summary>
    public bool CallMacro(String name)
    {
      try
      {
        // Attempt to call a macro
        if (TheApp.Macro(name))
          return true;
      }
      catch (Exception) { }
      return false;
    }

    /// <summary>
    /// Count of the task list from the last score() call, also returned for the "All tasks" filter.
    /// It is only updated when that list is non-null, so otherwise the previous run's value
    /// remains.
    /// </summary>
    private int TotNumTasks;

    private MSProject._MSProject TheApp;

    /// <summary>
    /// Task counts per filter name, cleared at the start of each scoring run so counts never carry
    /// over between runs.
    /// </summary>
    private Dictionary<String, int> countersByFilter = new Dictionary<String, int>();
    /// <summary>
    /// Task filter names of the active project. A name not in this list makes CountByFilter return
    /// -1.
    /// </summary>
    private List<String> filterNames = new List<String>();


    /// <summary>
    /// Tasks passed to score(), which are handed to each plugin's PerformCalculation.
    /// </summary>
    private List<MSProject.Task> filteredTasks;

    public List<MSProject.Task> FilteredTasks
    {
      get { return this.filteredTasks; }
    }

    private Dictionary<Criteria, Score> criteriaScore;

    public Dictionary<Criteria, Score> CriteriaScore
    {
      get
      {
        if (criteriaScore == null)
          criteriaScore = new Dictionary<Criteria, Score>();
        return criteriaScore;
      }
    }

    private object missing = System.Type.Missing;

    public ScoringEngine()
    {
    }

    /// <summary>
    /// Resolves a count in this order: "All tasks" (case-insensitive) returns TotNumTasks without
    /// touching the view, then a cached count, then -1 for an unknown filter. Only then does it
    /// apply the filter in Project and count the selected rows. That last step leaves the filter
    /// applied and the selection changed.
    /// </summary>
    private int CountByFilter(String filterName)
    {
      if (String.Compare(filterName, "All tasks", true) == 0)
      {
        return TotNumTasks;
      }
      if (countersByFilter.ContainsKey(filterName))
        return countersByFilter[filterName];

      if (!filterNames.Contains(filterName))
        return -1;

      TheApp.FilterApply(filterName, false, "", "");
      TheApp.SelectSheet();
      // A null Tasks collection means no row matched, so it is counted as 0.
      int numTasks = TheApp.ActiveSelection.Tasks == null ? 0 : TheApp.ActiveSelection.Tasks.Count;
      countersByFilter[filterName] = numTasks;
      return numTasks;
    }

    // Checks for circular dependencies in the selected scorecard.
    // Returns an error message naming the criteria, or an empty string.
    // Builds a list per filter id of the other filter ids that it depends on
    // and checks whether a prerequisite depends back on the criteria.
    public String TestForCircularDependencies(List<Criteria> criteriaList)
    {
      // Only two-way loops are found, because it checks whether an earlier prerequisite lists this
      // criteria. A criteria that lists itself is caught, since its FilterId is added to its own
      // list just before that list is searched.
      Dictionary<String, List<String>> depends = new Dictionary<string, List<string>>();
      foreach (Criteria criteria in criteriaList)
      {
        if (criteria.PrerequisiteCriteria.Count > 0)
        {
          List<String> dependsOn = null;
          if (!depends.ContainsKey(criteria.FilterId))
          {
            dependsOn = new List<String>();
            depends.Add(criteria.FilterId, dependsOn);
          }
          else
            dependsOn = depends[criteria.FilterId];

          foreach (PrerequisiteCriteriaItem thePrereq in criteria.PrerequisiteCriteria)
          {
            dependsOn.Add(thePrereq.FilterId);

            // Does the dependency already contain a circular reference for the prereq criteria id?
            if (depends.ContainsKey(thePrereq.FilterId))
            {
              List<string> lists = depends[thePrereq.FilterId];
              foreach (string filterId in lists)
              {
                if (filterId == criteria.FilterId)
                {
                  // Circular reference.
                  PluginManager pluginManager = new PluginManager();
                  // The plugin is looked up only to get a display name for the message.
                  IBriveTro thePlugin = pluginManager.LoadCriteriaPlugin(criteria.CriteriaId);

                  // A criteria scored through filters has no plugin; its own name is given.
                  String error = "Criteria " + criteria.Name +
                    " has pre-requisites that depend on this criteria.  The criteria name: " +
                    (thePlugin == null ? criteria.Name : thePlugin.CriteriaName()) + " is referenced.";

                  return error;
                }

              }
            }

          }//PrerequisiteCriteria
        }
      }
      return "";
    }

    public List<Score> score(MSProject._MSProject app, List<Criteria> criteriaList, List<MSProject.Task> filteredTasks)
    {
      this.filteredTasks = filteredTasks;

      try
      {
        // Resets to all tasks and the first row. If that throws, it falls back to the Gantt Chart
        // view, and a failure there is only logged.
        ProjectUtils.ApplyAllTasksFilter(app);
        app.SelectBeginning(false);
      }
      catch (Exception)
      {
        try
        {
          app.ViewApply("&Gantt Chart");
        }
        catch (Exception ex)
        {
          Globals.Log.WriteLogLine(LogType.Error, "Exception in ViewApply");
          Globals.Log.WriteLogLine(LogType.Error, ex.Message);
          Globals.Log.WriteLogLine(LogType.Error, ex.StackTrace);
        }
      }

      TheApp = app;

      PluginManager pluginManager = new PluginManager();

      // Rebuilt every run so CountByFilter sees the current project's filters.
      filterNames.Clear();
      MSProject.List tfl = TheApp.ActiveProject.TaskFilterList;
      foreach (String filterName in tfl)
      {
        filterNames.Add(filterName);
      }

      // Prerequisites are scored first, so they take this run's task total and filter counts.
      if (filteredTasks != null)
        TotNumTasks = filteredTasks.Count;
      countersByFilter.Clear();

      Dictionary<string, Score> prereqScore = new Dictionary<string, Score>();
      Dictionary<string, Criteria> tempCriteria = new Dictionary<string, Criteria>();
      foreach (Criteria criteria in criteriaList)
        tempCriteria.Add(criteria.FilterId, criteria);

      foreach (Criteria criteria in criteriaList)
      {
        if (criteria.PrerequisiteCriteria.Count > 0)
        {
          foreach (PrerequisiteCriteriaItem thePrereq in criteria.PrerequisiteCriteria)
          {
            if (!prereqScore.ContainsKey(thePrereq.FilterId))
            {
              Criteria pcriteria = tempCriteria[thePrereq.FilterId];
              // A prerequisite shared by several criteria is scored only once.
              prereqScore.Add(thePrereq.FilterId, ScoreCriteria(pcriteria, pluginManager));
            }
          }
        }
      }

      Globals.Log.WriteLogLine(LogType.Verbose, "Call Macro Before_Scoring");
      CallMacro("Before_Scoring");

      List<Score> scores = new List<Score>(criteriaList.Count);
      app.SelectAll();

      // With a null task list nothing is scored and an empty list is returned.
      if (filteredTasks != null)
      {
        ProgressManager theProgress = new ProgressManager(criteriaList.Count);

        int counter = 0;
        CriteriaScore.Clear();

        try
        {
          theProgress.StartProgress();
          Globals.Log.WriteLogLine(LogType.Verbose, "Starting score");
          foreach (Criteria criteria in criteriaList)
          {
            // The lookup uses CriteriaId while prereqScore is keyed by FilterId, so an earlier
            // score is reused only when these ids are equal. Otherwise the criteria is scored
            // again below.
            if (prereqScore.ContainsKey(criteria.CriteriaId))
            {
              scores.Add(prereqScore[criteria.CriteriaId]);
              CriteriaScore.Add(criteria, prereqScore[criteria.CriteriaId]);
            }
            else
            {
              theProgress.UpdateProgress(++counter, "Processing Criteria: " + criteria.Name);
              // Pumps the message loop so the progress display updates and a cancel request can be
              // registered.
              System.Windows.Forms.Application.DoEvents();

              Score score = ScoreCriteria(criteria, pluginManager);
              // The first prerequisite that fails marks the score and stops the loop. For example,
              // if the prerequisite requires Green with IsEqual set and the grade is Yellow, the
              // prerequisite fails. With IsEqual cleared, any colour but Green passes.
              foreach (PrerequisiteCriteriaItem thePrereq in criteria.PrerequisiteCriteria)
              {
                // Present because every prerequisite was scored in the earlier pass.
                Score dependentScore = prereqScore[thePrereq.FilterId];

                Criteria dependentCriteria = tempCriteria[thePrereq.FilterId];

                ScorecardColors prereqGrade = GradeScore(dependentCriteria, dependentScore);

                bool prereqPassed = false;
                if (thePrereq.IsEqual)
                {
                  if (prereqGrade == thePrereq.ScoreCardColor)
                    prereqPassed = true;
                }
                else
                {
                  if (prereqGrade != thePrereq.ScoreCardColor)
                    prereqPassed = true;
                }

                if (!prereqPassed)
                {
                  score.PrerequisitesSatisfied = false;
                  break;
                }
              }

              scores.Add(score);
              CriteriaScore.Add(criteria, score);
              // Checked after each newly scored criteria. Cancelling empties the returned list,
              // but CriteriaScore keeps the entries added so far.
              if (theProgress.IsCancelled())
              {
                scores.Clear();
                break;
              }
            }
          }
        }
        catch (Exception e)
        {
          // The error is shown and logged. The scores gathered before the exception are still
          // returned.
          String errorMessage = "An error occurred while scoring the project schedule, and the scores cannot be displayed.\n\n" + "Diagnostic Information:\n" + e.Message;

          System.Windows.Forms.MessageBox.Show(errorMessage, "Belrovel Project Analyzer");

          Globals.Log.WriteLogLine(LogType.Error, "Scoring engine exception:");
          Globals.Log.WriteLogLine(LogType.Error, e.Message);
          Globals.Log.WriteLogLine(LogType.Error, e.StackTrace);

        }
        finally
        {
          // Restores the all-tasks filter, which CountByFilter may have replaced.
          theProgress.StopProgress();
          ProjectUtils.ApplyAllTasksFilter(app);
          app.SelectBeginning(false);
        }
      }
      else
      {
        Globals.Log.WriteLogLine(LogType.Warning, "There were no tasks to score.");
      }

      app.SelectBeginning(false);
      return scores;
    }

    // Figure out if the score is in the yellow or red zone
    // using the left and right scoring values.
    public ScorecardColors GradeScore(Criteria criteria, Score score)
    {
      // Red is the default for any score outside every band.
      ScorecardColors scorecardColor = ScorecardColors.ScorecardRed;
      double realscore = score.Percent;
      if (criteria.Grading == GradingType.GradingBellCurve)
      {
        // Bell curve example: LeftValue 50 (centre), MiddleValue 10 (half width), EndValue 5
        // (yellow width). This gives green for 40 to 60, yellow for 35 up to 40 and above 60 up to
        // 65, and red elsewhere.
        double centre = criteria.LeftValue;
        double halfWidth = criteria.MiddleValue;
        double yellowWidth = criteria.EndValue;

        // Define the green zone
        double greenLow = centre - halfWidth;
        double greenHigh = centre + halfWidth;

        // Define the yellow zones
        double yellowLow = greenLow - yellowWidth;
        double yellowHigh = greenHigh + yellowWidth;
        if (realscore >= greenLow && realscore <= greenHigh)
          scorecardColor = ScorecardColors.ScorecardGreen;
        if ((realscore > greenHigh) && (realscore <= yellowHigh))
          scorecardColor = ScorecardColors.ScorecardYellow;
        if ((realscore < greenLow) && (realscore >= yellowLow))
          scorecardColor = ScorecardColors.ScorecardYellow;

      }
      else
      {
        // Threshold example with LeftValue 10 and MiddleValue 20. Under GradingHighHigh, 10 is
        // green, 15 is yellow, and both 20 and 25 are red. Any other grading reverses green and
        // red.
        if (realscore <= criteria.LeftValue)
          scorecardColor = (criteria.Grading == GradingType.GradingHighHigh) ? ScorecardColors.ScorecardGreen : ScorecardColors.ScorecardRed;
        else if (realscore < criteria.MiddleValue)
          scorecardColor = ScorecardColors.ScorecardYellow;
        else
          scorecardColor = (criteria.Grading == GradingType.GradingHighHigh) ? ScorecardColors.ScorecardRed : ScorecardColors.ScorecardGreen;
      }

      return scorecardColor;
    }


    // Calls appropriate scoring algorithm based on scoring type.
    public Score ScoreCriteria(Criteria criteria, PluginManager pluginManager)
    {
      // For the scorecard source, Matched comes from the filter count and Total from TotNumTasks.
      // An AllFilterName replaces Total with its own filter count. An unknown filter yields -1 in
      // these fields.
      Score score = new Score();
      if (criteria.ScoringSource == ScoringSource.ScoringScorecard)
      {
        if (!String.IsNullOrEmpty(criteria.FilterName))
        {
          score.Matched = CountByFilter(criteria.FilterName);
          score.Total = TotNumTasks;
          score.Raw = score.Matched;
        }

        if (!String.IsNullOrEmpty(criteria.AllFilterName))
        {
          score.Total = CountByFilter(criteria.AllFilterName);
        }

        score.computePercent();
      }
      else
      {
        // A missing plugin returns a score that carries only ErrorText.
        IBriveTro thePlugin = pluginManager.LoadCriteriaPlugin(criteria.CriteriaId);

        if (thePlugin == null)
        {
          score.ErrorText = "Error loading scoring plugin.  ID: " + criteria.CriteriaId + " for criteria " + criteria.Name;
          return score;
        }

        // These assignments change the caller's Criteria object, not just the score.
        criteria.ScoreType = thePlugin.CriteriaScoreType();

        // Copy the criteria.scales to the base object scale
        ScoringStructure theStructure = thePlugin.GetDefaultScoring();
        criteria.ScaleLeft = theStructure.ScaleLeft;
        criteria.ScaleRight = theStructure.ScaleRight;

        if (thePlugin.HasInputs())
        {

          List<CriteriaInput> inputs = thePlugin.GetInputs();

          // Look up the input values for Criteria plugins that need inputs.
          if (inputs.Count != criteria.CriteriaInputs.Count)
          {
            // We don't have them already from the scorecard XML; so load the defaults.
            CriteriaInputManager inputManager = new CriteriaInputManager();
            inputManager.LoadCriteriaSettings();
            inputs = inputManager.GetCriteriaSettings(criteria.Name);
            if (inputs == null)
              inputs = thePlugin.GetInputs();
          }
          else
          {
            // We have them already from the scorecard.
            inputs = criteria.CriteriaInputs;
          }

          // Pass the criteria inputs to the plugin
          thePlugin.SetInputs(inputs);
        }

        // Perform the calculation and return true / false
        Globals.Log.WriteLogLine(LogType.Info, "Calling PerformCalculation");
        // If the calculation returns false, the score is returned without results or error text.
        // On success, Percent and Raw both take GetScore().
        if (thePlugin.PerformCalculation(TheApp.ActiveProject, filteredTasks))
        {
          Globals.Log.WriteLogLine(LogType.Info, "PerformCalculation completed successfully");

          // Move the results into the score object
          score.Matched = thePlugin.GetMatched();
          score.Total = thePlugin.GetTotal();
          score.Percent = thePlugin.GetScore();
          score.Raw = thePlugin.GetScore();
          String additionalInformation = thePlugin.AdditionalInformation();
          if (!String.IsNullOrEmpty(additionalInformation))
          {
            score.AdditionalInformation = additionalInformation;
          }
        }
      }
      return score;
    }
  }
}
