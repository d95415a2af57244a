/*
 * Exposes two fixed string values, "inDB" and "newDB", through static read-only properties.
 */
namespace ContSelfAdapt
{
    public class CacheParamState
    {
        public static string inDB
        {
            get { return "inDB"; }
        }

        public static string newInDB
        {
            get { return "newDB"; }
        }
        
    }
}
