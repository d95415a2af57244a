/*
 * Keeps one shared configuration service reference for the assembly, read and replaced through a
 * single static property.
 */
namespace DrabeTix.Runtime.HotFolders
{
    internal static class Globals
    {
        /// <summary>
        /// Stays null until a caller assigns Service.
        /// </summary>
        static IHotFolderConfigurationService remotingHotFolderConfiguration;

        public static IHotFolderConfigurationService Service
        {
            get { return remotingHotFolderConfiguration; }
            set { remotingHotFolderConfiguration = value; }
        }
    }
}
