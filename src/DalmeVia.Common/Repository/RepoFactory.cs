using System.Collections.Generic;
using System.Data.SqlClient;

namespace Repository
{
    /// <summary>
    /// Hands out the repository a profile's extraction and learning work on. A local repository is
    /// the one of this process for its project database: the runtime's Bob transformer extracts
    /// with it, and the learning from the validated results of those documents writes to the same
    /// one, so the next document is extracted with what was learnt.
    /// </summary>
    public static class RepoFactory
    {
        private static readonly Dictionary<string, LocalRepo> localRepos = new Dictionary<string, LocalRepo>();

        public static IRepo CreateLocalRepo(SqlConnection connection)
        {
            // The database is named by its server and catalogue: the connection string itself
            // loses its password once the connection is open.
            string database = connection.DataSource + "/" + connection.Database;
            lock (localRepos)
            {
                if (!localRepos.TryGetValue(database, out LocalRepo repo))
                {
                    localRepos[database] = repo = new LocalRepo();
                }
                return repo;
            }
        }
    }
}
