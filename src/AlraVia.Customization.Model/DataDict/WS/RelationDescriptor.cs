/*
 * Wraps a web-service relation descriptor as a model property whose property type is an
 * IRelationType. The constructors take that type from the data dictionary by identifier, or from
 * the type passed in. Connect and Disconnect add the type to, or remove it from, the model's data
 * dictionary before attaching to or detaching from the parent. The commit path builds a fresh
 * WSRelationDescriptor and fills it with the collected modified properties.
 */
using System.Collections.Generic;

using AlraVia.WSService;

using AlraVia.Cafe.Model;
using AlraVia.Customization.Model;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.DataDict.WS
{
    /// <summary>
    /// C# Representation for a RelationDescriptor in DSM backend system.
    /// </summary>
    public class RelationDescriptor : PropertyDescriptor, IRelationDescriptor
    {
        #region constructors
		/// <summary>
		/// Constructs a <see cref="RelationDescriptor"></see>
		/// </summary>
		public RelationDescriptor()
			:
				base()
		{
		}

        /// <summary>
        /// Constructs a <see cref="RelationDescriptor"></see> from a <see cref="WSRelationDescriptor"></see>
        /// </summary>
        /// <param name="wsRelationDescriptor">A <see cref="WSRelationDescriptor"></see>. This must not be null.</param>
        public RelationDescriptor(WSRelationDescriptor wsRelationDescriptor) :
            base(wsRelationDescriptor)
        {
            // Identifier was already filled in by the base constructor from the web-service
            // object. If the dictionary has no type with that identifier, an error item marked
            // IdMissing is created instead, so the descriptor still has a type to refer to.
            IRelationType relationType = DataDict.GetRelationTypeByIdentifier(Identifier);
            if (relationType == null)
            {
                relationType = Model.DataDictionary.CreateErrorType(Identifier, typeof(IRelationType), ErrorItemErrorType.IdMissing) as IRelationType;
            }
            PropertyType = relationType;
        }

        /// <summary>
        /// Constructs a <see cref="RelationDescriptor"></see> for the given <see cref="RelationType"></see>
        /// </summary>
        /// <param name="relationType">A <see cref="RelationType"></see>. This must not be null.</param>
        public RelationDescriptor(IRelationType relationType) :
            base(relationType)
        {
			// The previous StateLocked value is saved and restored rather than reset to false, so
			// an item that was already locked stays locked after construction. Only the two
			// assignments run with the lock forced on.
			bool cacheStateLocked = this.StateLocked;
			this.StateLocked = true;
            this.PropertyType = relationType;
            this.Identifier = relationType.Identifier;
			this.StateLocked = cacheStateLocked;
        }
        #endregion

        #region properties
		/// <summary>
		/// Fixed entity type identifier returned for every instance of this class.
		/// </summary>
		public override string EntityTypeIdentifier { get { return "ixos.dms:RelationDescriptor"; } }
        /// <see cref="AlraVia.Cafe.Model.IModelObject.TypeText"></see>
        public override string TypeText { get { return DorraTec.GetString ("DisplayType.RelationDescriptor"); } }
		#endregion

        #region Connect and Disconnect
        /// <see cref="AlraVia.Cafe.Model.IModelItem.Connect"></see>/// 
        public override void Connect(IModelItem parentModelItem)
        {
            // Inherited descriptors do nothing here, and so does a second Connect on an already
            // connected one, so the type is not added to the dictionary twice.
            if (!this.Connected && !this.Inherited)
            {
                // The cast is to the concrete RelationType class, so an IRelationType of any other
                // class is not registered in the dictionary, but base.Connect still runs.
                IRelationType relationType = RelationType as RelationType;
                if (relationType != null)
                {
                    // The type is added to the collection and then OnAdded is raised, both before
                    // the descriptor itself connects.
                    Model.DataDictionary.RelationTypes.Add(relationType);
                    Model.DataDictionary.RelationTypes.OnAdded(relationType);
                }
                base.Connect(parentModelItem);
            }
        }
        /// <see cref="AlraVia.Cafe.Model.IModelItem.Disconnect"></see>/// 
        public override void Disconnect(IModelItem parentModelItem)
        {
            // Mirrors Connect: it acts only on a connected, non-inherited descriptor, and removes
            // the type before detaching.
            if (this.Connected && !this.Inherited)
            {
                IRelationType relationType = RelationType as RelationType;
                if (relationType != null)
                {
                    Model.DataDictionary.RelationTypes.Remove(relationType);
                    Model.DataDictionary.RelationTypes.OnRemoved(relationType);
                }
                base.Disconnect(parentModelItem);
            }
        }
        #endregion

        #region WS operations
        /// <summary>
        /// Creates a new <see cref="WSRelationDescriptor"></see>.
        /// </summary>
        public override WSPropertySet CreateSourceObject(WSAction[] wsActions)
        {
            WSRelationDescriptor wsObject = new WSRelationDescriptor();
            wsObject.wsActions = wsActions;
            return wsObject;
        }

        /// <summary>
        /// Returns null when no properties were modified and the item is not New, meaning there is
        /// nothing to send. With forceCreatePropertiesModified the modified-property map is built
        /// even if nothing changed, so a commit object is produced anyway.
        /// </summary>
        protected override WSPropertySet CreateSourceObjectForCommit(bool forceCreatePropertiesModified)
        {
            WSPropertySet wsObject = null;

            if (wsPropertiesModified == null)
            {
                if (forceCreatePropertiesModified)
                {
                    wsPropertiesModified = CreateWSPropertiesModified(null);
                }
            }

            if (wsPropertiesModified != null || this.State == ModelItemState.New)
            {
                wsObject = this.GetCreateSourceObjectForCreateUpdate();

                if (wsObject != null && wsPropertiesModified != null)
                {
                    // The modified map is flattened into the wsProperties array in enumeration
                    // order and wsPropertiesMap is cleared. For example, two modified entries give
                    // an array of length 2.
                    wsObject.wsProperties = new WSProperty[wsPropertiesModified.Count];
                    wsObject.wsPropertiesMap = null;
                    int index = 0;
                    foreach (KeyValuePair<string, WSProperty> entry in wsPropertiesModified)
                    {
                        wsObject.wsProperties[index++] = entry.Value;
                    }
                }
            }
            return wsObject;
        }
        #endregion

        #region Private methods, properties

        /// <summary>
        /// Gets the relationType referenced in this RelationDescriptor. 
        /// </summary>
        public IRelationType RelationType { get { return PropertyType as IRelationType; } }

        /// <summary>
        /// Gets the native <see cref="WSRelationDescriptor"></see> for this object.
        /// </summary>
        private WSRelationDescriptor WSRelationDescriptor { get { return WSObject as WSRelationDescriptor; } }
        #endregion
    }
}
