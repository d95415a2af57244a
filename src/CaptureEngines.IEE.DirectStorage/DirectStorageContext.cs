/*
 * The Entity Framework context over the element, layout, model, profile and trigram tables. The
 * parameterless constructor uses the connection named DirectStorageContext in configuration. The
 * string constructor takes an explicit connection string, which is how DatabaseMaintenance passes
 * the pocket's entity connection string.
 */
using System.Data.Entity;
using System.Data.Entity.Infrastructure;

namespace CaptureEngines.IEE.DirectStorage
{
    public class DirectStorageContext : DbContext
    {
        public DirectStorageContext()
            : base("name=DirectStorageContext")
        {
        }
        /// <summary>
        /// Throwing here stops Code First from building the model, so the mapping must come from
        /// the metadata named in the connection string.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }
        public virtual DbSet<ElementEntity> element { get; set; }
        public virtual DbSet<LayoutEntity> layout { get; set; }
        public virtual DbSet<ModelEntity> model { get; set; }
        public virtual DbSet<ProfileEntity> profile { get; set; }
        public virtual DbSet<TrigramEntity> trigram { get; set; }
        public DirectStorageContext(string conn) : base(conn) { }
    }
}
