/*
 * Stores each layout as one layout row plus one trigram row per trigram, and reads them back.
 * CreateLayout saves the layout row, then its trigram rows, then has ModelService create a model
 * for the layout. GetLayouts regroups trigram rows by layout, and SearchLayout counts how many of
 * a given list of trigrams each layout of a class holds. Every method works on the caller's
 * context. DeleteAllLayouts only marks rows for removal, so the caller must still call SaveChanges
 * on that context.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaptureEngines.IEE.DirectStorage
{
    public class LayoutService
    {
        private Pocket Pocket { get; set; }

        public LayoutService(Pocket pocket)
        {
            this.Pocket = pocket;
        }

        /// <summary>
        /// Requested ids are matched in the "D" form stored in layout_id. The result is built from
        /// trigram rows only, so a layout that has no trigram rows is not returned. Example: three
        /// rows for layout A and one for B yield two entries, holding three trigrams and one
        /// trigram.
        /// </summary>
        public List<LayoutWithTrigrams> GetLayouts(DirectStorageContext ctx, String subscriptionId, string profileId, List<LayoutId> layoutIds)
        {
            List<string> stringLayoutIds = layoutIds.Select(x => x.ToString()).ToList();
            List<TrigramEntity> layouts = ctx.trigram.Where(x => x.profile_id == profileId && x.subscription_id == subscriptionId && stringLayoutIds.Contains(x.layout_id)).ToList();
            Dictionary<String, LayoutWithTrigrams> dict = new Dictionary<String, LayoutWithTrigrams>();
            foreach (TrigramEntity layout in layouts)
            {
                var key = layout.layout_id;
                if (!dict.ContainsKey(key))
                {
                    dict.Add(key, new LayoutWithTrigrams());
                    // The first row seen for a layout sets its id, in the short "N" form, and its
                    // class; later rows only add trigrams.
                    dict[key].LayoutID = new LayoutId(layout.layout_id).FormatShort();
                    dict[key].LayoutClass = layout.layout_class;
                }
                // Casting from long back to UInt64 reverses the Convert.ToInt64 applied when the
                // trigram was stored.
                dict[key].Trigrams.Add((UInt64)layout.trigram1);
            }
            return dict.Values.ToList();
        }

        public void DeleteAllLayouts(DirectStorageContext ctx, string subscriptionId, string profileId)
        {
            ctx.trigram.RemoveRange(ctx.trigram.Where(x => x.subscription_id == subscriptionId && x.profile_id == profileId));
            ctx.layout.RemoveRange(ctx.layout.Where(x => x.subscription_id == subscriptionId && x.profile_id == profileId));
        }

        public void CreateLayouts(DirectStorageContext ctx, string subscriptionId, string profileId, List<LayoutWithTrigrams> layoutWithTrigrams)
        {
            // Sorting by LayoutID gives the same insertion order for the same input. Each LayoutID
            // must parse as a Guid.
            List<LayoutWithTrigrams> orderedLayouts = layoutWithTrigrams.OrderBy(x => x.LayoutID).ToList();
            foreach (LayoutWithTrigrams layout in orderedLayouts)
            {
                CreateLayout(ctx, subscriptionId, profileId, new LayoutId(layout.LayoutID), layout.LayoutClass, layout.Trigrams);
            }
        }

        public void CreateLayout(DirectStorageContext ctx, String subscriptionId, string profileId, LayoutId layoutId, String layoutClass, List<UInt64> trigrams)
        {
            LayoutEntity layoutEntity = new LayoutEntity()
            { subscription_id = subscriptionId, profile_id = profileId, layout_id = layoutId.ToString(), layout_class = layoutClass };
            ctx.layout.Add(layoutEntity);
            // This first SaveChanges commits the layout row on its own. A failure is rethrown as
            // DataIntegrityException naming the profile and layout id.
            try
            {
                ctx.SaveChanges();
            }
            catch (Exception ex)
            {
                throw new DataIntegrityException(String.Format("Error creating layout entity in db. Key: profileId = '{0}', layoutId = '{1}'", profileId, layoutId), ex);
            }
            List<TrigramEntity> trigramEntities = new List<TrigramEntity>();
            foreach (UInt64 t in trigrams)
            {
                // total_trigrams repeats the list's count on every row, so SearchLayout can read
                // the total from any row of a layout; a duplicated trigram counts twice.
                // Convert.ToInt64 throws OverflowException for values above Int64.MaxValue.
                TrigramEntity trigram = new TrigramEntity()
                { subscription_id = subscriptionId, profile_id = profileId, layout_id = layoutId.ToString(), trigram1 = Convert.ToInt64(t), total_trigrams = Convert.ToInt32(trigrams.Count), layout_class = layoutClass };
                trigramEntities.Add(trigram);
            }
            ctx.trigram.AddRange(trigramEntities);
            ctx.SaveChanges();
            // The model is created only after the trigram rows are saved, and it is keyed by the
            // "D" form of the layout id.
            ModelService modelService = new ModelService(Pocket);
            modelService.CreateModel(ctx, subscriptionId, profileId, layoutId.ToString());
        }

        /// <summary>
        /// Only rows whose trigram appears in the list are counted, so layouts with no match are
        /// absent from the result. Example: a layout stored with 10 trigrams, 4 of which are in the
        /// list, gives FoundTriCount 4 and TotTriCount 10. LayoutID is returned in the "D" form,
        /// unlike the "N" form used by GetLayouts.
        /// </summary>
        public List<LayoutCandidate> SearchLayout(DirectStorageContext ctx, string subscriptionId, string profileId, String layoutClass, UInt64[] trigramList)
        {
            List<long> trigrams = trigramList.Select(t => Convert.ToInt64(t)).ToList();

            List<LayoutCandidate> result = new List<LayoutCandidate>();
            // The grouped query is translated to SQL and runs when the foreach enumerates it, with
            // the trigram list sent as an IN list.
            var res = ctx.trigram.Where(layout => layout.profile_id == profileId && layout.subscription_id == subscriptionId && layout.layout_class == layoutClass && trigrams.Contains(layout.trigram1))
                .GroupBy(layout => layout.layout_id)
                .Select(g => new { MatchingTrigrams = g.Count(), TotalTrigrams = g.Max(layout => layout.total_trigrams), LayoutID = g.Key });
            foreach (var x in res)
            {
                LayoutCandidate candidate = new LayoutCandidate()
                {
                    LayoutID = new LayoutId(x.LayoutID).ToString(),
                    FoundTriCount = (ushort)x.MatchingTrigrams,
                    TotTriCount = (ushort)x.TotalTrigrams
                };
                result.Add(candidate);
            }
            return result;
        }
    }
}
