/*
 * Builds Project application objects for the tests. Open makes a new ApplicationClass and loads
 * one file into it. Sample resolves a name in the samples folder one level above the test
 * assembly's folder. Inline first writes an XML body wrapped in a Project element to a temporary
 * file. Tasks copies the active project's tasks into a list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Office.Interop.MSProject;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Opens schedules in the Project stand-in: the shipped sample or a small one written
    /// by a test as task elements.</summary>
    static class Schedules
    {
        public static string Root
        {
            get { return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(Schedules).Assembly.Location), "..")); }
        }

        public static ApplicationClass Open(string file)
        {
            ApplicationClass app = new ApplicationClass();
            app.FileOpen(file);
            return app;
        }

        public static ApplicationClass Sample(string name = "sample.xml")
        {
            return Open(Path.Combine(Root, "samples", name));
        }

        public static ApplicationClass Inline(string body, string statusDate = null)
        {
            // Eight hex digits of a new GUID keep one test's file apart from another's. The
            // StatusDate attribute is written only when a date is given, and the finally block
            // deletes the file whether FileOpen succeeds or throws.
            string file = Path.Combine(Path.GetTempPath(), "schedule-" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".xml");
            File.WriteAllText(file, "<Project" + (statusDate == null ? "" : " StatusDate=\"" + statusDate + "\"") + ">" + body + "</Project>");
            try { return Open(file); }
            finally { File.Delete(file); }
        }

        public static List<Task> Tasks(_MSProject app)
        {
            List<Task> tasks = new List<Task>();
            foreach (Task task in app.ActiveProject.Tasks)
                tasks.Add(task);
            return tasks;
        }
    }
}
