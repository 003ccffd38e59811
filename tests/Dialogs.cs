using System;
using System.Linq;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>Answers the windows a call opens, as a user would: while the call runs, a timer
    /// offers every open form to the answer until it returns true.</summary>
    static class Dialogs
    {
        public static void Answer(Func<Form, bool> answer, Action call)
        {
            Timer timer = new Timer { Interval = 50 };
            bool busy = false;
            timer.Tick += delegate
            {
                if (busy)
                    return;
                busy = true;
                try
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        if (form.Visible && answer(form))
                            return;
                    }
                }
                finally { busy = false; }
            };
            timer.Start();
            try { call(); }
            finally { timer.Dispose(); }
        }

        /// <summary>Clicks the button with this text on the form, if it has one.</summary>
        public static bool Click(Form form, string text)
        {
            Button button = All(form).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == text && b.Enabled);
            if (button == null)
                return false;
            button.PerformClick();
            return true;
        }

        /// <summary>Clicks a link label's link.</summary>
        public static void ClickLink(LinkLabel link)
        {
            typeof(LinkLabel).GetMethod("OnLinkClicked", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
        }

        /// <summary>The text of a message box.</summary>
        public static string Message(Form box)
        {
            return string.Join("\n", box.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(box)).Where(t => !string.IsNullOrEmpty(t)));
        }

        /// <summary>Runs the call with a help viewer that notes the pages it is asked to open,
        /// and returns them.</summary>
        public static string[] HelpPages(Action call)
        {
            string log = System.IO.Path.GetTempFileName();
            string viewer = log + ".sh";
            System.IO.File.WriteAllText(viewer, "#!/bin/sh\necho \"$1\" >> " + log + "\n");
            System.Diagnostics.Process.Start("chmod", "+x " + viewer).WaitForExit();
            Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", viewer);
            try
            {
                call();
                System.Threading.Thread.Sleep(500);
                return System.IO.File.ReadAllLines(log);
            }
            finally
            {
                Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", null);
                System.IO.File.Delete(viewer);
                System.IO.File.Delete(log);
            }
        }

        /// <summary>Saves under this path, if the form is a Save As dialog.</summary>
        public static bool SaveAs(Form form, string path)
        {
            if (form.Text != "Save As")
                return false;
            All(form).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            return Click(form, "Save");
        }

        public static System.Collections.Generic.IEnumerable<Control> All(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in All(child))
                    yield return grandChild;
            }
        }
    }
}
