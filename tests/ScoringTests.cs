/*
 * Checks the scoring engine on the sample schedule, along with the files and license helpers
 * around it. Most tests score a list of criteria and read the resulting Score list, which matches
 * the criteria by position. The list is either the installed default scorecard or small criteria
 * built by FilterCriteria that count tasks through two of Project's filters. Other tests cover
 * grading zones, the cycle check over prerequisites, and reading and writing scorecard files with
 * their input presets. The rest cover refused keys and the version allowed for a release date.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Office.Interop.MSProject;
using spalib;
using spalib.gui;
using spalib.gui.license;
using spalib.scorecard;
using VeltaRen;
using Xunit;

namespace Tests
{
    public class ScoringTests
    {
        /// <summary>
        /// The field initialiser opens a fresh sample for each test.
        /// </summary>
        private readonly _MSProject sample = Schedules.Sample();

        private static List<Criteria> DefaultScorecard()
        {
            List<Criteria> criteria = new List<Criteria>();
            // Loads the installed scorecard and fails the test at once if open reports false.
            Assert.True(new ScorecardFile().open(ref criteria, Win32Helper.GetLocalPath("Belrovel.spa")));
            return criteria;
        }

        private static Criteria FilterCriteria(string name, string filter, string allFilter)
        {
            // The first filter counts the matched tasks and the all-filter the total, so Critical
            // of incomplete scores 7 of 10, that is 70 percent.
            return new Criteria { Name = name, ScoringSource = ScoringSource.ScoringScorecard, FilterName = filter, AllFilterName = allFilter };
        }

        [Fact]
        public void TheDefaultScorecardScoresEachCriteriaAsItsPluginDoes()
        {
            List<Criteria> criteria = DefaultScorecard();
            List<Task> tasks = Schedules.Tasks(sample);

            List<Score> scores = new ScoringEngine().score(sample, criteria, tasks);

            Assert.Equal(35, scores.Count);
            // Each score must equal what the criterion's own plugin gives when run alone on the
            // same project and task list with the same inputs, and must carry no error text.
            for (int i = 0; i < criteria.Count; i++)
            {
                IBriveTro plugin = new spalib.PluginManager().LoadCriteriaPlugin(criteria[i].CriteriaId);
                if (plugin.HasInputs())
                    plugin.SetInputs(criteria[i].CriteriaInputs);
                plugin.PerformCalculation(sample.ActiveProject, tasks);
                Assert.Equal("", scores[i].ErrorText);
                Assert.Equal(plugin.GetMatched(), scores[i].Matched);
                Assert.Equal(plugin.GetTotal(), scores[i].Total);
                Assert.Equal(plugin.GetScore(), scores[i].Percent);
            }
            // Scoring leaves Project's filter on All Tasks.
            Assert.Equal("All Tasks", sample.ActiveProject.CurrentFilter);
        }

        [Fact]
        public void CancelOnTheProgressDialogStopsScoring()
        {
            List<Criteria> criteria = DefaultScorecard();
            ScoringEngine engine = new ScoringEngine();
            List<Score> scores = null;

            // Cancel is clicked on the progress dialog once it opens; other forms are left alone.
            Dialogs.Answer(form => form is ProgressForm && Dialogs.Click(form, "Cancel"),
                () => scores = engine.score(sample, criteria, Schedules.Tasks(sample)));

            // The returned list is empty, yet the engine's CriteriaScore already holds between 1
            // and 34 of the 35 criteria, and no progress dialog stays open.
            Assert.Empty(scores);
            Assert.InRange(engine.CriteriaScore.Count, 1, 34);
            Assert.Empty(System.Windows.Forms.Application.OpenForms.OfType<ProgressForm>());
        }

        [Fact]
        public void FilterCriteriaCountThroughTheProjectsFilters()
        {
            List<Criteria> criteria = new List<Criteria> {
                FilterCriteria("Critical of incomplete", "Critical", "Incomplete Tasks"),
                FilterCriteria("Milestones of all", "Milestones", "All tasks"),
                FilterCriteria("Unknown", "No Such Filter", null) };

            List<Score> scores = new ScoringEngine().score(sample, criteria, Schedules.Tasks(sample));

            // Critical: 3, 4, 5, 7, 9, 12, 13; below 100 percent complete: 1 and 5-13.
            Assert.Equal(new[] { 7, 2, -1 }, scores.Select(s => s.Matched));
            Assert.Equal(new[] { 10, 14, 14 }, scores.Select(s => s.Total));
            Assert.Equal(new[] { 70f, 200f / 14, 0 }, scores.Select(s => s.Percent));
        }

        [Fact]
        public void AFailedPrerequisiteGreysTheScoreOut()
        {
            Criteria required = FilterCriteria("Critical of incomplete", "Critical", "Incomplete Tasks");
            required.Grading = GradingType.GreenTo0;
            Criteria dependent = FilterCriteria("Milestones", "Milestones", "All tasks");
            Criteria passing = FilterCriteria("Milestones again", "Milestones", "All tasks");
            // dependent needs required to grade green and passing needs it not to. The result
            // shows required not graded green, so dependent fails and passing holds.
            dependent.PrerequisiteCriteria.Add(new PrerequisiteCriteriaItem { FilterId = required.FilterId, IsEqual = true, ScoreCardColor = ScorecardColors.ScorecardGreen });
            passing.PrerequisiteCriteria.Add(new PrerequisiteCriteriaItem { FilterId = required.FilterId, IsEqual = false, ScoreCardColor = ScorecardColors.ScorecardGreen });

            List<Score> scores = new ScoringEngine().score(sample, new List<Criteria> { required, dependent, passing }, Schedules.Tasks(sample));

            Assert.Equal(new[] { true, false, true }, scores.Select(s => s.PrerequisitesSatisfied));

            // On an engine's first run a prerequisite already counts this run's tasks: 2 of 14.
            Criteria milestones = FilterCriteria("Milestones of all", "Milestones", "All tasks");
            milestones.LeftValue = 10;
            milestones.MiddleValue = 12;
            // The prerequisite now points at milestones, which the same run scores before
            // dependent.
            dependent.PrerequisiteCriteria[0] = new PrerequisiteCriteriaItem { FilterId = milestones.FilterId, IsEqual = true, ScoreCardColor = ScorecardColors.ScorecardGreen };
            scores = new ScoringEngine().score(sample, new List<Criteria> { milestones, dependent }, Schedules.Tasks(sample));
            Assert.Equal(new[] { true, true }, scores.Select(s => s.PrerequisitesSatisfied));
        }

        [Fact]
        public void GradeScoreZones()
        {
            ScoringEngine engine = new ScoringEngine();
            // Character 9 is the letter after the nine letters of a name such as ScorecardGreen,
            // so each percent adds one G, Y or R.
            Func<GradingType, double, double, double, float[], string> grades = (type, left, middle, end, percents) =>
                string.Concat(percents.Select(p => engine.GradeScore(new Criteria { Grading = type, LeftValue = left, MiddleValue = middle, EndValue = end },
                    new Score { Percent = p }).ToString()[9]));

            // Bell curve around 50: green 40-60, yellow to 35 and 65, red beyond.
            Assert.Equal("RYYGGYYR", grades(GradingType.GradingBellCurve, 50, 10, 5, new[] { 34.9f, 35, 39.9f, 40, 60, 60.1f, 65, 65.1f }));
            // GradingHighHigh is green at its left value 10, yellow below the middle value 20 and
            // red from 20; GTYPE_GT runs the other way.
            Assert.Equal("GYR", grades(GradingType.GradingHighHigh, 10, 20, 0, new[] { 10f, 19.9f, 20 }));
            Assert.Equal("RYG", grades(GradingType.GTYPE_GT, 10, 20, 0, new[] { 10f, 19.9f, 20 }));
        }

        [Fact]
        public void CircularPrerequisitesAreReportedByName()
        {
            List<Criteria> criteria = DefaultScorecard();
            ScoringEngine engine = new ScoringEngine();
            // The default scorecard has no cycle, reported as an empty string.
            Assert.Equal("", engine.TestForCircularDependencies(criteria));

            Criteria first = criteria.Single(c => c.Name == "Missing Predecessors");
            Criteria second = criteria.Single(c => c.Name == "Missing Successors");
            first.PrerequisiteCriteria.Add(new PrerequisiteCriteriaItem { FilterId = second.FilterId });
            second.PrerequisiteCriteria.Add(new PrerequisiteCriteriaItem { FilterId = first.FilterId });

            // Two criteria that name each other are reported by the name of one of them, which the
            // message gives twice.
            Assert.Equal("Criteria Missing Successors has pre-requisites that depend on this criteria.  The criteria name: Missing Successors is referenced.",
                engine.TestForCircularDependencies(criteria));

            // Criteria scored through filters have no plugin.
            Criteria critical = FilterCriteria("Critical", "Critical", null);
            Criteria milestones = FilterCriteria("Milestones", "Milestones", null);
            critical.PrerequisiteCriteria.Add(new PrerequisiteCriteriaItem { FilterId = milestones.FilterId });
            milestones.PrerequisiteCriteria.Add(new PrerequisiteCriteriaItem { FilterId = critical.FilterId });
            Assert.Equal("Criteria Milestones has pre-requisites that depend on this criteria.  The criteria name: Milestones is referenced.",
                engine.TestForCircularDependencies(new List<Criteria> { critical, milestones }));
        }

        [Fact]
        public void ScorecardFilesSaveReadOldFormatAndTakePresets()
        {
            string folder = Path.Combine(Path.GetTempPath(), "scorecards-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The presets file lives in the shared data folder, so the finally block deletes it.
            string presets = Path.Combine(Globals.DataFolder, Globals.CriteriaInputFile);
            try
            {
                List<Criteria> criteria = DefaultScorecard();
                // CountOnly is set to check that save keeps it; Describe compares the other
                // fields.
                criteria[0].CountOnly = true;
                string saved = Path.Combine(folder, "saved.spa");
                new ScorecardFile().save(criteria, saved);
                List<Criteria> reopened = new List<Criteria>();
                new ScorecardFile().open(ref reopened, saved);
                Assert.Equal(Describe(criteria), Describe(reopened));
                Assert.True(reopened[0].CountOnly);

                string old = Path.Combine(folder, "old.spa");
                // The old format keeps fields in attributes. With CountOnly true and an
                // unrecognised ScoreType, the criterion reads back with ScoreType Count and no
                // inputs.
                File.WriteAllText(old, "<Scorecard><Criteria name='Late' description='Late tasks' criteriaId='c1' FilterId='f1' ScoreType='x' CountOnly='true'>" +
                    "<Filter name='Critical' /><AllFilter name='All Tasks' />" +
                    "<Grading type='GreenTo0' left='10' middle='20' end='5' scoringSource='ScoringScorecard' /></Criteria></Scorecard>");
                List<Criteria> oldCriteria = new List<Criteria>();
                new ScorecardFile().open(ref oldCriteria, old);
                Assert.Equal(new[] { "Late|Late tasks|c1|f1|Critical|All Tasks|GreenTo0|10|20|5|ScoringScorecard|Count" }, Describe(oldCriteria));

                // A preset fills the inputs of a criteria that has none, and the file takes them.
                criteria.Single(c => c.Name == "Duration Tasks").CriteriaInputs = null;
                new ScorecardFile().save(criteria, saved);
                // Writes a single preset, Days set to 7 for Duration Tasks, as an XML-serialised
                // list into the presets file.
                using (StreamWriter writer = new StreamWriter(presets))
                {
                    new System.Xml.Serialization.XmlSerializer(typeof(List<CriteriaInputItem>)).Serialize(writer, new List<CriteriaInputItem> {
                        new CriteriaInputItem { CriteriaName = "Duration Tasks", Input = new List<CriteriaInput> { new CriteriaInput("Days", CriteriaInputType.Numeric, 7) } } });
                }
                List<Criteria> withPresets = new List<Criteria>();
                new ScorecardFile().open(ref withPresets, saved);
                // The value is checked on a second open, after the first has applied the preset.
                List<Criteria> again = new List<Criteria>();
                new ScorecardFile().open(ref again, saved);
                Assert.Equal(7, again.Single(c => c.Name == "Duration Tasks").CriteriaInputs.Single().InputValue);

                // A preset set on a fresh manager joins those in the file.
                new CriteriaInputManager().SetCriteriaSettings("Slack Tasks", new List<CriteriaInput> { new CriteriaInput("Days", CriteriaInputType.Numeric, 3) });
                // A fresh manager still reads the Duration Tasks preset after another criterion's
                // preset is set.
                Assert.Equal(7, new CriteriaInputManager().GetCriteriaSettings("Duration Tasks").Single().InputValue);

                // A damaged old-format file is not opened, nor rewritten with the presets.
                string damaged = Path.Combine(folder, "damaged.spa");
                // The second criterion's left value is not a number, so the whole file fails. Open
                // returns false, the list stays empty and the text is unchanged, even though the
                // first criterion could have taken the preset.
                File.WriteAllText(damaged, "<Scorecard><Criteria name='Duration Tasks'><Grading type='GreenTo0' left='10' middle='20' /></Criteria>" +
                    "<Criteria name='Late'><Grading type='GreenTo0' left='ten' middle='20' /></Criteria></Scorecard>");
                string text = File.ReadAllText(damaged);
                List<Criteria> partial = new List<Criteria>();
                Assert.False(new ScorecardFile().open(ref partial, damaged));
                Assert.Empty(partial);
                Assert.Equal(text, File.ReadAllText(damaged));
            }
            finally
            {
                File.Delete(presets);
                Directory.Delete(folder, true);
            }
        }

        private static IEnumerable<string> Describe(List<Criteria> criteria)
        {
            // One line per criterion with its main fields joined by bars. Input name=value pairs
            // follow the score type directly, and nothing is added when there are no inputs.
            return criteria.Select(c => string.Join("|", c.Name, c.Description, c.CriteriaId, c.FilterId, c.FilterName, c.AllFilterName, c.Grading,
                c.LeftValue, c.MiddleValue, c.EndValue, c.ScoringSource, c.ScoreType) +
                (c.CriteriaInputs == null ? "" : string.Join(",", c.CriteriaInputs.Select(i => i.InputName + "=" + i.InputValue))));
        }

        [Fact]
        public void KeysThatCannotBeValidAreRefusedWithAReason()
        {
            // IsKeyValid leaves its reason in a private static Message field, read here by
            // reflection after each refusal.
            FieldInfo message = typeof(KeyManager).GetField("Message", BindingFlags.NonPublic | BindingFlags.Static);
            Func<string, string> refusal = key =>
            {
                Assert.False(KeyManager.IsKeyValid(key));
                return (string)message.GetValue(null);
            };

            // An empty key is refused with no reason. The other keys fail on their form, on a
            // checksum that cannot be computed, or on a checksum that does not match.
            Assert.Equal("", refusal(""));
            Assert.Equal("The entered key is not valid", refusal("BELROVEL-1234"));
            Assert.Equal("The entered key is not valid (unable to calculate checksum)", refusal("Acme.XYZ.10.8F.4"));
            Assert.Equal("The entered key is not valid (unexpected checksum)", refusal("Acme.1.10.8F.4"));
        }

        [Fact]
        public void ReleaseDatesDecideTheLastVersionAllowed()
        {
            // The last two cases sit on either side of the date where the allowed version changes.
            Assert.Equal("0.8.9.0", ReleaseManager.lastVersionAllowed(new DateTime(2001, 1, 1)));
            Assert.Equal("0.8.9.0", ReleaseManager.lastVersionAllowed(new DateTime(2008, 5, 31)));
            Assert.Equal("1.0.0.0", ReleaseManager.lastVersionAllowed(new DateTime(2008, 6, 1)));
        }
    }
}
