// Stand-in for the Microsoft Project object model (Microsoft.Office.Interop.MSProject), which is
// not on this machine. It is not a scheduler: it loads a schedule from a plain XML file (FileOpen)
// and answers the members the add-in calls with Project's conventions: an unset date is the text
// "NA", durations, slack and lag are whole minutes (a day is 480), Predecessors and Successors are
// strings such as "3FS+2d,5SS", and filters decide which tasks are shown and selected.
//
// Schedule file: <Project StatusDate="..."> holding <Filter Name Field Test Value/> elements and
// one <Task/> element per task in outline order. A task's attributes are named after its fields
// (Name, Start, Finish, Duration, Predecessors, BaselineStart, PercentComplete, ...) plus
// OutlineLevel; Successors (also by unique ID), Summary, task dependencies and summary dates are derived.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Xml;

namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// A project is built in one pass from the file. Its constructor copies each task's attributes
    /// into Fields and gives a task without a UniqueID its position. BuildOutline then works
    /// bottom-up, so a summary's children already hold their rolled-up dates, and BuildLinks
    /// derives the dependencies and successor text. Task properties read Fields under their own
    /// name through CallerMemberName, and Filter finds a Task property by reflection to test it.
    /// ShownTasks applies the current filter and feeds the selection, which FileOpen and
    /// FilterApply reset to the first shown task.
    /// </summary>
    public enum PjTaskLinkType { pjFinishToFinish = 0, pjFinishToStart = 1, pjStartToFinish = 2, pjStartToStart = 3 }

    public enum PjCalculation { pjManual = 0, pjAutomatic = -1 }

    public enum PjConstraint { pjASAP = 0, pjALAP = 1, pjMSO = 2, pjMFO = 3, pjSNET = 4, pjSNLT = 5, pjFNET = 6, pjFNLT = 7 }

    /// <summary>
    /// The application. Project's interop names it three ways; here _MSProject holds the members,
    /// and Application and ApplicationClass are the same object under the other names.
    /// </summary>
    public class _MSProject
    {
        private Selection selection = new Selection();
        private PjCalculation calculation = PjCalculation.pjAutomatic;

        public Project ActiveProject { get; private set; }
        public Selection ActiveSelection { get { return selection; } }
        public PjCalculation Calculation { get { return calculation; } }
        public string Caption { get { return ActiveProject == null ? "Microsoft Project" : "Microsoft Project - " + ActiveProject.Name; } }
        public string Version { get; set; }
        public Microsoft.Office.Core.CommandBars CommandBars { get; private set; }

        public _MSProject()
        {
            // Version is fixed at 12.0 here, whereas Project reports the version that is
            // installed.
            Version = "12.0";
            CommandBars = new Microsoft.Office.Core.CommandBars();
        }

        /// <summary>Opens a schedule file and makes it the active project.</summary>
        public bool FileOpen(string name)
        {
            ActiveProject = new _IProjectDoc(this, name);
            SelectBeginning();
            return true;
        }

        public delegate void ProjectBeforeCloseEventHandler(Project pj, ref bool Cancel);

        /// <summary>Raised when the active project is about to close.</summary>
        public event ProjectBeforeCloseEventHandler ProjectBeforeClose;

        /// <summary>Closes the active project, unless a ProjectBeforeClose handler cancels.</summary>
        public bool FileClose()
        {
            // This FileClose takes no save argument and never saves or prompts, while Project's
            // FileClose(Save, NoAuto) decides whether changes are kept.
            bool cancel = false;
            if (ProjectBeforeClose != null)
                ProjectBeforeClose(ActiveProject, ref cancel);
            if (!cancel)
                ActiveProject = null;
            return !cancel;
        }

        /// <summary>Tasks that the current filter shows, in outline order.</summary>
        public List<Task> ShownTasks
        {
            get
            {
                List<Task> shown = new List<Task>();
                if (ActiveProject != null)
                {
                    foreach (Task task in ActiveProject.Tasks)
                    {
                        if (task != null && ActiveProject.Shows(task))
                            shown.Add(task);
                    }
                }
                return shown;
            }
        }

        /// <summary>
        /// highlight, value1 and value2 are ignored, so the filter always hides the tasks it
        /// rejects. In Project, highlight true keeps every task visible and only highlights the
        /// matches, and the values answer an interactive filter's prompts.
        /// </summary>
        public bool FilterApply(string name, object highlight = null, object value1 = null, object value2 = null)
        {
            if (!ActiveProject.HasFilter(name))
                throw new COMException("The filter " + name + " does not exist.");
            ActiveProject.CurrentFilter = name;
            SelectBeginning();
            return true;
        }

        /// <summary>Creates or replaces a task filter of one condition: field, test and value.</summary>
        public bool FilterEdit(string name, object taskFilter, object create, object overwriteExisting, object parenthesis,
            object newName, string fieldName, object newFieldName, string test, object value, object operation,
            object showInMenu, object showSummaryTasks)
        {
            // Only name, fieldName, test and value are used, so the filter always ends up with
            // this one condition. Unlike Project, operation cannot add a further And or Or
            // condition, and create, newName, showInMenu and showSummaryTasks have no effect.
            ActiveProject.Filters[name] = new Filter(fieldName, test, Convert.ToString(value, CultureInfo.InvariantCulture));
            return true;
        }

        public bool SelectAll() { selection.Select(ShownTasks); return true; }
        public bool SelectSheet() { return SelectAll(); }

        public bool SelectBeginning(object extend = null)
        {
            List<Task> shown = ShownTasks;
            selection.Select(shown.GetRange(0, Math.Min(1, shown.Count)));
            return true;
        }

        /// <summary>Selects the row'th shown task (1-based), as a click on that row would.</summary>
        public bool SelectRow(int row)
        {
            selection.Select(ShownTasks.GetRange(row - 1, 1));
            return true;
        }

        /// <summary>
        /// ViewApply changes nothing and OutlineShowAllTasks expands nothing, unlike Project, which
        /// switches the view and opens every collapsed summary; here no task is ever collapsed.
        /// </summary>
        public bool ViewApply(string name, object singlePane = null, object toggle = null) { return true; }
        public bool OutlineShowAllTasks() { return true; }

        public bool OptionsCalculation(object automatic, object autoLinkInput, object autoResDriven, object editableActualCost,
            object everyTime, object insRowsInHiddenTasks, object linkFixedToFixed, object moveRemainingToResume,
            object multipleCritPaths, object matchProjWithTeamMethod)
        {
            // Only automatic is read and the other calculation options are ignored; switching to
            // manual stops nothing, since this class never reschedules.
            calculation = (bool)automatic ? PjCalculation.pjAutomatic : PjCalculation.pjManual;
            return true;
        }

        /// <summary>The stand-in has no macros, so no macro runs.</summary>
        public bool Macro(string name) { return false; }
    }

    public class Application : _MSProject { }

    public class ApplicationClass : Application { }

    public class Selection
    {
        private Tasks tasks;

        /// <summary>The selected tasks, or null when none is selected.</summary>
        public Tasks Tasks { get { return tasks; } }

        internal void Select(List<Task> selected)
        {
            tasks = selected.Count == 0 ? null : new Tasks(selected);
        }
    }

    /// <summary>A list of names, such as the project's task filters.</summary>
    public class List : IEnumerable
    {
        private readonly List<string> items;

        internal List(List<string> items) { this.items = items; }
        public int Count { get { return items.Count; } }
        public string this[int index] { get { return items[index - 1]; } }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    /// <summary>
    /// A project. As with the application, _Project holds the members and Project and _IProjectDoc
    /// are the same object under the interop's other names.
    /// </summary>
    public class _Project
    {
        private readonly List<Task> tasks = new List<Task>();
        internal readonly Dictionary<string, Filter> Filters = new Dictionary<string, Filter>(StringComparer.OrdinalIgnoreCase);

        public _MSProject Application { get; private set; }
        public string Name { get; private set; }
        public string Path { get; private set; }
        public object StatusDate { get; set; }
        public string CurrentFilter { get; internal set; }
        public Tasks Tasks { get { return new Tasks(tasks); } }
        public int NumberOfTasks { get { return tasks.Count; } }

        public object Start { get { return Earliest("Start"); } }
        public object Finish { get { return Latest("Finish"); } }
        public object BaselineStart { get { return Earliest("BaselineStart"); } }
        public object BaselineFinish { get { return Latest("BaselineFinish"); } }
        public object Duration { get { return Task.WorkingMinutes(Start, Finish); } }
        public object BaselineDuration { get { return Task.WorkingMinutes(BaselineStart, BaselineFinish); } }

        public List TaskFilterList
        {
            get
            {
                // Only All Tasks and the filters named in the file or made by FilterEdit are
                // listed. Project's other built-in filters, such as Critical or Milestones, do not
                // exist here, and FilterApply rejects them.
                List<string> names = new List<string> { "All Tasks" };
                names.AddRange(Filters.Keys);
                return new List(names);
            }
        }

        internal List<Task> TaskList { get { return tasks; } }

        internal _Project(_MSProject application, string fileName)
        {
            Application = application;
            Name = System.IO.Path.GetFileName(fileName);
            Path = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(fileName));
            CurrentFilter = "All Tasks";
            string projectName = System.IO.Path.GetFileNameWithoutExtension(fileName);

            XmlDocument doc = new XmlDocument();
            doc.Load(fileName);
            XmlElement root = doc.DocumentElement;
            StatusDate = root.HasAttribute("StatusDate") ? (object)Task.ParseDate(root.GetAttribute("StatusDate")) : "NA";

            List<int> levels = new List<int>();
            foreach (XmlElement e in root.SelectNodes("Filter"))
                Filters[e.GetAttribute("Name")] = new Filter(e.GetAttribute("Field"), e.GetAttribute("Test"), e.GetAttribute("Value"));
            foreach (XmlElement e in root.SelectNodes("Task"))
            {
                Task task = new Task(this);
                foreach (XmlAttribute a in e.Attributes)
                    task.Fields[a.Name] = a.Value;
                if (!task.Fields.ContainsKey("Project"))
                    task.Fields["Project"] = projectName;
                task.UniqueID = e.HasAttribute("UniqueID") ? int.Parse(e.GetAttribute("UniqueID")) : tasks.Count + 1;
                levels.Add(e.HasAttribute("OutlineLevel") ? int.Parse(e.GetAttribute("OutlineLevel")) : 1);
                tasks.Add(task);
            }
            BuildOutline(levels);
            BuildLinks(projectName);
        }

        /// <summary>A task's children are the tasks one level below it until the outline returns
        /// to its level; a task with children is a summary and spans their dates.</summary>
        private void BuildOutline(List<int> levels)
        {
            for (int i = tasks.Count - 1; i >= 0; i--)
            {
                for (int j = i + 1; j < tasks.Count && levels[j] > levels[i]; j++)
                {
                    if (levels[j] == levels[i] + 1)
                        tasks[i].Children.Add(tasks[j]);
                }
                tasks[i].Fields["Summary"] = tasks[i].Children.Count > 0;
                foreach (string field in new[] { "Start", "Finish", "BaselineStart", "BaselineFinish" })
                {
                    if (tasks[i].Children.Count > 0 && !tasks[i].Fields.ContainsKey(field))
                        tasks[i].Fields[field] = Extreme(tasks[i].Children, field, !field.EndsWith("Finish"));
                }
            }
        }

        /// <summary>Turns each predecessor entry into a dependency and writes the successor side,
        /// as Project shows it: the ID (or unique ID), then the type and lag unless the link is a
        /// plain FS.</summary>
        private void BuildLinks(string projectName)
        {
            // Project also accepts elapsed units such as 2ed and percent lags such as +50%. Such
            // entries do not match this pattern, so the whole link is dropped.
            Regex entry = new Regex(@"^(\d+)(FS|SS|FF|SF)?([+-]\d+(?:\.\d+)?[mhdw]?)?$");
            Dictionary<Task, List<string>> successors = new Dictionary<Task, List<string>>();
            Dictionary<Task, List<string>> uniqueSuccessors = new Dictionary<Task, List<string>>();
            foreach (Task task in tasks)
            {
                successors[task] = new List<string>();
                uniqueSuccessors[task] = new List<string>();
            }
            foreach (Task task in tasks)
            {
                foreach (string text in task.Predecessors.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    Match m = entry.Match(text.Trim());
                    int id = m.Success ? int.Parse(m.Groups[1].Value) : 0;
                    if (id < 1 || id > tasks.Count)
                        continue;   // a link into another project has no task here
                    Task from = tasks[id - 1];
                    string type = m.Groups[2].Success ? m.Groups[2].Value : "FS";
                    TaskDependency link = new TaskDependency(from, task, type, Task.LagMinutes(m.Groups[3].Value));
                    from.Links.Add(link);
                    task.Links.Add(link);
                    string shown = type == "FS" && !m.Groups[3].Success ? "" : type + m.Groups[3].Value;
                    successors[from].Add(task.ID + shown);
                    uniqueSuccessors[from].Add(task.UniqueID + shown);
                }
            }
            foreach (Task task in tasks)
            {
                if (!task.Fields.ContainsKey("Successors"))
                    task.Fields["Successors"] = string.Join(",", successors[task]);
                if (!task.Fields.ContainsKey("UniqueIDSuccessors"))
                    task.Fields["UniqueIDSuccessors"] = string.Join(",", uniqueSuccessors[task]);
            }
        }

        internal bool HasFilter(string name)
        {
            return string.Compare(name, "All Tasks", true) == 0 || Filters.ContainsKey(name);
        }

        internal bool Shows(Task task)
        {
            Filter filter;
            return !Filters.TryGetValue(CurrentFilter, out filter) || filter.Matches(task);
        }

        private object Earliest(string field) { return Extreme(tasks, field, true); }
        private object Latest(string field) { return Extreme(tasks, field, false); }

        private static object Extreme(IEnumerable<Task> among, string field, bool earliest)
        {
            object best = "NA";
            foreach (Task task in among)
            {
                object value = task.Date(field);
                if (value is DateTime && (!(best is DateTime) || (earliest ? (DateTime)value < (DateTime)best : (DateTime)value > (DateTime)best)))
                    best = value;
            }
            return best;
        }
    }

    public class Project : _Project
    {
        internal Project(_MSProject application, string fileName) : base(application, fileName) { }
    }

    public class _IProjectDoc : Project
    {
        internal _IProjectDoc(_MSProject application, string fileName) : base(application, fileName) { }
    }

    /// <summary>One filter condition: a task field, a test such as "equals" or "is less than", and
    /// a value. Yes and No compare as 1 and 0, as in Project.</summary>
    internal class Filter
    {
        private readonly string field, test, value;

        internal Filter(string field, string test, string value)
        {
            this.field = field;
            this.test = test;
            this.value = value;
        }

        internal bool Matches(Task task)
        {
            PropertyInfo property = typeof(Task).GetProperty(field.Replace(" ", "").Replace("%", "Percent"),
                BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            int order = Compare(property.GetValue(task, null), value);
            switch (test.ToLowerInvariant())
            {
                case "equals": return order == 0;
                case "does not equal": return order != 0;
                case "is less than": return order < 0;
                case "is less than or equal to": return order <= 0;
                case "is greater than": return order > 0;
                case "is greater than or equal to": return order >= 0;
                // Project's other tests, such as contains, does not contain, is within and is not
                // within, are unknown here and raise this exception.
                default: throw new COMException("Unknown filter test " + test);
            }
        }

        private static int Compare(object fieldValue, string text)
        {
            string own = Convert.ToString(fieldValue is bool ? ((bool)fieldValue ? 1 : 0) : fieldValue, CultureInfo.InvariantCulture);
            if (string.Equals(text, "yes", StringComparison.OrdinalIgnoreCase)) text = "1";
            if (string.Equals(text, "no", StringComparison.OrdinalIgnoreCase)) text = "0";
            double a, b;
            if (double.TryParse(own, NumberStyles.Float, CultureInfo.InvariantCulture, out a) && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out b))
                return a.CompareTo(b);
            DateTime d;
            if (fieldValue is DateTime && DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                return ((DateTime)fieldValue).CompareTo(d);
            return string.Compare(own, text, true);
        }
    }

    /// <summary>A list of tasks: the project's, a summary's children or the selection.</summary>
    public class Tasks : IEnumerable
    {
        private readonly List<Task> tasks;

        internal Tasks(List<Task> tasks) { this.tasks = tasks; }
        public int Count { get { return tasks.Count; } }

        /// <summary>The task at a 1-based position, which in a project is the task's ID.</summary>
        public Task this[int index] { get { return tasks[index - 1]; } }

        /// <summary>Walks a copy, so tasks added or deleted meanwhile do not stop the walk.</summary>
        public IEnumerator GetEnumerator() { return tasks.ToArray().GetEnumerator(); }

        /// <summary>Adds a task to the project, before the task at position before when given.</summary>
        public Task Add(string name, object before = null)
        {
            Task task = new Task(tasks[0].Parent);
            task.Fields["Name"] = name;
            task.Fields["Project"] = tasks[0].Project;
            foreach (Task other in tasks)
                task.UniqueID = Math.Max(task.UniqueID, other.UniqueID + 1);
            tasks.Insert(before == null ? tasks.Count : (int)before - 1, task);
            return task;
        }
    }

    public class TaskDependency
    {
        internal TaskDependency(Task from, Task to, string type, int lag)
        {
            From = from;
            To = to;
            Type = type == "SS" ? PjTaskLinkType.pjStartToStart : type == "FF" ? PjTaskLinkType.pjFinishToFinish
                : type == "SF" ? PjTaskLinkType.pjStartToFinish : PjTaskLinkType.pjFinishToStart;
            Lag = lag;
        }

        public Task From { get; private set; }
        public Task To { get; private set; }
        public PjTaskLinkType Type { get; private set; }
        public object Lag { get; private set; }
    }

    public class TaskDependencies : IEnumerable
    {
        private readonly List<TaskDependency> links;

        internal TaskDependencies(List<TaskDependency> links) { this.links = links; }
        public int Count { get { return links.Count; } }
        public IEnumerator GetEnumerator() { return links.GetEnumerator(); }
    }

    public class Resources
    {
        internal Resources(int count) { Count = count; }
        public int Count { get; private set; }
    }

    /// <summary>
    /// A task. Its fields are kept by name as read from the schedule file, and each property gives
    /// its field in Project's form: text, a date or "NA", whole minutes, a number or a flag.
    /// </summary>
    public class Task
    {
        internal readonly Dictionary<string, object> Fields = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        internal readonly List<Task> Children = new List<Task>();
        internal readonly List<TaskDependency> Links = new List<TaskDependency>();
        internal readonly _Project Parent;

        internal Task(_Project parent) { Parent = parent; }

        public int ID { get { return Parent.TaskList.IndexOf(this) + 1; } }
        public int UniqueID { get; internal set; }
        public bool ExternalTask { get { return (bool)Flag(); } }
        public Tasks OutlineChildren { get { return new Tasks(Children); } }
        public TaskDependencies TaskDependencies { get { return new TaskDependencies(Links); } }
        /// <summary>
        /// Resources here carries only a count, taken from the comma-separated ResourceNames, with
        /// no Resource items to enumerate as Project's collection has.
        /// </summary>
        public Resources Resources { get { return new Resources(ResourceNames.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Length); } }

        public void Delete() { Parent.TaskList.Remove(this); }

        /// <summary>The task's duration; without one it is the working time from Start to Finish.</summary>
        public object Duration { get { return Fields.ContainsKey("Duration") ? Minutes() : WorkingMinutes(Start, Finish); } }
        /// <summary>
        /// Setting Start or Finish only stores the value: successors and summary tasks keep their
        /// dates, where Project would reschedule them.
        /// </summary>
        public object Start { get { return Date(); } set { Fields["Start"] = value; } }
        public object Finish { get { return Date(); } set { Fields["Finish"] = value; } }
        public object Marked { get { return Flag(); } set { Fields["Marked"] = value; } }

        public string Name { get { return Text(); } }
        public string Notes { get { return Text(); } }
        public string Project { get { return Text(); } }
        public string Subproject { get { return Text(); } }
        public string Predecessors { get { return Text(); } }
        public string Successors { get { return Text(); } }
        public string UniqueIDPredecessors { get { return Text(); } }
        public string UniqueIDSuccessors { get { return Text(); } }
        public string WBS { get { return Text(); } }
        public string WBSPredecessors { get { return Text(); } }
        public string WBSSuccessors { get { return Text(); } }
        public string ResourceNames { get { return Text(); } }
        public string ResourceGroup { get { return Text(); } }
        public string ResourceInitials { get { return Text(); } }
        public string Calendar { get { return Fields.ContainsKey("Calendar") ? Text() : "None"; } }
        public string Contact { get { return Text(); } }
        public string Hyperlink { get { return Text(); } }
        public string HyperlinkAddress { get { return Text(); } }
        public string HyperlinkHREF { get { return Text(); } }
        public string HyperlinkSubAddress { get { return Text(); } }
        public string OutlineNumber { get { return Text(); } }
        public string OutlineCode1 { get { return Text(); } }
        public string OutlineCode2 { get { return Text(); } }
        public string OutlineCode3 { get { return Text(); } }
        public string OutlineCode4 { get { return Text(); } }
        public string OutlineCode5 { get { return Text(); } }
        public string OutlineCode6 { get { return Text(); } }
        public string OutlineCode7 { get { return Text(); } }
        public string OutlineCode8 { get { return Text(); } }
        public string OutlineCode9 { get { return Text(); } }
        public string OutlineCode10 { get { return Text(); } }
        public string Text1 { get { return Text(); } }
        public string Text2 { get { return Text(); } }
        public string Text3 { get { return Text(); } }
        public string Text4 { get { return Text(); } }
        public string Text5 { get { return Text(); } }
        public string Text6 { get { return Text(); } }
        public string Text7 { get { return Text(); } }
        public string Text8 { get { return Text(); } }
        public string Text9 { get { return Text(); } }
        public string Text10 { get { return Text(); } }
        public string Text11 { get { return Text(); } }
        public string Text12 { get { return Text(); } }
        public string Text13 { get { return Text(); } }
        public string Text14 { get { return Text(); } }
        public string Text15 { get { return Text(); } }
        public string Text16 { get { return Text(); } }
        public string Text17 { get { return Text(); } }
        public string Text18 { get { return Text(); } }
        public string Text19 { get { return Text(); } }
        public string Text20 { get { return Text(); } }
        public string Text21 { get { return Text(); } }
        public string Text22 { get { return Text(); } }
        public string Text23 { get { return Text(); } }
        public string Text24 { get { return Text(); } }
        public string Text25 { get { return Text(); } }
        public string Text26 { get { return Text(); } }
        public string Text27 { get { return Text(); } }
        public string Text28 { get { return Text(); } }
        public string Text29 { get { return Text(); } }
        public string Text30 { get { return Text(); } }

        public object ActualStart { get { return Date(); } }
        public object ActualFinish { get { return Date(); } }
        public object BaselineStart { get { return Date(); } }
        public object BaselineFinish { get { return Date(); } }
        public object ConstraintDate { get { return Date(); } }
        public object Created { get { return Date(); } }
        public object Deadline { get { return Date(); } }
        public object EarlyStart { get { return Date(); } }
        public object EarlyFinish { get { return Date(); } }
        public object LateStart { get { return Date(); } }
        public object LateFinish { get { return Date(); } }
        public object PreleveledStart { get { return Date(); } }
        public object PreleveledFinish { get { return Date(); } }
        public object Resume { get { return Date(); } }
        public object Stop { get { return Date(); } }
        public object Date1 { get { return Date(); } }
        public object Date2 { get { return Date(); } }
        public object Date3 { get { return Date(); } }
        public object Date4 { get { return Date(); } }
        public object Date5 { get { return Date(); } }
        public object Date6 { get { return Date(); } }
        public object Date7 { get { return Date(); } }
        public object Date8 { get { return Date(); } }
        public object Date9 { get { return Date(); } }
        public object Date10 { get { return Date(); } }
        public object Start1 { get { return Date(); } }
        public object Start2 { get { return Date(); } }
        public object Start3 { get { return Date(); } }
        public object Start4 { get { return Date(); } }
        public object Start5 { get { return Date(); } }
        public object Start6 { get { return Date(); } }
        public object Start7 { get { return Date(); } }
        public object Start8 { get { return Date(); } }
        public object Start9 { get { return Date(); } }
        public object Start10 { get { return Date(); } }
        public object Finish1 { get { return Date(); } }
        public object Finish2 { get { return Date(); } }
        public object Finish3 { get { return Date(); } }
        public object Finish4 { get { return Date(); } }
        public object Finish5 { get { return Date(); } }
        public object Finish6 { get { return Date(); } }
        public object Finish7 { get { return Date(); } }
        public object Finish8 { get { return Date(); } }
        public object Finish9 { get { return Date(); } }
        public object Finish10 { get { return Date(); } }

        public object ActualDuration { get { return Minutes(); } }
        public object BaselineDuration { get { return Fields.ContainsKey("BaselineDuration") ? Minutes() : WorkingMinutes(BaselineStart, BaselineFinish); } }
        public object RemainingDuration { get { return Minutes(); } }
        public object DurationVariance { get { return Minutes(); } }
        public object StartVariance { get { return Minutes(); } }
        public object FinishVariance { get { return Minutes(); } }
        /// <summary>
        /// Slack, like Critical and the early and late dates, is only read from the file and never
        /// computed. A task without the attribute therefore has zero slack and is not critical,
        /// whereas Project derives these values from the schedule.
        /// </summary>
        public object TotalSlack { get { return Minutes(); } }
        public object FreeSlack { get { return Minutes(); } }
        public object StartSlack { get { return Minutes(); } }
        public object FinishSlack { get { return Minutes(); } }
        public object LevelingDelay { get { return Minutes(); } }
        public object Duration1 { get { return Minutes(); } }
        public object Duration2 { get { return Minutes(); } }
        public object Duration3 { get { return Minutes(); } }
        public object Duration4 { get { return Minutes(); } }
        public object Duration5 { get { return Minutes(); } }
        public object Duration6 { get { return Minutes(); } }
        public object Duration7 { get { return Minutes(); } }
        public object Duration8 { get { return Minutes(); } }
        public object Duration9 { get { return Minutes(); } }
        public object Duration10 { get { return Minutes(); } }
        public object PercentComplete { get { return (int)(double)Number(); } }
        public object Priority { get { return (int)(double)Number(); } }
        public object FixedCostAccrual { get { return (int)(double)Number(); } }
        public object ConstraintType
        {
            get
            {
                object value;
                Fields.TryGetValue("ConstraintType", out value);
                return (int)(value == null ? PjConstraint.pjASAP : (PjConstraint)Enum.Parse(typeof(PjConstraint), value.ToString()));
            }
        }

        public object ACWP { get { return Number(); } }
        public object BCWP { get { return Number(); } }
        public object BCWS { get { return Number(); } }
        public object CV { get { return Number(); } }
        public object SV { get { return Number(); } }
        public object VAC { get { return Number(); } }
        public object ActualCost { get { return Number(); } }
        public object ActualOvertimeCost { get { return Number(); } }
        public object ActualOvertimeWork { get { return Number(); } }
        public object ActualWork { get { return Number(); } }
        public object BaselineCost { get { return Number(); } }
        public object BaselineWork { get { return Number(); } }
        public object CostVariance { get { return Number(); } }
        public object FixedCost { get { return Number(); } }
        public object OvertimeCost { get { return Number(); } }
        public object OvertimeWork { get { return Number(); } }
        public object RegularWork { get { return Number(); } }
        public object RemainingCost { get { return Number(); } }
        public object RemainingOvertimeCost { get { return Number(); } }
        public object RemainingOvertimeWork { get { return Number(); } }
        public object RemainingWork { get { return Number(); } }
        public object Work { get { return Number(); } }
        public object WorkVariance { get { return Number(); } }
        public object Cost1 { get { return Number(); } }
        public object Cost2 { get { return Number(); } }
        public object Cost3 { get { return Number(); } }
        public object Cost4 { get { return Number(); } }
        public object Cost5 { get { return Number(); } }
        public object Cost6 { get { return Number(); } }
        public object Cost7 { get { return Number(); } }
        public object Cost8 { get { return Number(); } }
        public object Cost9 { get { return Number(); } }
        public object Cost10 { get { return Number(); } }
        public object Number1 { get { return Number(); } }
        public object Number2 { get { return Number(); } }
        public object Number3 { get { return Number(); } }
        public object Number4 { get { return Number(); } }
        public object Number5 { get { return Number(); } }
        public object Number6 { get { return Number(); } }
        public object Number7 { get { return Number(); } }
        public object Number8 { get { return Number(); } }
        public object Number9 { get { return Number(); } }
        public object Number10 { get { return Number(); } }
        public object Number11 { get { return Number(); } }
        public object Number12 { get { return Number(); } }
        public object Number13 { get { return Number(); } }
        public object Number14 { get { return Number(); } }
        public object Number15 { get { return Number(); } }
        public object Number16 { get { return Number(); } }
        public object Number17 { get { return Number(); } }
        public object Number18 { get { return Number(); } }
        public object Number19 { get { return Number(); } }
        public object Number20 { get { return Number(); } }

        public object Summary { get { return Flag(); } }
        public object Milestone { get { return Flag(); } }
        public object Critical { get { return Flag(); } }
        public object Estimated { get { return Flag(); } }
        public object EffortDriven { get { return Flag(); } }
        public object BaselineDurationEstimated { get { return Flag(); } }
        public object GroupBySummary { get { return Flag(); } }
        public object IgnoreResourceCalendar { get { return Flag(); } }
        public object LevelIndividualAssignments { get { return Flag(); } }
        public object LevelingCanSplit { get { return Flag(); } }
        public object LinkedFields { get { return Flag(); } }
        public object Overallocated { get { return Flag(); } }
        public object Recurring { get { return Flag(); } }
        public object ResponsePending { get { return Flag(); } }
        public object Rollup { get { return Flag(); } }
        public object SubProjectReadOnly { get { return Flag(); } }
        public object TeamStatusPending { get { return Flag(); } }
        public object UpdateNeeded { get { return Flag(); } }
        public object Duration1Estimated { get { return Flag(); } }
        public object Duration2Estimated { get { return Flag(); } }
        public object Duration3Estimated { get { return Flag(); } }
        public object Duration4Estimated { get { return Flag(); } }
        public object Duration5Estimated { get { return Flag(); } }
        public object Duration6Estimated { get { return Flag(); } }
        public object Duration7Estimated { get { return Flag(); } }
        public object Duration8Estimated { get { return Flag(); } }
        public object Duration9Estimated { get { return Flag(); } }
        public object Duration10Estimated { get { return Flag(); } }
        public object Flag1 { get { return Flag(); } }
        public object Flag2 { get { return Flag(); } }
        public object Flag3 { get { return Flag(); } }
        public object Flag4 { get { return Flag(); } }
        public object Flag5 { get { return Flag(); } }
        public object Flag6 { get { return Flag(); } }
        public object Flag7 { get { return Flag(); } }
        public object Flag8 { get { return Flag(); } }
        public object Flag9 { get { return Flag(); } }
        public object Flag10 { get { return Flag(); } }
        public object Flag11 { get { return Flag(); } }
        public object Flag12 { get { return Flag(); } }
        public object Flag13 { get { return Flag(); } }
        public object Flag14 { get { return Flag(); } }
        public object Flag15 { get { return Flag(); } }
        public object Flag16 { get { return Flag(); } }
        public object Flag17 { get { return Flag(); } }
        public object Flag18 { get { return Flag(); } }
        public object Flag19 { get { return Flag(); } }
        public object Flag20 { get { return Flag(); } }

        private string Text([CallerMemberName] string name = null)
        {
            object value;
            return Fields.TryGetValue(name, out value) ? value.ToString() : "";
        }

        internal object Date([CallerMemberName] string name = null)
        {
            object value;
            if (!Fields.TryGetValue(name, out value) || "NA".Equals(value))
                return "NA";
            return value is DateTime ? value : ParseDate((string)value);
        }

        private object Minutes([CallerMemberName] string name = null)
        {
            object value;
            if (!Fields.TryGetValue(name, out value))
                return 0;
            return value is int ? value : (object)(int)double.Parse(value.ToString(), CultureInfo.InvariantCulture);
        }

        private object Number([CallerMemberName] string name = null)
        {
            object value;
            if (!Fields.TryGetValue(name, out value))
                return 0.0;
            return value is double ? value : (object)double.Parse(value.ToString(), CultureInfo.InvariantCulture);
        }

        private object Flag([CallerMemberName] string name = null)
        {
            object value;
            if (!Fields.TryGetValue(name, out value))
                return false;
            string text = value.ToString().ToLowerInvariant();
            return text == "true" || text == "yes" || text == "1";
        }

        internal static DateTime ParseDate(string text)
        {
            return DateTime.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>A lag such as "+2d", "-1d" or "+4h" in minutes; a bare number is days.</summary>
        internal static int LagMinutes(string text)
        {
            if (string.IsNullOrEmpty(text))
                return 0;
            if (char.IsDigit(text[text.Length - 1]))
                text += "d";
            char unit = text[text.Length - 1];
            double amount = double.Parse(text.Substring(0, text.Length - 1), CultureInfo.InvariantCulture);
            return (int)(amount * (unit == 'm' ? 1 : unit == 'h' ? 60 : unit == 'w' ? 2400 : 480));
        }

        /// <summary>Working minutes between two dates on the standard calendar: Monday to Friday,
        /// 8:00 to 12:00 and 13:00 to 17:00. Dates that are not set give 0.</summary>
        internal static int WorkingMinutes(object start, object finish)
        {
            if (!(start is DateTime) || !(finish is DateTime))
                return 0;
            DateTime from = (DateTime)start, to = (DateTime)finish;
            int minutes = 0;
            // Holidays, other calendar exceptions and the project's own calendar are not taken
            // into account, unlike Project.
            for (DateTime day = from.Date; day <= to.Date; day = day.AddDays(1))
            {
                if (day.DayOfWeek == DayOfWeek.Saturday || day.DayOfWeek == DayOfWeek.Sunday)
                    continue;
                minutes += Overlap(from, to, day.AddHours(8), day.AddHours(12)) + Overlap(from, to, day.AddHours(13), day.AddHours(17));
            }
            return minutes;
        }

        private static int Overlap(DateTime from, DateTime to, DateTime periodStart, DateTime periodEnd)
        {
            DateTime start = from > periodStart ? from : periodStart;
            DateTime end = to < periodEnd ? to : periodEnd;
            return end > start ? (int)(end - start).TotalMinutes : 0;
        }
    }
}
