namespace spalib {
	public enum LogType { Verbose, Info, Warning, Error, Off, INFO = Info, ERROR = Error };
}
