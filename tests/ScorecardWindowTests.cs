/*
 * Drives the scorecard window over the sample schedule the way a user would. For each test, xunit
 * builds a fresh ScorecardForm and the test scores it. The test then clicks toolbar items, links
 * and edit buttons, and Dialogs.Answer handles the forms those clicks open. Strips are found by
 * the label text of their criterion, and a light's colour is read from one pixel of its image.
 * Dispose closes the window and declines the save prompt. It then copies the installed scorecard
 * back over the data-folder copy, so an edit saved by one test does not reach the next, and
 * removes the temporary folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Office.Interop.MSProject;
using spalib;
using spalib.gui;
using spalib.gui.criteria;
using spalib.gui.scorecard;
using spalib.scorecard;
using VeltaRen;
using Xunit;

namespace Tests
{
    /// <summary>The scorecard window on the sample schedule, driven as a user drives it.</summary>
    public class ScorecardWindowTests : IDisposable
    {
        /// <summary>
        /// xunit constructs the class once per test, so every test starts from a newly opened
        /// sample.
        /// </summary>
        private readonly _MSProject app = Schedules.Sample();
        private readonly ScorecardForm form;
        /// <summary>
        /// Holds the files a test saves or exports; Dispose deletes the folder with everything in
        /// it.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "window-" + Guid.NewGuid().ToString("N"));

        public ScorecardWindowTests()
        {
            Directory.CreateDirectory(folder);
            form = new ScorecardForm(app);
        }

        public void Dispose()
        {
            // Closing may ask whether to save a changed scorecard; answering No keeps the edit out
            // of the data folder.
            Dialogs.Answer(f => Dialogs.Click(f, "No"), () => form.Close());
            // Overwriting with the installed scorecard undoes a save that a test confirmed, such
            // as the one in EditingACriteriaRescoresAndClosingOffersToSave.
            File.Copy(Win32Helper.GetLocalPath("Belrovel.spa"), Path.Combine(Globals.DataFolder, "Belrovel.spa"), true);
            Directory.Delete(folder, true);
        }

        private ScoreCardPanel Panel
        {
            // Looked up on every access rather than cached. Single fails the test if the form
            // holds no panel or more than one.
            get { return Dialogs.All(form).OfType<ScoreCardPanel>().Single(); }
        }

        private ScoreStrip Strip(string name)
        {
            // OfType<Label> also yields link labels, since LinkLabel derives from Label. Single
            // throws if two strips carry the same name.
            return Panel.ScoreStrips.Single(s => s.Controls.OfType<Label>().Any(l => l.Text == name));
        }

        private void Toolbar(string text)
        {
            // Assumes one tool strip with exactly one item of this text. PerformClick raises the
            // click on this thread, so the handler has run when the call returns.
            Dialogs.All(form).OfType<ToolStrip>().Single().Items.Cast<ToolStripItem>().Single(i => i.Text == text).PerformClick();
        }

        /// <summary>
        /// Samples the pixel at 8,8. No red with some green is G. Red above 200 with green above
        /// 150 is Y, and red above 200 alone is R; anything else is X. For example 255,200,0 gives
        /// Y and 255,0,0 gives R.
        /// </summary>
        private static char Led(Image image)
        {
            Color c = ((Bitmap)image).GetPixel(8, 8);
            return c.R == 0 && c.G > 0 ? 'G' : c.R > 200 && c.G > 150 ? 'Y' : c.R > 200 ? 'R' : 'X';
        }

        [Fact]
        public void ScoringShowsAStripPerCriterionWithItsLightGaugeAndLink()
        {
            bool progressShown = false;
            // The predicate is offered each form that opens while score() runs; |= keeps the flag
            // set once any of them was the progress dialog.
            Dialogs.Answer(f => progressShown |= f is ProgressForm, () => form.score());

            Assert.True(progressShown);
            Assert.True(form.Visible);
            // One strip per criterion of the default scorecard, which ScoringTests also counts at
            // 35.
            Assert.Equal(35, Panel.ScoreStrips.Count);
            // Missing Predecessors: 1 of 7 is 14.3 percent, past its second value 6; Critical
            // Path Length Index: 100, above 95; Actual Start in the Future: none.
            Assert.Equal("RGG", new string(new[] { "Missing Predecessors", "Critical Path Length Index", "Actual Start / Finish Dates in the Future" }
                .Select(n => Led(Strip(n).GetLEDImage())).ToArray()));
            Assert.Equal("(1 task)", Strip("Missing Predecessors").Controls.OfType<LinkLabel>().Single().Text);
            Assert.Equal("(5 tasks)", Strip("Incomplete Tasks").Controls.OfType<LinkLabel>().Single().Text);
            Assert.Single(Strip("Incomplete Tasks").Controls.OfType<spalib.gui.gauge.ColorBarGauge>(), g => g.Visible);
        }

        [Fact]
        public void AStripsLinkFiltersItsTasksInProjectAndReturnBringsTheScorecardBack()
        {
            form.score();
            bool returned = false;
            form.ReturnHandler += delegate { returned = true; };
            // Following the link hides the scorecard and applies the marked-tasks filter, so
            // Project shows only the five tasks counted on the strip.
            Dialogs.ClickLink(Strip("Incomplete Tasks").Controls.OfType<LinkLabel>().Single());

            Assert.False(form.Visible);
            Assert.Equal("SPA: Marked Tasks", app.ActiveProject.CurrentFilter);
            Assert.Equal(new[] { 7, 8, 9, 11, 12 }, app.ShownTasks.Select(t => t.UniqueID));
            // switchToScoreCard shows the form again and raises ReturnHandler, which the delegate
            // above records.
            form.switchToScoreCard();
            Assert.True(form.Visible);
            Assert.True(returned);
        }

        [Fact]
        public void EditingACriteriaRescoresAndClosingOffersToSave()
        {
            form.score();
            ScoreStrip strip = Strip("Missing Predecessors");
            // The rightmost button of the strip is the one that opens the editor.
            Button edit = strip.Controls.OfType<Button>().OrderBy(b => b.Left).Last();

            string shown = null;
            // Only the criteria editor is answered; the predicate returns false for other forms.
            // It records the criterion the editor opened on and sets the third text box to 20. The
            // saved file later shows that value as LeftValue.
            Dialogs.Answer(f =>
            {
                if (!(f is CriteriaEditForm))
                    return false;
                shown = Dialogs.All(f).OfType<ListBox>().Single().SelectedItem.ToString();
                Dialogs.All(f).OfType<TextBox>().ElementAt(2).Text = "20";
                return Dialogs.Click(f, "OK");
            }, () => edit.PerformClick());

            Assert.Equal("Missing Predecessors", shown);
            // Rescoring builds new strips, so the old strip object is gone from the panel. With 20
            // as its first value, 1 of 7 tasks, 14.3 percent, now lights green.
            Assert.DoesNotContain(strip, Panel.ScoreStrips);
            Assert.Equal('G', Led(Strip("Missing Predecessors").GetLEDImage()));

            string answered = null;
            // Yes writes the edited criteria to the data-folder scorecard, which the file read
            // below checks and Dispose later restores.
            Dialogs.Answer(f => { answered = f.Text; return Dialogs.Click(f, "Yes"); }, () => form.Close());
            Assert.Equal("Save File?", answered);
            List<Criteria> saved = new List<Criteria>();
            new ScorecardFile().open(ref saved, Path.Combine(Globals.DataFolder, "Belrovel.spa"));
            Assert.Equal(20, saved.Single(c => c.Name == "Missing Predecessors").LeftValue);
        }

        [Fact]
        public void SaveWritesANewScorecardThatReopensWithTheChange()
        {
            form.score();
            string file = Path.Combine(folder, "mine.spa");
            // editCrit is called with null. The rename typed into the editor's first text box
            // shows up on the first criterion of the saved file.
            Dialogs.Answer(f =>
            {
                if (!(f is CriteriaEditForm))
                    return false;
                Dialogs.All(f).OfType<TextBox>().First().Text = "Renamed";
                return Dialogs.Click(f, "OK");
            }, () => Panel.editCrit(null));

            // Dialogs.SaveAs answers the save dialog with the given path; afterwards the form's
            // title names the new file.
            Dialogs.Answer(f => Dialogs.SaveAs(f, file), () => Toolbar("Save"));

            List<Criteria> reopened = new List<Criteria>();
            new ScorecardFile().open(ref reopened, file);
            Assert.Equal("Renamed", reopened[0].Name);
            Assert.Equal(Globals.ApplicationTitle + " - mine.spa", form.Text);

            // The reloaded criteria are scored again, so the export has a row for each strip.
            string csv = Path.Combine(folder, "scores.csv");
            Dialogs.Answer(f => Dialogs.SaveAs(f, csv), () => Toolbar("Export to Excel"));
            string[] rows = File.ReadAllLines(csv);
            // The first row names the scorecard file and each later row is one strip, so the
            // renamed first criterion heads row 1.
            Assert.Equal(Panel.ScoreStrips.Count + 1, rows.Length);
            Assert.StartsWith("\"Renamed\",", rows[1]);
        }

        [Fact]
        public void ExportsWriteTheScoresToExcelAndPowerPoint()
        {
            form.score();
            string csv = Path.Combine(folder, "scores.csv");
            string ppt = Path.Combine(folder, "scores.ppt");

            Dialogs.Answer(f => Dialogs.SaveAs(f, csv), () => Toolbar("Export to Excel"));
            Dialogs.Answer(f => Dialogs.SaveAs(f, ppt), () => Toolbar("Export to PowerPoint"));

            string[] rows = File.ReadAllLines(csv);
            // The scorecard file name plus one quoted row for each of the 35 strips. The Missing
            // Predecessors row gives its name, the matched count 1, its two values 2 and 6, the
            // percent 100/7 and its grading.
            Assert.Equal(36, rows.Length);
            Assert.Equal("Belrovel.spa", rows[0]);
            Assert.Contains("\"Missing Predecessors\",\"1\",\"2\",\"6\",\"14.28572\",\"GreenTo0\"", rows);
            string[] slides = File.ReadAllLines(ppt);
            // The PowerPoint export reads back as text: three slides, one picture for each of the
            // 35 strips, and a title rectangle naming the schedule and the scorecard.
            Assert.Equal(3, slides.Count(l => l.StartsWith("Slide ")));
            Assert.Equal(35, slides.Count(l => l.Trim().StartsWith("Picture")));
            Assert.Contains(slides, l => l.Contains("Rectangle at 10,3 size 700x38: sample.xml - Belrovel.spa"));
        }

        [Fact]
        public void PrintPreviewShowsTheReportPages()
        {
            form.score();
            int pages = 0;
            Dialogs.Answer(f =>
            {
                PrintPreviewDialog preview = f as PrintPreviewDialog;
                if (preview == null)
                    return false;
                // The preview control keeps its rendered pages in a private field, read here by
                // reflection as the one field of type PreviewPageInfo[]. While it is still null
                // the predicate returns false.
                PreviewPageInfo[] rendered = (PreviewPageInfo[])typeof(PrintPreviewControl).GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                    .Single(field => field.FieldType == typeof(PreviewPageInfo[])).GetValue(preview.PrintPreviewControl);
                if (rendered == null)
                    return false;
                pages = rendered.Length;
                preview.Close();
                return true;
            }, () => Toolbar("Print Preview"));

            // The 35 strips fill two report pages.
            Assert.Equal(2, pages);
        }

        [Fact]
        public void CircularPrerequisitesLeaveNoScoresToShowOrPrint()
        {
            form.score();
            // The panel's criteria list is private. Making the first two criteria prerequisites of
            // each other creates a cycle for the next Score to report.
            List<Criteria> criteria = (List<Criteria>)typeof(ScoreCardPanel).GetField("criteriaList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Panel);
            criteria[0].PrerequisiteCriteria.Add(new PrerequisiteCriteriaItem { FilterId = criteria[1].FilterId });
            criteria[1].PrerequisiteCriteria.Add(new PrerequisiteCriteriaItem { FilterId = criteria[0].FilterId });

            string message = null;
            // Answers any form on which Dialogs.Click reports an OK press and keeps that form's
            // message. The test uses it here for the cycle warning and again when printing begins.
            Func<Form, bool> ok = f =>
            {
                if (!Dialogs.Click(f, "OK"))
                    return false;
                message = Dialogs.Message(f);
                return true;
            };
            Dialogs.Answer(ok, () => Toolbar("Score"));
            Assert.Contains("has pre-requisites that depend on this criteria", message);
            // After the warning no strips are built.
            Assert.Empty(Panel.ScoreStrips);

            // The report holds no strips either.
            using (Bitmap page = new Bitmap(850, 1100))
            using (Graphics graphics = Graphics.FromImage(page))
            {
                // 850 by 1100 hundredths of an inch is a letter page; the margin bounds leave 50
                // units on each side.
                PrintPageEventArgs args = new PrintPageEventArgs(graphics, new Rectangle(50, 50, 750, 1000), new Rectangle(0, 0, 850, 1100), new PageSettings());
                // BeginPrint meets the same cycle and warns again, so printing a page finds
                // nothing further to lay out.
                Dialogs.Answer(ok, () => Panel.BeginPrint());
                Panel.Print(null, args);
                Assert.False(args.HasMorePages);
            }
        }

        [Fact]
        public void LightsFollowTheGradingRules()
        {
            List<Task> tasks = Schedules.Tasks(app);
            // Builds one strip for each of seven percents, 5 to 70 and then 0, and reads its
            // light. Matched is the percent over 5, out of 20. Range grading uses 50 and 10 as its
            // values and the other gradings 10 and 20, all with 5 as the end value.
            Func<GradingType, int, ScoreType, string> lights = (grading, colours, type) => new string(new[] { 5f, 15, 25, 45, 62, 70, 0 }.Select(p =>
                Led(new ScoreStrip(app, new Criteria { Grading = grading, LeftValue = grading == GradingType.Range ? 50 : 10, MiddleValue = grading == GradingType.Range ? 10 : 20,
                    EndValue = 5, ScoreColorCount = colours, ScoreType = type }, new Score { Percent = p, Matched = (int)p / 5, Total = 20 }, false, tasks).GetLEDImage())).ToArray());

            // Range lights green within 10 of 50 and yellow for 5 beyond that, so 45 is green, 62
            // yellow and the rest red.
            Assert.Equal("RRRGYRR", lights(GradingType.Range, 3, ScoreType.Percent));
            // StartOK lights green only at 0 percent.
            Assert.Equal("RRRRRRG", lights(GradingType.StartOK, 3, ScoreType.Percent));
            // NoIntermediate gives no colour for any percent.
            Assert.Equal("XXXXXXX", lights(GradingType.NoIntermediate, 3, ScoreType.Percent));
            // GreenTo0 is green up to 10, yellow up to 20 and red beyond; with two colours the
            // yellow band at 15 turns green.
            Assert.Equal("GYRRRRG", lights(GradingType.GreenTo0, 3, ScoreType.Percent));
            Assert.Equal("GGRRRRG", lights(GradingType.GreenTo0, 2, ScoreType.Percent));
            // GTYPE_GT runs the other way. It is red below 10 and at 0, and yellow at 15, which
            // turns red with two colours.
            Assert.Equal("RYGGGGR", lights(GradingType.GTYPE_GT, 3, ScoreType.Percent));
            Assert.Equal("RRGGGGR", lights(GradingType.GTYPE_GT, 2, ScoreType.Percent));
            // A Count grades the matched count (percent / 5 here): 1, 3, 5, 9, 12, 14, 0.
            Assert.Equal("GGGGYYG", lights(GradingType.GreenTo0, 3, ScoreType.Count));
            // A GreenTo0 score whose prerequisites are not satisfied lights X.
            Assert.Equal('X', Led(new ScoreStrip(app, new Criteria { Grading = GradingType.GreenTo0 }, new Score { PrerequisitesSatisfied = false }, false, tasks).GetLEDImage()));
        }

        [Fact]
        public void StripsSayWhyAFilterScoreIsMissing()
        {
            List<Task> tasks = Schedules.Tasks(app);
            // Joins, with bars, the text of the strip's plain labels after the first; that is
            // where a strip explains a missing score.
            Func<ScoreType, Score, string> message = (type, score) => string.Join("|", new ScoreStrip(app, new Criteria { ScoreType = type }, score, false, tasks)
                .Controls.OfType<Label>().Where(l => !(l is LinkLabel)).Skip(1).Select(l => l.Text));

            // A Matched of -1 means the first filter is missing, and a Total of -1 means the
            // second is. A Total of 0 says no record matched unless ErrorText is set, which is
            // shown instead. A Count criterion names its count filter, and a complete score leaves
            // the text empty.
            Assert.Equal("Missing first filter", message(ScoreType.Percent, new Score { Matched = -1, Total = 10 }));
            Assert.Equal("No records match the second filter", message(ScoreType.Percent, new Score { Matched = 2, Total = 0 }));
            Assert.Equal("Error loading plugin", message(ScoreType.Percent, new Score { Matched = 2, Total = 0, ErrorText = "Error loading plugin" }));
            Assert.Equal("Missing second filter", message(ScoreType.Percent, new Score { Matched = 2, Total = -1 }));
            Assert.Equal("Missing count filter", message(ScoreType.Count, new Score { Matched = -1, Total = 10 }));
            Assert.Equal("", message(ScoreType.Percent, new Score { Matched = 2, Total = 10 }));
        }
    }
}
