using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Office.Interop.MSProject;
using PluginManager;
using VeltaRen;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each criteria plug-in, loaded from bin/Plugins as the scoring engine loads it, run on the
    /// sample schedule (tasks 1-14, status date 2 Feb 2026) or on a small schedule of its own.
    /// </summary>
    public class CriteriaTests
    {
        private readonly _MSProject sample = Schedules.Sample();

        private static IBriveTro Plugin(string className)
        {
            return new PluginLoader().GetPluginList<IBriveTro>(typeof(IBriveTro)).Single(p => p.GetType().Name == className);
        }

        private static IBriveTro Run(string className, _MSProject app, List<CriteriaInput> inputs = null)
        {
            IBriveTro plugin = Plugin(className);
            if (inputs != null)
                plugin.SetInputs(inputs);
            Assert.True(plugin.PerformCalculation(app.ActiveProject, Schedules.Tasks(app)));
            return plugin;
        }

        private static void Expect(IBriveTro plugin, int matched, int total, double score, params int[] marked)
        {
            Assert.Equal(matched, plugin.GetMatched());
            Assert.Equal(total, plugin.GetTotal());
            Assert.Equal(score, plugin.GetScore(), 3);
            Assert.Equal(marked, plugin.GetMarkedTasks());
        }

        private void Expect(string className, int matched, int total, double score, params int[] marked)
        {
            Expect(Run(className, sample), matched, total, score, marked);
        }

        [Fact]
        public void EveryCriterionLoadsFromPluginsWithItsOwnId()
        {
            List<IBriveTro> plugins = new PluginLoader().GetPluginList<IBriveTro>(typeof(IBriveTro));

            Assert.Equal(35, plugins.Count);
            Assert.Equal(35, plugins.Select(p => p.id()).Distinct().Count());
        }

        [Fact]
        public void LinkAndStructureCriteriaCountTheirTasks()
        {
            // 14 tasks, of which 1, 2, 6 and 10 are summaries; 7 have no actual finish.
            Expect("MissingPredecessors", 1, 7, 100.0 / 7, 11);
            Expect("MissingSuccessors", 1, 7, 100.0 / 7, 13);
            Expect("SummaryPredecessors", 1, 4, 1, 6);
            Expect("SummarySuccesors", 0, 14, 0);
            Expect("NoFinishToStartPred", 3, 14, 300.0 / 14, 8, 9, 12);
            Expect("NegativeLag", 1, 14, 1, 9);
            Expect("MissingWBSTasks", 1, 14, 100.0 / 14, 11);
            Expect("ConstrainedTasks", 2, 7, 200.0 / 7, 7, 13);
            Expect("AssignedResourceTasks", 1, 5, 20, 9);
            Expect("SummaryResourceTasks", 1, 8, 1, 6);
            Expect("SummaryItem", 4, 14, 400.0 / 14, 1, 2, 6, 10);
            Expect("EffortTasks", 8, 14, 800.0 / 14, 3, 4, 7, 8, 9, 11, 12, 14);
            Expect("MilestoneTasks", 2, 14, 200.0 / 14, 5, 13);
            Expect("DifferentCalendars", 1, 10, 1, 8);
        }

        [Fact]
        public void DurationAndSlackCriteriaCompareDays()
        {
            Expect("Duration5Days", 2, 8, 25, 9, 14);
            Expect("Duration20Days", 0, 8, 0);
            Expect("DurationTasks", 0, 8, 0);
            Expect(Run("DurationTasks", sample, new List<CriteriaInput> {
                new CriteriaInput("Days", CriteriaInputType.CRIT_INTEGER, 10),
                new CriteriaInput("Comparison", CriteriaInputType.CRIT_OPERATOR, CriteriaOperatorType.GreaterThanOrEqualTo) }),
                4, 8, 50, 4, 7, 8, 12);
            Expect("SlackTasks", 4, 5, 80, 7, 8, 9, 12);
            Expect(Run("SlackTasks", sample, new List<CriteriaInput> {
                new CriteriaInput("Comparison", CriteriaInputType.Operator, CriteriaOperatorType.GtEqTo),
                new CriteriaInput("Days", CriteriaInputType.Numeric, 3) }),
                2, 5, 40, 8, 11);
        }

        [Fact]
        public void ProgressCriteriaReadActualsAgainstTheStatusDate()
        {
            Expect("IncompleteTasks", 5, 8, 62.5, 7, 8, 9, 11, 12);
            // A task of no duration that is not flagged a milestone is no effort task.
            Expect(Run("IncompleteTasks", Schedules.Inline(
                "<Task Name='A' Start='2026-01-05T08:00' Finish='2026-01-05T08:00' />" +
                "<Task Name='B' Start='2026-01-05T08:00' Finish='2026-01-09T17:00' />")), 1, 1, 100, 2);
            Expect("IncompleteCriticalTasks", 3, 5, 60, 7, 9, 12);
            Expect("FinishBeforeStartTasks", 1, 8, 1, 14);
            Expect("Delinquent", 3, 10, 3, 5, 8, 11);
            Expect("ShouldStartTasks", 4, 10, 40, 5, 7, 8, 11);
            // B waits on finished A though planned later; A and C, finished, should start no more.
            Expect(Run("ShouldStartTasks", Schedules.Inline(
                "<Task Name='A' Start='2026-01-05T08:00' Finish='2026-01-06T17:00' ActualStart='2026-01-05T08:00' ActualFinish='2026-01-06T17:00' />" +
                "<Task Name='B' Predecessors='1' Start='2026-02-09T08:00' Finish='2026-02-10T17:00' />" +
                "<Task Name='C' Predecessors='1' Start='2026-01-07T08:00' Finish='2026-01-08T17:00' ActualStart='2026-01-07T08:00' ActualFinish='2026-01-08T17:00' />",
                "2026-02-02T08:00")), 1, 3, 100.0 / 3, 2);
            Expect("PredsCompleteNotStarted", 1, 10, 10, 5);
            Expect("ActualStartFutureTasks", 0, 10, 0);
            Expect("Variance", 7, 14, 50, 1, 2, 5, 6, 8, 11, 14);
            Expect("ProjectHasStatus", 0, 0, 0);

            IBriveTro outOfSequence = Run("OutOfSequenceTasks", sample);
            Expect(outOfSequence, 1, 8, 1, 7);
            Assert.Contains("[Design review (UID: 5)] and [Backend (UID: 7]", outOfSequence.AdditionalInformation());

            // T started before A finished (FS) and after B started (SS): only the link to A is
            // out of sequence, reported once however often the criteria runs.
            _MSProject links = Schedules.Inline(
                "<Task Name='A' Start='2026-01-05T08:00' Finish='2026-01-09T17:00' ActualStart='2026-01-05T08:00' />" +
                "<Task Name='B' Start='2026-01-05T08:00' Finish='2026-01-09T17:00' ActualStart='2026-01-05T08:00' />" +
                "<Task Name='T' Predecessors='1,2SS' Start='2026-01-06T08:00' Finish='2026-01-09T17:00' ActualStart='2026-01-06T08:00' />",
                "2026-01-07T08:00");
            outOfSequence = Run("OutOfSequenceTasks", links);
            outOfSequence.PerformCalculation(links.ActiveProject, Schedules.Tasks(links));
            Expect(outOfSequence, 1, 1, 1, 3);
            Assert.Equal("[A (UID: 1)] and [T (UID: 3] are out of sequence.\r\n", outOfSequence.AdditionalInformation());
        }

        [Fact]
        public void ProgressCriteriaWithoutAStatusDate()
        {
            string future = DateTime.Today.AddDays(10).ToString("s");
            _MSProject app = Schedules.Inline(
                "<Task Name='A' Start='2026-01-05T08:00' Finish='2026-01-06T17:00' ActualStart='2026-01-05T08:00' ActualFinish='2026-01-06T17:00'" +
                " BaselineStart='2026-01-05T08:00' BaselineFinish='2026-01-06T17:00' />" +
                "<Task Name='B' Predecessors='1' Start='2026-01-07T08:00' Finish='2026-01-09T17:00' ActualStart='2026-01-07T08:00' />" +
                "<Task Name='C' Start='2026-01-05T08:00' Finish='2026-01-05T17:00' BaselineStart='2026-01-05T08:00' BaselineFinish='2026-01-05T17:00' />" +
                "<Task Name='D' Predecessors='3' Start='2026-01-07T08:00' Finish='2026-01-07T17:00' ActualStart='" + future + "' ActualFinish='2026-01-07T17:00' />");

            IBriveTro status = Run("ProjectHasStatus", app);
            Expect(status, -1, 0, -1);
            Assert.Equal("", status.AdditionalInformation());
            // B's only predecessor is finished but B has started; D has started but C has not
            // finished, and without a status date nothing else can match.
            Expect(Run("ShouldStartTasks", app), 0, 4, 0);
            // The current time stands in for the status date: C has passed its baseline unstarted,
            // B (no baseline) is past its planned finish unfinished, D started on another day.
            Expect(Run("Variance", app), 3, 4, 75, 2, 3, 4);
            Expect(Run("ActualStartFutureTasks", app), 1, 4, 1, 4);
        }

        [Fact]
        public void BaselineCriteriaSkipTasksWithoutABaseline()
        {
            Expect("TasksNoBaselineFinish", 1, 7, 100.0 / 7, 11);
            // Due by the status date: 2, 3, 4, 5 and 14; finished: 3, 4 and 14.
            IBriveTro bei = Run("BaselineExecutionIndex", sample);
            Expect(bei, 2, 5, 0.6, 2, 5);
            Assert.Contains("Task: Test plan UID: 11", bei.AdditionalInformation());
            // Test plan has no baseline start, which lies before its summary's.
            Expect("BaselineVerticalScheduleIntegration", 1, 14, 1, 11, 10);
        }

        [Fact]
        public void EarnedValueCriteriaDivideTheirSums()
        {
            // BCWP 3900, ACWP 4000 and BCWS 4500 over the 8 tasks that are neither summaries nor
            // milestones.
            Expect("CostPerformanceIndex", 2, 8, 0.975, 3, 7);
            Expect("SchedulePerformanceIndex", 1, 8, 3900.0 / 4500, 7);
            Expect("PerformanceIndex", 2, 8, 0.975, 3, 7);
            Expect(Run("PerformanceIndex", sample, new List<CriteriaInput> {
                new CriteriaInput("Numerator", CriteriaInputType.ProjectField, CriteriaFieldType.BCWP),
                new CriteriaInput("Denominator", CriteriaInputType.ProjectField, CriteriaFieldType.BCWS) }),
                1, 8, 3900.0 / 4500, 7);
        }

        [Fact]
        public void CriticalPathLengthIndexFollowsTheLongestChainToTheEnd()
        {
            // From the status date: Backend's remaining 15 days, Integration (overlapping Backend
            // FF), System test 10 days and Launch: 12000 minutes with no float.
            Expect("CriticalPathLengthIndex", 4, 10, 100, 13, 12, 9, 7);

            _MSProject app = Schedules.Inline(
                "<Task Name='A' Start='2026-01-05T08:00' Finish='2026-01-09T17:00' TotalSlack='960' />" +
                "<Task Name='B' Predecessors='1' Start='2026-01-09T17:00' Finish='2026-01-09T17:00' TotalSlack='480' />", "2026-01-05T08:00");
            Expect(Run("CriticalPathLengthIndex", app), 2, 2, 120, 2, 1);
            Expect(Run("CriticalPathLengthIndex", app, new List<CriteriaInput> {
                new CriteriaInput("Use float from immediate predecessor to last task", CriteriaInputType.CheckBox, true) }),
                2, 2, 140, 2, 1);
            // Predecessors name task IDs; the marked tasks are unique IDs, here not the same.
            Expect(Run("CriticalPathLengthIndex", Schedules.Inline(
                "<Task Name='A' UniqueID='7' Start='2026-01-05T08:00' Finish='2026-01-09T17:00' TotalSlack='960' />" +
                "<Task Name='B' UniqueID='3' Predecessors='1' Start='2026-01-09T17:00' Finish='2026-01-09T17:00' TotalSlack='480' />", "2026-01-05T08:00")),
                2, 2, 120, 3, 7);
        }

        [Fact]
        public void InputsKeepTheirTypesThroughXml()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(List<CriteriaInput>));
            foreach (string className in new[] { "DurationTasks", "SlackTasks", "PerformanceIndex", "CriticalPathLengthIndex" })
            {
                IBriveTro plugin = Plugin(className);
                StringWriter xml = new StringWriter();
                serializer.Serialize(xml, plugin.GetInputs());
                List<CriteriaInput> read = (List<CriteriaInput>)serializer.Deserialize(new StringReader(xml.ToString()));

                Assert.Equal(plugin.GetInputs().Select(i => i.InputValue), read.Select(i => i.InputValue));
                Assert.Equal(plugin.GetInputs().Select(i => i.InputValue.GetType()), read.Select(i => i.InputValue.GetType()));
                Run(className, sample, read);
            }
        }
    }
}
