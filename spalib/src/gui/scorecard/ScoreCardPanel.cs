/*
 * A control that scores the tasks of Microsoft Project's active project against criteria read from
 * a scorecard file, and shows one ScoreStrip per criterion. Score and OpenScorecardFile lead to
 * RunScore, then RefreshScores, then CalculateScores. CalculateScores applies the optional global
 * prefilters, rejects criteria with circular dependencies, collects the tasks and calls the
 * scoring engine. RefreshScores then stacks the strips with separator lines, while Project's
 * screen updating is frozen. criteriaList and scores are read in step by index, so scores must
 * hold one entry per criterion in the same order. The same results feed the text export, the
 * PowerPoint export and page-by-page printing, where iStrip carries progress from one Print call
 * to the next.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Windows.Forms;

using VeltaRen;
using MSProject = Microsoft.Office.Interop.MSProject;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Office = Microsoft.Office.Core;

namespace spalib.gui.scorecard
{
    /// <summary>
    /// Displays the scorecard results for the active project in Microsoft Project.
    /// </summary>
    public class ScoreCardPanel : UserControl, IDocument
    {
        private System.ComponentModel.IContainer components;
        private Panel panel1;
        /// <summary>
        /// Page number of the last printed page. BeginPrint resets it and each Print call
        /// increments it.
        /// </summary>
        private int iPage = 0;	// Current page
        /// <summary>
        /// Index of the next criterion to print. It persists between Print calls, so a page
        /// continues where the previous one stopped.
        /// </summary>
        private int iStrip = 0;	// current strip
        /// <summary>
        /// Filled in place by scorecardFile.open. Its order sets the order of strips, export lines
        /// and printed rows.
        /// </summary>
        private List<spalib.scorecard.Criteria> criteriaList;
        private spalib.scorecard.ScorecardFile scorecardFile;
        private spalib.scorecard.ScoringEngine scoringEngine;
        /// <summary>
        /// Rebuilt by every CalculateScores call and handed to each ScoreStrip.
        /// </summary>
        private List<MSProject.Task> filteredTasks;
        /// <summary>
        /// Produced by CalculateScores. It is set to an empty list when circular dependencies are
        /// found, which makes RefreshScores stop without drawing.
        /// </summary>
        private List<spalib.scorecard.Score> scores;
        private MSProject._MSProject app;
        /// <summary>
        /// The active project's task filter list. It is captured in the constructor when available,
        /// otherwise fetched by RefreshScores, and passed to the criteria editor.
        /// </summary>
        private MSProject.List filterList;
        private List<ScoreStrip> scoreStrips;
        private string m_FileName;
        /// <summary>
        /// Path used by OpenScorecardFile. Save sets it to the saved path in lower case.
        /// </summary>
        private string m_UniqueFileName;
       
        private object missing = System.Type.Missing;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel1.BackColor = System.Drawing.SystemColors.Window;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(271, 268);
            this.panel1.TabIndex = 5;
            // 
            // ScoreCardPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.panel1);
            this.Name = "ScoreCardPanel";
            this.Size = new System.Drawing.Size(271, 268);
            this.ResumeLayout(false);

        }


        public string DisplayName
        {
            get { return m_FileName; }
            set { m_FileName = value; }
        }

        public string InternalName
        {
            get { return m_UniqueFileName; }
            set { m_UniqueFileName = value; }
        }

        /// <summary>
        /// Returns an empty string when the panel was built without a Project application.
        /// </summary>
        public string ProjectFileName
        {            
            get 
            {
                string fName = "";
                if (null != app)
                {
                    fName = app.ActiveProject.Name;
                }

                return fName;
            }
        }

        /// <summary>
        /// Created on first access, so callers never see null.
        /// </summary>
        public List<ScoreStrip> ScoreStrips
        {
            get 
            { 
                if (null == scoreStrips)
                {
                    scoreStrips = new List<ScoreStrip>();
                }
              
                return scoreStrips; 
            }
        }

        /// <summary>
        /// Leaves app, scorecardFile, criteriaList and scoringEngine null, so the scoring, editing,
        /// export and print members need the other constructor.
        /// </summary>
        public ScoreCardPanel()
        {
            InitializeComponent();
        }

        public ScoreCardPanel(MSProject._MSProject app)
        {
           
            InitializeComponent();

            this.app = app;

            // When no project is open yet, filterList stays null and RefreshScores fetches it
            // later.
            if ((null != app.ActiveProject) && (null != app.ActiveProject.TaskFilterList))
            {
                filterList = app.ActiveProject.TaskFilterList;
            }

            scorecardFile = new spalib.scorecard.ScorecardFile();
            criteriaList = new List<spalib.scorecard.Criteria>();

            Globals.Log.WriteLogLine(LogType.Verbose, "Creating a new ScoringEngine instance.");
            scoringEngine = new spalib.scorecard.ScoringEngine();
        }

        /// <summary>
        /// This is the method that runs the actual scorecard analysis, if one should have been 
        /// loaded.
        /// </summary>
        private void RunScore()
        {
            // An exception anywhere in refreshing and scoring is caught here. The screen is
            // unfrozen, a message is shown and the exception is logged; nothing is rethrown.
            try
            {
                RefreshScores();
            }
            catch (Exception e)
            {
                String msg = "An error occurred while scoring the project schedule, and the scores " +
                    "cannot be displayed.\n\nDiagnostic Information:\n" + e.Message;

                // The Project screen may have been frozen when scoring failed.
                Win32Helper.UnFreezeScreenUpdating();
                MessageBox.Show(msg, "Belrovel Project Analyzer");
                Globals.Log.WriteLogLine(LogType.Error, e.Message);
                Globals.Log.WriteLogLine(LogType.Error, e.StackTrace);
            }   
        }

        /// <summary>
        /// This function draws a horizontal line at the specified y-coordinate.
        /// </summary>
        /// <param name="y">The y position along which to draw the line.</param>
        private void AddLine(int y)
        {
            // A one-pixel-high light gray panel as wide as this control, anchored left and right
            // so it stretches on resize. It is added to the same Controls collection as the
            // strips.
            Panel p = new Panel();
            p.Location = new Point(0, y);
            p.Width = Width;
            p.Height = 1;
            p.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            p.BackColor = Color.LightGray;

            Controls.Add(p);
        }

        /**
         * Runs the score, but does not update the form.
         */
        private void CalculateScores()
        {
            // With the global prefilter on, every task is selected and the outline expanded before
            // the optional saved filter and the optional field filter are applied.
            if (spalib.Properties.Settings.Default.GlobalPrefilter)
            {
                app.SelectAll();
                app.OutlineShowAllTasks();

                if (spalib.Properties.Settings.Default.GlobalUseProjectFilter)
                {
                    app.FilterApply(
                        spalib.Properties.Settings.Default.GlobalProjectPrefilter, false, "", "");
                }

                if (spalib.Properties.Settings.Default.GlobalUseCustomFilter)
                {
                    string op = "";
                    // Turns the stored operator symbol into the wording Project's filter test
                    // expects, for example ">=" becomes "is greater than or equal to". An unlisted
                    // symbol leaves op as an empty string.
                    switch (spalib.Properties.Settings.Default.GlobalQuickFilterOperator)
                    {
                        case "=": op = "equals"; break;
                        case "<>": op = "does not equal"; break;
                        case "<": op = "is less than"; break;
                        case "<=": op = "is less than or equal to"; break;
                        case ">": op = "is greater than"; break;
                        case ">=": op = "is greater than or equal to"; break;
                    }

                    // Defines a task filter under a fixed name from the configured field name,
                    // operator text and value, then applies it by that name.
                    app.FilterEdit("SPA: Global Filter", true,
                        true, true, false,
                        "", spalib.Properties.Settings.Default.GlobalQuickFilterName, "", op, spalib.Properties.Settings.Default.GlobalQuickFilterValue,
                                            "And", false, false);
                    app.FilterApply("SPA: Global Filter", false, "", "");
                }

                
            }

            // Selecting all tasks and expanding the outline again makes the collected selection
            // cover every task the filters left showing.
            app.SelectAll();
            app.OutlineShowAllTasks();

            /** 
             * Before we can score a schedule, we need to ensure that it does not contain circular 
             * dependencies, since scoring it would cause an endless loop.  The check returns a
             * description of any circular dependencies that were discovered.
             */
            String circList = scoringEngine.TestForCircularDependencies(criteriaList);
            // A non-empty result describes the loops found. Scoring is skipped, and the empty
            // score list makes RefreshScores return without redrawing.
            if (circList.Length > 0)
            {
                MessageBox.Show(circList, Globals.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error );
                // No scores stand for these criteria, and the tasks are all shown again.
                scores = new List<spalib.scorecard.Score>();
                ProjectUtils.ApplyAllTasksFilter(app);
                return;
            }

            /**
             * finally, we need to collect the tasks which will be run through the score engine.
             */
            filteredTasks = new List<MSProject.Task>();
            // With the prefilter on, the tasks are the current selection of all visible rows.
            // Otherwise every task of the active project is taken, whatever is filtered.
            if (spalib.Properties.Settings.Default.GlobalPrefilter)
			
            {
                // Only the user selected tasks should be analyzed.
                app.SelectAll();

                if ((null != app.ActiveSelection) && (null != app.ActiveSelection.Tasks))
                {
                    foreach (MSProject.Task task in app.ActiveSelection.Tasks)
                    {
                        filteredTasks.Add(task);
                    }
                }
            }
            else
            {
                // all tasks are being analyzed.
                foreach (MSProject.Task task in app.ActiveProject.Tasks)
                {
                    filteredTasks.Add(task);
                }
            }


            // finally, run the scores
            scores = scoringEngine.score(app, criteriaList, filteredTasks);

            // Make all tasks visible again
            ProjectUtils.ApplyAllTasksFilter(app);
            // Restores the full task view and moves the selection to the start after scoring.
            app.SelectBeginning(false);
        }

        /**
         * Refreshes the scores displayed on the ScorecardControl
         */
        public void RefreshScores()
        {
            // Strips are cleared first, so ScoreStrips is empty on every early return. With no
            // active project it warns and returns before freezing the screen. When the result is
            // empty, the child controls already shown stay in place.
            Globals.Log.WriteLogLine(LogType.Verbose, "Refreshing scores.");

            // before we do anything, we should clear all the current score strips.
            ScoreStrips.Clear();

            if (null == filterList)
            {
                if (null == app.ActiveProject)
                {
                    MessageBox.Show("No Project file is loaded.  Please load a Project file within " +
                        "Microsoft Project to score.", Globals.ApplicationTitle);
                    return;
                }

                filterList = app.ActiveProject.TaskFilterList;
            }

            // freeze the Microsoft Project screen...
            Win32Helper.FreezeScreenUpdating(app.Caption);

            // score the project...
            CalculateScores();

            // there is nothing to display if no scores were calculated.

            if (scores == null || scores.Count == 0)
            {
                // The freeze has to be undone on this early return as well as at the end.
                Win32Helper.UnFreezeScreenUpdating();
                return;
            }

            // reset the scorecard panel control...
            this.SuspendLayout();
            // Removes every child control, including the earlier strips, the separator lines and
            // panel1, before the strips are rebuilt.
            Controls.Clear();
            int yPos = 0;
            int scoreIndex = 0;

            int width = ClientRectangle.Width;
            foreach (spalib.scorecard.Criteria crit in criteriaList)
            {
                // Strips are stacked by height, each followed by a line at its bottom edge. For
                // three strips of height 40, they sit at y 0, 40 and 80, the lines at 40, 80 and
                // 120, and yPos ends at 120.
                ScoreStrip strip = new ScoreStrip(app, crit, scores[scoreIndex++], scorecardFile.IsReadOnly, filteredTasks);
                strip.Location = new Point(0, yPos);
                strip.Width = width;
                strip.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                strip.Edit += new ScoreStrip.ScoreStripEditEventHandler(editCriteriaClicked);
                Controls.Add(strip);
                yPos += strip.Height;

                ScoreStrips.Add(strip); // Add to list of strips
                AddLine(yPos);
            }

            // The minimum scroll area is 450 wide and as tall as the stacked strips.
            AutoScrollMinSize = new Size(450, yPos);
            ResumeLayout();

            /** 
             * Thaw!!!
             */
            Win32Helper.UnFreezeScreenUpdating();

        }

        /// <summary>
        /// Opens the criteria editor as a modal dialog. A criterion preselects its entry by
        /// FilterId; null opens it with no preselection. The project is rescored only if the editor
        /// reports a change.
        /// </summary>
        public void editCrit(spalib.scorecard.Criteria crit)
        {
            spalib.gui.criteria.CriteriaEditForm criteriaEditForm =
                   new spalib.gui.criteria.CriteriaEditForm(criteriaList, scorecardFile, filterList);
            if (null != crit)
            {
                criteriaEditForm.FilterId = crit.FilterId;
            }
            criteriaEditForm.ShowDialog(this);

            if (criteriaEditForm.CriteriaChanged)
            {
                RefreshScores();
            }

        }
 
      
        private void editCriteriaClicked(object source, ScoreStripEditEventArgs e)
        {
            editCrit(e.crit);     
        }
        
        /// <summary>
        /// Draws s at x and moves x past it plus a 10-pixel gap. At x=100, a string 60 wide leaves
        /// x at 170.
        /// </summary>
        private void AppendToLine(Graphics g, string s, ref int x, int y)
        {
            g.DrawString(s, Font, Brushes.Black, x, y, StringFormat.GenericDefault);
            x = x + g.MeasureString(s, Font).ToSize().Width + 10;
        }

        /// <summary>
        /// Right-aligns s so it ends at x: x moves left by the text's width and the text is drawn
        /// there. At x=700, a string 80 wide is drawn at 620, and x stays 620.
        /// </summary>
        private void PrependLine(Graphics g, string s, ref int x, int y)
        {
            x = x - g.MeasureString(s, Font).ToSize().Width;
            g.DrawString(s, Font, Brushes.Black, x, y, StringFormat.GenericDefault);
        }

        /**
         * Offers to save changed criteria when the document is closed.
         */
        public void DeactivateDocument()
        {
            Globals.Log.WriteLogLine(LogType.Verbose, "Closing ScoreCardForm.");
            // Changed criteria are saved to the current file only when the answer is Yes;
            // otherwise the changes are dropped.
            if (scorecardFile.isDirty)
            {
                if (MessageBox.Show(string.Format(
                    "The Scorecard criteria file {0} was changed. Save the file before exiting?", DisplayName), "Save File?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    scorecardFile.save(criteriaList);
                }
            }
            System.Diagnostics.Trace.Close();
        }

        public void UpdateSettings()
        {

        }

        /// <summary>
        /// InternalName must be set first. The list is cleared because open fills it through the
        /// ref parameter; scoring then runs through Score.
        /// </summary>
        public void OpenScorecardFile()
        {
            Globals.Log.WriteLogLine(LogType.Verbose, "ScorecardPanel::OpenScorecardFile()");
            criteriaList.Clear();
            Globals.Log.WriteLogLine(LogType.Verbose, "Opening score card file: " + m_UniqueFileName);

            scorecardFile.open(ref criteriaList, m_UniqueFileName);
            this.Score();
        }

        #region IDocument Implementation

        public bool CanScore() { return true; }

        public bool CanSave() { return true; }

        public bool CanExportExcel() { return true; }

        public bool CanExportPowerPoint() { return true; }

        public bool CanPrint() { return true; }

        public bool CanPrintPreview() { return true; }

        public bool CanCopy() { return true; }

        public bool CanEdit() { return !scorecardFile.IsReadOnly; }

        /// <summary>
        /// With no file open, it opens one starting from the default path and sets the title from
        /// the ScorecardFile setting. When that open returns false, nothing is scored.
        /// </summary>
        public void Score()
        {
            Globals.Log.WriteLogLine(LogType.Verbose, "Loading score file.");
            bool ok;

            if (!scorecardFile.isOpen())
            {
                // No scorecard criteria file is loaded, so we need to 
                // prompt the user to open one, or create a new one.

                ok = scorecardFile.open(ref criteriaList, FileUtils.getDefaultPath());

                // Update the title, since a file should now be open.
                this.Text = Globals.ApplicationTitle + " - " + Path.GetFileName(spalib.Properties.Settings.Default.ScorecardFile);
            }
            else
            {
                ok = true;  // Continue without having to open the criteria file
            }

            if (ok)
            {
                Globals.Log.WriteLogLine(LogType.Verbose, "Calling RunScore()");
                RunScore();
            }
        }

        /// <summary>
        /// Save-as: writes the criteria to the chosen file, reopens it and rescores, then updates
        /// the title, DisplayName and InternalName. A cancelled dialog changes nothing.
        /// </summary>
        public void Save()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.AddExtension = true;
            saveFileDialog.Filter = "SPA Scoring Files (*.spa)|*.spa";

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                // Read before the save so the read-only state can be carried over to the new file.
                bool wasReadOnly = scorecardFile.IsReadOnly;

                scorecardFile.save(criteriaList, saveFileDialog.FileName);

                // Reload the file
                criteriaList.Clear();
                scorecardFile.open(ref criteriaList, saveFileDialog.FileName);
                this.Score();

                // Update our title
                this.Text = Globals.ApplicationTitle + " - " + Path.GetFileName(saveFileDialog.FileName);

                // Update internal names (used to track multiple scorecards open at one time).
                this.InternalName = saveFileDialog.FileName.ToLower();
                this.m_FileName = Path.GetFileName(saveFileDialog.FileName);

                FileInfo fileInfo = new FileInfo(saveFileDialog.FileName);

                // If the file is read-only by default, save it back as read-only...
                if (wasReadOnly)
                {
                    fileInfo.IsReadOnly = true;
                }

                // The flag follows the file's actual attribute, so a target already read-only on
                // disk also makes the scorecard read-only.
                if ((fileInfo.Attributes & FileAttributes.ReadOnly) > 0)
                {
                    scorecardFile.IsReadOnly = true;
                }
                else
                {
                    scorecardFile.IsReadOnly = false;
                }

            }
        }

        /// <summary>
        /// Writes the display name, then one line of six quoted, comma-separated fields per
        /// criterion that has a score. The score field follows the criterion's ScoreType, with
        /// Percent for any other type.
        /// </summary>
        public void ExportExcel(StreamWriter writer)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine(this.DisplayName);

            // Export each of the metrics
            foreach (spalib.scorecard.Criteria crit in criteriaList)
            {
                spalib.scorecard.Score score;
                // A criterion missing from CriteriaScore leaves score null and produces no line.
                scoringEngine.CriteriaScore.TryGetValue(crit, out score);

                if (score != null)
                {
                    float value = 0.0f;

                    VeltaRen.ScoreType type = crit.ScoreType;

                    switch (type)
                    {
                        case ScoreType.Matched: value = score.Matched; break;
                        case ScoreType.Percent: value = score.Percent; break;
                        case ScoreType.Raw: value = score.Raw; break;
                        default: value = score.Percent; break;
                    }

                    sb.Append("\"" + crit.Name + "\",");					// Name
                    sb.Append("\"" + score.Matched.ToString() + "\",");		// Tasks Matched
                    sb.Append("\"" + crit.LeftValue.ToString() + "\",");	// Red Value
                    sb.Append("\"" + crit.MiddleValue.ToString() + "\",");	// Yellow Value
                    sb.Append("\"" + value.ToString() + "\",");				// Score
                    sb.Append("\"" + crit.Grading.ToString() + "\"" + Environment.NewLine);       // Grading
                }
            }

            writer.Write(sb.ToString());
        }

        /// <summary>
        /// Slides are appended after the existing ones. Two blank slides are added, and the second
        /// gets a header box with the project name, display name and current time. Each strip is
        /// rendered 700 wide, copied through the clipboard and pasted. Any failure is shown and
        /// logged rather than thrown.
        /// </summary>
        public void ExportPowerPoint( PowerPoint.Presentation objPres, string fileName )
        {
            try
            {
                int slideCount = objPres.Slides.Count + 1;

                // Title Slide
                PowerPoint.Slide slide;

                slide = objPres.Slides.Add(slideCount++, PowerPoint.PpSlideLayout.ppLayoutBlank );

                slide = objPres.Slides.Add(slideCount++, PowerPoint.PpSlideLayout.ppLayoutBlank );

                // Add our own textbox.
                PowerPoint.Shape shape = slide.Shapes.AddShape( Office.MsoAutoShapeType.msoShapeRectangle, 10, 3, 700f, 38f );
                shape.TextFrame.TextRange.Text = app.ActiveProject.Name + " - " + DisplayName + "\r\n" +
                    DateTime.Now.ToString("g");

                Color bgColor = Color.White;
                // Packs the color with red in the low byte, as the COM RGB property expects. White
                // gives 255 + 255*256 + 255*65536 = 16777215.
                int iColor = bgColor.R | (((int)bgColor.G) << 8) | (((int)bgColor.B) << 16);
                slide.Background.Fill.BackColor.RGB = iColor;
                slide.Background.Fill.ForeColor.RGB = iColor;

                // 0 is black in the same packing.
                shape.TextFrame.TextRange.Font.Color.RGB = 0;

                shape.Fill.ForeColor.RGB = iColor;
                shape.Fill.BackColor.RGB = iColor;

                int count = 1;
                int stripImageCount = 1;
                int vertSpacing = 20;

                // Loop through the white strips.
                foreach (ScoreStrip strip in ScoreStrips)
                {
                    Bitmap bitmap = strip.RenderAsBitmap( 700, 0, 0 );
                    // Replaces whatever the clipboard held, because each strip reaches the slide
                    // through Paste.
                    System.Windows.Forms.Clipboard.SetImage(bitmap);
                    // count starts at 1 because the header fills the first row. The first slide
                    // therefore holds 18 strips (count 1 to 18) and each later slide holds 19
                    // (count 0 to 18).
                    if (count >= 19)
                    {
                        slide = objPres.Slides.Add(slideCount++, PowerPoint.PpSlideLayout.ppLayoutBlank );
                        count = 0;
                        stripImageCount = 1;  // this is used to calculate the top position of the item, 
                        // which should be the Yposition * height of the strip + height of the strip + ( top slide offset )
                    }
                    if (count < 19)
                    {
                        PowerPoint.ShapeRange sRange = slide.Shapes.Paste();
                        // Target top for this row. A paste lower than that moves to currentTop+20:
                        // with height 30, count 2 and a paste at 100, the move is -(100-20-60) =
                        // -20, leaving it at 80. A paste higher than that moves down by
                        // height*stripImageCount+20.
                        float currentTop = (float)count * bitmap.Height;
                        if (sRange.Top > currentTop)
                        {
                            float subtract = (sRange.Top - vertSpacing - currentTop) * -1;
                            sRange.IncrementTop(subtract);
                        }
                        else if (sRange.Top < currentTop)
                        {
                            sRange.IncrementTop(bitmap.Height * stripImageCount + vertSpacing);
                            stripImageCount++;
                        }
                        count++;
                    }
                    // Each bitmap is disposed once it has been pasted.
                    bitmap.Dispose();
                }

            }
            catch (System.Exception e)
            {
                MessageBox.Show("Error exporting to PowerPoint: " + e.Message);
                Globals.Log.WriteLogLine(LogType.Error, e.Message);
                Globals.Log.WriteLogLine(LogType.Error, e.StackTrace);
            }
        }

        /// <summary>
        /// Must come before the first Print. It restarts both counters and recomputes scores and
        /// filteredTasks without rebuilding the on-screen strips.
        /// </summary>
        public void BeginPrint()
        {
            iStrip = iPage = 0;
            CalculateScores();
        } 

        /// <summary>
        /// Prints one page of the scorecard report, continuing with the strips not yet printed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Print(object sender, PrintPageEventArgs e)
        {
            // Each call draws one page: date on the left, page number on the right and a centered
            // title, an optional folder line, a blank line and a rule, then as many strip rows as
            // fit. HasMorePages asks for another call while criteria remain.
            iPage++;

            Graphics g = e.Graphics;
            Rectangle rect = e.MarginBounds;
            int left = rect.Left;
            int y = rect.Top;

            AppendToLine(g, string.Format("Date: {0}", DateTime.Now.ToShortDateString()), ref left, y);
            left = rect.Right;
            PrependLine(g, string.Format("Page: {0}", iPage), ref left, y);

            String header = "Belrovel Project Analyzer Report";
            if (null != app.ActiveProject && !string.IsNullOrEmpty(app.ActiveProject.Name))
            {
                header += string.Format(" for {0}", app.ActiveProject.Name);
            }
            // Centers the title between the margins: for left 100, right 750 and a title 250 wide,
            // x = 0.5*(850-250) = 300.
            int centerX = (int)(0.5 * (rect.Right + rect.Left - g.MeasureString(header, Font).Width));
            AppendToLine(g, header, ref centerX, y);

            // One text line is the height of "Xy" plus 5 pixels.
            int lineHeight = (int)g.MeasureString("Xy", Font).Height + 5;

            y += lineHeight;
            left = rect.Left;

            if (null != app.ActiveProject && !string.IsNullOrEmpty(app.ActiveProject.Path))
            {
                AppendToLine(g, string.Format("Project Folder: {0}", app.ActiveProject.Path), ref left, y);
                y += lineHeight;
            }

            y += lineHeight;

            g.DrawLine(Pens.Gray, rect.Left, y, rect.Right, y);

            int vertOffset = 5;
            int stripHeight = 35;
            int width = 200;

            // The fit test uses the previous strip's height, or 35 before the first. A row starts
            // only if y+5+height is still above the bottom margin.
            while ((y + vertOffset + stripHeight) < rect.Bottom && iStrip < scores.Count)
            {
                y += vertOffset;
                left = rect.Left;

                // A fresh strip is built only for its height and LED image; it is never added to
                // the control.
                ScoreStrip strip = new ScoreStrip(app, criteriaList[iStrip], scores[iStrip], scorecardFile.IsReadOnly, filteredTasks);

                stripHeight = strip.Height;

                // Draw LED Image
                Image img = strip.GetLEDImage();
                g.DrawImage(img, left + 5, y);
                left += 30;

                AppendToLine(g, criteriaList[iStrip].Name, ref left, y);
                AppendToLine(g, string.Format("({0} tasks)", scores[iStrip].Matched), ref left, y);

                // When the name and count run into the 200-pixel gauge column, the gauge drops one
                // strip height.
                if (left + width > rect.Right)
                {
                    y += stripHeight;
                }

                // Draw Bar Graph
                left = rect.Right - width;

                spalib.gui.gauge.ColorBarGauge.Draw(g, left, y, width, 30, criteriaList[iStrip], scores[iStrip]);
                
                y += stripHeight;
                
                // Draw HorzLine
                g.DrawLine(Pens.Gray, rect.Left, y, rect.Right, y);

                iStrip++;
            }


            // iStrip keeps its value, so the next page resumes at the first unprinted criterion.
            e.HasMorePages = (iStrip < scores.Count);
        }
        #endregion  // IDocument Implementation
    }
}
