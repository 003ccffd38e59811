//----------------------------------------------------------------------- 
// PURPOSE 
//  Class representing a Scorecard Criteria.
//---------------------------------------------------------------------
using System.Collections.Generic;

using VeltaRen;

namespace spalib.scorecard
{
    /// <summary>
    /// Criteria for scorecard calculation
    /// </summary>
    public class Criteria
    {
        // Measurement types. Values correspond to radio button indexes.
        public const int UNIT_PERCENT = 0;
        /// <summary>
        /// Filter name used when no other filter is chosen.
        /// </summary>
        public const string DefaultFilterName = "SPA: Effort Tasks";

        public string FilterName;
        public string AllFilterName;
        private double leftValue;
        private double middleValue;
        private double endValue;
        private GradingType grading;
        private ScoringSource scoringSource;
        private string criteriaId;
        private string filterId;

        private List<PrerequisiteCriteriaItem> prerequisiteCriteria;
        private ScoreType scoreType;
        private int scoreColorCount;
        private double scaleLeft;
        private double scaleRight;
        private string name = "";
        private string description = "";

        private List<Filter> filters;
        private List<CriteriaInput> criteriaInputs;
        public List<CriteriaInput> CriteriaInputs
        {
            get { return criteriaInputs; }
            set { criteriaInputs = value; }
        }

        public enum FilterType
        {
            Subset, All
        }
        
        /// <summary>
        /// Name of a criteria for reports and charts
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Description of the criteria.
        /// </summary>
        public string Description
        {
            get { return description; }
            set { description = value; }
        }        
        
        /// <summary>
        /// Grading type can be NumberOfUnits,Percentage,TimeInPeriod or TimeOutsidePeriod
        /// </summary>
        public GradingType Grading
        {
            get { return grading; }
            set { grading = value; }
        }

        /// <summary>
        /// Setting true also forces ScoreType.ByValue.
        /// </summary>
        private bool countOnly = false;
        /// <summary>
        /// countOnly
        /// </summary>
        public bool CountOnly
        {
            get { return countOnly; }
            set 
            { 
                countOnly = value;
                if (value)
                {
                    scoreType = ScoreType.ByValue;
                }
            }
        }

        /// <summary>
        /// Unique id of criteria
        /// </summary>
        public string CriteriaId
        {
            get { return criteriaId; }
            set { criteriaId = value; }
        }

        /// <summary>
        /// Unique id of filter 
        /// </summary>
        public string FilterId
        {
            get { return filterId; }
            set { filterId = value; }
        }

        /// <summary>
        /// Output data source. Either uses custom Filter or a Grid Data Source.
        /// </summary>
        public ScoringSource ScoringSource
        {
            get { return scoringSource; }
            set { scoringSource = value; }
        }

        /// <summary>
        /// Type of score. Either calculate by Value or Scorecard
        /// </summary>
        public ScoreType ScoreType
        {
            get { return scoreType; }
            set { scoreType = value; }
        }

        /// <summary>
        /// Prerequisite criteria of this criteria
        /// </summary>
        public List<PrerequisiteCriteriaItem> PrerequisiteCriteria
        {
            get { return prerequisiteCriteria; }
            set { prerequisiteCriteria = value; }
        }

        /// <summary>
        /// Number of score color levels (2 or 3).
        /// </summary>
        public int ScoreColorCount
        {
            // The setter does not enforce the 2-or-3 range.
            get { return scoreColorCount; }
            set { scoreColorCount = value; }
        }

        /// <summary>
        /// Filters specified for the criteria
        /// </summary>
        public List<Filter> Filters
        {
            get { return filters; }
        }

        /// <summary>
        /// First threshhold value
        /// </summary>
        public double LeftValue
        {
            get { return leftValue; }
            set { leftValue = value; }
        }

        /// <summary>
        /// Second threshhold value
        /// </summary>
        public double MiddleValue
        {
            get { return middleValue; }
            set { middleValue = value; }
        }

        /// <summary>
        /// Third threshhold value
        /// </summary>
        public double EndValue
        {
            get { return endValue; }
            set { endValue = value; }
        }

        /// <summary>
        /// Left scoring range value
        /// </summary>
        public double ScaleLeft
        {
            get { return scaleLeft; }
            set { scaleLeft = value; }
        }

        /// <summary>
        /// Right scoring range value
        /// </summary>
        public double ScaleRight
        {
            get { return scaleRight; }
            set { scaleRight = value; }
        }

        /// <summary>
        /// Defaults: thresholds 25 and 75 with EndValue 0, three colours, descending scale from 0
        /// to 100, and empty CriteriaId. Each instance gets a fresh GUID as its FilterId.
        /// </summary>
        public Criteria()
        {
             grading = GradingType.TimeOutsidePeriod;
             leftValue = 25;
             middleValue = 75;
             scoringSource = ScoringSource.GridDataSource;
             criteriaId = "";
             filterId = System.Guid.NewGuid().ToString();
             prerequisiteCriteria = new List<PrerequisiteCriteriaItem>();
             scoreColorCount = 3;
             scoreType = ScoreType.ScaleScoreDescending;
             scaleLeft = 0;
             scaleRight = 100;
             countOnly = false;
        }
        
        /// <summary>
        /// Copy constructor. Shallow copy.
        /// </summary>
        /// <param name="x">Criteria to copy</param>
        public Criteria(Criteria x)
        {
            // Copy criteria properties
            name = x.Name;
            description = x.Description;
            FilterName = x.FilterName;
            AllFilterName = x.AllFilterName;
            grading = x.grading;
            leftValue = x.leftValue;
            middleValue = x.middleValue;
            endValue = x.endValue;
            scoringSource = x.scoringSource;
            criteriaId = x.criteriaId;
            filterId = x.filterId;
            prerequisiteCriteria = x.prerequisiteCriteria;
            scoreColorCount = x.scoreColorCount;
            scoreType = x.scoreType;
            scaleLeft = x.scaleLeft;
            scaleRight = x.scaleRight;
            countOnly = x.countOnly;
            criteriaInputs = x.criteriaInputs;
        }
    }
}
