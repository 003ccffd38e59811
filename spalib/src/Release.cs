using System;

/// <summary>
/// The Release class manages release information for the Outliner program. Release is
/// needed in order to maintain compatibility with middle-aged versions of the Outliner.
/// </summary>
public class Release
{
    /// <summary>
    /// version specifies the version of the XML file. date specifies the release date of the
    /// program.
    /// </summary>
    private DateTime date;
    /// <summary>
    /// Both fields are set by the constructor and by the setters, with no checks, so either may
    /// hold any value passed in, including null for the version.
    /// </summary>
    private string version;

    /// <summary>
    /// Construct the version infromation from these specified parameters.
    /// </summary>
    /// <param name="date"></param>
    /// <param name="version"></param>
    public Release(DateTime date, string version)
    {
        this.date = date;
        this.version = version;
    }

    /// <summary>
    /// getDate returns the release date of the program.
    /// </summary>
    /// <returns></returns>
    public DateTime getDate()
    {
        return date;
    }

    /// <summary>
    /// setDate specifies the release date of the program.
    /// </summary>
    /// <param name="date"></param>
    public void setDate(DateTime date)
    {
        // The date can be replaced after construction, so callers holding a Release may see it
        // change.
        this.date = date;
    }

    /// <summary>
    /// getVersion returns the version of the XML file.
    /// </summary>
    /// <returns></returns>
    public string getVersion()
    {
        return version;
    }

    /// <summary>
    /// setVersion specifies the version of the XML file.
    /// </summary>
    /// <param name="version"></param>
    public void setVersion(string version)
    {
        // The version string is stored as given, and nothing here checks or compares its format.
        this.version = version;
    }
}
