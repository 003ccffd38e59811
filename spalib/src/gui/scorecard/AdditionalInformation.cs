/*
 * A resizable window that shows read-only text handed in through AdditionalInfo. The box grows
 * with the form, and the OK button closes the dialog with DialogResult.OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace spalib.gui.scorecard
{
    /// <summary>
    /// Shows what a criteria plug-in reported beside its score, such as the tasks it found out of
    /// sequence.
    /// </summary>
    public class AdditionalInformation : Form
    {
        private TextBox textBoxInfo;
        private Button buttonOK;

        public AdditionalInformation()
        {
            this.textBoxInfo = new TextBox();
            this.buttonOK = new Button();
            this.textBoxInfo.Location = new Point(12, 12);
            this.textBoxInfo.Size = new Size(476, 220);
            // Anchoring to all four edges keeps the 12-pixel margins as the window is resized,
            // while the button's bottom-right anchor keeps it below the box.
            this.textBoxInfo.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxInfo.Multiline = true;
            // ReadOnly stops the user from editing the text but still lets them select and copy
            // it.
            this.textBoxInfo.ReadOnly = true;
            this.textBoxInfo.ScrollBars = ScrollBars.Both;
            this.buttonOK.Text = "OK";
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Location = new Point(413, 240);
            this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.AcceptButton = this.buttonOK;
            this.ClientSize = new Size(500, 275);
            this.Controls.Add(this.textBoxInfo);
            this.Controls.Add(this.buttonOK);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Additional Information";
        }

        public string AdditionalInfo
        {
            get { return textBoxInfo.Text; }
            // Setting the property replaces the whole text rather than appending to it.
            set { textBoxInfo.Text = value; }
        }
    }
}
