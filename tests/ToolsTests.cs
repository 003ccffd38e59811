/*
 * Tests the longest path tool and the dependency checker, opened from the scorecard toolbar, then
 * the CriticalPath and ToolUtils classes beneath them on small inline schedules. The tools write
 * HTML reports into the data folder, which the tests read back. A report's link is followed by
 * invoking the tool's private Navigating handler with a data URL. Only one ScorecardForm is kept
 * at a time; opening a tool closes the previous form first. Path lengths are in working minutes,
 * 480 to a day.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Office.Interop.MSProject;
using spalib;
using spalib.gui.scorecard;
using spalib.tools;
using spalib.tools.criticalpath;
using spalib.tools.dependency;
using Xunit;

namespace Tests
{
    /// <summary>The Longest Path Tool and the Dependency Checker, and the path and successor logic
    /// under them.</summary>
    public class ToolsTests : IDisposable
    {
        /// <summary>
        /// Kept so that Dispose can close it and Open can replace it.
        /// </summary>
        private ScorecardForm form;

        public void Dispose()
        {
            if (form != null)
                form.Close();
        }

        private static string Report(string name)
        {
            return File.ReadAllText(Path.Combine(Globals.DataFolder, name));
        }

        private static void Navigate(Control tool, string handler, string url)
        {
            // The handler is private and takes a sender and navigating arguments; null is passed
            // as the sender.
            tool.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(tool, new object[] { null, new WebBrowserNavigatingEventArgs(new Uri(url), "") });
        }

        private T Open<T>(_MSProject app, string button) where T : Control
        {
            // Closes the form an earlier call opened, so each tool runs on a form of its own.
            Dispose();
            form = new ScorecardForm(app);
            form.Show();
            Dialogs.All(form).OfType<ToolStrip>().Single().Items.Cast<ToolStripItem>().Single(i => i.Text == button).PerformClick();
            // The click must leave exactly one control of type T on the form.
            return Dialogs.All(form).OfType<T>().Single();
        }

        [Fact]
        public void TheToolbarsLongestPathRunsToTheSelectedTaskAndALinkFiltersAPath()
        {
            _MSProject app = Schedules.Sample("paths.xml");
            // The selected row gives the task the toolbar's longest path runs to.
            app.SelectRow(4);
            form = new ScorecardForm(app);

            form.longestPath();

            string report = Report("longestpath.html");
            Assert.Contains("Paths Found: <b>2</b>", report);
            Assert.Contains("Duration: 10 days.", report);
            Assert.Contains("<a href=\"data:text/html;charset=utf-8,2\">3 tasks</a>", report);
            // The link's data URL ends with the index of the path, 2. Following it hides the
            // scorecard and filters Project to that path's three tasks.
            Navigate(Dialogs.All(form).OfType<LongestPathTool>().Single(), "webBrowserLongestPath_Navigating", "data:text/html;charset=utf-8,2");
            Assert.False(form.Visible);
            Assert.Equal("SPA: Marked Tasks", app.ActiveProject.CurrentFilter);
            Assert.Equal(new[] { "Start", "Design B", "Build" }, app.ShownTasks.Select(t => t.Name));
        }

        [Fact]
        public void TheLongestPathToolsOptions()
        {
            LongestPathTool tool = Open<LongestPathTool>(Schedules.Sample(), "Longest Path Tool");
            Func<string, Control> control = name => Dialogs.All(tool).Single(c => c.Name == name);
            Action calculate = () => Dialogs.All(tool).OfType<Button>().Single().PerformClick();

            ((RadioButton)control("rbEndOfProject")).Checked = true;
            calculate();
            // Backend follows the design; Integration is reached as long through Backend (FF) as
            // through Frontend (FS-1d), and System test and Launch end equally long paths.
            Assert.Contains("Paths Found: <b>4</b>", Report("longestpath.html"));
            Assert.Contains("Duration: 45 days.", Report("longestpath.html"));

            ((CheckBox)control("cbShowOnePath")).Checked = true;
            calculate();
            Assert.Contains("Paths Found: <b>1</b>", Report("longestpath.html"));
            Assert.Contains("(Only showing first path)", Report("longestpath.html"));

            ((RadioButton)control("rbStartDate")).Checked = true;
            ((DateTimePicker)control("dtPickerStart")).Value = new DateTime(2026, 1, 28, 8, 0, 0);
            calculate();
            // From 28 January the earlier tasks drop out and Backend counts the 23.375 calendar days
            // left of it at 480 minutes a day: 11220 + 4800 for System test is 33 days.
            Assert.Contains("Duration: 33 days.", Report("longestpath.html"));

            ((CheckBox)control("cbUseBaseline")).Checked = true;
            string refusal = null;
            Dialogs.Answer(f => { refusal = Dialogs.Message(f); return Dialogs.Click(f, "OK"); }, calculate);
            Assert.Contains("Task: (uid = 11) Test plan", refusal);

            // A report that cannot be written is said so, and the tool carries on.
            ((CheckBox)control("cbUseBaseline")).Checked = false;
            string report = Path.Combine(Globals.DataFolder, "longestpath.html");
            // A directory in place of the report file makes the write fail. The finally block
            // removes it so that later tests can write the report again.
            File.Delete(report);
            Directory.CreateDirectory(report);
            try
            {
                Dialogs.Answer(f => { refusal = Dialogs.Message(f); return Dialogs.Click(f, "OK"); }, calculate);
                Assert.Contains("Could not create or open the longest path results file.", refusal);
            }
            finally { Directory.Delete(report); }
        }

        [Fact]
        public void TheDependencyCheckerReportsEachChainAndALinkFiltersIt()
        {
            _MSProject app = Schedules.Sample("paths.xml");
            DependencyChecker checker = Open<DependencyChecker>(app, "Dependency Checker");

            Dialogs.All(checker).OfType<Button>().Single(b => b.Text == "Begin Check").PerformClick();

            Assert.Contains("Chains Found: <b>1</b>", Report("dependencies.html"));
            // The chain link lists the loop's unique IDs between slashes, starting and ending at
            // 6.
            Assert.Contains("<a href=\"data:text/html;charset=utf-8,/6/7/8/6/\">3 tasks</a>", Report("dependencies.html"));
            Navigate(checker, "webBrowserDC_Navigating", "data:text/html;charset=utf-8,/6/7/8/6/");
            Assert.Equal(new[] { "Loop X", "Loop Y", "Loop Z" }, app.ShownTasks.Select(t => t.Name));

            // Once Loop Z is gone, a second check finds no chain.
            app.ActiveProject.Tasks[8].Delete();
            // Following the link hid the form, so it is shown again before the second check.
            form.Show();
            Dialogs.All(checker).OfType<Button>().Single(b => b.Text == "Begin Check").PerformClick();
            Assert.Contains("Chains Found: <b>0</b>", Report("dependencies.html"));

            // A loop entered from two tasks, and at two of its members, is one chain.
            checker = Open<DependencyChecker>(Schedules.Inline(
                "<Task Name='S' /><Task Name='A' Predecessors='1' /><Task Name='B' Predecessors='1' />" +
                "<Task Name='X' Predecessors='2,3,6' /><Task Name='Y' Predecessors='4,7' /><Task Name='Z' Predecessors='5' /><Task Name='C' Predecessors='1' />"), "Dependency Checker");
            // S leads to A, B and C. X, Y and Z form the loop, entered from A and B at X and from
            // C at Y.
            Dialogs.All(checker).OfType<Button>().Single(b => b.Text == "Begin Check").PerformClick();
            Assert.Contains("Chains Found: <b>1</b>", Report("dependencies.html"));

            checker = Open<DependencyChecker>(Schedules.Sample(), "Dependency Checker");
            Dialogs.All(checker).OfType<Button>().Single(b => b.Text == "Begin Check").PerformClick();
            // The sample has no loop, which both the text boxes and the report state.
            Assert.Contains("There are no circular dependency chains", string.Concat(Dialogs.All(checker).OfType<TextBox>().Select(t => t.Text)));
            Assert.Contains("Chains Found: <b>0</b>", Report("dependencies.html"));
        }

        [Fact]
        public void TheToolsHelpLinksOpenTheirPages()
        {
            // HelpPages returns, in order, the pages the two help links open; both must exist
            // under the install folder.
            string[] pages = Dialogs.HelpPages(() =>
            {
                Dialogs.ClickLink(Dialogs.All(Open<LongestPathTool>(Schedules.Sample(), "Longest Path Tool")).OfType<LinkLabel>().Single(l => l.Text == "Help"));
                Dialogs.ClickLink(Dialogs.All(Open<DependencyChecker>(Schedules.Sample(), "Dependency Checker")).OfType<LinkLabel>().Single(l => l.Text == "Help"));
            });

            Assert.Equal(new[] { Win32Helper.GetLocalPath("help/tools/longestpath/default.htm"), Win32Helper.GetLocalPath("help/tools/dependency/default.htm") }, pages);
            Assert.True(pages.All(File.Exists));
        }

        private static CriticalPath Calculate(_MSProject app, bool onePath, DateTime? from = null)
        {
            CriticalPath path = new CriticalPath(app.ActiveProject) { ShowOnePath = onePath };
            // Runs from the given date, or the project start, to the project finish; the test
            // requires calculatePath to return 0.
            Assert.Equal(0, path.calculatePath(from ?? (DateTime)app.ActiveProject.Start, (DateTime)app.ActiveProject.Finish));
            return path;
        }

        [Fact]
        public void PathsAddEachLinkTypeWithItsLag()
        {
            _MSProject app = Schedules.Inline(
                "<Task Name='A' Start='2026-01-05T08:00' Finish='2026-01-09T17:00' TotalSlack='480' />" +
                "<Task Name='B' Predecessors='1FS+1d' Start='2026-01-13T08:00' Finish='2026-01-14T17:00' TotalSlack='960' />" +
                "<Task Name='C' Predecessors='1SS+2d' Start='2026-01-07T08:00' Finish='2026-01-13T17:00' />" +
                "<Task Name='D' Predecessors='1FF+2d' Start='2026-01-13T08:00' Finish='2026-01-13T17:00' />" +
                "<Task Name='E' Predecessors='1SF' Start='2026-01-05T08:00' Finish='2026-01-07T17:00' />");

            // A 2400; B: FS 2400 + 960 + 480; C: SS 2400 - 2400 + 2400 + 960; D: FF 2400 + 960;
            // E: SF 2400 + 0.
            CriticalPath path = Calculate(app, false);
            // Of the sums above, B's 3840 is the longest and its path is the only one returned.
            // A's 480 is the smallest slack on it.
            Assert.Equal(3840, path.LongestPathLength);
            Assert.Equal(new[] { "1,2" }, path.CriticalPaths.Select(p => string.Join(",", p)));
            Assert.Equal(480, path.SmallestSlack);
        }

        [Fact]
        public void StartAndFinishLinksCountFromTheRightLengths()
        {
            // From 7 January C runs 9.375 days to the finish, its start tied to A's (clipped).
            _MSProject app = Schedules.Inline(
                "<Task Name='A' Start='2026-01-05T08:00' Finish='2026-01-09T17:00' />" +
                "<Task Name='C' Predecessors='1SS' Start='2026-01-05T08:00' Finish='2026-01-16T17:00' />");
            // 9.375 days at 480 minutes is 4500.
            Assert.Equal(4500, Calculate(app, false, new DateTime(2026, 1, 7, 8, 0, 0)).LongestPathLength);

            // X outlasts both tied paths into M, so its chain starts again: one path.
            app = Schedules.Inline(
                "<Task Name='S' Start='2026-01-05T08:00' Finish='2026-01-05T08:00' />" +
                "<Task Name='A' Predecessors='1' Start='2026-01-05T08:00' Finish='2026-01-09T17:00' />" +
                "<Task Name='B' Predecessors='1' Start='2026-01-05T08:00' Finish='2026-01-09T17:00' />" +
                "<Task Name='M' Predecessors='2,3' Start='2026-01-09T17:00' Finish='2026-01-09T17:00' />" +
                "<Task Name='X' Predecessors='4FF' Start='2025-12-15T08:00' Finish='2026-01-09T17:00' />");
            CriticalPath path = Calculate(app, false);
            Assert.Equal(1, path.TotalPaths);
            // The single path holds only task 5, X.
            Assert.Equal(new[] { "5" }, path.CriticalPaths.Select(p => string.Join(",", p)));
        }

        [Fact]
        public void TiedPathsAreCountedUnlessOnlyOneIsShown()
        {
            _MSProject app = Schedules.Sample("paths.xml");

            CriticalPath all = Calculate(app, false);
            // 4800 minutes is 10 days at 480 a day.
            Assert.Equal(4800, all.LongestPathLength);
            // Build and the Finish milestone end equally long paths, each reached through A or B.
            Assert.Equal(4, all.TotalPaths);
            // Paths are listed by task ID. With ShowOnePath only 1,2,4,5, through A to the Finish
            // milestone, is kept.
            Assert.Equal(new[] { "1,2,4", "1,3,4", "1,2,4,5", "1,3,4,5" }, all.CriticalPaths.Select(p => string.Join(",", p)));

            CriticalPath one = Calculate(app, true);
            Assert.Equal(1, one.TotalPaths);
            Assert.Equal(new[] { "1,2,4,5" }, one.CriticalPaths.Select(p => string.Join(",", p)));

            // Calculated again, the same path object gives only the new paths.
            all.ShowOnePath = true;
            Assert.Equal(0, all.calculatePath((DateTime)app.ActiveProject.Start, (DateTime)app.ActiveProject.Finish));
            Assert.Equal(new[] { "1,2,4,5" }, all.CriticalPaths.Select(p => string.Join(",", p)));
        }

        [Fact]
        public void TasksAreClippedToTheDateRange()
        {
            _MSProject app = Schedules.Sample("paths.xml");

            // From Wednesday 7 January 8:00 the design tasks count 2.375 days of 480 minutes
            // until Friday 17:00, and Start lies before the range.
            CriticalPath path = Calculate(app, true, new DateTime(2026, 1, 7, 8, 0, 0));
            // 2.375 days at 480 is 1140, plus 2400, five full days, for the rest of the path.
            Assert.Equal(1140 + 2400, path.LongestPathLength);
        }

        [Fact]
        public void SuccessorTagsResolveLinkTypesLagsAndOtherProjects()
        {
            // Successor tags mix local IDs with link types and lags, and with paths into another
            // project file. The external ones resolve to D and E, which carry that project's name,
            // and 9 matches no task and is left out. The summary task C still counts as a
            // successor.
            _MSProject app = Schedules.Inline(
                "<Task Name='A' UniqueID='11' Successors='2FS+2d,3SS-1d,\\\\server\\plans\\Otherproj.mpp\\4,9,\\\\server\\plans\\Otherproj.mpp\\5FF+1d' />" +
                "<Task Name='B' UniqueID='12' Successors='3FF' />" +
                "<Task Name='C' UniqueID='13' Summary='true' />" +
                "<Task Name='D' UniqueID='14' Project='Otherproj' />" +
                "<Task Name='E' UniqueID='15' Project='Otherproj' />");
            ToolUtils utils = new ToolUtils(app.ActiveProject, false);

            // Keys and entries are unique IDs held as strings.
            Dictionary<string, List<string>> successors = utils.buildSuccessors();

            Assert.Equal(new[] { "12", "13", "14", "15" }, successors["11"]);
            Assert.Equal(new[] { "13" }, successors["12"]);
            // TotalNodes counts all five tasks.
            Assert.Equal(5, utils.TotalNodes);
            // Predecessors invert the successor lists, so C is reached from A and B.
            Assert.Equal(new[] { "11", "12" }, utils.buildPredecessors()["13"]);
        }

        [Fact]
        public void SpillFilesGiveBackTheirLinesInOrderAndAreRemoved()
        {
            ToolUtils utils = new ToolUtils(Schedules.Sample().ActiveProject, false);
            // The spill file is named by the utility's job number and lives in the data folder.
            string file = Path.Combine(Globals.DataFolder, "job-" + utils.JobNumber + "-0.dat");

            // Lines come back first in, first out, even when a write falls between reads. After
            // the last line, the next read returns null and deletes the file.
            utils.bufferedWriteLine("0");
            utils.bufferedWriteLine("/");
            Assert.Equal("0", utils.bufferedReadLine());
            utils.bufferedWriteLine("7");
            Assert.Equal("/", utils.bufferedReadLine());
            Assert.Equal("7", utils.bufferedReadLine());
            Assert.True(File.Exists(file));
            Assert.Null(utils.bufferedReadLine());
            Assert.False(File.Exists(file));
        }
    }
}
