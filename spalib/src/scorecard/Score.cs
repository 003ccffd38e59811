namespace spalib.scorecard
{
    /// <summary>
    /// The result of scoring one criteria: the tasks matched out of the total, the score as the
    /// plug-in gives it (Raw, Percent) or as a percentage of two filter counts.
    /// </summary>
    public class Score
    {
        private int matched;
        private int total;
        private float raw;
        private float percent;
        private string errorText = "";
        private string additionalInformation = "";
        private bool prerequisitesSatisfied = true;

        public int Matched
        {
            get { return matched; }
            set { matched = value; }
        }

        public int Total
        {
            get { return total; }
            set { total = value; }
        }

        public float Raw
        {
            get { return raw; }
            set { raw = value; }
        }

        public float Percent
        {
            get { return percent; }
            set { percent = value; }
        }

        public string ErrorText
        {
            get { return errorText; }
            set { errorText = value; }
        }

        public string AdditionalInformation
        {
            get { return additionalInformation; }
            set { additionalInformation = value; }
        }

        /// <summary>
        /// False when a prerequisite criteria did not grade as required; the strip is then grey.
        /// </summary>
        public bool PrerequisitesSatisfied
        {
            get { return prerequisitesSatisfied; }
            set { prerequisitesSatisfied = value; }
        }

        /// <summary>
        /// Percent of the total that matched; 0 when a count is missing (-1) or the total is 0.
        /// </summary>
        public void computePercent()
        {
            percent = (matched >= 0 && total > 0) ? matched * 100.0f / total : 0;
        }
    }
}
