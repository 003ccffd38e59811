/*
 * Provides a Windows Forms panel, exposed through the application's IDocument interface, that
 * finds the longest paths through the active Microsoft Project schedule and shows them as an HTML
 * report. The constructor restores the last-used choices from application settings and picks up a
 * single selected task. calculate stores those choices and runs a CriticalPath object between the
 * chosen start and end. For fewer than 1000 paths it writes an HTML file to the data folder and
 * loads it into the embedded browser. Clicking a path's task-count link is caught by the browser's
 * Navigating handler, which marks that path's tasks in Project, applies a Marked-tasks filter and
 * hides the tool.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using MSProject = Microsoft.Office.Interop.MSProject;

using PowerPoint = Microsoft.Office.Interop.PowerPoint;

using spalib.gui;
using spalib.gui.scorecard;

namespace spalib.tools.criticalpath {

    /// <summary>
    /// Of the IDocument capabilities, only printing is reported as available: every other Can query
    /// returns false, and the matching callbacks have empty bodies.
    /// </summary>
    public class LongestPathTool : UserControl, IDocument {

        private System.ComponentModel.IContainer components = null;
        private Label label1;
        private GroupBox gbStep1;
        private RadioButton rbStartDate;
        private RadioButton rbStartOfProject;
        private DateTimePicker dtPickerStart;
        private GroupBox gbStep2;
        private DateTimePicker dtPickerEnd;
        private RadioButton rbEndDate;
        private RadioButton rbEndOfProject;
        private GroupBox gbStep3;
        private CheckBox cbUseBaseline;
        private Button btnCalculate;
        private TextBox textBoxMessages;
        private Label label2;
        private WebBrowser webBrowserLongestPath;
        private LinkLabel linkHelp;
        private Label labelSelectedTask;
        private RadioButton rbTask;
        private CheckBox cbShowOnePath;
        private Label labelPercent;
        private Timer displayTimer;

        /// <summary>
        /// Passed for each optional argument of OptionsCalculation, so that only the first
        /// argument, the automatic-calculation flag, is given.
        /// </summary>
        private object missing = Type.Missing;   // used for MSP COM calls

        private String displayName;
        private String internalName;
        private MSProject.Project project;
        /// <summary>
        /// Calculator from the latest run, created anew by each calculate call and read afterwards
        /// by the report builder, the path filter and the status timer.
        /// </summary>
        private CriticalPath cp;
        /// <summary>
        /// Paths from the latest run that found fewer than 1000 paths; the report numbers them from
        /// 1, and filter indexes this list with that number minus one.
        /// </summary>
        private List<List<String>> paths;
        /// <summary>
        /// Set only in the constructor, and only when exactly one task was selected in Project at
        /// that moment; activeTask then holds that task.
        /// </summary>
        bool haveActiveTask;
        MSProject.Task activeTask;

        /// <summary>
        /// Clean up any resources being used
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Create and lay out the controls of the form
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.label1 = new Label();
            this.gbStep1 = new GroupBox();
            this.dtPickerStart = new DateTimePicker();
            this.rbStartDate = new RadioButton();
            this.rbStartOfProject = new RadioButton();
            this.gbStep2 = new GroupBox();
            this.labelSelectedTask = new Label();
            this.rbTask = new RadioButton();
            this.dtPickerEnd = new DateTimePicker();
            this.rbEndDate = new RadioButton();
            this.rbEndOfProject = new RadioButton();
            this.gbStep3 = new GroupBox();
            this.cbShowOnePath = new CheckBox();
            this.cbUseBaseline = new CheckBox();
            this.btnCalculate = new Button();
            this.textBoxMessages = new TextBox();
            this.label2 = new Label();
            this.webBrowserLongestPath = new WebBrowser();
            this.linkHelp = new LinkLabel();
            this.labelPercent = new Label();
            this.displayTimer = new Timer(this.components);
            this.gbStep1.SuspendLayout();
            this.gbStep2.SuspendLayout();
            this.gbStep3.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new Point(8, 16);
            this.label1.Name = "label1";
            this.label1.Size = new Size(155, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "Longest Path Tool";
            // 
            // gbStep1
            // 
            this.gbStep1.Controls.Add(this.dtPickerStart);
            this.gbStep1.Controls.Add(this.rbStartDate);
            this.gbStep1.Controls.Add(this.rbStartOfProject);
            this.gbStep1.Location = new Point(12, 54);
            this.gbStep1.Name = "gbStep1";
            this.gbStep1.Size = new Size(290, 100);
            this.gbStep1.TabIndex = 1;
            this.gbStep1.TabStop = false;
            this.gbStep1.Text = "Step 1: Select Starting Point";
            // 
            // dtPickerStart
            // 
            this.dtPickerStart.Location = new Point(76, 42);
            this.dtPickerStart.Name = "dtPickerStart";
            this.dtPickerStart.Size = new Size(200, 20);
            this.dtPickerStart.TabIndex = 2;
            // 
            // rbStartDate
            // 
            this.rbStartDate.AutoSize = true;
            this.rbStartDate.Location = new Point(19, 42);
            this.rbStartDate.Name = "rbStartDate";
            this.rbStartDate.Size = new Size(51, 17);
            this.rbStartDate.TabIndex = 1;
            this.rbStartDate.TabStop = true;
            this.rbStartDate.Text = "Date:";
            this.rbStartDate.UseVisualStyleBackColor = true;
            // 
            // rbStartOfProject
            // 
            this.rbStartOfProject.AutoSize = true;
            this.rbStartOfProject.Checked = true;
            this.rbStartOfProject.Location = new Point(19, 19);
            this.rbStartOfProject.Name = "rbStartOfProject";
            this.rbStartOfProject.Size = new Size(113, 17);
            this.rbStartOfProject.TabIndex = 0;
            this.rbStartOfProject.TabStop = true;
            this.rbStartOfProject.Text = "Start of the Project";
            this.rbStartOfProject.UseVisualStyleBackColor = true;
            // 
            // gbStep2
            // 
            this.gbStep2.Controls.Add(this.labelSelectedTask);
            this.gbStep2.Controls.Add(this.rbTask);
            this.gbStep2.Controls.Add(this.dtPickerEnd);
            this.gbStep2.Controls.Add(this.rbEndDate);
            this.gbStep2.Controls.Add(this.rbEndOfProject);
            this.gbStep2.Location = new Point(313, 54);
            this.gbStep2.Name = "gbStep2";
            this.gbStep2.Size = new Size(288, 154);
            this.gbStep2.TabIndex = 2;
            this.gbStep2.TabStop = false;
            this.gbStep2.Text = "Step 2: Select Ending Point";
            // 
            // labelSelectedTask
            // 
            this.labelSelectedTask.AutoSize = true;
            this.labelSelectedTask.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelSelectedTask.Location = new Point(36, 88);
            this.labelSelectedTask.MaximumSize = new Size(230, 0);
            this.labelSelectedTask.Name = "labelSelectedTask";
            this.labelSelectedTask.Size = new Size(19, 13);
            this.labelSelectedTask.TabIndex = 4;
            this.labelSelectedTask.Text = "   ";
            // 
            // rbTask
            // 
            this.rbTask.AutoSize = true;
            this.rbTask.Location = new Point(19, 67);
            this.rbTask.Name = "rbTask";
            this.rbTask.Size = new Size(97, 17);
            this.rbTask.TabIndex = 3;
            this.rbTask.TabStop = true;
            this.rbTask.Text = "Selected Task:";
            this.rbTask.UseVisualStyleBackColor = true;
            // 
            // dtPickerEnd
            // 
            this.dtPickerEnd.Location = new Point(76, 43);
            this.dtPickerEnd.Name = "dtPickerEnd";
            this.dtPickerEnd.Size = new Size(200, 20);
            this.dtPickerEnd.TabIndex = 2;
            // 
            // rbEndDate
            // 
            this.rbEndDate.AutoSize = true;
            this.rbEndDate.Location = new Point(19, 43);
            this.rbEndDate.Name = "rbEndDate";
            this.rbEndDate.Size = new Size(51, 17);
            this.rbEndDate.TabIndex = 1;
            this.rbEndDate.TabStop = true;
            this.rbEndDate.Text = "Date:";
            this.rbEndDate.UseVisualStyleBackColor = true;
            // 
            // rbEndOfProject
            // 
            this.rbEndOfProject.AutoSize = true;
            this.rbEndOfProject.Checked = true;
            this.rbEndOfProject.Location = new Point(19, 19);
            this.rbEndOfProject.Name = "rbEndOfProject";
            this.rbEndOfProject.Size = new Size(110, 17);
            this.rbEndOfProject.TabIndex = 0;
            this.rbEndOfProject.TabStop = true;
            this.rbEndOfProject.Text = "End of the Project";
            this.rbEndOfProject.UseVisualStyleBackColor = true;
            // 
            // gbStep3
            // 
            this.gbStep3.Controls.Add(this.cbShowOnePath);
            this.gbStep3.Controls.Add(this.cbUseBaseline);
            this.gbStep3.Location = new Point(616, 54);
            this.gbStep3.Name = "gbStep3";
            this.gbStep3.Size = new Size(158, 154);
            this.gbStep3.TabIndex = 3;
            this.gbStep3.TabStop = false;
            this.gbStep3.Text = "Step 3: Options";
            // 
            // cbShowOnePath
            // 
            this.cbShowOnePath.AutoSize = true;
            this.cbShowOnePath.Location = new Point(19, 42);
            this.cbShowOnePath.Name = "cbShowOnePath";
            this.cbShowOnePath.Size = new Size(125, 17);
            this.cbShowOnePath.TabIndex = 1;
            this.cbShowOnePath.Text = "Show One Path Only";
            this.cbShowOnePath.UseVisualStyleBackColor = true;
            // 
            // cbUseBaseline
            // 
            this.cbUseBaseline.AutoSize = true;
            this.cbUseBaseline.Location = new Point(19, 19);
            this.cbUseBaseline.Name = "cbUseBaseline";
            this.cbUseBaseline.Size = new Size(123, 17);
            this.cbUseBaseline.TabIndex = 0;
            this.cbUseBaseline.Text = "Use Baseline Values";
            this.cbUseBaseline.UseVisualStyleBackColor = true;
            // 
            // btnCalculate
            // 
            this.btnCalculate.Location = new Point(12, 163);
            this.btnCalculate.Name = "btnCalculate";
            this.btnCalculate.Size = new Size(141, 23);
            this.btnCalculate.TabIndex = 4;
            this.btnCalculate.Text = "Calculate Longest Path";
            this.btnCalculate.UseVisualStyleBackColor = true;
            this.btnCalculate.Click += new EventHandler(this.btnCalculate_Click);
            // 
            // textBoxMessages
            // 
            this.textBoxMessages.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.textBoxMessages.Location = new Point(12, 215);
            this.textBoxMessages.Multiline = true;
            this.textBoxMessages.Name = "textBoxMessages";
            this.textBoxMessages.ScrollBars = ScrollBars.Both;
            this.textBoxMessages.Size = new Size(761, 75);
            this.textBoxMessages.TabIndex = 5;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(9, 195);
            this.label2.Name = "label2";
            this.label2.Size = new Size(51, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Progress:";
            // 
            // webBrowserLongestPath
            // 
            this.webBrowserLongestPath.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
            this.webBrowserLongestPath.Location = new Point(12, 296);
            this.webBrowserLongestPath.MinimumSize = new Size(20, 20);
            this.webBrowserLongestPath.Name = "webBrowserLongestPath";
            this.webBrowserLongestPath.Size = new Size(761, 233);
            this.webBrowserLongestPath.TabIndex = 7;
            this.webBrowserLongestPath.Navigating += new WebBrowserNavigatingEventHandler(this.webBrowserLongestPath_Navigating);
            // 
            // linkHelp
            // 
            this.linkHelp.AutoSize = true;
            this.linkHelp.Location = new Point(227, 21);
            this.linkHelp.Name = "linkHelp";
            this.linkHelp.Size = new Size(29, 13);
            this.linkHelp.TabIndex = 8;
            this.linkHelp.TabStop = true;
            this.linkHelp.Text = "Help";
            this.linkHelp.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkHelp_LinkClicked);
            // 
            // labelPercent
            // 
            this.labelPercent.AutoSize = true;
            this.labelPercent.Location = new Point(75, 195);
            this.labelPercent.Name = "labelPercent";
            this.labelPercent.Size = new Size(19, 13);
            this.labelPercent.TabIndex = 9;
            this.labelPercent.Text = "    ";
            // 
            // displayTimer
            // 
            this.displayTimer.Interval = 1000;
            this.displayTimer.Tick += new EventHandler(this.displayTimer_Tick);
            // 
            // LongestPathTool
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Info;
            this.Controls.Add(this.labelPercent);
            this.Controls.Add(this.linkHelp);
            this.Controls.Add(this.webBrowserLongestPath);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBoxMessages);
            this.Controls.Add(this.btnCalculate);
            this.Controls.Add(this.gbStep3);
            this.Controls.Add(this.gbStep2);
            this.Controls.Add(this.gbStep1);
            this.Controls.Add(this.label1);
            this.Name = "LongestPathTool";
            this.Size = new Size(787, 541);
            this.gbStep1.ResumeLayout(false);
            this.gbStep1.PerformLayout();
            this.gbStep2.ResumeLayout(false);
            this.gbStep2.PerformLayout();
            this.gbStep3.ResumeLayout(false);
            this.gbStep3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Constructor function for the LongestPathTool windows form object
        /// </summary>
        public LongestPathTool(MSProject._MSProject app) {
            // Must come first, because every statement below writes to controls that
            // InitializeComponent creates.
            this.InitializeComponent();
            this.cbUseBaseline.Checked = spalib.Properties.Settings.Default.LongestPathUseBaseline;
            this.cbShowOnePath.Checked = spalib.Properties.Settings.Default.LongestPathShowOnePath;
            // Each restored setting sits in its own try, so one failing read falls back to a
            // default without losing the others; for example, a stored date outside the picker's
            // MinDate to MaxDate range makes the Value setter throw, and today's date is used
            // instead.
            try {
                this.dtPickerStart.Value = spalib.Properties.Settings.Default.LongestPathStartDate;
            } catch (Exception) {
                this.dtPickerStart.Value = DateTime.Now;
            }
            try {
                this.dtPickerEnd.Value = spalib.Properties.Settings.Default.LongestPathEndDate;
            } catch (Exception) {
                this.dtPickerEnd.Value = DateTime.Now;
            }
            try {
                if (spalib.Properties.Settings.Default.LongestPathUseProjectStart)
                    this.rbStartOfProject.Checked = true;
                else
                    this.rbStartDate.Checked = true;
            } catch (Exception) {
                this.rbStartOfProject.Checked = true;
            }
            try {
                if (spalib.Properties.Settings.Default.LongestPathUseProjectEnd)
                    this.rbEndOfProject.Checked = true;
                else
                    this.rbEndDate.Checked = true;
            } catch (Exception) {
                this.rbEndOfProject.Checked = true;
            }

            // The project is captured once, so later calculations run against this project even if
            // another project becomes active in Project.
            this.project = app.ActiveProject;

            this.haveActiveTask = false;

            // The selected-task option is enabled only when exactly one task is selected; the
            // foreach with break just takes that single item from the COM collection.
            if ((null != app.ActiveSelection) && (null != app.ActiveSelection.Tasks) && (1 == app.ActiveSelection.Tasks.Count)) {
                this.haveActiveTask = true;
                foreach (MSProject.Task task in app.ActiveSelection.Tasks) {
                    this.activeTask = task;
                    break;
                }
                this.rbTask.Enabled = true;
                this.labelSelectedTask.Text = this.activeTask.Name;
            } else {
                this.rbTask.Enabled = false;
                this.labelSelectedTask.Text = "";
            }

            // If the saved choice was the selected task but no task is selected now, the end of
            // the project is used; if the saved choice was not the selected task, the radio choice
            // restored above is kept.
            try {
                if (this.haveActiveTask && spalib.Properties.Settings.Default.LongestPathUseSelectedTask)
                    this.rbTask.Checked = true;
                else if (spalib.Properties.Settings.Default.LongestPathUseSelectedTask)
                    this.rbEndOfProject.Checked = true;
            } catch (Exception) {
                this.rbEndOfProject.Checked = true;
            }

            // The timestamp makes internal names differ between tool instances opened in different
            // seconds.
            this.internalName = "Longest Path Tool: " + DateTime.Now.ToString();

        }

        /// <summary>
        /// Utility function to set the displayed name of the form
        /// </summary>
        public String DisplayName {
            get { return "Longest Path Tool"; }
            set { this.displayName = value; }
        }

        /// <summary>
        /// Utility function to set the internal name of the form
        /// </summary>
        public String InternalName {
            get { return this.internalName; }
            set { this.internalName = value; }
        }

        /// <summary>
        /// Utility function to determine if the form's contents can be saved
        /// </summary>
        public bool CanSave() {
            return false;
        }

        /// <summary>
        /// Utility function to determine if the form's contents can be printed
        /// </summary>
        public bool CanPrint() {
            return true;
        }

        /// <summary>
        /// Utility function to determine if the form's contents can be previewed 
        /// </summary>
        public bool CanPrintPreview() {
            return false;
        }

        /// <summary>
        /// Utility function to determine if the form's contents can be scored 
        /// </summary>
        public bool CanScore() {
            return false;
        }

        /// <summary>
        /// Utility function to determine if the form's contents can be exported into Excel
        /// </summary>
        public bool CanExportExcel() {
            return false;
        }

        /// <summary>
        /// Utility function to determine if the form's contents can be exported into PowerPoint
        /// </summary>
        public bool CanExportPowerPoint() {
            return false;
        }

        /// <summary>
        /// Utility function to determine if the form's contents can be copied 
        /// </summary>
        public bool CanCopy() {
            return false;
        }

        /// <summary>
        /// Utility function to determine if the form's contents can be edited 
        /// </summary>
        public bool CanEdit() {
            return false;
        }

        /// <summary>
        /// Callback function to update internal application settings 
        /// </summary>
        public void UpdateSettings() {
        }

        /// <summary>
        /// Callback function to save the contents of the form 
        /// </summary>
        public void Save() {
        }

        /// <summary>
        /// Callback function to print the contents of the form 
        /// </summary>
        public void Print(object sender, System.Drawing.Printing.PrintPageEventArgs e) {
            // The print-page arguments are ignored; the embedded browser prints the loaded report
            // itself.
            webBrowserLongestPath.Print();
        }

        /// <summary>
        /// Callback function to score the contents of the form 
        /// </summary>
        public void Score() {
            // none
        }

        /// <summary>
        /// Callback function to export the form's contents into an Excel file 
        /// </summary>
        public void ExportExcel(StreamWriter writer) {
        }

        /// <summary>
        /// Callback function to export the form's contents into a PowerPoint file 
        /// </summary>
        public void ExportPowerPoint(PowerPoint.Presentation objPres, string fileName) {
        }

        /// <summary>
        /// Callback function when the form's tab is deactivated in the userinterface 
        /// </summary>
        public void DeactivateDocument() {
        }

        /// <summary>
        /// Called when Longest Path Tool To Here was selected from the context menu
        /// </summary>
        public void calculateToTask() {
            // Passing true makes calculate switch to the selected-task end point when a single
            // task was selected as the tool opened.
            calculate(true);
        }

        /// <summary>
        /// Calculate the longest path
        /// </summary>
        public void calculate(bool fromProjectToolbar) {

            // Starts the one-second status refresh; it is switched off again on both the error
            // path and the success path below.
            this.displayTimer.Enabled = true;

            // Save the values before calculating, just in case
            spalib.Properties.Settings.Default.LongestPathUseBaseline = this.cbUseBaseline.Checked;
            spalib.Properties.Settings.Default.LongestPathShowOnePath = this.cbShowOnePath.Checked;
            spalib.Properties.Settings.Default.LongestPathStartDate = this.dtPickerStart.Value;
            spalib.Properties.Settings.Default.LongestPathEndDate = this.dtPickerEnd.Value;
            spalib.Properties.Settings.Default.LongestPathUseProjectStart = this.rbStartOfProject.Checked;
            spalib.Properties.Settings.Default.LongestPathUseProjectEnd = this.rbEndOfProject.Checked;
            spalib.Properties.Settings.Default.LongestPathUseSelectedTask = this.rbTask.Checked;

            // This override comes after the settings were stored, so a run started from
            // calculateToTask does not change the remembered end-point choice, although the radio
            // button changes on screen.
            if (fromProjectToolbar && this.haveActiveTask)
                this.rbTask.Checked = true;

            this.textBoxMessages.AppendText(DateTime.Now + "\r\n");
            this.textBoxMessages.AppendText("Calculating longest paths . . .\r\n");

            // A new calculator is built for each run, so no state carries over from earlier runs;
            // its two options are set before calculatePath is called.
            this.cp = new CriticalPath(this.project);
            cp.UseBaseline = this.cbUseBaseline.Checked;
            cp.ShowOnePath = this.cbShowOnePath.Checked;

            DateTime fromDate;
            // Start of the Project takes the project's own Start field; otherwise the date comes
            // from the start picker.
            if (this.rbStartOfProject.Checked)
                fromDate = (DateTime)this.project.Start;
            else
                fromDate = this.dtPickerStart.Value;

            DateTime toDate;
            if (this.rbEndOfProject.Checked)
                toDate = (DateTime)this.project.Finish;
            else if (this.rbEndDate.Checked)
                toDate = this.dtPickerEnd.Value;
            else
                toDate = (DateTime)this.activeTask.Finish;
            
            int rc = 0;
            // The selected-task option passes the task itself to calculatePath, while the
            // end-of-project and date options pass the date chosen above.
            if (this.rbTask.Checked) {
                rc = cp.calculatePath(fromDate, this.activeTask);
            } else {
                rc = cp.calculatePath(fromDate, toDate);
            }

            // Set before the return code is checked, so the label reads Complete after a failed
            // calculation too.
            this.labelPercent.Text = "Complete";

            // A non-zero return code counts as failure and the calculator's CalcError text is
            // shown; the browser and the stored paths from any earlier run are left untouched.
            if (0 != rc) {
                // error
                MessageBox.Show(cp.CalcError, Globals.ApplicationTitle);
                this.displayTimer.Enabled = false;
                return;
            }

            // success!
            this.displayTimer.Enabled = false;

            long total = cp.TotalPaths;
            String plural = "";
            if (1 != total) {
                plural = "s";
            }
            // The "#,0" format groups thousands, so 12345 shows as "12,345", and 0 as "0".
            this.textBoxMessages.AppendText("Found " + String.Format("{0:#,0}", total) + " path" + plural + ".\r\n");

            // At 1000 or more paths no report is built and the user is asked to rerun with one
            // path only; for example, 999 paths builds the report, while 1000 shows the message.
            if (total < 1000) {
                this.paths = cp.CriticalPaths;

                // buildReport reads this.paths and this.cp, so both must hold this run's results
                // before the call.
                String reportFile = buildReport(this.cbShowOnePath.Checked);
                // An empty name means the report could not be written, which has been said.
                if (reportFile != "") {
                    // Every run writes the same file name, so the complete refresh makes the
                    // browser reload the file rather than keep showing the earlier report.
                    this.webBrowserLongestPath.Url = new Uri(reportFile);
                    this.webBrowserLongestPath.Refresh(WebBrowserRefreshOption.Completely);
                }

                this.textBoxMessages.AppendText(DateTime.Now + "\r\n");

            } else {
                this.textBoxMessages.AppendText(DateTime.Now + "\r\n");
                String verb = "were";
                if (1 == total)
                    verb = "was";
                // total is at least 1000 here, so the "#,#" format always prints digits (1500
                // shows as "1,500") and the verb stays "were".
                String message = "There " + verb + " " + String.Format("{0:#,#}", total) + " path" + plural + " that were tied for the longest path.\r\n";
                message += "Please recalculate with the \"Show One Path Only\" option checked.";
                MessageBox.Show(message);
            }
        }

        /// <summary>
        /// Called when the Calculate button is clicked
        /// </summary>
        private void btnCalculate_Click(object sender, EventArgs e) {
            calculate(false);
        }

        /// <summary>
        /// Build the HTML report from the list of paths
        /// </summary>
        private String buildReport(bool showOnePath) {
            StringBuilder html = new StringBuilder();

            DateTime curTime = DateTime.Now;
            String fmtDateTime = curTime.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();

            html.AppendLine("<HTML>");
            html.AppendLine("<HEAD>");
            html.AppendLine("<TITLE>Belrovel Project Analyzer - Longest Path Tool - " + fmtDateTime + "</TITLE>");
            html.AppendLine("<meta http-equiv=\"expires\" content=\"-1\" />");
            // The stylesheet link is relative, so it resolves to spa.css beside the written report
            // file; writeFile copies spa.css into that folder.
            html.AppendLine("<link href=\"spa.css\" rel=\"stylesheet\" type=\"text/css\" media=\"all\" />");
            html.AppendLine("</HEAD>");
            html.AppendLine("<BODY>");
            html.AppendLine(fmtDateTime);
            html.AppendLine("<br>");
            // Project and task names are HTML-encoded so that characters such as < or & show as
            // text rather than being read as markup.
            html.AppendLine("Project File: <b>" + System.Net.WebUtility.HtmlEncode(project.Name) + "</b>");
            html.AppendLine("<p>");
            // paths.Count is the full count, even when showOnePath limits the tables to the first
            // path.
            html.AppendLine("Paths Found: <b>" + this.paths.Count + "</b>");
            html.AppendLine("<br />");
            // The length is in minutes of 8-hour days; integer division drops the remainder: a
            // length of 1440 shows 3 days, and 1500 shows 3.
            html.AppendLine("Duration: " + (this.cp.LongestPathLength / 480) + " days.");
            if (showOnePath)
                html.AppendLine("<br />(Only showing first path)");
            html.AppendLine("<p />");

            int pathNum = 1;

            foreach (List<String> path in this.paths) {

                // Converts the stored strings of one path back into Project tasks; filter makes
                // the same call for the path picked in this report.
                List<MSProject.Task> tasks = this.cp.taskListFromPath(path);

                String plural = "";
                if (1 != tasks.Count) {
                    plural = "s";
                }

                // The link target is a fixed data prefix followed by the path number, which
                // webBrowserLongestPath_Navigating reads back to pick the path to filter.
                html.AppendLine("Path #" + pathNum + ":" +
                    "  <a href=\"data:text/html;charset=utf-8," + pathNum + "\">" + tasks.Count + " task" + plural + "</a><br />");

                html.AppendLine("<table class=\"basic\" border=\"1\" cellspacing=\"0\" cellpadding=\"4\">");

                html.AppendLine("<tr>");
                html.AppendLine("<td>Project</td>");
                html.AppendLine("<td>ID</td>");
                html.AppendLine("<td>UID</td>");
                html.AppendLine("<td>Name</td>");
                html.AppendLine("</tr>");

                foreach (MSProject.Task task in tasks) {
                    html.AppendLine("<tr>");
                    html.AppendLine("<td>" + System.Net.WebUtility.HtmlEncode(Convert.ToString(task.Project)) + "</td>");
                    html.AppendLine("<td>" + task.ID + "</td>");
                    html.AppendLine("<td>" + task.UniqueID + "</td>");
                    html.AppendLine("<td>" + System.Net.WebUtility.HtmlEncode(Convert.ToString(task.Name)) + "</td>");
                    html.AppendLine("</tr>");
                }

                html.AppendLine("</table><p />");

                // With showOnePath set, only the first path's table is written before the loop
                // ends.
                if (showOnePath)
                    break;

                pathNum++;
            }

            html.AppendLine("</BODY>");
            html.AppendLine("</HTML>");

            return writeFile(html.ToString());
        }

        /// <summary>
        /// Write out the temporary file for the longest paths
        /// </summary>
        private static String writeFile(String html) {

            // The report always goes to one fixed file in the data folder, and the StreamWriter
            // overwrites it, so each run replaces the previous report.
            String path = Globals.DataFolder;
            String fileName = path + "\\longestpath.html";

            // The stylesheet is copied only when it is missing from the data folder and present in
            // the local install path; a failed copy is reported, but the report is still written,
            // just without its styling.
            if (!System.IO.File.Exists(path + "\\spa.css") && System.IO.File.Exists(Win32Helper.GetLocalPath("spa.css")))
                try {
                    System.IO.File.Copy(Win32Helper.GetLocalPath("spa.css"), path + "\\spa.css");
                } catch (Exception ex) {
                    MessageBox.Show("Could not copy file <" + Win32Helper.GetLocalPath("spa.css") + " to file <" + path + "\\spa.css>.  Error: <" + ex + ">",
                        Globals.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

            StreamWriter fs;
            try {
                // If the file cannot be opened there is nothing to close, so an empty name is
                // returned at once; calculate then skips loading the browser.
                fs = new StreamWriter(fileName);
            } catch (Exception) {
                MessageBox.Show("Could not create or open the longest path results file.", Globals.ApplicationTitle);
                return "";
            }

            // The finally closes the writer after both a successful and a failed write, so the
            // file handle is released before any empty name is returned.
            try {
                fs.WriteLine(html);
            } catch (Exception) {
                MessageBox.Show("Could not write to the longest path results file.", Globals.ApplicationTitle);
                return "";
            } finally {
                fs.Close();
            }

            return fileName;
        }

        /// <summary>
        /// Called when the browser is going to navigate to a link
        /// </summary>
        private void webBrowserLongestPath_Navigating(object sender, WebBrowserNavigatingEventArgs e) {
            Uri url = e.Url;
            String orig = url.OriginalString;

            // The report is loaded from a file whose name ends in .html, so those URLs must pass;
            // every other navigation is cancelled, and the data links carrying a path number
            // filter the path instead.
            if (!orig.EndsWith(".html"))
                e.Cancel = true;

            // Non-data URLs that were cancelled above are simply dropped.
            if (!orig.StartsWith("data"))
                return;

            // The path number follows the 29-character prefix, so
            // "data:text/html;charset=utf-8,12" yields "12", and path 12 is filtered.
            String sPath = orig.Substring(29);
            int pathNum = int.Parse(sPath);

            this.filter(pathNum);        
        }

        /// <summary>
        /// Filter the tasks in the path number
        /// </summary>
        private void filter(int pathNum) {

            // The wait cursor stays until the filter has been applied at the end of this method.
            this.Cursor = Cursors.WaitCursor;

            List<ErrorTasks> errtasks = new List<ErrorTasks>();   // keep track of errors
            
            // The current calculation mode is saved and automatic calculation is switched off
            // while Marked flags change; the finally switches it back on only if it was automatic
            // before, even when marking throws.
            MSProject.PjCalculation calculation = project.Application.Calculation;
            try {
                project.Application.OptionsCalculation(false, missing, missing, missing, missing, missing, missing, missing, missing, missing);

                // clear all tasks
                foreach (MSProject.Task task in project.Tasks) {
                    // Null entries in the Tasks collection are skipped, and a failure to clear one
                    // flag is ignored so that the rest are still cleared.
                    if ((null != task) && (0 == task.Subproject.Length)) {      // prevent inserted projects
                        try {
                            task.Marked = false;
                        } catch (Exception) {
                            // don't care
                        }
                    }
                }

                // pathNum is 1-based, as numbered in the report, so path 1 is index 0.
                List<String> path = this.paths[pathNum-1];
                List<MSProject.Task> tasks = this.cp.taskListFromPath(path);

                foreach (MSProject.Task task in tasks) {
                    if ((null != task) && (0 == task.Subproject.Length)) {      // prevent inserted projects
                        try {
                            task.Marked = true;
                        } catch (System.Runtime.InteropServices.COMException) {
                            errtasks.Add(new ErrorTasks(task.UniqueID, task.Project, task.Name));
                        }
                    }
                }

            } finally {
                if (MSProject.PjCalculation.pjAutomatic == calculation)
                    project.Application.OptionsCalculation(true, missing, missing, missing, missing, missing, missing, missing, missing, missing);
            }

            if (errtasks.Count > 0) {
                ErrorMarkingForm errForm = new ErrorMarkingForm(errtasks);
                errForm.ShowDialog();
            }

            // The filter leaves only the marked path's tasks visible in Project, and then the
            // window holding this tool is hidden.
            RunMarkedTaskFilter();
            this.Cursor = Cursors.Default;
            this.TopLevelControl.Hide();
        }

        /// <summary>
        /// Create and or run the "SPA: Marked Tasks" filter
        /// </summary>
        private void RunMarkedTaskFilter() {
            String filterName = "SPA: Marked Tasks";

            try {
                // Applying first covers the case where the filter already exists; a failure is
                // ignored because the filter is created below when missing.
                project.Application.FilterApply(filterName, false, "", "");
            } catch (Exception) {
                // filter may not exist
            }

            // verify the filter exists
            if (!ProjectUtils.FilterExists(project.Application, filterName)) {
                // create the filter
                project.Application.FilterEdit(filterName, true, true, true, false, "", "Marked", "", "equals", 1, "And", false, false);
            }

            // Applied again so the filter takes effect whether or not the first attempt succeeded,
            // including right after it has been created on the Marked field.
            project.Application.FilterApply(filterName, false, "", "");
        }

        /// <summary>
        /// Called when the status label timer has ticked
        /// </summary>
        private void displayTimer_Tick(object sender, EventArgs e) {
            // Fires every 1000 ms while displayTimer is enabled and copies the calculator's status
            // text into the progress label.
            ShowLabel(this.labelPercent, cp.Status);
        }

        /// <summary>
        /// Has the same signature as ShowLabel, so that ShowLabel can hand itself to the UI thread.
        /// </summary>
        delegate void ShowLabelDelegate(Label lbl, String msg);

        // some trickery to make updating the status panel work well
        private void ShowLabel(Label label, String msg) {
            // InvokeRequired required compares the thread ID of the  
            // calling thread to the thread ID of the creating thread.  
            // If these threads are different, it returns true.  
            if (this.InvokeRequired) {
                // BeginInvoke queues the call on the UI thread and EndInvoke waits for it to
                // finish, so the calling thread blocks until the label has been set.
                ShowLabelDelegate d = new ShowLabelDelegate(ShowLabel);
                IAsyncResult retVal = this.BeginInvoke(d, new object[] { label, msg });
                this.EndInvoke(retVal);
            }
            else {
                label.Text = msg;
                // Update repaints the control at once, so the new text shows even while the UI
                // thread stays busy.
                this.Update();
            }
        }

        /// <summary>
        /// Called when the HTML Help link is clicked
        /// </summary>
        private void linkHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            try {
                // The help page path is resolved under the local install folder; any failure is
                // written to the log as message and stack trace rather than shown to the user.
                String path = Win32Helper.GetLocalPath("help\\tools\\longestpath\\default.htm");
                Help.ShowHelp(null, path);
            } catch (Exception ex) {
                Globals.Log.WriteLogLine(LogType.Error, "Exception in linkHelp_LinkClicked");
                Globals.Log.WriteLogLine(LogType.Error, ex.Message);
                Globals.Log.WriteLogLine(LogType.Error, ex.StackTrace);
            }
        }

    }
}
