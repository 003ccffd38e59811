/*
 * Author and version strings that the criteria classes return from Author and Version.
 */
namespace BriveTro
{
    class CriteriaGlobals
    {
        public static string Author = "Belrovel Software";
        public static string CriteriaVersion = "1.0";
    }
}
