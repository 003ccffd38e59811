using System;

namespace spalib
{
    /// <summary>
    /// The releases of the add-in, oldest first, to tell which version a key's date allows.
    /// </summary>
    public class ReleaseManager
    {
        private static readonly Release[] releases =
        {
            new Release(new DateTime(2007, 9, 1), "0.8.9.0"),
            new Release(new DateTime(2008, 6, 1), "1.0.0.0")
        };

        /// <summary>
        /// The last version released on or before the date; the oldest version for an earlier date.
        /// </summary>
        public static string lastVersionAllowed(DateTime date)
        {
            string version = releases[0].getVersion();
            foreach (Release release in releases)
            {
                if (release.getDate() <= date)
                {
                    version = release.getVersion();
                }
            }
            return version;
        }
    }
}
