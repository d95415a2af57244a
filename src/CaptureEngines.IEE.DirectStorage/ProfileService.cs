/*
 * Reads and writes profile rows through a caller-supplied DirectStorageContext and keeps related
 * rows in step. Creating a profile also creates its empty Pocket.GLO model, and deleting one first
 * removes its models and layouts. Missing profiles and unexpected save counts are reported as
 * DataIntegrityException, using the key text from FormatKeyString.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaptureEngines.IEE.DirectStorage
{
    public class ProfileService
    {
        private Pocket Pocket { get; set; }

        public ProfileService(Pocket pocket)
        {
            Pocket = pocket;
        }

        public ProfileEntity GetProfile(DirectStorageContext ctx, string subscriptionId, string profileId)
        {
            // Returns the first row matching both ids, or null. GetProfile, AlterProfile and
            // DeleteProfile rely on that null to detect a missing profile.
            return ctx.profile.Where(b => (b.profile_id == profileId) && (b.subscription_id == subscriptionId)).FirstOrDefault();
        }

        public void CreateProfile(DirectStorageContext ctx, string subscriptionId, string profileId, byte[] data)
        {
            var newRec = new ProfileEntity
            {
                subscription_id = subscriptionId,
                profile_id = profileId,
                profile_data = data
            };

            // The first SaveChanges is wrapped on its own so that a failed insert gets a message
            // distinct from a failed model insert.
            try
            {
                ctx.profile.Add(newRec);
                ctx.SaveChanges();
            }
            catch (Exception ex)
            {
                throw new DataIntegrityException($"Unable to create profile, key: {FormatKeyString(subscriptionId, profileId)} ", ex);
            }

            // need a global model, check if exists
            var mgr = new ModelService(this.Pocket);
            // The Pocket.GLO model is added only if none is stored yet, so an existing one under
            // the same keys is kept as it is. In that case the second SaveChanges writes nothing.
            if (mgr.GlobalModelExist(ctx, subscriptionId, profileId) == false)
            {
                ctx.model.Add(mgr.GetNewEmptymodel(subscriptionId, profileId, Pocket.GLO));
            }

            try
            {

                ctx.SaveChanges();
            }
            catch (Exception ex)
            {
                throw new DataIntegrityException($"Unable to create global model for profile, key: {FormatKeyString(subscriptionId, profileId)} ", ex);
            }
        }

        public void DeleteProfile(DirectStorageContext ctx, string subscriptionId, string profileId)
        {

            // need to delete all models
            var mgr = new ModelService(this.Pocket);
            // The models are only marked deleted here and are written by the SaveChanges at the
            // end, in the same save as the profile removal.
            mgr.DeleteAllModels(ctx, subscriptionId, profileId, true);

            // and layouts
            var layoutMgr = new LayoutService(this.Pocket);
            layoutMgr.DeleteAllLayouts(ctx, subscriptionId, profileId);

            // and then the profile
            var recToDelete = GetProfile(ctx, subscriptionId, profileId);
            // A missing profile row is skipped rather than reported. SaveChanges still runs, so
            // the model removals are written anyway.
            if (recToDelete != null)
            {
                ctx.profile.Remove(recToDelete);
            }
            ctx.SaveChanges();
        }

        public void AlterProfile(DirectStorageContext ctx, string subscriptionId, string profileId, byte[] data)
        {
            var recordChange = GetProfile(ctx, subscriptionId, profileId);
            if (recordChange == null)
            {
                throw new DataIntegrityException($"profile for {FormatKeyString(subscriptionId, profileId)}' does not exist in db", null);
            }

            // Equal references, including both null, or equal byte sequences count as unchanged.
            // For example, stored [1,2] against a new array [1,2] is unchanged, while a stored
            // null against any array is not.
            var unchanged = (recordChange.profile_data == data) ||
                (recordChange.profile_data != null && data != null && recordChange.profile_data.SequenceEqual(data));
            recordChange.profile_data = data;

            // The check expects exactly one changed row, or none when the data is identical.
            var saved = ctx.SaveChanges();
            if (saved != 1 && !(unchanged && saved == 0))
            {
                throw new DataIntegrityException($"Unable to update profile for {FormatKeyString(subscriptionId, profileId)}' ", null);
            }
        }

        public byte[] GetProfileData(DirectStorageContext ctx, string subscriptionId, string profileId)
        {
            var rec = GetProfile(ctx, subscriptionId, profileId);
            if (rec == null)
            {
                throw new DataIntegrityException($"profile for {FormatKeyString(subscriptionId, profileId)}' does not exist in db", null);
            }
            return rec.profile_data;
        }

        public List<string> GetAllProfileIDs(DirectStorageContext ctx, string subscriptionId)
        {
            // Only the profile_id column is queried. ToList gives an empty list when the
            // subscription has no profiles.
            var list = ctx.profile.Where(b => b.subscription_id == subscriptionId).Select(x => x.profile_id).ToList();
            if (list == null)
            {
                return new List<string>();
            }
            return list;
        }

        public static string FormatKeyString(string subscriptionId, string profileId)
        {
            return $"subscriptionId={subscriptionId}, profileId={profileId}";
        }

    }
}
