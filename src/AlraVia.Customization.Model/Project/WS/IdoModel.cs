using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.WS;
using AlraVia.Customization.Model.Project;
using AlraVia.Customization.Model.Project.Serialize;
using AlraVia.Customization.Model.Project.WS;
using AlraVia.Customization.Model.WS;
using AlraVia.WSService;


namespace AlraVia.Customization.Model.Project.WS
{
  public class IdoModel : AdcLibAbstractModelItem, IIdoModel
	{
    #region Constructors

    /// <summary>
    /// Default constructor.
    /// </summary>
    public IdoModel()
    {
    }

    /// <summary>
    /// Use this when new items added to the model, to connect to the DMS object, that they reference.
    /// </summary>
    /// <param name="idoModelInternal">Idomodel object the information is cloned from.</param>
    public IdoModel(IIdoModelInternal idoModelInternal)
      : base(idoModelInternal)
    {
      // This constructor assumes the entity is not null; a new entity has no saved identifier yet,
      // so SourceObjectIdentifier is left unset.
      IEntity entity = idoModelInternal.Entity;

			if (entity.State != ModelItemState.New)
			{
				SetAttributeValue("SourceObjectIdentifier", entity.Identifier);
			}
    }

    /// <summary>
    /// Use this when new items added to the model, NOT connected to the DMS object, that they reference.
    /// </summary>
    /// <param name="identifier">The identifier of the model item.</param>
    public IdoModel(string identifier)
    {
      SetAttributeValue("Identifier", identifier);
    }
    
    #endregion Constructors

    #region Attributes
    protected override void OnInitAttributes(AttributeCollection attributeCollection)
    {
      base.OnInitAttributes(attributeCollection);

			//EntityType Name
			AbstractAttribute attributeNameType = AddAttribute(attributeCollection, "Identifier");
			attributeNameType.InitialValue = string.Empty;
			attributeNameType.IsPersistent = true;
			attributeNameType.Accessibility = Accessibility.ReadWrite;
    }
    
    #endregion Attributes

    protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
    {
      object returnValue = null;

      switch (modelItemAttribute.SourceName)
      {
				case "Identifier":
					// Before Connect sets DmsObject, the identifier is not read from any entity
					// and is returned as null.
					if (IdoModelInternal != null)
					{
						returnValue = IdoModelInternal.Entity.Identifier;
					}
					break;

        default:
          returnValue = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
          break;
			}
      return returnValue;
    }

    protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
    {
      switch (modelItemAttribute.SourceName)
      {
				case "Identifier":
					// Writes made before connection are dropped here; Connect replays them through
					// WriteAttributeValuesToSource.
					if (IdoModelInternal != null)
					{
						IdoModelInternal.Entity.Identifier = value as string;
					}
					break;

        default:
          base.OnWriteAttributeValueToSource(modelItemAttribute, value);
          break;
      }
    }

		/// <summary>
		/// Standard Connect implementation, but additionally finds or creates the Ido Model and connects to the proper
		/// Genric Entity in the model.
		/// </summary>
		/// <param name="parentModelItem">The parent model item.</param>
		public override void Connect(IModelItem parentModelItem)
		{
			if (!Connected)
			{
				base.Connect(parentModelItem);

        IIdoModelInternal idoModelInternal = null;
        GenericEntity entity = null;
				WSEntity entityWS = null;

				// Get Entity from cache
				string effectiveSourceObjectIdentifier = SourceObjectIdentifier;
				// A saved source identifier means the entity already exists in the web-service
				// cache; without one, a new entity is created and given this model's identifier
				// and project.
				if (!string.IsNullOrEmpty(effectiveSourceObjectIdentifier))
				{
					EditContext editContext = this.Model.EditContext as EditContext;
					// The lookup result is used without a null check, so the cache is expected to
					// hold the entity for any stored source identifier.
					entityWS = editContext.GetEntityFromCache(effectiveSourceObjectIdentifier);
					entity = entityWS.modelItem as GenericEntity;
          idoModelInternal = ProjectInternal.GetCreateIdoModel(entity);

					idoModelInternal.Entity = entity;
				}
				else
				{
          idoModelInternal = ProjectInternal.GetCreateIdoModel(null);
          entity = idoModelInternal.Entity as GenericEntity;
          entity.Identifier = this.Identifier;
          entity.ProjectIdentifier = Project.Identifier;
        }

        // DmsObject must be set before the entity is connected and the values are rewritten,
        // because both read and write go through IdoModelInternal.
        DmsObject = idoModelInternal;

        entity.Connect(this);

        // rewrite any values that ocuured before we were connected to the WS object
        WriteAttributeValuesToSource();
			}
		}

		/// <summary>
		/// The order is the reverse of Connect: the entity is captured first, because
		/// IdoModelInternal becomes null once DmsObject is cleared.
		/// </summary>
		public override void Disconnect(IModelItem parentModelItem)
		{
			if (Connected)
			{
			  IIdoModelInternal idoModelInternal = IdoModelInternal;
        GenericEntity entity = idoModelInternal.Entity as GenericEntity;

        DmsObject = null; // don't just set dmsObject_ to null because we want to go through the  virtual HandleDirtyChanged

        entity.Disconnect(this);

				base.Disconnect(parentModelItem);
			}
		}

		/// <summary>
		/// Update the SourceObjectIdentifier of the Ido Model after save if the Entity identifier changed (on Save As for example)
		/// </summary>
		/// <param name="saveSucceeded">True if save operation succeeded.</param>
		protected override void OnProcessAfterSave(bool saveSucceeded)
		{
			if (saveSucceeded)
			{
				IEntityProjectItemInternal example = SourceObject as IEntityProjectItemInternal;
				if (example != null)
				{
					GenericEntity gEntity = example.Entity as GenericEntity;
					if (gEntity != null)
					{
						// Save As can rename the entity, so the stored identifier is refreshed so
						// that the next Connect finds the entity in the cache under its new name.
						SourceObjectIdentifier = gEntity.Identifier;  // Maintain the SourceObjectIdentifer to allow working with renamed objects.
					}
				}
			}

			base.OnProcessAfterSave(saveSucceeded);
		}

		#region Private Properties

    private IIdoModelInternal IdoModelInternal
		{
			get { return DmsObject as IIdoModelInternal; }
		}

    private IProjectInternal ProjectInternal
		{
			get
			{
        // ProjectInternal is null when Project is not the concrete Project class, and Connect
        // would then fail when it calls GetCreateIdoModel.
        Project project = Project as Project;
				if (project == null)
				{
					return null;
				}
        return project.ProjectInternal;
			}
		}
		#endregion
	}
}
