namespace VeltaRen
{
    /// <summary>
    /// Represents the x-values and scoring type associated with an a score value.
    /// </summary>
    public class ScoringStructure
    {
        private GradingType gradeType;
        /// <summary>
        /// Middle and Right have no explicit initial value and start at 0 until they are set, so a
        /// structure that is never configured has all three x-values at 0.
        /// </summary>
        private double left = 0;
        private double middle;
        private double right;
        // the original scale left and scale right for all three types of scoring
        private double scaleLeft = 0;
        private double scaleRight = 100;
        /// <summary>
        /// Three colors are the default. makeBoolean reduces this to two.
        /// </summary>
        private int colorCount = 3;

        #region public properties

        /// <summary>
        /// Gets or sets the gradingType for this score value.
        /// </summary>
        public GradingType GradeType
        {
            get { return gradeType; }
            set { gradeType = value; }
        }

        /// <summary>
        /// Gets or sets the far left x-value.
        /// </summary>
        public double Left
        {
            get { return left; }
            set { left = value; }
        }

        /// <summary>
        /// Gets or sets the middle x-value.
        /// </summary>
        public double Middle
        {
            get { return middle; }
            set { middle = value; }
        }

        /// <summary>
        /// Gets or sets the far right x-value.
        /// </summary>
        public double Right
        {
            get { return right; }
            set { right = value; }
        }

        /// <summary>
        /// Gets or sets the original scale left value
        /// </summary>
        public double ScaleLeft
        {
            get { return scaleLeft; }
            set { scaleLeft = value; }
        }

        /// <summary>
        /// Gets or sets the original scale right value
        /// </summary>
        public double ScaleRight
        {
            get { return scaleRight; }
            set { scaleRight = value; }
        }

        /// <summary>
        /// Gets or sets the number of colors being used for this score structure.
        /// </summary>
        public int ColorCount
        {
            get { return colorCount; }
            set { colorCount = value; }
        }

        /// <summary>
        /// Transforms score structure to boolean score structure.
        /// </summary>
        public void makeBoolean()
        {
            gradeType = GradingType.BooleanGrade;
            left = 0;
            middle = 1;
            right = 0;
            colorCount = 2;
        }
        #endregion
    }
}
