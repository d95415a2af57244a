/*
 * Builds the hot folder path under the current user's application data folder, creates that
 * directory, and caches the path in a static field.
 */
using System;
using System.IO;

namespace DrabeTix.Runtime.HotFolders
{
    public static class HotFolderConfiguration
    {
        public const string BASE_FOLDER = @"Lorvidex\DrabeTix Professional\3.0\HotFolders";
        private static string userResultString = null;

        public static string HotFoldersUserBaseFolder
        {
            get
            {
                // The path is built and the directory created only on first access, and later
                // reads return the cached string without checking that the directory still exists.
                if (userResultString == null)
                {
                    userResultString = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), BASE_FOLDER);
                    Directory.CreateDirectory(userResultString);
                }
                return userResultString;
            }
        }
    }
}
