/*
 * Severity levels passed with each log line, plus Off.
 */
namespace spalib {
	public enum LogType { Verbose, Info, Warning, Error, Off };
}
