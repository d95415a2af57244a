using System.Collections.Generic;
using System.Xml;

using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.Cafe.Util;
using AlraVia.Cafe.Model.Config;
using AlraVia.Customization.Model.Project.WS;

using AlraVia.WSService;
using System;

namespace AlraVia.Customization.Model.Project.Xml
{
    /// <summary>
    /// Loads a collection of entity project parts from a dictionary of WSEntity values keyed by
    /// string. Only entries whose entity type identifier matches the one given at construction are
    /// loaded. Any other persistence object is passed to the base collection serializer.
    /// </summary>
    public class EntityProjectPartCollectionSerializer : XmlModelItemCollectionSerializer
    {
        /// <summary>
        /// The filter value; entities of any other type in the same dictionary are skipped.
        /// </summary>
        private string entityTypeIdentifier;

        public EntityProjectPartCollectionSerializer(string identifier, IModelObjectSerializer subItemSerializer, string entityTypeIdentifier)
            : base(identifier, subItemSerializer)
        {
            this.entityTypeIdentifier = entityTypeIdentifier;
        }

        public override object Load(IModelItem item, object parentItem, object persistenceObject, params object[] context)
        {
            // In the dictionary branch the passed collection itself is returned, filled in place.
            object result = item;
            IModelItemCollectionInternal collection = item as IModelItemCollectionInternal;

            if (persistenceObject is IDictionary<string, WSEntity>)
            {
                IDictionary<string, WSEntity> dict = persistenceObject as IDictionary<string, WSEntity>;

                string collectionIdentifier = base.Identifier;
                string subItemIdentifier = null;
                // The sub-item serializer name is the singular form of the collection identifier,
                // e.g. "Properties" gives "Property" and "Parts" gives "Part".
                if (collectionIdentifier.EndsWith("ies"))
                {
                    subItemIdentifier = base.Identifier.Substring(0, base.Identifier.Length - 3) + "y";
                }
                else
                {
                    subItemIdentifier = base.Identifier.Substring(0, base.Identifier.Length - 1);
                }
                IModelObjectSerializer subItemSerializer = base.GetSerializer(subItemIdentifier);

                foreach (var entry in dict)
                {
                    WSEntity entity = entry.Value;

                    // Only WSEntity values whose type identifier equals the configured one are
                    // loaded.
                    if (entity.entityTypeIdentifier == entityTypeIdentifier)
                    {
                        // A null item lets the sub-serializer create a new part, and results that
                        // are not EntityProjectPart are dropped.
                        var partSubItem = subItemSerializer.Load(null, parentItem, entity) as EntityProjectPart;
                        if (partSubItem != null)
                        {
                            collection.Add(partSubItem);
                        }
                    }
                }
            }
            else
            {
                // Any other persistence object is left to the generic collection loading.
                result = base.Load(item, parentItem, persistenceObject);
            }

            return result;
        }


    }
}
