using System;

using spalib.scorecard;

namespace spalib.gui.scorecard
{
    /// <summary>
    /// Raised by a score strip's edit button with the criteria to edit.
    /// </summary>
    public class ScoreStripEditEventArgs : EventArgs
    {
        public Criteria crit;

        public ScoreStripEditEventArgs(Criteria crit)
        {
            this.crit = crit;
        }
    }
}
