/*
 * Builds one scorecard row for a criterion and its score, with an LED image chosen from the
 * criterion's grading rules, the criterion name, a link showing the matched task count, info and
 * edit buttons, and a ColorBarGauge. Clicking the link shows the matching tasks in Microsoft
 * Project. Seed-sourced criteria do this by applying the criterion's named filter. Other criteria
 * run the criterion plugin, set each filtered task's Marked flag and apply a "SPA: Marked Tasks"
 * filter. Either way the hosting top-level window is then hidden. The edit button raises Edit with
 * the criterion, and RenderAsBitmap draws the same row onto a bitmap without using the child
 * controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Microsoft.Office.Interop.MSProject;
using spalib;
using spalib.gui.scorecard;
using spalib.scorecard;
using VeltaRen;

namespace spalib.gui.scorecard
{
    public partial class ScoreStrip : UserControl
    {
        /// <summary>
        /// Indices into imgLEDs; they follow the key order set in InitializeComponent: green,
        /// yellow, red, gray.
        /// </summary>
        private const int LED_GREEN = 0;
        private const int LED_YELLOW = 1;
        private const int LED_RED = 2;
        private const int LED_GRAY = 3;
        /// <summary>
        /// Indices into imgButtons, in the order of the keys set in InitializeComponent.
        /// </summary>
        private const int BTN_INFO = 0;
        private const int BTN_EDIT = 1;
        private const int BTN_ADDITIONAL_INFO = 2;
        
        
        /// <summary>
        /// Pixel spacing used when the constructor positions the child controls.
        /// </summary>
        private const int margin = 6;
        private const int vert_margin = 4;
        private const int led_y = 4;
        
        /// <summary>
        /// Shows the image returned by GetLEDImage at the left end of the row.
        /// </summary>
        private PictureBox led;
        private Criteria crit;
        private Score score;
        /// <summary>
        /// Project application used to apply filters and views, change calculation options and
        /// reach the active project's tasks.
        /// </summary>
        private _MSProject app;
        /// <summary>
        /// Tasks handed to the plugin calculation and whose Marked flags BelrovelFilter sets or
        /// clears.
        /// </summary>
        private List<Task> filteredTasks;
        /// <summary>
        /// Control that gets focus back after the info, additional-info or edit button is used; the
        /// constructor sets it to the task link.
        /// </summary>
        private Control focusControl = null;
        /// <summary>
        /// Rebuilt on every BelrovelFilter run; holds the tasks whose Marked flag could not be set
        /// because of a COMException.
        /// </summary>
        private List<ErrorTasks> errorTasks;
        
        /// <summary>
        /// Null, empty or shorter-than-width text is returned unchanged. Otherwise carriage returns
        /// are dropped, the text is split into lines and then words, and a line break goes before
        /// any word that would take the builder past widthReached, the builder length where the
        /// current line's allowance ends. Words are never split. Each word gets a trailing space
        /// and each input line ends with a line break. Example with width 10 and "aaa bbb ccc":
        /// "aaa bbb " fits, then "ccc" would reach 11, so it starts a new line.
        /// </summary>
        private string WrapString(string text, int width)
        {
            if (String.IsNullOrEmpty(text) || text.Length < width)
            {
                return text;
            }
            StringBuilder sb = new StringBuilder();
            int widthReached = width;

            foreach (string line in text.Replace("\r", string.Empty).Split("\n".ToCharArray()))
            {
                foreach (string word in line.Split(" ".ToCharArray()))
                {
                	if (sb.Length + word.Length > widthReached ) 
                	{
                		sb.AppendLine("");
                		widthReached = sb.Length + width;
                	}
                	sb.AppendFormat("{0} ", word);
                }
                sb.AppendLine("");
                widthReached = sb.Length + width;
            }
           	return sb.ToString();
        }
        
 		
        /// <summary>
        /// Tooltip text is wrapped at 65 characters per line before it is attached.
        /// </summary>
        private void SetToolTip(Control c, string text)
        {
        	toolTip1.SetToolTip(c, WrapString(text, 65));
        }
        
        /// <summary>
        /// The value tested against the thresholds depends on ScoreType: Percent for percent,
        /// Matched for count, Raw for ratio; any other type falls back to Percent. Unmet
        /// prerequisites give gray whatever the grading.
        /// </summary>
        public Image GetLEDImage()
        {
        	int ledState = LED_GREEN;
        	double percent;
        	switch (crit.ScoreType)
        	{
        		case ScoreType.Percent:
        			percent = score.Percent;
        			break;
        		case ScoreType.Count:
        			percent = score.Matched;
        			break;
        		case ScoreType.Ratio:
        			percent = score.Raw;
        			break;
      			default:
      				percent = score.Percent;
      				break;
        	}
        	
        	if(!score.PrerequisitesSatisfied)
        	{
        		ledState = LED_GRAY;
        	}
        	else if(crit.Grading == GradingType.Range)
        	{
        		//range answer
        		ledState = LED_RED;

        		// Range grading: LeftValue is the centre, MiddleValue the half-width of the green
        		// band, and EndValue the width of the yellow band on each side; everything else is
        		// red. Example: centre 50, half-width 10, EndValue 5 gives green for 40–60, yellow
        		// for 35 up to 40 and for above 60 up to 65, and red otherwise.
        		double centre = crit.LeftValue;
        		double halfWidth = crit.MiddleValue;

        		double lowerOutsideBound = centre - halfWidth;
        		double upperOutsideBound = centre + halfWidth;

        		double lowerEndBound = lowerOutsideBound - crit.EndValue;
        		double upperEndBound = upperOutsideBound + crit.EndValue;

        		if(percent >= lowerOutsideBound && percent <= upperOutsideBound)
        		{
        			ledState = LED_GREEN;
        		}
        		if(percent > upperOutsideBound && percent <= upperEndBound)
        		{
        			ledState = LED_YELLOW;
        		}
        		if(percent < lowerOutsideBound && percent >= lowerEndBound)
        		{
        			ledState = LED_YELLOW;
        		}
        	}
        	else if(crit.Grading == GradingType.StartOK)
        	{
        		// If grading = 4, we have a start is Ok Criteria.
        		// Any nonzero value gives a red light, else green light.  No intermediate values
        		if (percent != 0)
        		{
        			ledState = LED_RED;
        		}
        		else
        		{
        			ledState = LED_GREEN;
        		}
        	}
        	else if(crit.Grading == GradingType.NoIntermediate)
        	{
        		//If grading = 3, we have a No Intermediate Criteria.  Just a gray light.
        		ledState = LED_GRAY;
        	}
        	else if(percent <= crit.LeftValue)
        	{
        		// Threshold grading: a value at or below LeftValue is green for GreenTo0 and red
        		// otherwise. Values strictly between LeftValue and MiddleValue are yellow, and
        		// values at or above MiddleValue get the opposite of the low colour. Example:
        		// LeftValue 20, MiddleValue 80, not GreenTo0: 15 is red, 50 yellow, 80 green.
        		ledState = crit.Grading == GradingType.GreenTo0 ? LED_GREEN : LED_RED;
        	}
        	else if(percent < crit.MiddleValue)
        	{
        		ledState = LED_YELLOW;
        	}
        	else
        	{
        		ledState = crit.Grading == GradingType.GreenTo0 ? LED_RED : LED_GREEN;
        	}
        	
        	// Two-colour criteria have no yellow, so a yellow result becomes the colour a low
        	// value gets: green for GreenTo0 and red otherwise. This also turns yellow results
        	// from Range grading into red.
        	if(crit.ScoreColorCount == 2 && ledState == LED_YELLOW)
        	{
        		ledState = crit.Grading == GradingType.GreenTo0 ? LED_GREEN : LED_RED;
        	}
        	return imgLEDs.Images[ledState];
        }
        
        /// <summary>
        /// Passed for omitted optional parameters in Project COM calls.
        /// </summary>
        object missing = System.Type.Missing;
        /// <summary>
        /// InitializeComponent has to run first because the image lists and toolTip1 it creates are
        /// used throughout the rest of the constructor.
        /// </summary>
        public ScoreStrip(_MSProject app, Criteria crit, Score score, bool bReadOnly, List<Task> filteredTasks)
        {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            InitializeComponent();
            
            this.crit = crit;
            this.score = score;
            this.app = app;
            this.filteredTasks = filteredTasks;
            
            Font font = new Font("Tahoma", 9);
            
            bool hasScore;
            bool hasPercent;
            if(crit.Grading != GradingType.StartOK)
            {
	            // A Matched value of -1 means there is no score. A percent is only available when
	            // Total is neither -1 nor 0.
	            hasScore = !(score.Matched == -1);
	            hasPercent = hasScore && score.Total != -1 && score.Total != 0;
            }
            else
            {
            	// For StartOK criteria, only a positive match count counts as a score, and a
            	// percent is always treated as available.
            	hasScore = score.Matched > 0;
            	hasPercent = true;
            }
            
            spalib.gui.gauge.ColorBarGauge gauge = new spalib.gui.gauge.ColorBarGauge(crit, score);
            // right is the gauge's left edge. The buttons and link are placed relative to it: the
            // info button at right-62, the edit button at right-31, and the link ending one margin
            // before right-62.
            int right = this.Width - gauge.Width - margin;
            gauge.Location = new Point(right, 0);
            gauge.Anchor = (AnchorStyles.Right | AnchorStyles.Top);
            this.Controls.Add(gauge);
            
            
            led = new PictureBox();
            led.Image = this.GetLEDImage();
            led.Location = new Point(margin, led_y);
            led.Size = new Size(16, 16);
    
            
            this.Controls.Add(led);
            
            LinkLabel linkMatches = new LinkLabel();
            linkMatches.AutoSize = true;
            
            // Gives "task" for exactly one match and "tasks" for any other count, including 0 and
            // -1.
            string pluralization = (score.Matched == 1 ? "" : "s");
            
            linkMatches.Text = "(" + score.Matched + " task" + pluralization + ")";
            
            // The link area starts at 1, skipping "(", and covers the number, " task" and any "s",
            // so ")" is not clickable. Example: Matched 3 gives "(3 tasks)" and a link length of
            // 1+5+1=7, covering "3 tasks".
            int linkLength = score.Matched.ToString().Length + " task".Length + pluralization.Length;
            linkMatches.LinkArea = new LinkArea(1, linkLength);
            linkMatches.Font = font;
            linkMatches.LinkClicked += linkClicked;
			// Hidden when prerequisites are unmet; further down it is also hidden when there is no
			// score.
			linkMatches.Visible = score.PrerequisitesSatisfied;
			
			if(focusControl == null)
				focusControl = linkMatches;
            
            this.Controls.Add(linkMatches);
            
            Label nameLabel = new Label();
            nameLabel.Location = new Point(led.Right + margin, led_y);
            
            nameLabel.Text = crit.Name;
            nameLabel.Font = font;
            nameLabel.AutoEllipsis = true;
            this.Controls.Add(nameLabel);
            
            linkMatches.Location = new Point(right - 62 - linkMatches.Width - margin, nameLabel.Top);
            linkMatches.Anchor = AnchorStyles.Right;
            // The name label stretches to the link's left edge, so AutoEllipsis cuts long names
            // before they reach the link.
            nameLabel.Size = new Size(linkMatches.Left - nameLabel.Left, nameLabel.Size.Height);

            toolTip1.IsBalloon = true;
            toolTip1.ShowAlways = true;
       		toolTip1.ToolTipTitle = crit.Name;
       		toolTip1.AutoPopDelay = 25000;

       		// Only one of the two info buttons is created. The additional-info button takes
       		// precedence when the score carries additional information, and both buttons show
       		// crit.Description as their tooltip.
       		if (!String.IsNullOrEmpty(score.AdditionalInformation))
       		{
       			Button additionalInfoButton = new Button();
       			additionalInfoButton.Size = new Size(30, 20);
       			additionalInfoButton.Location = new Point(right - 62, 0);
       			additionalInfoButton.Image = imgButtons.Images[BTN_ADDITIONAL_INFO];
       			additionalInfoButton.Text = "";
				additionalInfoButton.FlatStyle = FlatStyle.Flat;
                additionalInfoButton.FlatAppearance.BorderSize = 0;
       			additionalInfoButton.UseVisualStyleBackColor = true;
				// additionalInfoButtonClicked reads this text back from Tag.
				additionalInfoButton.Tag = score.AdditionalInformation;
				additionalInfoButton.Visible = score.PrerequisitesSatisfied;
				additionalInfoButton.TabStop = false;
				additionalInfoButton.ForeColor = Color.White;
                additionalInfoButton.FlatAppearance.BorderColor = Color.White;
                this.SetToolTip(additionalInfoButton, crit.Description);
       			additionalInfoButton.Click += additionalInfoButtonClicked;
       			this.Controls.Add(additionalInfoButton);
       			additionalInfoButton.Anchor = AnchorStyles.Right;
       		}else if(!String.IsNullOrEmpty(crit.Description))
       		{
	       		Button infoButton = new Button();
	       		infoButton.Size = new Size(30, 20);
       			infoButton.Location = new Point(right-62, 0);
       			infoButton.Image = imgButtons.Images[BTN_INFO];
       			infoButton.Text = "";
                infoButton.FlatAppearance.BorderSize = 0;
				infoButton.FlatStyle = FlatStyle.Flat;
       			infoButton.UseVisualStyleBackColor = true;
				infoButton.Visible = score.PrerequisitesSatisfied;
				infoButton.ForeColor = Color.White;
				infoButton.TabStop = false;
                infoButton.FlatAppearance.BorderColor = Color.White;
                this.SetToolTip(infoButton, crit.Description);
       			infoButton.Click += infoButtonClicked;
       			this.Controls.Add(infoButton);
       			infoButton.Anchor = AnchorStyles.Right;
       		}
			Button editButton = new Button();
			editButton.Size = new Size(30, 20);
			editButton.Location = new Point(right - 31, 0);
			editButton.Image = imgButtons.Images[BTN_EDIT];
			editButton.Text = "";
            editButton.FlatAppearance.BorderSize = 0;
			editButton.FlatStyle = FlatStyle.Flat;
			editButton.GotFocus += this.btnEdit_GotFocus;
			editButton.UseVisualStyleBackColor = true;
			editButton.ImageAlign = ContentAlignment.MiddleLeft;
			editButton.Click += editButtonClicked;
			// In read-only mode the edit button is hidden but still added.
			editButton.Visible = !bReadOnly;
            editButton.ForeColor = Color.White;
            editButton.TabStop = false;
            editButton.FlatAppearance.BorderColor = Color.White;
			
			SetToolTip(editButton, "Edit this criteria");
            this.Controls.Add(editButton);
			editButton.Anchor = AnchorStyles.Right;
			
			SetToolTip(linkMatches, "View matching tasks");
            nameLabel.Anchor = AnchorStyles.Left | AnchorStyles.Right;

            

            if(score.PrerequisitesSatisfied)
            {
	            // With prerequisites met, the link is shown only when there is a score.
	            linkMatches.Visible = hasScore;
            }



			// The gauge appears when a percent is available, or for Count scores whose Matched
			// value is anything but -1.
			gauge.Visible = hasPercent;
			if(!gauge.Visible && crit.ScoreType == ScoreType.Count && score.Matched != -1)
				gauge.Visible = true;
			
			// For Percent criteria without a score or percent, a label over the gauge's slot says
			// which filter is missing. When Total is 0 it shows ErrorText if there is any,
			// otherwise a no-match message, except for StartOK criteria, where the label stays
			// blank.
			if(!hasScore || !hasPercent)
			{
				if(crit.ScoreType == ScoreType.Percent)
				{
		            Label missingLabel = new Label();
		            missingLabel.Location = gauge.Location;
		            missingLabel.Size = gauge.Size;
		            
		            if(!hasScore)
		            {
		            	missingLabel.Text = "Missing first filter";
		            }
		            else if(score.Total == 0)
		            {
		            	if(!String.IsNullOrEmpty(score.ErrorText))
		            		missingLabel.Text = score.ErrorText;
		            	else
		            	if(crit.Grading != GradingType.StartOK)
		            		missingLabel.Text = "No records match the second filter";
		            }
		            else
		            {
		            	missingLabel.Text = "Missing second filter";
		            }
		            
		            missingLabel.AutoEllipsis = true;
		            missingLabel.Anchor = AnchorStyles.Right;
		            this.Controls.Add(missingLabel);
	            }
			}
			
			// Count criteria without a count get their own label in the gauge's slot.
			if(crit.ScoreType == ScoreType.Count && score.Matched == -1)
			{
				Label missingLabel = new Label();
				missingLabel.Location = gauge.Location;
				missingLabel.Size = gauge.Size;
				missingLabel.Text = "Missing count filter";
				missingLabel.AutoEllipsis = true;
				missingLabel.Anchor = AnchorStyles.Right;
				this.Controls.Add(missingLabel);
			}
        }
        
		void btnEdit_GotFocus(object sender, EventArgs e)
		{

		}
        
        /// <summary>
        /// Draws the row onto a new bitmap of the given width and the control's height, which the
        /// caller then owns. The LED goes at leftMargin+5, followed by the name and "(n tasks)" in
        /// a line. The gauge is drawn at a fixed x of 400 with width 300 and height 30, and a gray
        /// line runs two pixels above the bottom.
        /// </summary>
        public Bitmap RenderAsBitmap(int width, int topMargin, int leftMargin)
        {
        	int gaugeWidth = 300;
        	
        	Bitmap bmp = new Bitmap(width, Height);
			int x = leftMargin;
			int y = topMargin;
			Graphics g = Graphics.FromImage(bmp);
			
			g.FillRectangle(Brushes.White, 0, 0, width, Height);

			Image image = GetLEDImage();
		    g.DrawImage(image, x + 5, y);
		    x += 30;
		
		    AppendToLine(g, crit.Name, ref x, y);
			AppendToLine(g, String.Format("({0} tasks)", score.Matched), ref x, y);

            x = 400;
            spalib.gui.gauge.ColorBarGauge.Draw(g, x, y, gaugeWidth, 30, crit, score, true);

            g.DrawLine(Pens.Gray, leftMargin, Height - 2, width, Height-2);
            g.Dispose();
          	
          	return bmp;
        }
        
        /// <summary>
        /// Draws s at x, then advances x by the measured text width plus a 10-pixel gap, so
        /// successive calls lay text out left to right.
        /// </summary>
        private void AppendToLine(Graphics g, string s, ref int x, int y)
        {
			g.DrawString(s, this.Font, Brushes.Black, x, y, StringFormat.GenericDefault);
			x += g.MeasureString(s, this.Font).ToSize().Width + 10;
        }
        
        /// <summary>
        /// Seed-sourced criteria reset to the all-tasks filter and apply the criterion's named
        /// filter. If that throws, the view is switched to the Gantt Chart and failures are logged.
        /// The filter is then applied again before the window hides. Other criteria mark tasks
        /// through the plugin and bring Project to the front.
        /// </summary>
        void linkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (crit.ScoringSource == ScoringSource.Seed)
            {
                try
                {
                	ProjectUtils.ApplyAllTasksFilter(app);
                    app.FilterApply(crit.FilterName, false, "", "");
                }
                catch(System.Exception)
                {
                    try
                    {
                        app.ViewApply("&Gantt Chart", missing, missing);
                    }
                    catch (System.Exception ex)
                    {
                        Globals.Log.WriteLogLine(LogType.Error, "Exception in ViewApply");
                        Globals.Log.WriteLogLine(LogType.Error, ex.Message);
                        Globals.Log.WriteLogLine(LogType.Error, ex.StackTrace);
                    }
                }
                
                ProjectUtils.ApplyAllTasksFilter(app);
                app.FilterApply(crit.FilterName, false, "", "");
                this.TopLevelControl.Hide();
            }
            else
            {
                BelrovelFilter(crit);
                this.TopLevelControl.Hide();
                ProjectToForeground();
            }
        }
        
        private void ProjectToForeground()
        {
            // If several winproj processes are running, the first one in the returned array is
            // used.
            Process[] proj = Process.GetProcessesByName("winproj");
            if (proj.Length > 0)
            {
                Globals.Log.WriteLogLine(LogType.Info, "Setting " + proj[0].MainWindowTitle + " to foreground");
                Win32Helper.SetForegroundWindow(proj[0].MainWindowHandle);
            }
            else
            {
                Globals.Log.WriteLogLine(LogType.Info, "Did not find winproj instance to set to foreground");
            }
        }
        
        /// <summary>
        /// Loads the plugin for CriteriaId; if none loads, the user is told, the cursor is reset
        /// and nothing is marked. Inputs are passed only when the plugin says it has them. After
        /// the calculation over the active project and filteredTasks, the marked UniqueIDs go into
        /// a dictionary for lookup, with duplicates dropped.
        /// </summary>
        private void BelrovelFilter(Criteria crit)
        {
            this.Cursor = Cursors.WaitCursor;
            Tasks tasks = app.ActiveProject.Tasks;

            PluginManager pm = new PluginManager();
            IBriveTro plugin = pm.LoadCriteriaPlugin(crit.CriteriaId);
            if (plugin == null)
            {
                MessageBox.Show("Unable to load criteria plugin: " + crit.CriteriaId +".  Cannot show filtered tasks.");
                this.Cursor = Cursors.Default;
                return;
            }

            if (plugin.HasInputs())
            {
                plugin.SetInputs(crit.CriteriaInputs);
            }

            plugin.PerformCalculation((_IProjectDoc)app.ActiveProject, this.filteredTasks);
            List<int> markedTasks = plugin.GetMarkedTasks();

            Dictionary<int, int> markedTaskDict = new Dictionary<int, int>();

            foreach (int i in markedTasks)
            {
            	if(!markedTaskDict.ContainsKey(i))
            		markedTaskDict.Add(i, i);
            }

            errorTasks = new List<ErrorTasks>();
            // Automatic calculation is switched off while the Marked flags are written. The
            // finally block turns it back on only if it was automatic before, so a manual setting
            // is kept.
            PjCalculation oldCalc = app.Calculation;
            try
            {
                Object SkipValue = System.Reflection.Missing.Value;
            	app.OptionsCalculation(false,
	                                       SkipValue /* CalcAutoLinkInput */,
	                                       SkipValue /* CalcAutoResDriven */,
	                                       SkipValue /* CalcEditableActualCost */,
	                                       SkipValue /* CalcEveryTime */,
	                                       SkipValue /* CalcInsRowsInHiddenTasks */,
	                                       SkipValue /* CalcLinkFixedToFixed */,
	                                       SkipValue /* CalcMoveRemainingToResume */,
	                                       SkipValue /* CalcMulitpleCritPaths */,
	                                       SkipValue /* CalcMatchProjWithTeamMethod */);
                
                foreach (Task t in filteredTasks)
                {
                    if (t != null)
                    {
                        try
                        {
                            // Tasks the plugin marked are set to Marked. Other tasks are cleared
                            // unless their Project string starts with "<>\\", in which case their
                            // flag is left as it is. A COMException on one task is recorded and
                            // the loop moves on.
                            if (markedTaskDict.ContainsKey(t.UniqueID))
                            {
                                t.Marked = true;
                            }
                            else
                            {
                                if (t.Project.Substring(0, 3) != "<>\\")
                                {
                                    t.Marked = false;
                                }
                            }
                        }
                        catch (System.Runtime.InteropServices.COMException)
                        {
                            errorTasks.Add(new ErrorTasks(t.UniqueID, t.Project, t.Name));
                        }
                    }
                }
            }
            finally
            {
                if (oldCalc == PjCalculation.pjAutomatic)
                {
                    app.OptionsCalculation(true, missing, missing, missing, missing, missing, missing, missing, missing, missing);
                }
            }
            // Tasks that could not be updated are listed in a modal dialog before the filter is
            // applied.
            if(errorTasks.Count > 0)
            {
            	ErrorMarkingForm errorMarkingForm = new ErrorMarkingForm(errorTasks);
            	errorMarkingForm.ShowDialog();
            }
            RunMarkedTaskFilter();
            this.Cursor = Cursors.Default;
            this.TopLevelControl.Hide();
        }

        /// <summary>
        /// First tries to apply the filter; on failure it switches to the Gantt Chart view, logging
        /// any exception. It then creates the filter if Project lacks it and applies it.
        /// </summary>
        private void RunMarkedTaskFilter()
		{
		    String strMarkedTasks = "SPA: Marked Tasks";
		
		    try
			{
		        app.FilterApply(strMarkedTasks, false, "", "");
			}
		    catch(Exception)
		    {
		        try
				{
		            app.ViewApply("&Gantt Chart", missing, missing);
				}
		        catch(Exception ex)
                {
                    Globals.Log.WriteLogLine(LogType.Error, "Exception in ViewApply");
                    Globals.Log.WriteLogLine(LogType.Error, ex.Message);
                    Globals.Log.WriteLogLine(LogType.Error, ex.StackTrace);
                }
            }
		
		    if(!ProjectUtils.FilterExists(app, strMarkedTasks))
		    {
		        // The filter keeps tasks whose Marked field equals 1, that is, the tasks flagged
		        // by BelrovelFilter.
		        app.FilterEdit(strMarkedTasks, true, true, true, false, "", "Marked", "", "equals", 1, "And", false, false);
		    }
		    app.FilterApply(strMarkedTasks, false, "", "");
		}
        
        /// <summary>
        /// Shows the criterion's description and name, then returns focus to the task link.
        /// </summary>
        private void infoButtonClicked(object sender, System.EventArgs e)
        {
        	HelpForm help = new HelpForm();
			help.Show(crit.Description, crit.Name);
        	if(focusControl != null)
				focusControl.Focus();
        }
        
        /// <summary>
        /// Shows the additional information stored in the sender's Tag in a modal dialog, then
        /// returns focus to the task link.
        /// </summary>
        private void additionalInfoButtonClicked(object sender, System.EventArgs e)
        {
        	Button button = (Button)sender;
        	AdditionalInformation ai = new AdditionalInformation();
        	ai.AdditionalInfo = button.Tag.ToString();
        	ai.ShowDialog();
        	if(focusControl != null)
				focusControl.Focus();
        }
        
        /// <summary>
        /// Raised from the edit button, with event data built from this strip's criterion.
        /// </summary>
        public delegate void ScoreStripEditEventHandler(object source, ScoreStripEditEventArgs e);
		public event ScoreStripEditEventHandler Edit;
    
		/// <summary>
		/// Raised only when there are subscribers; the console message and the focus reset happen
		/// either way.
		/// </summary>
		private void editButtonClicked(object sender, EventArgs e)
		{
			if (Edit != null)
			{
				// Invokes the delegates.
				ScoreStripEditEventArgs args = new ScoreStripEditEventArgs(crit);
           		Edit(this, args);
			}
			Console.WriteLine("Edit button was clicked!");
        	if(focusControl != null)
				focusControl.Focus();
		}
		void ScoreStrip_Load(object sender, EventArgs e)
		{
			
		}
	}
}
