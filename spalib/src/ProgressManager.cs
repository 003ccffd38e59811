using spalib.gui;

namespace spalib
{
    /// <summary>
    /// Shows the progress dialog while the criteria are scored. The dialog lives on the scoring
    /// thread, which pumps its messages between criteria, so a click on Cancel is seen there.
    /// </summary>
    public class ProgressManager
    {
        private ProgressForm progressForm;
        private int count;
        private bool cancelled;

        public ProgressManager(int count)
        {
            this.count = count;
        }

        public void StartProgress()
        {
            progressForm = new ProgressForm(null);
            progressForm.ScoringCancelled += delegate { cancelled = true; };
            progressForm.Show();
            progressForm.UpdateProgress(0, count, "Starting");
        }

        public void UpdateProgress(int counter, string text)
        {
            progressForm.UpdateProgress(counter, count, text);
            progressForm.Refresh();
        }

        public bool IsCancelled()
        {
            return cancelled;
        }

        public void StopProgress()
        {
            progressForm.Close();
            progressForm.Dispose();
        }
    }
}
