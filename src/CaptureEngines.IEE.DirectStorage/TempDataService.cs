/*
 * Stores binary elements per session, keyed by subscription, session and element id. GetTempData
 * returns the requested elements that exist. SetTempData inserts or updates non-empty values and
 * deletes the entries given null or empty values, then saves once. DeleteTempData removes every
 * element of a session.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaptureEngines.IEE.DirectStorage
{
    public class TempDataService
    {
        private Pocket Pocket { get; set; }
        public TempDataService(Pocket pocket)
        {
            this.Pocket = pocket;
        }

        /// <summary>
        /// Ids with no stored row are left out of the result. If two rows share an element id,
        /// Dictionary.Add throws ArgumentException.
        /// </summary>
        public KeyValues GetTempData(DirectStorageContext ctx, string subscriptionId, string sessionId, List<string> elementIds)
        {
            List<ElementEntity> list = ctx.element.Where(b => b.subscription_id == subscriptionId && b.session_id == sessionId && elementIds.Contains(b.element_id)).ToList(); ;
            KeyValues allData = new KeyValues();
            foreach (ElementEntity entityFromDb in list)
            {
                allData.Add(entityFromDb.element_id, entityFromDb.element_data);
            }
            return allData;
        }
        /// <summary>
        /// Returns the first matching row, or null when there is none; each call runs its own
        /// query.
        /// </summary>
        private ElementEntity GetTempData(DirectStorageContext ctx, string subscriptionId, string sessionId, string elementId)
        {
            ElementEntity entityFromDb = ctx.element.Where(b => b.subscription_id == subscriptionId && b.session_id == sessionId &&
                 b.element_id == elementId).FirstOrDefault();
            return entityFromDb;

        }
        public void SetTempData(DirectStorageContext ctx, String subscriptionId, string sessionId, KeyValues keyValues)
        {
            foreach (KeyValuePair<string, byte[]> keyValue in keyValues)
            {
                // A non-empty value updates the stored element, or is inserted when none is stored.
                if (keyValue.Value != null && keyValue.Value.Length > 0)
                {
                    ElementEntity existing = GetTempData(ctx, subscriptionId, sessionId, keyValue.Key);
                    if (existing != null)
                    {
                        existing.element_data = keyValue.Value;
                    }
                    else
                    {
                        ElementEntity entity = new ElementEntity()
                        { subscription_id = subscriptionId, session_id = sessionId, element_id = keyValue.Key, element_data = keyValue.Value, };
                        ctx.element.Add(entity);
                    }
                }
                else
                {
                    // A null or empty value deletes the stored element; when there is no stored
                    // element, nothing happens.
                    ElementEntity entityFromDb = GetTempData(ctx, subscriptionId, sessionId, keyValue.Key);
                    if (entityFromDb != null)
                    {
                        ctx.element.Remove(entityFromDb);
                    }
                }
            }
            // One SaveChanges commits every insert, update and delete together; Entity Framework
            // runs it in a single transaction.
            ctx.SaveChanges();
        }

        /// <summary>
        /// RemoveRange enumerates the matching rows and loads them before deleting. A session with
        /// no elements saves no changes.
        /// </summary>
        public void DeleteTempData(DirectStorageContext ctx, string subscriptionId, string sessionId)
        {
            var data = ctx.element.Where(x => x.subscription_id == subscriptionId && x.session_id == sessionId);
            ctx.element.RemoveRange(data);
            ctx.SaveChanges();
        }
    }
}
