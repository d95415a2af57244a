/*
 * Holds one shared instance that can be reached only through Singleton and has no other members.
 */
namespace Nordaza.Scan.Indexing
{
    internal class NotEmpty
    {
        private static NotEmpty g_Singleton = new NotEmpty();

        private NotEmpty()
        {
        }

        public static NotEmpty Singleton
        {
            get { return g_Singleton; }
        }
    }
}
