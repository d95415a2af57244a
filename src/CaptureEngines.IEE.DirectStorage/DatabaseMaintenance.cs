/*
 * Creates, deletes, recreates, checks and empties the database that the pocket's entity connection
 * string points to. Every method opens its own DirectStorageContext and disposes it before
 * returning, so the methods share only the pocket passed at construction. ReCreate depends on
 * running Delete before Create, because Create refuses to run on a database that exists.
 */
using System;
using System.Data.Entity;

namespace CaptureEngines.IEE.DirectStorage
{
    public class DatabaseMaintenance
    {
        public DatabaseMaintenance(Pocket p)
        {
            pocket = p;
        }

        /// <summary>
        /// Throws rather than creating a missing database. RemoveRange enumerates each whole set,
        /// so every row of the five tables is loaded into the context before removal. A single
        /// SaveChanges then commits all the deletions together.
        /// </summary>
        public void Clear()
        {
            using (DirectStorageContext dbContext = new DirectStorageContext(pocket.EntityConnectionString))
            {
                if (!dbContext.Database.Exists())
                {
                    throw new Exception("database '" + dbContext.Database.Connection.Database + "' does not exist.");
                }
                DbSet<ProfileEntity> setOfProfileEntity = dbContext.Set<ProfileEntity>();
                dbContext.profile.RemoveRange(setOfProfileEntity);
                DbSet<ModelEntity> setOfModelEntity = dbContext.Set<ModelEntity>();
                dbContext.model.RemoveRange(setOfModelEntity);
                DbSet<LayoutEntity> setOfLayoutEntity = dbContext.Set<LayoutEntity>();
                dbContext.layout.RemoveRange(setOfLayoutEntity);
                DbSet<ElementEntity> setOfElementEntity = dbContext.Set<ElementEntity>();
                dbContext.element.RemoveRange(setOfElementEntity);
                DbSet<TrigramEntity> setOfTrigramEntity = dbContext.Set<TrigramEntity>();
                dbContext.trigram.RemoveRange(setOfTrigramEntity);
                dbContext.SaveChanges();
                return;
            }
        }

        /// <summary>
        /// Any exception from Delete is swallowed, so Create always runs afterwards. If the
        /// database survived the failed delete, Create throws "already exists".
        /// </summary>
        public void ReCreate()
        {
            try
            {
                Delete();
            }
            catch
            {
            }
            Create();
        }

        /// <summary>
        /// The existence check makes this throw instead of silently keeping an existing database.
        /// CreateIfNotExists then builds the schema.
        /// </summary>
        public void Create()
        {
            using (DirectStorageContext dbContext = new DirectStorageContext(pocket.EntityConnectionString))
            {
                if (dbContext.Database.Exists())
                {
                    throw new Exception("database '" + dbContext.Database.Connection.Database + "' already exists.");
                }
                dbContext.Database.CreateIfNotExists();
                dbContext.SaveChanges();
                return;
            }
        }

        public void Delete()
        {
            using (DirectStorageContext dbContext = new DirectStorageContext(pocket.EntityConnectionString))
            {
                if (dbContext.Database.Exists())
                {
                    dbContext.Database.Delete();
                }
            }
        }

        /// <summary>
        /// The value is copied out before the context is disposed, so the connection is closed by
        /// the time it is returned.
        /// </summary>
        public bool Exists()
        {
            bool exists;
            using (DirectStorageContext dbContext = new DirectStorageContext(pocket.EntityConnectionString))
            {
                exists = dbContext.Database.Exists();
            }
            return exists;
        }

        private Pocket pocket;
    }
}
