/*
 * Three scorecard colour states: green, yellow and red.
 */
namespace spalib.scorecard
{
	public enum ScorecardColors { ScorecardGreen, ScorecardYellow, ScorecardRed };
}
