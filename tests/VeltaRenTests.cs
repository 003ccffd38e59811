/*
 * Tests for the schedule helpers. TaskDependencyHelper is checked for how it turns row-number
 * predecessor strings into link tables keyed by UniqueID. CriteriaUtils is checked for its task
 * checks against the sample schedule and for its duration conversion and comparison. The last test
 * writes a field map and a plugin assembly into the bin folder, so that a mapped field is read
 * through its provider by Id, and it removes both files afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BriveTro;
using FieldCommon;
using Microsoft.Office.Interop.MSProject;
using PluginManager;
using VeltaRen;
using Xunit;

namespace Tests
{
    public class VeltaRenTests
    {
        [Fact]
        public void DependencyTablesKeyByUniqueIdAndKeepNonFinishToStartTypes()
        {
            // Predecessor strings name tasks by row position from 1, while UniqueIDs are multiples
            // of ten. This lets each assertion show that row 1 is translated to "10", row 2 to
            // "20", and so on.
            _MSProject app = Schedules.Inline(
                "<Task Name='A' UniqueID='10' Duration='480' />" +
                "<Task Name='B' UniqueID='20' Duration='480' Predecessors='1' />" +
                "<Task Name='C' UniqueID='30' Duration='480' Predecessors='1SS,2FF' />" +
                "<Task Name='D' UniqueID='40' Duration='480' Predecessors='3SF' />" +
                "<Task Name='Sub' UniqueID='50' Subproject='other.mpp' Predecessors='4' />" +
                "<Task Name='E' UniqueID='60' Duration='480' Predecessors='3FF-1d' />");
            TaskDependencyHelper helper = new TaskDependencyHelper(Schedules.Tasks(app));

            // Both B ('1') and C ('1SS') point at row 1, so A gains two successors in row order,
            // whatever the link type.
            Assert.Equal(new[] { "20", "30" }, helper.Successors["10"]);
            Assert.Equal(new[] { "30" }, helper.Successors["20"]);
            // D's only successor is the subproject row, and that row is left out of every table.
            // So D keeps an empty successor list rather than losing its key.
            Assert.Empty(helper.Successors["40"]);
            Assert.False(helper.Successors.ContainsKey("50"));
            // '1SS,2FF' is split on the comma, and each entry's row number is mapped to its
            // UniqueID.
            Assert.Equal(new[] { "10", "20" }, helper.Predecessors["30"]);
            // A task with no predecessors gets no key here, even though its Successors entry
            // exists.
            Assert.False(helper.Predecessors.ContainsKey("10"));
            // The first non-FS link into a task decides its type; FS is not recorded.
            Assert.Equal(PjTaskLinkType.pjStartToStart, helper.TaskLinkTypes["30"]);
            Assert.Equal(PjTaskLinkType.pjStartToFinish, helper.TaskLinkTypes["40"]);
            Assert.False(helper.TaskLinkTypes.ContainsKey("20"));
            // A link with a lag keeps its type.
            Assert.Equal(new[] { "30" }, helper.Predecessors["60"]);
            Assert.Equal(PjTaskLinkType.pjFinishToFinish, helper.TaskLinkTypes["60"]);
        }

        [Fact]
        public void TaskChecksReadTheSampleSchedule()
        {
            List<Task> tasks = Schedules.Tasks(Schedules.Sample());
            CriteriaUtils utils = new CriteriaUtils();
            // Gives, in schedule order, the names of the tasks for which a check returns true.
            Func<Func<Task, bool>, string[]> names = check => tasks.Where(check).Select(t => t.Name).ToArray();

            Assert.Equal(new[] { "Backend", "Frontend", "Integration", "Test plan", "System test" }, names(utils.IsIncompleteTask));
            // Adding PctEqZero drops only Backend from the incomplete list, so Backend must have
            // some work recorded.
            Assert.Equal(new[] { "Frontend", "Integration", "Test plan", "System test" }, names(t => utils.PctEqZero(t) && utils.IsIncompleteTask(t)));
            Assert.Equal(new[] { "Test plan" }, names(utils.IsMissingPredecessors));
            Assert.Equal(new[] { "Launch" }, names(utils.IsMissingSuccessors));
            Assert.Equal(new[] { "Backend", "Launch" }, names(utils.IsConstrainedTask));
            Assert.Equal(new[] { "Test plan" }, names(utils.IsMissingBaselineTask));
            Assert.Equal(new[] { "Build" }, names(utils.IsSummaryWithPredecessors));
            Assert.Equal(new[] { "Build" }, names(utils.IsSummariesWithResources));
            Assert.Equal(new[] { "Documentation" }, names(utils.IsActualFinishBeforeStart));
            Assert.Equal(new[] { "Frontend", "Integration", "System test" }, names(utils.WithNonFinishToStartPredecessors));
            Assert.Equal(new[] { "Design review", "Launch" }, names(utils.IsMilestoneTask));

            // Integration has an FF link from Backend and a plain FS link from Frontend, and the
            // next three assertions read each link separately.
            Task integration = tasks.Single(t => t.Name == "Integration");
            Assert.False(utils.IsFinishToStart(integration, tasks.Single(t => t.Name == "Backend")));
            Assert.True(utils.IsFinishToStart(integration, tasks.Single(t => t.Name == "Frontend")));
            Assert.Equal(TaskRelationship.FinishToFinish, utils.GetTaskRelationship(integration, tasks.Single(t => t.Name == "Backend")));

            // A link into another project, whose path holds an F and an S, and a task of hours.
            List<Task> other = Schedules.Tasks(Schedules.Inline(
                "<Task Name='A' Duration='240' /><Task Name='B' Predecessors='C:\\Shared\\Files\\plan.mpp\\5,1SS' />"));
            // The path contains both F and S, yet the test expects no FS link to be read for A.
            // Only the '1SS' entry names a local task.
            Assert.False(utils.IsFinishToStart(other[1], other[0]));
            Assert.Equal(TaskRelationship.StartToStart, utils.GetTaskRelationship(other[1], other[0]));
            // A has a duration of 240 minutes, which is not zero, so it is not a milestone.
            Assert.False(utils.IsMilestoneTask(other[0]));
        }

        [Fact]
        public void DurationsConvertFromMinutesAndCompare()
        {
            Task backend = Schedules.Tasks(Schedules.Sample()).Single(t => t.Name == "Backend");
            CriteriaUtils utils = new CriteriaUtils();

            // Durations are stored in minutes. The 9600 minutes become 160 hours at 60 per hour,
            // and 20 days at 8 hours per day.
            Assert.Equal(9600, utils.DurationValueIn(DurationUnits.Minutes, backend));
            Assert.Equal(160, utils.DurationValueIn(DurationUnits.Hours, backend));
            Assert.Equal(20, utils.DurationValueIn(DurationUnits.Days, backend));
            // At 20 days, GreaterThanOrEqualTo with 20 holds, while GreaterThan with 20 does not.
            Assert.True(utils.DurationEvaluation(backend, DurationUnits.Days, CriteriaOperatorType.GreaterThanOrEqualTo, 20));
            Assert.False(utils.DurationEvaluation(backend, DurationUnits.Days, CriteriaOperatorType.GreaterThan, 20));
            // OPTYPE_GT with 19 returns true for the 20 days.
            Assert.True(utils.DurationEvaluation(backend, DurationUnits.Days, CriteriaOperatorType.OPTYPE_GT, 19));
            Assert.True(utils.DurationEvaluation(backend, DurationUnits.Days, CriteriaOperatorType.NotEqualTo, 5));
            // The DurationEvalutator overload is exercised the same way: 20 is less than 21 and
            // not equal to it.
            Assert.True(utils.DurationEvaluation(backend, DurationUnits.Days, DurationEvalutator.less, 21));
            Assert.False(utils.DurationEvaluation(backend, DurationUnits.Days, DurationEvalutator.EqualTo, 21));
        }

        [Fact]
        public void AMappedFieldIsReadThroughItsProviderAndOtherwiseFromTheTask()
        {
            // Both files go under the bin folder that the utilities read from, and the finally
            // block deletes them so other tests see no map.
            string map = Path.Combine(Schedules.Root, "bin", "FieldMap.xml");
            string plugin = Path.Combine(Schedules.Root, "bin", "Plugins", "TestFieldProvider.dll");
            List<Task> tasks = Schedules.Tasks(Schedules.Sample());
            Task testPlan = tasks.Single(t => t.Name == "Test plan");
            Task backend = tasks.Single(t => t.Name == "Backend");

            // Before any map exists, a task with no actual finish yields DateTime.MinValue rather
            // than null.
            Assert.Equal(DateTime.MinValue, new CriteriaUtils().GetProjectActualFinish(testPlan));
            Assert.Equal(new DateTime(2026, 1, 26, 8, 0, 0), new CriteriaUtils().GetProjectActualStart(backend));

            // Two maps send the two fields to different providers, each under a destination name
            // that differs from the field name. The provider receives "Done" or "Begun", not
            // "Actual Finish" or "Actual Start".
            File.WriteAllText(map, "<ArrayOfFieldMap><FieldMap><Name>Actual Finish</Name><ProviderId>test-provider</ProviderId>" +
                "<DestinationField><Name>Done</Name><FieldType>DateTimeFieldMap</FieldType></DestinationField></FieldMap>" +
                "<FieldMap><Name>Actual Start</Name><ProviderId>other-provider</ProviderId>" +
                "<DestinationField><Name>Begun</Name><FieldType>DateTimeFieldMap</FieldType></DestinationField></FieldMap></ArrayOfFieldMap>");
            // The test assembly itself is copied in as the plugin, so the loader can find both
            // providers below by their Id strings.
            File.Copy(typeof(TestFieldProvider).Assembly.Location, plugin, true);
            try
            {
                // This instance is built only after both files are in place.
                CriteriaUtils utils = new CriteriaUtils();
                Assert.Equal(new DateTime(2026, 1, 16, 17, 0, 0), utils.GetProjectActualFinish(testPlan));
                // Once the provider supplies a finish date, Test plan stops counting as
                // incomplete.
                Assert.False(utils.IsIncompleteTask(testPlan));
                // Actual Start comes from the other provider; neither has a value for Backend.
                Assert.Equal(new DateTime(2026, 1, 12, 8, 0, 0), utils.GetProjectActualStart(testPlan));
                Assert.Equal(DateTime.MinValue, utils.GetProjectActualFinish(backend));
                // The other provider returns null for Backend, and the result matches the value
                // read before the map existed, so the task's own field is used.
                Assert.Equal(new DateTime(2026, 1, 26, 8, 0, 0), utils.GetProjectActualStart(backend));
                Assert.NotNull(new PluginLoader().LoadProviderPlugin("test-provider"));
                // An Id that no loaded provider returns yields null rather than an exception.
                Assert.Null(new PluginLoader().LoadProviderPlugin("no-such-provider"));
            }
            finally
            {
                File.Delete(map);
                File.Delete(plugin);
            }
        }
    }

    /// <summary>A field provider that knows one task's finish date.</summary>
    public class TestFieldProvider : IFieldProvider
    {
        /// <summary>
        /// This must equal the ProviderId in the map for the loader to pick this provider.
        /// </summary>
        public string Id() { return "test-provider"; }

        public object RetrieveField(FieldDefinition field, Task task)
        {
            // Matching on the destination name "Done" and a single task means every other lookup
            // gets null.
            if (field.Name == "Done" && task.Name == "Test plan")
                return new DateTime(2026, 1, 16, 17, 0, 0);
            return null;
        }
    }

    /// <summary>A second provider, which knows the same task's start.</summary>
    public class OtherFieldProvider : IFieldProvider
    {
        public string Id() { return "other-provider"; }

        public object RetrieveField(FieldDefinition field, Task task)
        {
            // Answers only "Begun" for Test plan; every other field and task gets null.
            return field.Name == "Begun" && task.Name == "Test plan" ? (object)new DateTime(2026, 1, 12, 8, 0, 0) : null;
        }
    }
}
