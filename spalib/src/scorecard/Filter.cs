namespace spalib.scorecard
{
    /// <summary>
    /// A filter of a criteria, kept in the scorecard file.
    /// </summary>
    public class Filter
    {
    }
}
