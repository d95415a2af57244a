using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;

using AlraVia.WSService;
using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.DataDict.WS
{
    /// <summary>
    /// Implements a model item from z container access WS api for components of Collections.
    /// </summary>
    public class EntityComponent : WSAbstractModelItem, IEntityComponent
    {
        #region constructor

        /// <summary>
        /// initializes a new, empty component.
        /// </summary>
        public EntityComponent() : base()
        {
        }


        /// <summary>
        /// initializes a new component with the specified source object.
        /// </summary>
        /// <param name="wsComponent">
        /// The source object to use.
        /// </param>
        public EntityComponent( WSComponent wsComponent ) : base( wsComponent )
        {
        }

        #endregion constructor

        #region convenience attribute access methods

        /// <summary>
        /// a display name that might be used to distinguish components
        /// in an application.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return (string)this.GetAttributeValue("DisplayName");
            }

            set
            {
                SetAttributeValue( "DisplayName", value);
            }
        }


        /// <summary>
        /// the components's mime type.
        /// </summary>
        public string MimeType
        {
            get
            {
                return (string)this.GetAttributeValue("MimeType");
            }
            set
            {
                SetAttributeValue("MimeType", value);
            }
        }


        /// <summary>
        /// Gets or sets the Encoding of the component, e.g. "UTF-8".
        /// "" if the component has no Encoding.
        /// </summary>
        public string Encoding
        {
            get
            {
                return (string)this.GetAttributeValue("Encoding");
            }
            set
            {
                SetAttributeValue("Encoding", value);
            }
        }



        /// <summary>
        /// the contents of the component as stream.
        /// </summary>
        public Stream Content
        {
            get
            {
                Stream contentStream = null;
                // An empty or missing content array yields null rather than an empty stream, so
                // callers must check for null.
                byte[] array = ContentAsByteArray;
                if (null != array && 0 < array.Length)
                {
                    // The getter reads ContentAsByteArray again here, so the content is fetched
                    // through the attribute twice for one stream.
                    contentStream = new MemoryStream(ContentAsByteArray);
                }

                return contentStream;
            }
            set
            {
                // The whole stream is read into a buffer sized from its Length, so the stream must
                // be seekable and shorter than int.MaxValue bytes.
                byte[] array = new byte[value.Length];
                value.Read( array, 0 , (int)value.Length );
                ContentAsByteArray = array;
            }
        }


        /// <summary>
        /// the number of the component.
        /// Read-only.
        /// </summary>
        public long ComponentNumber
        {
            get
            {
                return (long)this.GetAttributeValue("ComponentNumber");
            }
        }


        /// <summary>
        /// the size of the component content, in bytes.
        /// </summary>
        public long ContentLength
        {
            get
            {
                return (long)this.GetAttributeValue("ContentLength");
            }
        }


        /// <summary>
        /// flag that determines whether the component is the main component of its rendition.
        /// </summary>
        public bool IsMainComponent
        {
            get
            {
                return (bool)this.GetAttributeValue("IsMainComponent");
            }
            set
            {
                SetAttributeValue( "IsMainComponent", value );
            }
        }

        #endregion convenience attribute access methods


        #region properties overriden from WSAbstractModelItem

        /// <summary>
        /// HashKey.
        /// the unique key to identify model items when they are placed in a model item collection.
        /// Typically, this is the name of the primary key attribute, or a list of primary keys.
        /// </summary>
        public override string HashKey
        {
            get
            {
                // The component number is the collection key, so two components of one rendition
                // must not share a number.
                return ((long)this.GetAttributeValue("ComponentNumber")).ToString();
            }
        }


        /// <summary>
        /// EntityTypeIdentifier
        /// </summary>
        public override string EntityTypeIdentifier
        {
            get
            {
                // Fixed entity type identifier used for every component, independent of the owning
                // document type.
                return "nordaza.dms:Component";
            }
        }

        #endregion properties overriden from WSAbstractModelItem


        #region attribute init

        /// <summary>
        /// Initializes the attributes.
        /// </summary>
        /// <param name="attributeCollection">
        /// The collection of attributes to add.
        /// </param>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            #region system props
            AbstractAttribute attr = AddAttribute(attributeCollection, "DisplayName", "nordaza.dms:DisplayName");
            attr.IsSystemType = true;
            attr.InitialValue    = null;
            attr.IsPersistent     = true;
            attr.ValueTransportable = true;
            attr.Type = typeof(string);
            attr.EnableWriteThrough = false;

            // MimeType is read from source but never written through; it is sent as a
            // SET_CONTENT_TYPE action parameter instead.
            attr = AddAttribute(attributeCollection, "MimeType", "nordaza.dms:ContentType");
            attr.IsSystemType = true;
            attr.IsPersistent     = true;
            attr.Type = typeof(string);
            attr.Accessibility = Accessibility.Public;
            attr.EnableWriteThrough = false;

            attr = AddAttribute(attributeCollection, "Encoding", "nordaza.dms:Encoding");
            attr.IsSystemType = true;
            attr.InitialValue    = null;
            attr.IsPersistent     = true;
            attr.Type = typeof(string);
            attr.Accessibility = Accessibility.Public;

            // ContentAsByteArray has no source name and is loaded lazily by
            // OnReadAttributeValueFromSource, so content is only downloaded when first asked for.
            attr = AddAttribute(attributeCollection, "ContentAsByteArray");
            attr.IsSystemType = true;
            attr.IsPersistent     = true;
            attr.Type = typeof(byte[]);
            attr.Accessibility = Accessibility.ReadOnly;
            attr.EnableWriteThrough = false;

            attr = AddAttribute( attributeCollection, "ComponentNumber", "nordaza.dms:ContNo" );
            attr.IsSystemType = true;
            attr.IsPersistent     = true;
            attr.Type = typeof(long);
            // New components start as component number 1 unless the source supplies another
            // number.
            attr.InitialValue = 1L;
            attr.Accessibility = Accessibility.ReadOnly;

            attr = AddAttribute(attributeCollection, "ContentLength", "nordaza.dms:ContentLength");
            attr.IsSystemType = true;
            attr.InitialValue = 0L;
            attr.IsPersistent     = true;
            attr.Type = typeof(long);
            attr.Accessibility = Accessibility.ReadOnly;

            // IsMainComponent is computed from the parent rendition's main component number rather
            // than read from a stored property.
            attr = AddAttribute(attributeCollection, "IsMainComponent", true );
            attr.IsSystemType = false;
            attr.IsPersistent     = true;
            attr.Type = typeof(bool);
            attr.ReadOnly = true;
            attr.Accessibility = Accessibility.ReadOnly;
            #endregion system props
        }

        #endregion attribute init


        #region Connect

        /// <summary>
        /// Connects the component to its parent rendition and looks up the matching source object.
        /// </summary>
        /// <param name="parentModelItem">The parent rendition.</param>
        public override void Connect(IModelItem parentModelItem)
        {
            if (!Connected)
            {
                // A newly added component has no server counterpart yet, so it connects without
                // looking for a source object.
                if (State == ModelItemState.Added)
                {
                    base.Connect(parentModelItem);
                    return;
                }

                // The parent must be an EntityRendition with a WSRendition source; the component
                // then binds to the server component whose identifier equals its number.
                EntityRendition rendition = parentModelItem as EntityRendition;
                WSRendition wsRendition = rendition.SourceObject as WSRendition;
                foreach (WSComponent wsComponent in wsRendition.wsComponents)
                {
                    // The property map is filled before comparing so each candidate component's
                    // identifier is available.
                    wsComponent.FillWSPropertiesMap();
                    if (wsComponent.identifier == ComponentNumber.ToString())
                    {
                        SourceObject = wsComponent;
                        return;
                    }
                }
            }
        }

        #endregion Connect


        #region OnReadAttributeValueFromSource special handling ContentAsByteArray
        /// <summary>
        /// Called by OnReadAttributeValue() when a value must be read from the datasource.
        /// </summary>
        /// <param name="modelItemAttribute">
        /// The attribute whose value will be read.
        /// </param>
        /// <param name="modelItemCollection">
        /// The ModelItemCollection containing the ModelItemAttribute.
        /// </param>
        /// <param name="readAttributeValueMode">
        /// Determines if a value is read from the ModelItem's internal attribute value collection or if a new value is read from the datasource.
        /// </param>
        /// <returns>
        /// The value, if any, of the attribute.
        /// </returns>
        /// <remarks>
        /// OnReadAttributeValue() calls this method if the ModelItem's internal value is not used for an attribute.
        /// Every descendant class of ModelItem must override this method in order to connect to a datasource for reading attribute values.
        /// If the NoVetoReadLock property of the ModelItemAttribute argument is true, then this method should never return VetoResult.Veto.
        /// Any method that calls OnReadAttributeValue() (such as PreReadAttributeValueFromSource()) should be ensured to obey this behavior.
        /// </remarks>
        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object value = null;

            switch( modelItemAttribute.SourceName )
            {
                case "ContentAsByteArray":
                    // the call to WSComponent.WSRendition executes an SQL, so we must resolve 
                    // it first.
                    WSComponent wsComponent = this.SourceObject as WSComponent;

                    CustomizationModel wsModel = this.Model as CustomizationModel;
                    DataDictionary wsDataDict = wsModel.DataDictionary as DataDictionary;
                    WSDmsClient wsClient = wsModel.SourceObject as WSDmsClient;

                    // if component was created but not commited yet, there is no content to read
                    EntityRendition rendition           = this.ParentItem.ParentItem as EntityRendition;
                    // The owning entity is two levels above the rendition; a new, uncommitted
                    // entity has no stored content and leaves the value null.
                    Entity entity                       = rendition.ParentItem.ParentItem as Entity;
                    AlraVia.WSService.WSEntity wsEntity  = entity.SourceObject as AlraVia.WSService.WSEntity;
                    if (!wsEntity.isNew)
                    {
                        // the ids of the operations to perform will be stored here
                        WSIdentifier wsId = wsDataDict.CreateIdentifier( wsEntity );

                        OTAuthentication wsAuthentication = wsClient.CreateOTAuthentication();

                        // The whole component is read from offset 0 for ContentLength bytes, so an
                        // outdated ContentLength yields truncated or padded content.
                        Stream sourceStream = wsClient.ReadComponent(ref wsAuthentication, wsId, rendition.RenditionNumber, this.ComponentNumber, 0, this.ContentLength );
                        value = StreamUtil.StreamToByteArray( sourceStream );
                        // The stream is closed once its bytes are copied, so the returned array
                        // does not depend on the service connection.
                        sourceStream.Close();
                        sourceStream.Dispose();
                    }
                    break;

                case "IsMainComponent":
                    EntityRendition wsRendition = ParentItem.ParentItem as EntityRendition;
                    // The component is main exactly when its number matches the rendition's
                    // MainComponentNumber.
                    value = (wsRendition.MainComponentNumber == this.ComponentNumber);
                    break;

                default:
                    value = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }

            return value;
        }
        #endregion OnReadAttributeValueFromSource special handling ContentAsByteArray


        #region OnWriteAttributeValueToSource


        /// <summary>
        /// Overridden virtual method. Converts to a .NET data type from the WSService data type.
        /// </summary>
        /// <param name="modelItemAttribute">
        /// The ModelItemAttribute whose value will be written.
        /// </param>
        /// <param name="value">
        /// The value to write.
        /// </param>
        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            if (modelItemAttribute.SourceName == "nordaza.dms:DisplayName")
            {
                // Display name and encoding are written as modified string properties so they
                // travel with the commit.
                WSSimpleProperty wsProperty = GetCreateWSPropertyModified("nordaza.dms:DisplayName", false) as WSSimpleProperty; 
                wsProperty.value            = WSConvert.ToWSValue(value, DataType.String);
            }
            else if (modelItemAttribute.SourceName == "nordaza.dms:ContentType")
            {
                // read only !
                // for properties that are mapped to ContentType (MimeType/Format), the value
                // is set later, when conent is set, beause WSDmsClient.Commit() needs to know the
                // format of the conent when commiting it.
                // so attention: when a component is commited, the MimeType has to be set in WSAction
                // even if  MimeType is marked as not modified.
            }
            else if (modelItemAttribute.SourceName == "nordaza.dms:Encoding")
            {
                WSSimpleProperty wsProperty = GetCreateWSPropertyModified("nordaza.dms:Encoding", false) as WSSimpleProperty; 
                wsProperty.value            = WSConvert.ToWSValue(value, DataType.String);
            }
            else
            {
                base.OnWriteAttributeValueToSource(modelItemAttribute, value);
            }
        }
        #endregion OnWriteAttributeValueToSource


        #region identity properties
        /// <summary>
        /// An array of ModelItemAttribute names, each of which refers to an attribute that uniquely identifies the ModelItem in its datasource.
        /// </summary>
        /// <remarks>
        /// In the database-connected model, the IdentifierPropertyNames are the primary key attributes of the database table.
        /// Null is returned if the ModelItem has no attribute that uniquely identifies it.
        /// </remarks>
        protected override string[] IdentityPropertyTypeIdentifiers
        {
            get
            {
                return EntityComponent.identityPropertyTypeIdentifiers;
            }
        }
        private static readonly string[] identityPropertyTypeIdentifiers = new string[]{ "nordaza.dms:ContNo" };
        #endregion identity properties


        #region commit - CreateSourceObject

        /// <summary>
        /// Creates the Web Service PropertySet object that is passed to the Web Service API.
        /// </summary>
        /// <param name="wsActions">
        /// An array of actions to be included with the WSPropertySet object.
        /// </param>
        /// <returns>The ModelItem's object of type AlraVia.WSService.WSPropertySet.</returns>
        public override AlraVia.WSService.WSPropertySet CreateSourceObject(WSAction[] wsActions)
        {
            WSComponent wsComponent = new AlraVia.WSService.WSComponent();
            wsComponent.wsActions = wsActions;
            return wsComponent;
        }
        #endregion commit - CreateSourceObject


        #region commit - CreateSourceObjectForCreateUpdate

        /// <summary>
        /// create an wspropertyset object containing objects, but not the content
        /// </summary>
        /// <returns></returns>
        public override WSPropertySet CreateSourceObjectForCreateUpdate()
        {
            // create a wsaction...
            List<WSActionEnum> actionList = new List<WSActionEnum>();
            
            // SET_CONTENT is always sent, so every commit of a component uploads its content even
            // when only other properties changed.
            actionList.Add(WSActionEnum.SET_CONTENT);
            // For added components CREATE and SET_CONTENT_TYPE follow SET_CONTENT in the same
            // action list.
            if( State == ModelItemState.Added )
            {
                actionList.Add( WSActionEnum.CREATE );
                actionList.Add( WSActionEnum.SET_CONTENT_TYPE );
            }
            
            WSAction[] wsActionArray = new WSAction[actionList.Count];

            for( int i = 0; i < wsActionArray.Length; i++ )
            {
                wsActionArray[i] = new WSAction();
                wsActionArray[i].wsAction = actionList[i];
                wsActionArray[i].wsActionSpecified = true;

                // hack, z container needs to know the content type of the component when saving its content, 
                // because z container response does not contain these infos (bug?)
                if( actionList[i] == WSActionEnum.SET_CONTENT_TYPE )
                {
                    // The MIME type is passed as the action parameter even if it was never marked
                    // modified, because the service needs it when saving content.
                    wsActionArray[i].@params = new string[] { this.MimeType };
                }
            }


            WSPropertySet sourceObject = CreateSourceObject(wsActionArray);
            // isNew and identifier let the service tell a create from an update and match the
            // component by number.
            sourceObject.isNew       = (State == ModelItemState.Added);
            sourceObject.identifier  = this.ComponentNumber.ToString();
            return sourceObject;
        }
        #endregion commit - CreateSourceObjectForCreateUpdate


        #region CreateSourceObjectForCommit

        /// <summary>
        /// Creates an object of type AlraVia.WSService.WSPropertySet that is specific to the commit operation.
        /// </summary>
        /// <param name="forceCreatePropertiesModified">
        /// Determines whether all contained PropertySets are registered with the ModelItemContainer that has a modified PropertySet.
        /// This is necessary when commiting a ModelItemCollection, because an added ModelItem may contain ModelItems that need to be committed as well.
        /// </param>
        /// <returns>A AlraVia.WSService.WSPropertySet object suitable for passing to the Web Service API.</returns>
        protected override AlraVia.WSService.WSPropertySet CreateSourceObjectForCommit(bool forceCreatePropertiesModified)
        {
            IModelItemAttribute itemContentAsByteArray = this.Attributes["ContentAsByteArray"];
            // Contained property sets are forced into the commit only when the content was
            // modified, so unchanged content is not re-registered.
            WSComponent sourceObject = base.CreateSourceObjectForCommit(itemContentAsByteArray.Modified) as WSComponent;

            // assign item
            sourceObject.modelItem = this;

            return sourceObject;
        }

        #endregion CreateSourceObjectForCommit


        #region misc
        /// <summary>
        /// Gets or sets the byte array of content.
        /// </summary>
        /// <value>The content as byte array.</value>
        public byte[] ContentAsByteArray
        {
            get
            {
                return (byte[])GetAttributeValue("ContentAsByteArray");
            }
            set
            {
                SetAttributeValue("ContentAsByteArray", value);
            }
        }
        #endregion misc
    }
}
