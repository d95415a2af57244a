// RepoFactory stands in no folder; written from its caller, the DSP flow's feedback: the repository
// the learning results of the validation are stored in on this machine.
using System.Data.SqlClient;

namespace Repository
{
    public static class RepoFactory
    {
        /// <summary>
        /// The local repository; it keeps its data itself, so the profile database's connection is
        /// not needed for it.
        /// </summary>
        public static IRepo CreateLocalRepo(SqlConnection connection)
        {
            return new LocalRepo();
        }
    }
}
