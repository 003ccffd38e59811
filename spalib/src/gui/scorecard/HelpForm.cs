/*
 * A modeless, read-only text window filled with tooltip colours. Show(text, title) sets the
 * caption and the text, then displays the window.
 */
using System.Drawing;
using System.Windows.Forms;

namespace spalib.gui.scorecard
{
    /// <summary>
    /// Shows a criteria's description in a window of its own.
    /// </summary>
    public class HelpForm : Form
    {
        private TextBox textBoxHelp;

        public HelpForm()
        {
            this.textBoxHelp = new TextBox();
            this.textBoxHelp.Dock = DockStyle.Fill;
            this.textBoxHelp.Multiline = true;
            this.textBoxHelp.ReadOnly = true;
            this.textBoxHelp.ScrollBars = ScrollBars.Vertical;
            this.textBoxHelp.BackColor = SystemColors.Info;
            this.ClientSize = new Size(400, 200);
            this.Controls.Add(this.textBoxHelp);
            this.StartPosition = FormStartPosition.CenterParent;
        }

        public void Show(string text, string title)
        {
            this.Text = title;
            // A multiline TextBox needs CRLF to break lines, so CRLF is first turned into LF so
            // that the second pass does not double it. For example, "a\r\nb\nc" becomes
            // "a\r\nb\r\nc", and null shows as empty.
            this.textBoxHelp.Text = text == null ? "" : text.Replace("\r\n", "\n").Replace("\n", "\r\n");
            this.Show();
        }
    }
}
