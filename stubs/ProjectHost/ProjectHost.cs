// Example host standing in for Microsoft Project, which is not on this machine. It opens a schedule
// in the Project stand-in, loads one add-in as Project does (SPALoader.Connect, or spa.AddinModule
// on Add-in Express), shows the host's command bars with the add-in's buttons and the tasks that
// the current filter shows, and unloads the add-in when its window closes.
//
//   ProjectHost [SPALoader|spa] [schedule.xml]
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Extensibility;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.MSProject;

namespace ProjectHost
{
    /// <summary>
    /// Only "spa" as the first argument loads spa.AddinModule; anything else, or nothing, loads
    /// SPALoader.Connect, and a schedule is opened only from the second argument. The add-in gets
    /// OnConnection and OnStartupComplete on load, and OnBeginShutdown and OnDisconnection after
    /// FileClose. A 300 ms timer redraws the toolbar or task list only when a key built from button
    /// captions and enabled flags, or from the filter, task IDs and marks, changes; selecting one
    /// row selects that row, counted from 1, in the host.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            ApplicationClass app = new ApplicationClass();
            if (args.Length > 1)
                app.FileOpen(args[1]);
            IDTExtensibility2 addIn = args.Length > 0 && args[0] == "spa" ? (IDTExtensibility2)new spa.AddinModule() : new SPALoader.Connect();
            System.Windows.Forms.Application.Run(new HostForm(app, addIn));
        }
    }

    class HostForm : Form
    {
        private readonly _MSProject app;
        private readonly IDTExtensibility2 addIn;
        private readonly ToolStrip bars = new ToolStrip();
        private readonly ListView taskList = new ListView();
        private readonly StatusStrip status = new StatusStrip();
        private readonly Timer refresh = new Timer();
        private string shownBars = "", shownTasks = "";

        public HostForm(_MSProject app, IDTExtensibility2 addIn)
        {
            this.app = app;
            this.addIn = addIn;
            Text = "Microsoft Project (stand-in)" + (app.ActiveProject == null ? "" : " - " + app.ActiveProject.Name);
            ClientSize = new Size(900, 500);
            taskList.Dock = DockStyle.Fill;
            taskList.View = View.Details;
            taskList.FullRowSelect = true;
            taskList.HideSelection = false;
            foreach (string column in new[] { "ID", "Name", "Start", "Finish", "Duration", "% Complete", "Predecessors", "Marked" })
                taskList.Columns.Add(column, column == "Name" ? 200 : 100);
            taskList.SelectedIndexChanged += delegate
            {
                if (taskList.SelectedIndices.Count == 1)
                    app.SelectRow(taskList.SelectedIndices[0] + 1);
            };
            status.Items.Add("");
            Controls.Add(taskList);
            Controls.Add(bars);
            Controls.Add(status);
            refresh.Interval = 300;
            refresh.Tick += delegate { ShowBars(); ShowTasks(); };
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Array custom = new object[0];
            addIn.OnConnection(app, ext_ConnectMode.ext_cm_Startup, null, ref custom);
            addIn.OnStartupComplete(ref custom);
            ShowBars();
            ShowTasks();
            refresh.Start();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            refresh.Stop();
            Array custom = new object[0];
            app.FileClose();
            addIn.OnBeginShutdown(ref custom);
            addIn.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
            base.OnFormClosed(e);
        }

        /// <summary>One toolbar item per command bar button; a click runs the button.</summary>
        private void ShowBars()
        {
            List<CommandBarButton> buttons = app.CommandBars.All.Where(b => b.Visible)
                .SelectMany(b => Enumerable.Range(1, b.Controls.Count).Select(i => (CommandBarButton)b.Controls[i])).ToList();
            string now = string.Join("|", buttons.Select(b => b.Caption + b.Enabled));
            if (now == shownBars)
                return;
            shownBars = now;
            bars.Items.Clear();
            foreach (CommandBarButton button in buttons)
            {
                CommandBarButton target = button;
                ToolStripButton item = new ToolStripButton(button.Caption, button.Face, delegate { target.Execute(); });
                item.ToolTipText = button.TooltipText;
                item.Enabled = button.Enabled;
                bars.Items.Add(item);
            }
        }

        /// <summary>The tasks the current filter shows, as Project's sheet shows them.</summary>
        private void ShowTasks()
        {
            List<Task> tasks = app.ShownTasks;
            string filter = app.ActiveProject == null ? "no project open" : "Filter: " + app.ActiveProject.CurrentFilter;
            string now = filter + string.Join("|", tasks.Select(t => t.UniqueID + "" + t.Marked));
            if (now == shownTasks)
                return;
            shownTasks = now;
            status.Items[0].Text = filter;
            taskList.Items.Clear();
            foreach (Task task in tasks)
            {
                taskList.Items.Add(new ListViewItem(new[] { task.ID.ToString(), task.Name, Date(task.Start), Date(task.Finish),
                    ((int)task.Duration / 480.0) + " days", task.PercentComplete + "%", task.Predecessors, (bool)task.Marked ? "Yes" : "" }));
            }
        }

        private static string Date(object date)
        {
            return date is DateTime ? ((DateTime)date).ToString("ddd dd/MM/yy") : date.ToString();
        }
    }
}
