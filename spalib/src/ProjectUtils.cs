using MSProject = Microsoft.Office.Interop.MSProject;

namespace spalib
{
    /// <summary>
    /// Filter helpers for the Microsoft Project application.
    /// </summary>
    public class ProjectUtils
    {
        /// <summary>
        /// Shows every task again.
        /// </summary>
        public static void ApplyAllTasksFilter(MSProject._MSProject app)
        {
            app.FilterApply("All Tasks", false, "", "");
        }

        /// <summary>
        /// Whether the active project has a task filter of this name.
        /// </summary>
        public static bool FilterExists(MSProject._MSProject app, string filterName)
        {
            foreach (string name in app.ActiveProject.TaskFilterList)
            {
                if (name == filterName)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
