/*
 * A fixed-size dialog that lists the tasks passed to its constructor under a fixed explanation,
 * one row each with UID, project and name columns. The rows are built once in the constructor, and
 * OK closes the dialog.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace spalib.gui.scorecard
{
    /// <summary>
    /// Lists the tasks that could not be marked, so the filter of marked tasks leaves them out.
    /// </summary>
    public class ErrorMarkingForm : Form
    {
        public ErrorMarkingForm(List<ErrorTasks> errorTasks)
        {
            Label label = new Label();
            label.Text = "The following tasks could not be marked and are not shown by the filter:";
            label.Location = new Point(12, 9);
            label.Size = new Size(456, 20);

            ListView list = new ListView();
            list.View = View.Details;
            list.Location = new Point(12, 32);
            list.Size = new Size(456, 200);
            list.Columns.Add("UID", 60);
            list.Columns.Add("Project", 150);
            list.Columns.Add("Name", 240);
            // Rows follow the order of the given list. An empty list gives only the headers, and a
            // null list throws here.
            foreach (ErrorTasks task in errorTasks)
            {
                list.Items.Add(new ListViewItem(new string[] { task.UID.ToString(), task.Project, task.Name }));
            }

            Button buttonOK = new Button();
            buttonOK.Text = "OK";
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.Location = new Point(393, 240);

            // As the accept button, OK also closes the dialog when the user presses Enter.
            this.AcceptButton = buttonOK;
            this.ClientSize = new Size(480, 275);
            this.Controls.Add(label);
            this.Controls.Add(list);
            this.Controls.Add(buttonOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = Globals.ApplicationTitle;
        }
    }
}
