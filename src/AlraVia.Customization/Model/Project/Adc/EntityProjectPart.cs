using System.Xml;
using AlraVia.Customization.Lib;
using AlraVia.Cafe.Model;
using AlraVia.adc.ido.util;
using AlraVia.Customization.Lib.Impl;
using AlraVia.Customization.Lib.MimeType;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Services.Adc;

namespace AlraVia.Customization.Model.Project.Adc
{
	/// <summary>
	/// Summary for EntityProjectPart
	/// </summary>
	/// 
	public class EntityProjectPart :
			ProjectPart,
			IEntityProjectObject, IEntityProjectObjectInternal, ILoadableProjectObject 
	{
		private bool markedForDisposal;

		/// <summary>
		/// The entity in the project. This entity has the task to
		/// represent the project, its rules are defined purely by the model
		/// define in our ProjectObject.dd file
		/// </summary>
		protected IEntity entity;

		/// <summary>
		/// The entity type as shown in the project.
		/// </summary>
		private IEntityType entityType = null;

		#region Constructors
				
		/// <summary>
		/// Constructor for new objects
		/// </summary>
		/// <param name="project"></param>
		/// <param name="projectObjectInfo"></param>
		/// <param name="baseProjectObject"></param>
		public EntityProjectPart(
				ProjectInternal project,
                ProjectObjectInfo projectObjectInfo,
				IBaseProjectObject baseProjectObject,
				object [] idValues
		) :
				base( project, projectObjectInfo, baseProjectObject)
		{
			if (idValues != null && idValues.Length > 0)
			{
				this.IdValues = idValues;
			}
		} // end of: constructor


		public EntityProjectPart(
				ProjectInternal project,
                ProjectObjectInfo projectObjectInfo,
				IBaseProjectObject baseProjectObject,
				IPropertySetInternal record
		) :
				base( project, projectObjectInfo, baseProjectObject)
		{

		} // end of: constructor

				
		public EntityProjectPart(
				ProjectInternal project,
                ProjectObjectInfo projectObjectInfo,
				IBaseProjectObject baseProjectObject,
				IEntity entity
		) :
				base(project, projectObjectInfo, baseProjectObject)
		{
			this.entity = entity;
		} // end of: constructor

		#endregion Constructors
				
	
		protected override void ProjectChangedHandler(IPropertySetInternal propertySet, string propName, object oldValue)
		{
			// Ignores its own change events to avoid re-applying values it just wrote.
			if (propertySet == this)
				return;
			
			//delegate setting of Ids
            if (propertySet is ProjectModelInternal)
			{
				// The project id is routed through ProjectId, so the property name is resolved the
				// same way as for direct access.
				if ("nordaza.dms:Id" == propName)
				{
					this.ProjectId = (string) propertySet.getProperty(propName);
				}
                else if ("nordaza.dms:ArchiveId" == propName)
                {
                    this.setProperty(propName, propertySet.getProperty(propName));
                }
                else if ("nordaza.dms:OwnerId" == propName)
                {
                    this.setProperty(propName, propertySet.getProperty(propName));
                }
			}
		} // end of: projectChangedHandler

		public IEntityType EntityType
		{
			get 
			{
				if (this.entityType == null)
				{
					string entityApiName = this.ProjectObjectInfo.EntityTypeName;
					// Resolved lazily and cached; a null result is retried on the next access.
					this.entityType = Project.CustomizationContext.GetEntityType(entityApiName);
				}
				return this.entityType;
			}
		} // end of: get_EntityType
		
		public virtual IEntity Entity 
		{
			get 
			{
				if (this.entity == null)
				{
					// Touching Entity creates an empty entity on first access, so reads and writes
					// never see a null entity through this property.
					this.entity = this.Project.CreateEntity(EntityType, "","", this.Project.ProjectId);
				}
				return this.entity;
			}
			set { this.entity = value; }
		} // end of: Entity


		
		/// <summary>
		/// Gets/sets the project.settings.ProjectIdentifier which belongs to this object
		/// </summary>
		public virtual string ProjectId 
		{
			get 
			{
				System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();
                // Substring(4) strips the "get_" or "set_" prefix from the accessor name, so
                // "get_ProjectId" becomes "ProjectId"; renaming the property changes the stored
                // property name.
                string ptName = ProjectPart.PropertyName(mb.Name.Substring(4));
                return ((string)(getProperty(ptName)));
			}
			set 
			{
				System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();
                string ptName = ProjectPart.PropertyName(mb.Name.Substring(4));
                this.setProperty(ptName, value);
			}
		} // end of: ProjectId



		#region Overrides of ProjectPart
		protected override void WritePropertyData( string propertyName , object propertyValue )
		{
			// All property data lives on the backing entity, addressed by attribute source name.
			this.Entity.SetAttributeValueBySourceName(propertyName,propertyValue);
		}

		protected override object ReadPropertyData( string propertyName )
		{
			return this.Entity.GetAttributeValueBySourceName(propertyName);
		}

		#region Overrides of ProjectObjectInternal
		public override bool IsNewlyCreated 
		{
			get 
			{
				bool isNew = false;
                if (this.Entity != null)
                {
                    // Because Entity creates an entity when needed, this check is normally true
                    // and the state decides.
                    isNew = (this.Entity.State == AlraVia.Cafe.Model.ModelItemState.New);
                }
				return isNew;
			}
			set 
			{
				// Safely ignore the set, because the entity already provides its
				// own 'new' logic which is used by getter above.
			}
		}
		public override bool IsModified 
		{
			set 
			{
				// Cleverly ignore the set, because we use the entity's state as flag modficiation.
			}
			get 
			{
				/* Note this property uses the entity's state as indication of modification.
				 * Any state other than Permanent or Unknown counts as modified.
				 */
				bool isPermanent = false;
                if (this.Entity != null)
                {
                    // Any state other than Permanent or Unknown, such as New, counts as modified.
                    isPermanent = (this.Entity.State != ModelItemState.Permanent && this.Entity.State != ModelItemState.Unknown);
                }
				return isPermanent;
			}
		}
		#endregion Overrides of ProjectObjectInternal

        public override void dispose()
		{
			// Guard makes dispose idempotent: the handler is deregistered and the disposed event
			// fires only once.
			if (!this.isMarkedForDisposal())
			{
				PropertyHandler.DeregisterPropertyChangedHandler(
						new PropertyChangedHandler(this.ProjectChangedHandler),
						this.Project
				);
				this.markedForDisposal = true;
				FirePropertyChangedEvent(this, ImplConstants.PrjPtDisposed, false);
			}
		}
		public override bool isMarkedForDisposal()
		{
			return this.markedForDisposal;
		}
		public override bool isDisposed()
		{
			return false;
		}
        #endregion Overrides of ProjectPart

        public virtual void SetContent(string contentType, string contentName, System.IO.Stream inputStream, long contentLength)
        {
            // Content is written only when the entity has a single rendition with a single
            // component; otherwise the call does nothing and contentLength is not used.
            IEntityRendition rf = this.Entity.Renditions.GetSingleItem() as IEntityRendition;
            if (rf != null)
            {
                IEntityComponent cmp = rf.Components.GetSingleItem() as IEntityComponent;
                if (cmp != null)
                {
                    cmp.MimeType = contentType;
                    cmp.DisplayName = contentName;
                    cmp.Content = inputStream;
                }
            } // end of: if
        } // end of: SetContent

        public virtual IEntityComponent GetModelContent()
        {
            IEntityComponent result = null;
            // Uses the field directly, so unlike Entity it does not create an entity and fails if
            // none was set.
            IEntityRendition rf = this.entity.Renditions.GetSingleItem() as IEntityRendition;
            if (rf != null)
            {
                result = rf.MainComponent;
            }
            return result;
        } // end of: getModelContent

        public virtual void Load(LoadLevel loadLevel)
        {
        } // end of: Load

        public virtual void ParseXml(XmlNode xmlTransportNode, XmlNode xmlProject, XmlNode xmlEntity)
        {
            EntityXmlParser xmlParser = new EntityXmlParser(null, Project.CustomizationContext.CustomizationModel);

            xmlParser.TransportFormatVersion = ProjectInternal.TransportFormatVersion(xmlProject);

            // do not set format version properties on project, let Property Handler decide
            xmlParser.SetPropertyMapping(ImplConstants.DmsPtProjectFormatVersion, null);
            xmlParser.SetPropertyMapping(ImplConstants.DmsPtFullCompatibleVersions, null);

            xmlParser.ParseXml(Entity, xmlTransportNode, xmlEntity);

            // Listeners are told of the change after parsing, since the entity was updated
            // directly rather than through setProperty.
            FirePropertyChangedEvent(this, ImplConstants.PrjPtModified, null);
        } // end of: ParseXml

        #region IPropertySetInternal
        public override System.Collections.Generic.ICollection<string> PropertyKeys
        {
            get { return this.Entity != null ? this.Entity.AttributeSourceNames : null; }
        }
        #endregion IPropertySetInternal
    }
}
