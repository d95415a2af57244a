/*
 * Carries an application name and a recognition base directory for functions to read in Prepare;
 * the constructor stores sitemapBasePath as BobRecognitionBaseDir, and neither value changes
 * afterwards.
 */
using DalmeVia.Common;

namespace Bob
{
    public class BobContext
    {
        public BobContext(string appName, string sitemapBasePath)
        {
            BobRecognitionBaseDir = sitemapBasePath;
            AppName = appName;
        }

        public string BobRecognitionBaseDir { get; private set; }
        public string AppName { get; private set; }
    }
}
