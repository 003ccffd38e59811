/*
 * A fixed-size dialog that shows a progress bar, a status text and a Cancel button while an
 * analysis runs. The ManualResetEvent passed to the constructor is set at the end of Load, so code
 * holding the same event can wait until the form is up before sending updates. UpdateProgress
 * changes the text, maximum and value only while the form is visible. Text given to ProgressText
 * beforehand is kept and put on the label at Load. Cancel disables itself, shows a "Cancelling"
 * label and raises ScoringCancelled.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Threading;

using spalib.scorecard;
using VeltaRen;

namespace spalib.gui
{
    public class ProgressForm : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelProgressReport;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label labelCancel;

        /// <summary>
        /// Set to true by the Cancel button and never reset in this form.
        /// </summary>
        private bool cancelled;

        public delegate void ScoringCancelledDelegate();
        /// <summary>
        /// Raised from the Cancel click. The button disables itself first, so one form raises it at
        /// most once.
        /// </summary>
        public event ScoringCancelledDelegate ScoringCancelled;

        /// <summary>
        /// Set at the end of Load. It may be null, and Load then skips it.
        /// </summary>
        private System.Threading.ManualResetEvent resetEvent;

        private bool hadError;
        private string lastError;

        private System.Collections.Generic.List<Score> scores;

        /// <summary>
        /// Holds the last text given to ProgressText, so it can be applied at Load if it arrived
        /// while the label was not yet showing.
        /// </summary>
        private string progressText;
        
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
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.label1 = new System.Windows.Forms.Label();
            this.labelProgressReport = new System.Windows.Forms.Label();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelCancel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(12, 73);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(347, 23);
            this.progressBar1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(145, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Project Analysis in Progress...";
            // 
            // labelProgressReport
            // 
            this.labelProgressReport.Location = new System.Drawing.Point(12, 37);
            this.labelProgressReport.Name = "labelProgressReport";
            this.labelProgressReport.Size = new System.Drawing.Size(347, 33);
            this.labelProgressReport.TabIndex = 2;
            this.labelProgressReport.Text = "Processing";
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(284, 102);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // labelCancel
            // 
            this.labelCancel.AutoSize = true;
            this.labelCancel.Location = new System.Drawing.Point(194, 110);
            this.labelCancel.Name = "labelCancel";
            this.labelCancel.Size = new System.Drawing.Size(68, 13);
            this.labelCancel.TabIndex = 4;
            this.labelCancel.Text = "Cancelling ...";
            this.labelCancel.Visible = false;
            // 
            // ProgressForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(371, 132);
            this.Controls.Add(this.labelCancel);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.labelProgressReport);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.progressBar1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Project Analysis in Progress...";
            this.Load += new System.EventHandler(this.ProgressForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        public bool HadError
        {
            get { return hadError; }
        }

        public string LastError
        {
            get { return lastError; }
        }

        public System.Collections.Generic.List<Score> Scores
        {
            get { return scores; }
            set { scores = value; }
        }

        /// <summary>
        /// The event is stored before InitializeComponent, so it is in place before Load can run.
        /// </summary>
        public ProgressForm(System.Threading.ManualResetEvent resetEvent)
        {
            this.resetEvent = resetEvent;

            InitializeComponent();
        }

        /// <summary>
        /// The maximum value of the progress bar.
        /// </summary>
        public int Maximum
        {
            get
            {
                return progressBar1.Maximum;
            }
            set
            {
                progressBar1.Maximum = value;
            }
        }

        public string ProgressText ///<summary>The text displayed in the label above the progress bar.</summary>
        {
            get
            {
                return progressText;
            }
            set
            {
                // A label on a form that has not been shown reports Visible as false, so early
                // text is only stored here.
                if (labelProgressReport.Visible)
                { 
                    this.labelProgressReport.Text = value;
                }
                progressText = value; // save in case the form isn't visible.
            }
        }

        public int Complete
        {
            get
            {
                return progressBar1.Value;
            }

            set
            {
                // ProgressBar throws if the value is outside Minimum..Maximum. This is why
                // UpdateProgress sets Maximum before Complete: for count 150 and maximum 200 while
                // the bar's maximum is still 100, the other order would throw.
                progressBar1.Value = value;
            }
        }
     
        #region Private Methods

        /// <summary>
        /// Runs on each Load and resets hadError. It is the only place where resetEvent is
        /// signalled.
        /// </summary>
        private void ProgressForm_Load(object sender, System.EventArgs e)
        {
            hadError = false;
            this.Complete = 0;
            // A text set before the form was shown is put on the label now.
            if (progressText != null)
                this.labelProgressReport.Text = progressText;

            this.BringToFront();

            if (resetEvent != null)
            {
                // Signalled last, so a waiter resumes only after the bar is zeroed and the stored
                // text is shown.
                resetEvent.Set();
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Calls made while the form is hidden are dropped entirely, including the text.
        /// </summary>
        public void UpdateProgress(int count, int maximum, string progressText)
        {
            if (this.Visible)
            {
                this.ProgressText = progressText;
                this.Maximum = maximum;
                this.Complete = count;

            }
        }

        #endregion

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            buttonCancel.Enabled = false;
            cancelled = true;
            // Shown before the event is raised, so the label is visible while the handlers run.
            labelCancel.Visible = true;     // The display the "cancelling ..." label.

            if (null != ScoringCancelled)
            {
                ScoringCancelled();
            }
        }
    }
}
