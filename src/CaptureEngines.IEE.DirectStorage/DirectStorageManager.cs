/*
 * Stores and reads profiles, layouts, models, temp data and snapshots in a SQL Server database
 * through Entity Framework, behind the IDirectStorage interface. Create wraps the given
 * SqlConnection in a Pocket and builds one service per data area, and every service shares that
 * Pocket. Each public method opens its own DirectStorageContext, hands it to a single service
 * method and disposes it before returning, so no context outlives a call. Writes run the whole
 * unit of work inside DirectExecutionStrategy and an explicit transaction that is committed only
 * when the service call returns. Reads use neither. Any exception is traced and rethrown as
 * DirectStorageException, with a note when a rollback was done.
 */
using DrabeTix.Diagnostics.Tracing;
using System;
using CaptureEngines.IEE.DirectStorage.Properties;
using System.Data.Entity;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Reflection;

namespace CaptureEngines.IEE.DirectStorage
{
    /// <summary>
    /// A concrete implementation of IDirectStorage
    /// </summary>
    public class DirectStorageManager : IDirectStorage
    {
        /// <summary>
        /// One tracer serves the whole type and is shared by every instance. Each public method
        /// writes an entering and a leaving line at fine level. ThrowException writes the error
        /// together with its exception just before rethrowing, so a failed call shows an entering
        /// line and an error but no leaving line.
        /// </summary>
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(DirectStorageManager));

        /// <summary>
        /// Each service gets the same Pocket as this manager, so they all reach the database named
        /// by one entity connection string. None of them keeps a context of its own; the context is
        /// passed in on every call, which lets several service calls share one transaction.
        /// </summary>
        private ProfileService Profiles { get; }
        private TempDataService TempData { get; }
        private LayoutService Layouts { get; }
        private ModelService Models { get; }
        private SnapshotService Snapshots { get; }
        private Pocket Pocket { get; }

        /// <summary>
        /// The constructor is private so that Create is the only way to build an instance. The five
        /// services are made here once and reused by every later call on this manager.
        /// </summary>
        private DirectStorageManager(Pocket pocket)
        {
            this.Pocket = pocket;

            this.Profiles = new ProfileService(pocket);
            this.TempData = new TempDataService(pocket);
            this.Layouts = new LayoutService(pocket);
            this.Models = new ModelService(pocket);
            this.Snapshots = new SnapshotService(pocket);

        }

        /// <summary>
        /// SQL connection used by this instance
        /// </summary>
        public SqlConnection SqlConnection => this.Pocket.SqlConnection;

        /// <summary>
        /// Factory constructor
        /// </summary>
        /// <param name="sqlConnection">SQL connection</param>
        /// <returns></returns>
        public static IDirectStorage Create(SqlConnection sqlConnection)
        {
            // A new Pocket is made for each manager, so the entity connection string is derived
            // from the connection's ConnectionString at this moment and stored. A later change to
            // that string on the same SqlConnection does not reach the contexts opened by this
            // manager.
            return new DirectStorageManager(new Pocket(sqlConnection));
        }

        /// <summary>
        /// Create a new profile
        /// </summary>
        /// <param name="subscriptionId"></param>
        /// <param name="profileId"></param>
        /// <param name="data"></param>
        /// <exception cref="DirectStorageException"></exception>
        public void CreateProfile(string subscriptionId, string profileId, byte[] data)
        {
            trace.WriteFine("entering method CreateProfile");
            // The context, the transaction and the service call are passed together as one
            // delegate to DirectExecutionStrategy. Each run of that delegate therefore starts with
            // a fresh context and a fresh transaction instead of reusing state from an earlier
            // attempt.
            new DirectExecutionStrategy().Execute(
                () =>
                {
                    // The context is built from the entity connection string, not from the
                    // SqlConnection object. The transaction is opened before the service touches
                    // anything, so every SaveChanges the service makes falls inside this one
                    // transaction.
                    using (var db = new DirectStorageContext(this.Pocket.EntityConnectionString))
                    using (var transaction = db.Database.BeginTransaction())
                    {
                        try
                        {
                            // ProfileService.CreateProfile saves twice: first the profile row,
                            // then the empty model with id Pocket.GLO if none exists yet. Both
                            // saves share this transaction, so a failure in the second also rolls
                            // back the first.
                            this.Profiles.CreateProfile(db, subscriptionId, profileId, data);
                        }
                        catch (Exception ex)
                        {
                            // Rollback runs before the exception is rethrown, so nothing the
                            // service saved is left in the database by the time the caller sees
                            // the error.
                            transaction.Rollback();
                            // ThrowException always throws and never returns. That is what keeps
                            // control from reaching Commit after a failure.
                            this.ThrowException(ex, MethodBase.GetCurrentMethod().Name, true);
                        }
                        // Commit is reached only when the service call returned without an
                        // exception. The using blocks then dispose the transaction and the context
                        // in reverse order.
                        transaction.Commit();
                    }
                });
            trace.WriteFine("leaving method CreateProfile");
        }

        /// <summary>
        /// Delete a profile
        /// </summary>
        /// <param name="subscriptionId"></param>
        /// <param name="profileId"></param>
        /// <exception cref="DirectStorageException"></exception>
        public void DeleteProfile(string subscriptionId, string profileId)
        {
            trace.WriteFine("entering method DeleteProfile");
            new DirectExecutionStrategy().Execute(
                () =>
                {
                    using (var db = new DirectStorageContext(this.Pocket.EntityConnectionString))
                    using (var transaction = db.Database.BeginTransaction())
                    {
                        try
                        {
                            // ProfileService.DeleteProfile removes the profile's models, then its
                            // layouts, then the profile row, and finishes with SaveChanges. A
                            // missing profile row is skipped rather than reported, so this call
                            // can succeed while still removing models and layouts stored under
                            // those keys.
                            this.Profiles.DeleteProfile(db, subscriptionId, profileId);
                        }
                        catch (Exception ex)
                        {
                            transaction.Rollback();
                            this.ThrowException(ex, MethodBase.GetCurrentMethod().Name, true);
                        }
                        transaction.Commit();
                    }
                });
            trace.WriteFine("leaving method DeleteProfile");
        }

        /// <summary>
        /// Alter a profile
        /// </summary>
        /// <param name="subscriptionId"></param>
        /// <param name="profileId"></param>
        /// <param name="data"></param>
        /// <exception cref="DirectStorageException"></exception>
        public void AlterProfile(string subscriptionId, string profileId, byte[] data)
        {
            trace.WriteFine("entering method AlterProfile");
            new DirectExecutionStrategy().Execute(
                () =>
                {
                    using (var db = new DirectStorageContext(this.Pocket.EntityConnectionString))
                    using (var transaction = db.Database.BeginTransaction())
                    {
                        try
                        {
                            // ProfileService.AlterProfile throws DataIntegrityException in two
                            // cases: when the profile does not exist, and when SaveChanges reports
                            // a row count other than 1. A count of 0 is also accepted when the new
                            // bytes equal the stored ones. Either failure is rolled back here and
                            // rewrapped.
                            this.Profiles.AlterProfile(db, subscriptionId, profileId, data);
                        }
                        catch (Exception ex)
                        {
                            transaction.Rollback();
                            this.ThrowException(ex, MethodBase.GetCurrentMethod().Name, true);
                        }
                        transaction.Commit();
                    }
                });
            trace.WriteFine("leaving method AlterProfile");
        }

        /// <summary>
        /// Return a list of all the IDs of the profiles for a given `subscription_id`.
        /// </summary>
        /// <param name="subscriptionId"></param>
        /// <returns></returns>
        /// <exception cref="DirectStorageException"></exception>
        public List<string> GetAllProfileIDs(string subscriptionId)
        {
            trace.WriteFine("entering method GetAllProfileIDs");
            List<string> profileIds = new List<string>();

            // Reads use neither a transaction nor DirectExecutionStrategy: they open one context,
            // run one service query and dispose the context.
            try
            {
                using (var db = new DirectStorageContext(this.Pocket.EntityConnectionString))
                {
                    // On success this list replaces the empty one made above. A subscription with
                    // no profiles yields an empty list rather than an error. No ordering is
                    // applied, so the order is whatever the database returns.
                    profileIds = this.Profiles.GetAllProfileIDs(db, subscriptionId);
                }
            }
            catch (Exception ex)
            {
                // The two-argument overload adds no rollback note to the message, since this path
                // wrote nothing.
                this.ThrowException(ex, MethodBase.GetCurrentMethod().Name);
            }
            trace.WriteFine("leaving method GetAllProfileIDs");
            return profileIds;
        }

        /// <summary>
        /// Get profile data
        /// </summary>
        /// <param name="subscriptionId"></param>
        /// <param name="profileId"></param>
        /// <returns>data as bytes</returns>
        /// <exception cref="DirectStorageException"></exception>
        public byte[] GetProfileData(string subscriptionId, string profileId)
        {
            trace.WriteFine("entering method GetProfileData");
            byte[] dataFetched = null;

            try
            {
                using (var db = new DirectStorageContext(this.Pocket.EntityConnectionString))
                {
                    // A missing profile makes ProfileService throw DataIntegrityException, which
                    // reaches the caller as DirectStorageException. A profile whose stored
                    // profile_data is null is returned as null, not as an empty array.
                    dataFetched = this.Profiles.GetProfileData(db, subscriptionId, profileId);
                }
            }
            catch (Exception ex)
            {
                this.ThrowException(ex, MethodBase.GetCurrentMethod().Name);
            }
            trace.WriteFine("leaving method GetProfileData");
            return dataFetched;
        }

        /// <summary>
        /// Create a layout, with trigrams
        /// </summary>
        /// <param name="subscriptionId"></param>
        /// <param name="profileId"></param>
        /// <param name="layoutId"></param>
        /// <param name="layoutClass"></param>
        /// <param name="trigrams"></param>
        /// <exception cref="DirectStorageException"></exception>
        public void CreateLayout(string subscriptionId, string profileId, string layoutId, string layoutClass, List<ulong> trigrams)
        {
            trace.WriteFine("entering method CreateLayout");
            new DirectExecutionStrategy().Execute(
                () =>
                {
                    using (var db = new DirectStorageContext(this.Pocket.EntityConnectionString))
                    using (var transaction = db.Database.BeginTransaction())
                    {
                        try
                        {
                            // The layout id string is wrapped in LayoutId inside the delegate. If
                            // building the LayoutId throws, the exception is caught below and
                            // handled like any other service failure, with a rollback.
                            this.Layouts.CreateLayout(db, subscriptionId, profileId, new LayoutId(layoutId), layoutClass, trigrams);
                        }
                        catch (Exception ex)
                        {
                            transaction.Rollback();
                            this.ThrowException(ex, MethodBase.GetCurrentMethod().Name, true);
                        }
                        transaction.Commit();
                    }
                });
            trace.WriteFine("leaving method CreateLayout");
        }

        /// <summary>
        /// Create a list of layouts with trigrams
        /// </summary>
        /// <param name="subscriptionId"></param>
        /// <param name="profileId"></param>
        /// <param name="layoutWithTrigrams"></param>
        /// <exception cref="DirectStorageException"></exception>
        public void CreateLayouts(string subscriptionId, string profileId, List<LayoutWithTrigrams> layoutWithTrigrams)
        {
            trace.WriteFine("entering method CreateLayouts");
            new DirectExecutionStrategy().Execute(
                () =>
                {
                    using (var db = new DirectStorageContext(this.Pocket.EntityConnectionString))
                    using (var transaction = db.Database.BeginTransaction())
                    {
                        try
                        {
                            // All layouts in the list are written under this one transaction. A
                            // failure on any of them therefore also undoes the ones written before
                            // it in the same call.
                            this.Layouts.CreateLayouts(db, subscriptionId, profileId, layoutWithTrigrams);
                        }
                        catch (Exception ex)
                        {
                            transaction.Rollback();
                            this.ThrowException(ex, MethodBase.GetCurrentMethod().Name, true);
                        }
                        transaction.Commit();
                    }
                });
            trace.WriteFine("leaving method CreateLayouts");
        }

        /// <summary>
        /// Search for candidate layouts that match the given trigrams
        /// </summary>
        /// <param name="subscriptionId"></param>
        /// <param name="profileId"></param>
        /// <param name="layoutClass"></param>
        /// <param name="trigramList"></param>
        /// <returns>`LayoutId`'s and associated `key_position`'s</returns>
        /// <exception cref="DirectStorageException"></exception>
        public List<LayoutCandidate> SearchLayout(string subscriptionId, string profileId, string layoutClass, ulong[] trigramList)
        {
            trace.WriteFine("entering method SearchLayout");
            // On success this holds whatever LayoutService returned. On failure the method throws
            // instead, so null is never handed back for an error.
            List<LayoutCandidate> candidates = null;
            try
            {
                using (var db = new DirectStorageContext(this.Pocket.EntityConnectionString))
                {
                    // The trigram array is passed through unchanged as ulong values, together with
                    // the layout class that LayoutService searches within.
                    candidates = this.Layouts.SearchLayout(db, subscriptionId, profileId, layoutClass, trigramList);
                }
            }
            catch (Exception ex)
            {
                this.ThrowException(ex, MethodBase.GetCurrentMethod().Name);
            }
            trace.WriteFine("leaving method SearchLayout");
            return candidates;
        }

        /// <summary>
        /// Get layout with trigram data
        /// </summary>
        /// <param name="subscriptionId"></param>
        /// <param name="profileId"></param>
        /// <param name="layoutIds"></param>
        /// <returns></returns>
        /// <exception cref="DirectStorageException"></exception>
        public List<LayoutWithTrigrams> GetLayouts(string subscriptionId, string profileId, List<string> layoutIds)
        {
            trace.WriteFine("entering method GetLayouts");
            List<LayoutWithTrigrams> layouts = null;
            try
            {
                // Ids are converted to LayoutId before any context is opened. A null list, or an
                // id whose LayoutId construction throws, fails here and is wrapped in
                // DirectStorageException just like a database error.
                List<LayoutId> layoutListIds = new List<LayoutId>();
                foreach (var s in layoutIds)
                {
                    layoutListIds.Add(new LayoutId(s));
                }
                using (var db = new DirectStorageContext(this.Pocket.EntityConnectionString))
                {
                    layouts = this.Layouts.GetLayouts(db, subscriptionId, profileId, layoutListIds);
                }
            }
            catch (Exception ex)
            {
                this.ThrowException(ex, MethodBase.GetCurrentMethod().Name);
            }
            trace.WriteFine("leaving method GetLayouts");
            return layouts;
        }

        /// <summary>
        /// Create a new model for provided given keys
        /// </summary>
        /// <param name="subscriptionId"></param>
        /// <param name="profileId"></param>
        /// <param name="modelId"></param>
        /// <exception cref="DirectStorageException"></exception>
        public void CreateModel(string subscriptionId, string profileId, string modelId)
        {
            trace.WriteFine("entering method CreateModel");
            new DirectExecutionStrategy().Execute(
                () =>
                {
                    using (var db = new DirectStorageContext(this.Pocket.EntityConnectionString))
                    using (var transaction = db.Database.BeginTransaction())
                    {
                        try
                        {
                            // For the id Pocket.GLO, ModelService returns without writing if that
                            // model already exists. Any other id is added as a new empty model
                            // (zero-length data, size 0, usage 0) without checking for an existing
                            // row.
                            this.Models.CreateModel(db, subscriptionId, profileId, modelId);
                        }
                        catch (Exception ex)
                        {
                            transaction.Rollback();
                            this.ThrowException(ex, MethodBase.GetCurrentMethod().Name, true);
                        }
                        transaction.Commit();
                    }
                });
            trace.WriteFine("leaving method CreateModel");
        }

        /// <summary>
        /// Delete all models
        /// </summary>
        /// <param name="subscriptionId"></param>
        /// <param name="profileId"></param>
        /// <exception cref="DirectStorageException"></exception>
        public void DeleteAllModels(string subscriptionId, string profileId)
        {
            trace.WriteFine("entering method DeleteAllModels");
            new DirectExecutionStrategy().Execute(
                () =>
                {
                    using (var db = new DirectStorageContext(this.Pocket.EntityConnectionString))
                    using (var transaction = db.Database.BeginTransaction())
                    {
                        try
                        {
                            // ModelService.DeleteAll removes every model stored under the
                            // subscription and profile, including the Pocket.GLO one, and saves.
                            // The profile row and its layouts are left in place.
                            this.Models.DeleteAll(db, subscriptionId, profileId);
                        }
                        catch (Exception ex)
                        {
                            transaction.Rollback();
                            this.ThrowException(ex, MethodBase.GetCurrentMethod().Name, true);
                        }
                        transaction.Commit();
                    }
                });
            trace.WriteFine("leaving method DeleteAllModels");
        }

        /// <summary>
        /// Update one or more models with given keys
        /// </summary>
        /// <param name="subscriptionId">Subscription Id</param>
        /// <param name="profileId">Profile Id</param>
        /// <param name="values">Collection of models with keys</param>
        /// <exception cref="DirectStorageException"></exception>
        public void SetModelData(string subscriptionId, string profileId, KeyValues values)
        {
            trace.WriteFine("entering method SetModelData");
            new DirectExecutionStrategy().Execute(
                () =>
                {
                    using (var db = new DirectStorageContext(this.Pocket.EntityConnectionString))
                    using (var transaction = db.Database.BeginTransaction())
                    {
                        try
                        {
                            // ModelService.SetModelData only updates models that already exist. If
                            // any key has no row, it throws before changing an entity, so the
                            // rollback has nothing partial to undo in that case.
                            this.Models.SetModelData(db, subscriptionId, profileId, values);
                        }
                        catch (Exception ex)
                        {
                            transaction.Rollback();
                            this.ThrowException(ex, MethodBase.GetCurrentMethod().Name, true);
                        }
                        transaction.Commit();
                    }
                });
            trace.WriteFine("leaving method SetModelData");
        }

        /// <summary>
        /// Fetch one or more models
        /// </summary>
        /// <param name="subscriptionId">Subscription Id</param>
        /// <param name="profileId">Profile Id</param>
        /// <param name="modelIds">List of model Ids to fetch</param>
        /// <returns>List of fetched models found with keys</returns>
        /// <exception cref="DirectStorageException"></exception>
        public KeyValues GetModelData(string subscriptionId, string profileId, List<string> modelIds)
        {
            trace.WriteFine("entering method GetModelData");
            var recs = new KeyValues();

            try
            {
                List<ModelEntity> list = null;
                using (var db = new DirectStorageContext(this.Pocket.EntityConnectionString))
                {
                     // Although this is a read, GetModels sets last_accessed and increments
                     // usage_count on every model it returns and saves that change. The save
                     // happens here without the transaction the write methods use.
                     list = this.Models.GetModels(db, subscriptionId, profileId, modelIds);
                }

                // This loop runs after the context is disposed, which works because GetModels
                // already materialised the rows with ToList. Models with model_size 0 are filtered
                // out by GetModels, so an id that exists but holds no data is absent. For example,
                // asking for A and B where B is empty gives one entry, A.
                foreach (var item in list)
                    recs.Add(item.model_id, item.model_data);
            }
            catch (Exception ex)
            {
                this.ThrowException(ex, MethodBase.GetCurrentMethod().Name);
            }
            trace.WriteFine("leaving method GetModelData");
            return recs;
        }

        /// <summary>
        /// Get temp data
        /// </summary>
        /// <param name="subscriptionId"></param>
        /// <param name="sessionId"></param>
        /// <param name="elementIds"></param>
        /// <returns></returns>
        /// <exception cref="DirectStorageException"></exception>
        public KeyValues GetTempData(string subscriptionId, string sessionId, List<string> elementIds)
        {
            trace.WriteFine("entering method GetTempData");
            var keyValues = new KeyValues();
            try
            {
                using (var db = new DirectStorageContext(this.Pocket.EntityConnectionString))
                {
                    // On success the KeyValues returned by TempDataService replaces the empty one
                    // created above.
                    keyValues = this.TempData.GetTempData(db, subscriptionId, sessionId, elementIds);
                }   
            }
            catch (Exception ex)
            {
                this.ThrowException(ex, MethodBase.GetCurrentMethod().Name);
            }
            trace.WriteFine("leaving method GetTempData");
            return keyValues;
        }

        /// <summary>
        /// Set temp data
        /// </summary>
        /// <param name="subscriptionId"></param>
        /// <param name="sessionId"></param>
        /// <param name="values"></param>
        /// <exception cref="DirectStorageException"></exception>
        public void SetTempData(string subscriptionId, string sessionId, KeyValues values)
        {
            trace.WriteFine("entering method SetTempData");
            new DirectExecutionStrategy().Execute(
                () =>
                {
                    using (var db = new DirectStorageContext(this.Pocket.EntityConnectionString))
                    using (var transaction = db.Database.BeginTransaction())
                    {
                        try
                        {
                            // The entries are written for the session under this transaction, so a
                            // failure part-way through leaves no temp data from this call in the
                            // database.
                            this.TempData.SetTempData(db, subscriptionId, sessionId, values);
                        }
                        catch (Exception ex)
                        {
                            transaction.Rollback();
                            this.ThrowException(ex, MethodBase.GetCurrentMethod().Name, true);
                        }
                        transaction.Commit();
                    }
                });
            trace.WriteFine("leaving method SetTempData");
        }

        /// <summary>
        /// Delete temp data
        /// </summary>
        /// <param name="subscriptionId"></param>
        /// <param name="sessionId"></param>
        /// <exception cref="DirectStorageException"></exception>
        public void DeleteTempData(string subscriptionId, string sessionId)
        {
            trace.WriteFine("entering method DeleteTempData");
            new DirectExecutionStrategy().Execute(
                () =>
                {
                    using (var db = new DirectStorageContext(this.Pocket.EntityConnectionString))
                    using (var transaction = db.Database.BeginTransaction())
                    {
                        try
                        {
                            // All temp data of the session is removed as one unit, and is rolled
                            // back together if the service throws.
                            this.TempData.DeleteTempData(db, subscriptionId, sessionId);
                        }
                        catch (Exception ex)
                        {
                            transaction.Rollback();
                            this.ThrowException(ex, MethodBase.GetCurrentMethod().Name, true);
                        }
                        transaction.Commit();
                    }
                });
            trace.WriteFine("leaving method DeleteTempData");
        }

        /// <summary>
        /// Get info about data in database
        /// </summary>
        /// <param name="subscriptionId"></param>
        /// <param name="profileId"></param>
        /// <returns></returns>
        /// <exception cref="DirectStorageException"></exception>
        public SnapshotInfo GetSnapshotInfo(string subscriptionId, string profileId)
        {
            trace.WriteFine("entering method GetSnapshotInfo");
            // The SnapshotInfo is created here, and only its Infos member is filled from
            // SnapshotService.
            var inf = new SnapshotInfo();
            try
            {
                using (var db = new DirectStorageContext(this.Pocket.EntityConnectionString))
                {
                    inf.Infos = this.Snapshots.GetSnapshotInfo(db, subscriptionId, profileId);
                }
            }
            catch (Exception ex)
            {
                this.ThrowException(ex, MethodBase.GetCurrentMethod().Name);
            }
            trace.WriteFine("leaving method GetSnapshotInfo");
            return inf;
        }

        /// <summary>
        /// Get data from database relevant for snapshot
        /// </summary>
        /// <param name="subscriptionId"></param>
        /// <param name="profileId"></param>
        /// <param name="modelIds"></param>
        /// <returns></returns>
        /// <exception cref="DirectStorageException"></exception>
        public List<SnapshotData> GetSnapshotData(string subscriptionId, string profileId, List<string> modelIds)
        {
            trace.WriteFine("entering method GetSnapshotData");
            List<SnapshotData> snapshotDatas = null;
            try
            {
                using (var db = new DirectStorageContext(this.Pocket.EntityConnectionString))
                {
                    // The model id list is passed as given to SnapshotService, which decides what
                    // each returned SnapshotData holds.
                    snapshotDatas = this.Snapshots.GetSnapShotData(db, subscriptionId, profileId, modelIds);
                }
            }
            catch (Exception ex)
            {
                this.ThrowException(ex, MethodBase.GetCurrentMethod().Name);
            }
            trace.WriteFine("leaving method GetSnapshotData");
            return snapshotDatas;
        }

        /// <summary>
        /// Restore from snapshot
        /// </summary>
        /// <param name="subscriptionId"></param>
        /// <param name="profileId"></param>
        /// <param name="snapshotDatas"></param>
        /// <exception cref="DirectStorageException"></exception>
        public void SetSnapShotData(string subscriptionId, string profileId, List<SnapshotData> snapshotDatas)
        {
            trace.WriteFine("entering method SetSnapShotData");
            new DirectExecutionStrategy().Execute(
                () =>
                {
                    using (var db = new DirectStorageContext(this.Pocket.EntityConnectionString))
                    using (var transaction = db.Database.BeginTransaction())
                    {
                        try
                        {
                            // Restoring a snapshot runs as one transaction, so a failure on any
                            // entry leaves the stored data as it was before the call.
                            this.Snapshots.SetSnapShotData(db, subscriptionId, profileId, snapshotDatas);
                        }
                        catch (Exception ex)
                        {
                            transaction.Rollback();
                            this.ThrowException(ex, MethodBase.GetCurrentMethod().Name, true);
                        }
                        transaction.Commit();
                    }
                });
            trace.WriteFine("leaving method SetSnapShotData");
        }

        /// <summary>
        /// Database maintenace helper
        /// </summary>
        public DatabaseMaintenance Database => new DatabaseMaintenance(this.Pocket);

        /// <summary>
        /// Builds the message, traces it and throws DirectStorageException with the original
        /// exception as inner exception. For method "GetProfileData" and message "boom", the text
        /// is "Error on: 'GetProfileData': boom; " and, with rollback true, it becomes "Error on:
        /// 'GetProfileData': boom;  transaction rollback executed" (two spaces).
        /// </summary>
        private void ThrowException(Exception ex, string method, bool rollback)
        {
            string rbMsg = rollback ? " transaction rollback executed" : String.Empty;
            string msg = $"Error on: '{method}': {ex.Message}; " + rbMsg;
            trace.WriteError(msg, ex);
            throw new DirectStorageException(msg, ex);
        }

        /// <summary>
        /// This overload is used by the read methods and always passes rollback false.
        /// </summary>
        private void ThrowException(Exception ex, string method)
        {
            this.ThrowException(ex, method, false);
        }
    }
}
