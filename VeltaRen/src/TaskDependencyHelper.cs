using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.MSProject;

namespace VeltaRen
{
    /// <summary>
    /// This class parses a list of Microsoft Project tasks to construct sets of predecessors and successors, keyed by task
    /// ID. It uses this information in responding to get_DependencyOut calls by the SPA engine.
    /// </summary>
    public class TaskDependencyHelper
    {
        /// <summary>
        /// A mapping of a task's ID
        /// </summary>
        private Dictionary<string, List<string>> successors;
        private Dictionary<string, List<string>> predecessors;
        /// <summary>
        /// Keeps track of non-default task link types (FS, SF, FF, SS) so that the parameter scripts can query the link type
        /// </summary>
        private Dictionary<string, PjTaskLinkType> taskLinkTypes;
        private List<Task> tasks;

        /// <summary>
        /// Gets the structure that maps each task to its successors
        /// </summary>
        public Dictionary<string, List<string>> Successors
        {
            get
            {
                // The map is built on first access from the task list given to the constructor, so
                // later changes to that list are not reflected.
                if (successors == null)
                {
                    BuildSuccessors();
                }
                return successors;
            }
        }

        /// <summary>
        /// Gets the structure that maps each task to its predecessors
        /// </summary>
        public Dictionary<string, List<string>> Predecessors
        {
            get
            {
                if (predecessors == null)
                {
                    BuildPredecessors();
                }
                return predecessors;
            }
        }

        /// <summary>
        /// Gets the structure that maps each task to its predecessor's task link type.
        /// </summary>
        public Dictionary<string, PjTaskLinkType> TaskLinkTypes
        {
            get
            {
                // This map is filled only as a side effect of BuildSuccessors. Reading it before
                // Successors or Predecessors have been accessed yields an empty map.
                if (taskLinkTypes == null)
                {
                    taskLinkTypes = new Dictionary<string, PjTaskLinkType>();
                }
                return taskLinkTypes;
            }
        }

        /// <summary>
        /// Create a new TaskDependencyHelper
        /// </summary>
        /// <param name="tasks">The list of tasks to construct dependency lists from.</param>
        public TaskDependencyHelper(List<Task> tasks)
        {
            this.tasks = tasks;
        }

        /// <summary>
        /// Create the successors map.
        /// </summary>
        private void BuildSuccessors()
        {
            // task ID-> unique ID needed because the successor tags contain ID, not unique ID, and ID is project-specific,
            // so we append the project name to ID to create something unique globally
            Dictionary<string, string> idToUniqueID = new Dictionary<string, string>();
            successors = new Dictionary<string, List<string>>();
            foreach (Task task in tasks)
            {
                // we can't use tasks with subprojects until we figure out a way to handle task links that span project
                // boundaries. Also, we have to skip tasks from other projects that might be linked
                if (task != null && task.Subproject.Length <= 0 && !task.ExternalTask)
                {
                    // Keys take the form "Project\ID", which matches the normalised successor tags
                    // built below. Add throws if two tasks share the same project and ID.
                    idToUniqueID.Add(task.Project + "\\" + task.ID, task.UniqueID.ToString());
                }
            }
            List<string> successorIDs;
            char[] separators;
            foreach (Task task in tasks)
            {

                // External tasks are not excluded here, unlike in the first loop. They can still
                // get a successors entry, but their successors resolve only through idToUniqueID.
                if (task != null && task.Subproject.Length <= 0)
                {
                    successorIDs = new List<string>();
                    if (task.Successors.Length > 0)
                    {
                        separators = new char[] { ',' };
                        string[] succList = task.Successors.Split(separators);
                        foreach (string succ in succList)
                        {
                            string tag = succ;
                            // A tag without a backslash refers to a task in the same project, so
                            // the task's own project name is prefixed to it.
                            if (!succ.Contains(@"\"))
                            {
                                tag = task.Project + @"\" + tag;
                            }
                            else if (succ.Contains(@"\"))
                            {
                                // If the successor task is part of a subproject, we convert to the form "SubProjectName\ID"
                                tag = ConvertSuccessor(succ);
                            }
                            // A lag, such as "+2d" in "Plan\8SS+2d", is cut off before the link
                            // type is read.
                            int lagIdx = tag.IndexOfAny(new char[] { '+', '-' }, tag.LastIndexOf('\\') + 1);
                            if (lagIdx >= 0)
                            {
                                tag = tag.Substring(0, lagIdx);
                            }
                            // FS is the default link type; only other link types are recorded
                            PjTaskLinkType linkType = PjTaskLinkType.pjFinishToStart;
                            // Only tags longer than two characters are checked for a suffix, so a
                            // bare two-character tag is never mistaken for a link type.
                            if (tag.Length > 2)
                            {
                                // Link-type suffixes such as "SS" are stripped so the remaining
                                // "Project\ID" text can match a key in idToUniqueID. For example
                                // "Plan\12SS" becomes "Plan\12" with pjStartToStart.
                                string lastTwo = tag.Substring(tag.Length - 2, 2);
                                switch (lastTwo.ToUpper())
                                {
                                    case "SS":
                                        tag = tag.Substring(0, tag.Length - 2);
                                        linkType = PjTaskLinkType.pjStartToStart;
                                        break;
                                    case "FF":
                                        tag = tag.Substring(0, tag.Length - 2);
                                        linkType = PjTaskLinkType.pjFinishToFinish;
                                        break;
                                    case "SF":
                                        tag = tag.Substring(0, tag.Length - 2);
                                        linkType = PjTaskLinkType.pjStartToFinish;
                                        break;
                                    case "FS":
                                        tag = tag.Substring(0, tag.Length - 2);
                                        break;
                                }
                            }
                            // Tags that resolve to no known task are dropped, and a duplicate
                            // successor of the same task is kept only once.
                            if (idToUniqueID.ContainsKey(tag) && !successorIDs.Contains(idToUniqueID[tag]))
                            {
                                // The link type is keyed by the successor's unique ID alone, so
                                // only the first non-FS link type seen for that successor is kept.
                                // Later links into it from other predecessors are ignored.
                                if (linkType != PjTaskLinkType.pjFinishToStart && !TaskLinkTypes.ContainsKey(idToUniqueID[tag]))
                                {
                                    TaskLinkTypes.Add(idToUniqueID[tag], linkType);
                                }
                                successorIDs.Add(idToUniqueID[tag]);
                            }
                        }
                    }
                    // Every non-subproject task gets an entry, even when it has no successors, so
                    // lookups by unique ID for such tasks find an empty list.
                    successors.Add(task.UniqueID.ToString(), successorIDs);
                }
            }
        }

        /// <summary>
        /// Converts a successor tag into the proper tag if the original tag points to a task in a subproject.
        /// </summary>
        /// <param name="tag">The task's successor tag.</param>
        /// <returns>The converted tag.</returns>
        private static string ConvertSuccessor(string tag)
        {
            char[] seps = { '\\' };
            string[] parts = tag.Split(seps);
            int len = parts.Length;
            string subtask = parts[len - 2];
            // The last four characters of the subproject segment are dropped before the task ID is
            // rejoined, so a tag "A\Sub1234\7" becomes "Sub\7".
            string newSub = subtask.Substring(0, subtask.Length - 4); // we need to strip off the task ID for the subproject
            return newSub + @"\" + parts[len - 1];
        }

        /// <summary>
        /// Build the predecessors structure from the successors structure.
        /// </summary>
        private void BuildPredecessors()
        {
            // create the predecessors data structure
            predecessors = new Dictionary<string, List<string>>();
            // Predecessors depend on successors, so the successors are built first when they have
            // not been built yet.
            if (successors == null)
            {
                BuildSuccessors();
            }

            List<string> succ, preds;
            // Predecessors are derived by inverting the successor map. A task with no predecessors
            // gets no key here, so callers must check ContainsKey.
            foreach (String key in successors.Keys)
            {
                // for each task in the successor list
                succ = successors[key];
                foreach (String val in succ)
                {
                    // for each task successor
                    if (predecessors.ContainsKey(val))
                    {
                        preds = predecessors[val];
                        preds.Add(key);
                    }
                    else
                    {
                        preds = new List<string>();
                        preds.Add(key);
                        predecessors.Add(val, preds);
                    }
                }
            }
        }
    }
}
