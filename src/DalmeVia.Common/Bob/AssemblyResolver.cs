/*
 * Makes the ApplicationManager application load once per process. It first switches the current
 * directory to a given folder and, if loading fails there, retries from the original directory.
 */
using DrabeTix.IdsKernel;
using System;

namespace Bob
{
    public class AssemblyResolver
    {
        /// <summary>
        /// Set only after a successful load, so a failed Initialize leaves it false and the next
        /// call tries again.
        /// </summary>
        private static bool appManagerLoaded = false;

        /// <summary>
        /// Initializes the AssemblyResolverInstance. Must be called on Reportingstart
        /// </summary>
        /// <param name="dir"></param>
        public static void Initialize(string dir)
        {
            // The current directory is process-wide, so it is saved here and restored in the
            // finally block whatever happens.
            var cd = Environment.CurrentDirectory;
            if (!appManagerLoaded)
            {
                Environment.CurrentDirectory = dir;
                try
                {
                    LoadApplication();
                }
                catch
                {
                    // Retry from the caller's directory; an exception naming both folders is
                    // thrown only if this attempt also fails.
                    Environment.CurrentDirectory = cd;
                    try
                    {
                        LoadApplication();
                    }
                    catch (Exception e)
                    {
                        throw new Exception("BobBase.AssemblyResolver: Failed to load ApplicationManager.Application"
                           + " from '" + dir + "' and from '" + cd + "'", e);
                    }
                }
                finally
                {
                    Environment.CurrentDirectory = cd;
                }
            }
        }

        public static void LoadApplication()
        {
            // Only the side effect of reading the property is wanted; its value is discarded.
            _ = ApplicationManager.Application;
            appManagerLoaded = true;
        }
    }
}
