namespace spalib.scorecard
{
    /// <summary>
    /// Where a criteria's score comes from: two Project filters counted against each other
    /// (ScoringScorecard), a criteria plug-in (GridDataSource), or a Project filter that shows the
    /// matching tasks (Seed).
    /// </summary>
    public enum ScoringSource { ScoringScorecard, GridDataSource, Seed };
}
