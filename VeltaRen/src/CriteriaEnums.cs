namespace VeltaRen
{
    /// <summary>
    /// How a score is graded into colours. The scorecard grades GreenTo0, Range, NoIntermediate
    /// and StartOK by their own rules and every other type as higher is better; ScoringEngine reads
    /// GradingBellCurve and GradingHighHigh. The other names come from old scorecard files and from
    /// the plug-ins' default scoring.
    /// </summary>
    public enum GradingType
    {
        GreenTo0,
        Range,
        GradingHighHigh,
        NoIntermediate,
        StartOK,
        GradingBellCurve,
        NumberOfUnits,
        Percentage,
        TimeInPeriod,
        TimeOutsidePeriod,
        BooleanGrade,
        neither,
        low,
        both,
        GTYPE_GT,
        GTYPE_LT,
        GTYPE_EQ,
        Higher_is_Better,
        LessShiftedAboveAvg,
        MoreAshbyEarned,
        TooHighPercent,
        StandardNine,
        LetterTraditional,
        Binary
    }

    /// <summary>
    /// What a score stands for. The scorecard reads Percent, Count, Ratio, Matched and Raw; the
    /// plug-ins and old scorecard files name the others.
    /// </summary>
    public enum ScoreType
    {
        Percent,
        Count,
        Ratio,
        Matched,
        Raw,
        ByValue,
        ScaleScoreDescending,
        Deviation,
        Low,
        High,
        Percentage,
        PercentScore,
        ThresholdScore,
        TotalScore,
        SCRTYPE_FLOAT,
        SCRTYPE_INTEGER,
        SCRTYPE_PERCENT
    }

    /// <summary>
    /// A comparison. OPTYPE_GT, GtEqTo, LtEqTo and NotEqualTo are earlier names of the same
    /// comparisons.
    /// </summary>
    public enum CriteriaOperatorType
    {
        EqualTo,
        GreaterThan,
        GreaterThanOrEqualTo,
        LessThan,
        LessThanOrEqualTo,
        NotEqual,
        OPTYPE_GT = GreaterThan,
        GtEqTo = GreaterThanOrEqualTo,
        LtEqTo = LessThanOrEqualTo,
        NotEqualTo = NotEqual
    }

    /// <summary>
    /// A task field of Microsoft Project, as CriteriaUtils reads it.
    /// </summary>
    public enum CriteriaFieldType
    {
        ACWP, BCWP, BCWS, Cost1, Cost2, Cost3, Cost4, Cost5, Cost6, Cost7, Cost8, Cost9, Cost10,
        ActualCost, ActualDuration, ActualFinish, ActualOvertimeCost, ActualOvertimeWork,
        ActualStart, ActualWork, BaselineCost, BaselineDuration, BaselineDurationEstimated,
        BaselineFinish, BaselineStart, BaselineWork, ConstraintDate, ConstraintType, Contact,
        CostVariance, Created, Critical, CV, Date1, Date2, Date3, Date4, Date5, Date6, Date7, Date8,
        Date9, Date10, Deadline, Duration1, Duration2, Duration3, Duration4, Duration5, Duration6,
        Duration7, Duration8, Duration9, Duration10, DurationEstimated1, DurationEstimated2,
        DurationEstimated3, DurationEstimated4, DurationEstimated5, DurationEstimated6,
        DurationEstimated7, DurationEstimated8, DurationEstimated9, DurationEstimated10,
        DurationVariance, EarlyFinish, EarlyStart, EffortDriven, Estimated, Finish, Finish1,
        Finish2, Finish3, Finish4, Finish5, Finish6, Finish7, Finish8, Finish9, Finish10,
        FinishSlack, FinishVariance, FixedCost, FixedCostAccrual, Flag1, Flag2, Flag3, Flag4, Flag5,
        Flag6, Flag7, Flag8, Flag9, Flag10, Flag11, Flag12, Flag13, Flag14, Flag15, Flag16, Flag17,
        Flag18, Flag19, Flag20, FreeSlack, GroupBySummary, Hyperlink, HyperlinkAddress,
        HyperlinkHREF, HyperlinkSubAddress, ID, IgnoreResourceCalendar, LateFinish, LateStart,
        LevelIndividualAssignments, LevelingCanSplit, LevelingDelay, LinkedFields, Marked,
        Milestone, Name, Notes, Number1, Number2, Number3, Number4, Number5, Number6, Number7,
        Number8, Number9, Number10, Number11, Number12, Number13, Number14, Number15, Number16,
        Number17, Number18, Number19, Number20, OutlineCode1, OutlineCode2, OutlineCode3,
        OutlineCode4, OutlineCode5, OutlineCode6, OutlineCode7, OutlineCode8, OutlineCode9,
        OutlineCode10, OutlineNumber, Overallocated, OvertimeCost, OvertimeWork, Predecessors,
        PreleveledFinish, PreleveledStart, Priority, Project, Recurring, RegularWork, RemainingCost,
        RemainingDuration, RemainingOvertimeCost, RemainingOvertimeWork, RemainingWork,
        ResourceGroup, ResourceInitials, ResourceNames, ResponsePending, Resume, Rollup, Start,
        Start1, Start2, Start3, Start4, Start5, Start6, Start7, Start8, Start9, Start10, StartSlack,
        StartVariance, Stop, Subproject, SubprojectReadOnly, Successors, Summary, SV,
        TeamStatusPending, Text1, Text2, Text3, Text4, Text5, Text6, Text7, Text8, Text9, Text10,
        Text11, Text12, Text13, Text14, Text15, Text16, Text17, Text18, Text19, Text20, Text21,
        Text22, Text23, Text24, Text25, Text26, Text27, Text28, Text29, Text30, TotalSlack,
        UniqueID, UniqueIDPredecessors, UniqueIDSuccessors, UpdateNeeded, VAC, WBS, WBSPredecessors,
        WBSSuccessors, Work, WorkVariance
    }
}
