/*
 * Holds the SqlConnection and the Entity Framework connection string derived once from it, both
 * shared by the manager and every service. GLO is the model id that CreateModel and ProfileService
 * handle specially.
 */
using System.Data.Entity.Core.EntityClient;
using System.Data.SqlClient;

namespace CaptureEngines.IEE.DirectStorage
{
    public class Pocket
    {
        public const string GLO = "Glo";

        public string EntityConnectionString { get; private set; } = string.Empty;
        public SqlConnection SqlConnection;

        public Pocket(SqlConnection con)
        {
            this.SqlConnection = con;
            this.EntityConnectionString = CreateEntityConnectionString(con);
        }

        private static string CreateEntityConnectionString(SqlConnection sqlConn)
        {
            var entityBuilder = new EntityConnectionStringBuilder();

            entityBuilder.ProviderConnectionString = sqlConn.ConnectionString;
            entityBuilder.Provider = "System.Data.SqlClient";
            entityBuilder.Metadata = @"res://*/DataModel.csdl|res://*/DataModel.ssdl|res://*/DataModel.msl";

            string entityConnectionString = entityBuilder.ConnectionString;
            // Every double quote in the built string becomes a single quote, including any the
            // builder places around the provider connection string.
            return entityConnectionString.Replace(@"""", @"'");
        }
    }
}
