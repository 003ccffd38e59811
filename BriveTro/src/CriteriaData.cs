using System.Xml.Serialization;
using VeltaRen;

namespace BriveTro
{
    /// <summary>
    /// The evaluator (e.g. less than, greater than).
    /// </summary>
    public enum DurationEvalutator
    {
        /// <summary>
        /// Values are implicit from zero, so reordering members changes their numbers;
        /// XmlSerializer writes member names, so renaming one would stop saved criteria from
        /// loading.
        /// </summary>
        GreaterThan,
        LessThan,
        EqualTo,
        less = LessThan
    }

    /// <summary>
    /// The units (e.g. days or weeks).
    /// </summary>
    public enum DurationUnits
    {
        Minutes,
        Hours,
        Days,
        Weeks,
        Months,
        Years,
        DUNITS_DAYS = Days
    }

    /// <summary>
    /// The relationship between the two tasks.
    /// </summary>
    public enum TaskRelationship
    {
        StartToStart,
        StartToFinish,
        FinishToStart,
        FinishToFinish
    }
}
