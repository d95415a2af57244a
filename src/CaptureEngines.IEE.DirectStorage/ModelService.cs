/*
 * Reads and writes model rows through a DirectStorageContext supplied by the caller, who also owns
 * any transaction. New models are inserted empty, with an existence guard only for the id
 * Pocket.GLO. Reads by id skip empty models and record each access. Updates replace data only on
 * existing rows and check the number of rows saved. DeleteAllModels leaves its removals for the
 * caller to save. The static helpers build the key text used in DataIntegrityException messages.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace CaptureEngines.IEE.DirectStorage
{
    public class ModelService
    {
        private Pocket Pocket { get; set; }

        public ModelService(Pocket pocket)
        {
            Pocket = pocket;
        }

        /// <summary>
        /// Returns the first row matching all three key parts, or null. It is used only for the
        /// Pocket.GLO existence check.
        /// </summary>
        private ModelEntity GetModel(DirectStorageContext ctx, string subscriptionId, string profileId, string modelId)
        {
            return ctx.model.Where(x => (x.profile_id == profileId) && (x.subscription_id == subscriptionId) && (x.model_id == modelId)).FirstOrDefault();
        }

        public void CreateModel(DirectStorageContext ctx, string subscriptionId, string profileId, string modelId)
        {
            // Calling this twice with Pocket.GLO leaves one row and raises no error. Any other id
            // goes straight to Add without such a check.
            if (modelId == Pocket.GLO)
                if (GlobalModelExist(ctx, subscriptionId, profileId))
                    return;

            ctx.model.Add(GetNewEmptymodel(subscriptionId, profileId, modelId));
            ctx.SaveChanges();
        }

        public Boolean GlobalModelExist(DirectStorageContext ctx, string subscriptionId, string profileId)
        {
            var rec = GetModel(ctx, subscriptionId, profileId, Pocket.GLO);
            if (rec == null)
                return false;

            return true;
        }

        public ModelEntity GetNewEmptymodel(string subscriptionId, string profileId, string modelId)
        {
            // Both timestamps come from one local DateTime.Now reading, so created and
            // last_accessed start equal, in ticks. The data is a zero-length array rather than
            // null. Because model_size is 0, the public GetModels skips this model until data is
            // set.
            var now = System.DateTime.Now;
            
            return new ModelEntity
            {
                subscription_id = subscriptionId,
                profile_id = profileId,
                model_id = modelId,
                model_data = new byte[0],
                model_size = 0,
                created = now.Ticks,
                last_accessed = now.Ticks,
                usage_count = 0,
            };
        }

        public void DeleteAll(DirectStorageContext ctx, string subscriptionId, string profileId)
        {
            // The rows are loaded first because RemoveRange works on tracked entities. A profile
            // with no models gives an empty range, and SaveChanges then writes nothing.
            var rec = ctx.model.Where(x => (x.subscription_id == subscriptionId) && (x.profile_id == profileId)).ToList();
            ctx.model.RemoveRange(rec);
            ctx.SaveChanges();
        }

        public void DeleteAllModels(DirectStorageContext ctx, string subscriptionId, string profileId, Boolean noSave)
        {
            // Uses the same selection as DeleteAll but makes no SaveChanges call, so the rows are
            // only marked deleted. ProfileService.DeleteProfile writes these removals in its own
            // save, together with the layout and profile removals.
            var rec = ctx.model.Where(x => (x.subscription_id == subscriptionId) && (x.profile_id == profileId)).ToList();
            ctx.model.RemoveRange(rec);
        }

        public List<ModelEntity> GetModels(DirectStorageContext ctx, string subscriptionId, string profileId, List<string> modelIds)
        {
            var rec = GetModels(ctx, subscriptionId, profileId, modelIds, false);

            // One tick value is used for the whole batch, so every model read in the same call
            // gets the same last_accessed.
            var now = System.DateTime.Now.Ticks;

            // update the usage counts
            foreach (var i in rec)
            {
                i.last_accessed = now;
                i.usage_count++;
            }
            // This save turns the read into a database write. It runs even when no model matched.
            ctx.SaveChanges();
            return rec;
        }

        private List<ModelEntity> GetModels(DirectStorageContext ctx, string subscriptionId, string profileId, List<string> modelIds, Boolean includeEmpty)
        {
            List<ModelEntity> rec = null;
            // With includeEmpty true every matching row is found, which SetModelData needs in
            // order to fill empty models. With false, rows with model_size 0 are dropped. Both
            // branches sort by model_id. Contains on the id list is sent to the database as a set
            // test, so an empty list matches nothing.
            if (includeEmpty)
                rec = ctx.model.Where(x =>
            (x.profile_id == profileId)
            &&
            (x.subscription_id == subscriptionId)
            &&
            modelIds.Contains(x.model_id)
            )
            .OrderBy(y => y.model_id).ToList();
            else
                rec = ctx.model.Where(x =>
            (x.profile_id == profileId)
            &&
            (x.subscription_id == subscriptionId)
            &&
            (x.model_size != 0)
            && 
            modelIds.Contains(x.model_id)
            )
            .OrderBy(y => y.model_id).ToList();

            return rec;
        }

        public void SetModelData(DirectStorageContext ctx, string subscriptionId, string profileId, KeyValues keyValues)
        {
            // The keys are sorted so that the ids named in error messages appear in key order.
            var keys = keyValues.OrderBy(y => y.Key).Select(y => y.Key).ToList();
            var rec = GetModels(ctx, subscriptionId, profileId, keys, true);

            // check for exist
            if (rec.Count != keyValues.Count)
            {
                // Comparing the row count with the key count detects missing ids. For example,
                // keys A, B and C with rows only for A and C give 2 against 3, and FindIdsInModels
                // with reverse true yields "B, ". This throw comes before any entity is changed.
                var newList = ModelService.FormatModelIdsAsString( ModelService.FindIdsInModels(keys, rec, true) );
                throw new DataIntegrityException($"Not all model(s) found to update: {FormatKeyString(subscriptionId, profileId, newList)} ", null);
            }

            foreach (var keyVal in keyValues)
            {
                // Each key is matched to its loaded row by model_id. A key with no row throws
                // here, while nothing has been saved yet.
                var updating = rec.Where(x => (x.model_id == keyVal.Key)).FirstOrDefault();
                if (updating != null)
                {
                    updating.model_data = keyVal.Value;

                    // A null value clears the data and resets model_size to 0, so later
                    // size-based filtering treats the model as empty.
                    updating.model_size = keyVal.Value != null ? keyVal.Value.Length : 0;
                }
                else
                {
                    throw new DataIntegrityException($"Model not updated, key: {FormatKeyString(subscriptionId, profileId, keyVal.Key)} ", null);
                }
            }

            // SaveChanges counts only rows EF saw as modified, so a row written back unchanged is
            // left out of the expected count.
            int expected = rec.Count(x => ctx.Entry(x).State != EntityState.Unchanged);
            // The check passes only when the saved count equals the number of rows EF tracks as
            // changed. For example, three rows of which one is detected as unchanged give an
            // expected count of 2.
            if (ctx.SaveChanges() != expected)
            {
                var txt = ModelService.FormatModelIdsAsString( ModelService.FindIdsInModels(keys, rec, true));
                throw new DataIntegrityException($"Model(s) not updated, key: {FormatKeyString(subscriptionId, profileId, txt)} ", null);
            }

        }

        public static string FormatKeyString(string subscriptionId, string profileId, string modelId)
        {
            return $"subscriptionId={subscriptionId}, profileId={profileId}, modelId(s) = {modelId}";
        }

        /// <summary>
        /// Each id is followed by ", ". So ["A","B"] gives "A, B, ", and an empty list gives an
        /// empty string.
        /// </summary>
        public static string FormatModelIdsAsString(List<string> modelIds)
        {
            string keys = string.Empty;
            foreach (string key in modelIds)
            {
                keys = keys + key + ", ";
            }
            return keys;
        }

        /// <summary>
        /// Keeps the ids that do have a matching model, which is the same as reverse false.
        /// </summary>
        public static  List<string> FindIdsInModels(List<string> modelIds, List<ModelEntity> modelsToSearch)
        {
            return FindIdsInModels(modelIds, modelsToSearch, false);
        }

        /// <summary>
        /// reverse false keeps the ids that have a matching model; reverse true keeps those that
        /// have none. The output follows the order of modelIds and repeats an id as often as it
        /// appears there. For ids A and B with a model only for A, false gives [A] and true gives
        /// [B].
        /// </summary>
        public static List<string> FindIdsInModels(List<string> modelIds, List<ModelEntity> modelsToSearch, Boolean reverse)
        {
            var newList = new List<string>();
            foreach (var modelId in modelIds)
            {
                var itemFound = modelsToSearch.Where(x => x.model_id == modelId).FirstOrDefault();
                if (reverse)
                {
                    if (itemFound == null)
                    {
                        newList.Add(modelId);
                    }
                }
                else
                {
                    if (itemFound != null)
                    {
                        newList.Add(modelId);
                    }
                }
            }
            return newList;
        }

    }
}
