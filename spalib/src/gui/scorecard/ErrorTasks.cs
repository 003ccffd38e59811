/*
 * A read-only record of one task's UID, project and name. The constructor sets it once and it is
 * read only through getters, for example by the dialog that lists tasks that could not be marked.
 */
namespace spalib.gui.scorecard
{
    /// <summary>
    /// A task whose Marked flag could not be set.
    /// </summary>
    public class ErrorTasks
    {
        private int uid;
        private string project;
        private string name;

        public ErrorTasks(int uid, string project, string name)
        {
            this.uid = uid;
            this.project = project;
            this.name = name;
        }

        public int UID
        {
            get { return uid; }
        }

        public string Project
        {
            get { return project; }
        }

        public string Name
        {
            get { return name; }
        }
    }
}
