/*
 * A fixed dialog that asks for a license key. The label above the text box shows a prompt the
 * caller can replace, OK and Cancel close the dialog with the matching DialogResult, and the order
 * link opens the page named in the application settings.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace spalib.gui.license
{
    /// <summary>
    /// Asks for a license key. Prompt says why a key is asked for, or why the last one was
    /// refused; OK hands EnteredKey to KeyManager.
    /// </summary>
    public class EnterLicenseKeyForm : Form
    {
        private const string DefaultPrompt = "Please enter your Belrovel Project Analyzer license key:";

        private Label labelPrompt;
        private TextBox textBoxKey;
        private Button buttonOK;
        private Button buttonCancel;
        private LinkLabel linkOrder;

        public EnterLicenseKeyForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.labelPrompt = new Label();
            this.textBoxKey = new TextBox();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.linkOrder = new LinkLabel();
            this.SuspendLayout();
            // 
            // labelPrompt
            // 
            this.labelPrompt.Location = new System.Drawing.Point(12, 9);
            this.labelPrompt.Name = "labelPrompt";
            this.labelPrompt.Size = new System.Drawing.Size(370, 45);
            this.labelPrompt.Text = DefaultPrompt;
            // 
            // textBoxKey
            // 
            this.textBoxKey.Location = new System.Drawing.Point(12, 57);
            this.textBoxKey.Name = "textBoxKey";
            this.textBoxKey.Size = new System.Drawing.Size(370, 20);
            this.textBoxKey.TabIndex = 0;
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(226, 90);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(307, 90);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            // 
            // linkOrder
            // 
            this.linkOrder.AutoSize = true;
            this.linkOrder.Location = new System.Drawing.Point(12, 95);
            this.linkOrder.Name = "linkOrder";
            this.linkOrder.Text = "Order a license key";
            this.linkOrder.LinkClicked += delegate { OpenOrderURL(); };
            // 
            // EnterLicenseKeyForm
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(394, 125);
            this.Controls.Add(this.labelPrompt);
            this.Controls.Add(this.textBoxKey);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.linkOrder);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EnterLicenseKeyForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Enter License Key";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// The text above the key box; an empty prompt asks for the key.
        /// </summary>
        public string Prompt
        {
            get { return labelPrompt.Text; }
            // A null or empty value puts the default prompt back, so the label does not go blank.
            set { labelPrompt.Text = string.IsNullOrEmpty(value) ? DefaultPrompt : value; }
        }

        public string EnteredKey
        {
            // Trimming drops any spaces or line breaks around a pasted key.
            get { return textBoxKey.Text.Trim(); }
        }

        /// <summary>
        /// Opens the order page named in the settings.
        /// </summary>
        public static void OpenOrderURL()
        {
            try
            {
                Process.Start(spalib.Properties.Settings.Default.OrderURL);
            }
            catch (Exception ex)
            {
                // Any exception from starting the URL is logged as an error and not rethrown, so a
                // failed launch does not escape the link's click handler.
                Globals.Log.WriteLogLine(LogType.Error, "Could not open the order page: " + ex.Message);
            }
        }
    }
}
