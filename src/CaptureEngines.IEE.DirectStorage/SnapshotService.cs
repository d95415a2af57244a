/*
 * Reads and writes model rows as snapshots for one subscription and profile. Both read methods
 * skip rows whose model_size is 0. SetSnapShotData loads the rows for the requested ids, copies
 * each snapshot onto its row, and saves once. It then checks that the number of saved rows matches
 * the number it changed, and throws DataIntegrityException, with a key built by ModelService
 * helpers, when rows are missing.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace CaptureEngines.IEE.DirectStorage
{
    public class SnapshotService
    {
        private Pocket Pocket { get; set; }
        public SnapshotService(Pocket pocket)
        {
            this.Pocket = pocket;
        }
      
        public List<ModelInfo> GetSnapshotInfo(DirectStorageContext ctx, String subscriptionId, String profileId)
        {
            List<ModelInfo> infos = ctx.model.Where(x => x.profile_id == profileId && x.subscription_id == subscriptionId && x.model_size != 0)
                .Select(y => new ModelInfo() { ModelId = y.model_id, ModelSize = y.model_size })
                .ToList();
            return infos;
        }

        /// <summary>
        /// Entity Framework materializes each result through the AsLong setters, turning stored
        /// ticks into DateTime values. ModelSize is not projected, so it stays 0. Ids with no row,
        /// or with size 0, are simply absent, so the result can be shorter than modelIds.
        /// </summary>
        public List<SnapshotData> GetSnapShotData(DirectStorageContext ctx, String subscriptionId, String profileId, List<string> modelIds)
        {
             List<SnapshotData> infos = ctx.model.Where(x => x.profile_id == profileId && x.subscription_id == subscriptionId && modelIds.Contains(x.model_id) && x.model_size != 0)
                .Select(y => new SnapshotData()
                {
                    ModelId = y.model_id,
                    CreatedAsLong = y.created,
                    LastAccessedAsLong = y.last_accessed,
                    ModelData = y.model_data,
                    UsageCount = y.usage_count
                })
                .ToList();
            return infos;
        }
        public void SetSnapShotData(DirectStorageContext ctx, String subscriptionId, String profileId, List<SnapshotData> dataToSet)
        {
            // The updates are applied in model id order.
            List<SnapshotData> ordered = dataToSet.OrderBy(x => x.ModelId).ToList();

            List<string> modelIds = dataToSet.Select(x => x.ModelId).ToList();
            List<ModelEntity> fromDb = ctx.model.Where(x => x.profile_id == profileId && x.subscription_id == subscriptionId &&
            modelIds.Contains(x.model_id)).ToList();
            // Duplicate ids also trigger this check, because each row is loaded only once.
            // Example: two snapshots for model X and one stored row give 2 against 1.
            if (fromDb.Count != dataToSet.Count)
            {
                var missing = ModelService.FormatModelIdsAsString(ModelService.FindIdsInModels(modelIds, fromDb, true));
                throw new DataIntegrityException("Not all models found to updated, key: " + ModelService.FormatKeyString(subscriptionId, profileId, missing) + " ", null);
            }
            foreach (SnapshotData data in ordered)
            {
                // This guards the case where the counts agreed but a requested id still has no
                // loaded row.
                ModelEntity entity = fromDb.Where(x => x.model_id == data.ModelId).FirstOrDefault();
                
                if (entity == null)
                { 
                    throw new DataIntegrityException("Model not found to updated, key: " + ModelService.FormatKeyString(subscriptionId, profileId, data.ModelId) + " ", null);
                }
                // Convert.ToInt32 throws OverflowException when a size exceeds Int32.MaxValue. The
                // dates are stored as ticks, which GetSnapShotData converts back.
                entity.model_size = Convert.ToInt32(data.ModelSize);
                entity.model_data = data.ModelData;
                entity.created = data.Created.Ticks;
                entity.last_accessed = data.LastAccessed.Ticks;
                entity.usage_count = data.UsageCount; 
            }
            // This count must be taken before SaveChanges, because saving returns every entry to
            // Unchanged.
            int expected = fromDb.Count(x => ctx.Entry(x).State != EntityState.Unchanged);
            // Compares against the loaded rows that the context sees as changed; an entity whose
            // values did not change is not saved and not counted.
            if (ctx.SaveChanges() != expected)
            {
                // The missing ids are recomputed from the same requested ids and loaded rows in
                // order to build the message.
                List<string> missing = ModelService.FindIdsInModels(modelIds, fromDb, true);
                string foundMissing = ModelService.FormatModelIdsAsString(missing);
                throw new DataIntegrityException("Not all models found to updated, key(s): " + ModelService.FormatKeyString(subscriptionId, profileId, foundMissing) + " ", null);
            }
        }
    }
}
