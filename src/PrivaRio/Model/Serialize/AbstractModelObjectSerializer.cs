/*
 * Provides a base for model object serializers that keeps a registry of child serializers keyed by
 * their Identifier, so a serializer for a composite item can find the serializer registered for a
 * given sub-item. Save, Load and Import throw NotImplementedException here, so a derived class has
 * to override them before they can be used. Derived classes register children through
 * AddSerializer, and callers look them up with GetSerializer.
 */
using System;
using System.Collections.Generic;

namespace AlraVia.Cafe.Model.Serialize
{
    public abstract class AbstractModelObjectSerializer : IModelObjectSerializer
    {
        private string identifier;
        /// <summary>
        /// Child serializers keyed by Identifier; AddSerializer fills it, and GetSerializer and
        /// Serializers read it.
        /// </summary>
        private IDictionary<string,IModelObjectSerializer> serializers = new Dictionary<string,IModelObjectSerializer>();

        public AbstractModelObjectSerializer()
        {
        }

        public AbstractModelObjectSerializer(string identifier)
        {
            this.Identifier = identifier;
        }

        public string Identifier
        {
            get
            {
                return identifier;
            }
            set
            {
                this.identifier = value;
            }
        }

        public virtual object Save(object modelItem, object parentPersistentObject)
        {
            throw new System.NotImplementedException();
        }

        public virtual object Load(IModelItem item, object parentItem, object persistenceObject, params object[] context)
        {
            throw new System.NotImplementedException();
        }

        public virtual IModelItem Import(IModelItem item, IModelItem parentItem, object persistenceObject)
        {
            throw new System.NotImplementedException();
        }
        protected void AddSerializer(IModelObjectSerializer serializer)
        {
            // Indexer assignment replaces any serializer already registered under the same
            // identifier instead of throwing, so the last one added wins; a null Identifier makes
            // the Dictionary throw ArgumentNullException.
            this.serializers[serializer.Identifier] = serializer;
	    }
        public IModelObjectSerializer GetSerializer(string identifier)
        {
            IModelObjectSerializer serializer = null;
            // TryGetValue leaves serializer null when nothing is registered, so an unknown
            // identifier yields null rather than an exception.
            serializers.TryGetValue(identifier, out serializer);
            return serializer;
        }
        protected IEnumerable<IModelObjectSerializer> Serializers
        {
            get
            {
                foreach (KeyValuePair<string, IModelObjectSerializer> pair in serializers)
                {
                    yield return pair.Value;
                }
            }
        }


public virtual object GetPersistenceSubObject(object modelObject, string attributeName)
 {
     return null;
 }
    }
}
