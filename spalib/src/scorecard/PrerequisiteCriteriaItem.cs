namespace spalib.scorecard
{
    /// <summary>
    /// A criteria that must grade a certain way before another is shown: the grade of the
    /// criteria with FilterId must equal ScoreCardColor (IsEqual) or differ from it.
    /// </summary>
    public class PrerequisiteCriteriaItem
    {
        private string filterId;
        private bool isEqual;
        private ScorecardColors scoreCardColor;

        public string FilterId
        {
            get { return filterId; }
            set { filterId = value; }
        }

        public bool IsEqual
        {
            get { return isEqual; }
            set { isEqual = value; }
        }

        public ScorecardColors ScoreCardColor
        {
            get { return scoreCardColor; }
            set { scoreCardColor = value; }
        }
    }
}
