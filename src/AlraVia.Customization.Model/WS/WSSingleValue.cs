/*
 * Builds a single-valued model property from a type definition, using either web-service
 * descriptors or a data-dictionary descriptor. On the web-service path the data type is resolved
 * in three steps: the web-service type map, then the data dictionary, then a String default that
 * is logged as an error so that an unknown type still renders. Both paths set Mandatory,
 * Accessibility and a versioning read-only flag. The ReadOnly getter applies that flag only after
 * the value has been saved.
 */
using System;
using System.Windows;
using System.Windows.Forms;

using AlraVia.Cafe;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;
using AlraVia.Cafe.UI;
using AlraVia.Cafe.Client;

using AlraVia.WSService;

using AlraVia.Customization.Model.DataDict;
 
namespace AlraVia.Customization.Model.WS {
	/// <summary>
	/// Summary description for WSSingleValue.
	/// </summary>
	public class WSSingleValue : SingleValue {
		#region Vars
		/// <summary>
		/// Protected so that subclasses can read it. It holds a DataType from the data dictionary
		/// or from ToModelDataType, or the String default.
		/// </summary>
		protected object dataType = null; 

        bool readOnlyRelatedToVersioning = false;
		#endregion

		#region Constructors

        public WSSingleValue(string name, bool isByReference, WSEntity wsEntity, WSPrimitiveDescriptor wsPrimitiveDescriptor) : base(name, isByReference)
        {

            CustomizationModel model = CustomizationModel.GetModel();
            IDataDictionary dd = model.DataDictionary;
		
			this.IsPersistent = true;
			this.SourceName = wsPrimitiveDescriptor.identifier;

			WSEntity wsType; 
			// A miss in the web-service map falls through to the data dictionary. A hit must be a
			// WSPrimitiveType, or the cast below yields null and the property map access throws.
			if( !WSEntity.wsTypesMap.TryGetValue(wsPrimitiveDescriptor.identifier, out wsType) ) {
                IPrimitiveType primitiveType = dd.GetPrimitiveTypeByIdentifier(wsPrimitiveDescriptor.identifier);             
                if (primitiveType != null)
                {
                    dataType = primitiveType.DataType;
                }
                else
                {
                    CafeLog.WriteMessage(LogType.ErrorLog, "Primitive type '" + wsPrimitiveDescriptor.identifier + "' not found.", false);
                    dataType = AlraVia.Customization.Model.DataDict.DataType.String; //just any default type for having a functional rendering (e.g. TextBox)
                }
			} else { 
				WSPrimitiveType wsPrimitiveType = wsType as WSPrimitiveType;
				WSSimpleProperty wsProperty = wsPrimitiveType.WSPropertiesMap["ixos.dms:DataType"] as WSSimpleProperty;
                dataType = WSConvert.ToModelDataType(wsProperty.value);
			} 

			WSSimpleProperty wsProperty2 = wsPrimitiveDescriptor.WSPropertiesMap["ixos.dms:Mandatory"] as WSSimpleProperty;
			// The cast unboxes the converted value directly, so ToModelValue must return a boxed
			// bool here. WSMultiValue parses the same entry with Convert.ToBoolean instead.
			this.IsMandatory = (bool) WSConvert.ToModelValue(wsProperty2.value, AlraVia.Customization.Model.DataDict.DataType.Boolean);
 

			// Accessibility
            wsProperty2 = wsPrimitiveDescriptor.WSPropertiesMap["ixos.dms:Accessibility"] as WSSimpleProperty;
            long accessibility = (long)WSConvert.ToModelValue(wsProperty2.value, AlraVia.Customization.Model.DataDict.DataType.Integer);
            this.Accessibility = (AlraVia.Cafe.Model.Accessibility)Enum.ToObject(typeof(AlraVia.Cafe.Model.Accessibility), accessibility);
            


            //Further readOnly attibute, related to versioning
            WSSimpleProperty wsVersionable = wsEntity.WSPropertiesMap["ixos.dms:Versionable"] as WSSimpleProperty;
            bool isVersionable = (bool)WSConvert.ToModelValue(wsVersionable.value, AlraVia.Customization.Model.DataDict.DataType.Boolean);

            wsProperty2 = wsPrimitiveDescriptor.WSPropertiesMap["ixos.dms:VersioningBehaviour"] as WSSimpleProperty;
            VersioningBehaviour versioningBehaviour = (VersioningBehaviour)
                Enum.ToObject(typeof(VersioningBehaviour), WSConvert.ToModelValue(wsProperty2, AlraVia.Customization.Model.DataDict.DataType.Integer));
            
            // Set only for a versionable entity whose property behaviour is Vers. Either condition
            // alone leaves the flag false.
            this.readOnlyRelatedToVersioning = isVersionable && versioningBehaviour == VersioningBehaviour.Vers;
        }

        public WSSingleValue(string name, bool isByReference, IPrimitiveDescriptor primitiveDescriptor) : base(name, isByReference)
        {
            IPrimitiveType primitiveType = primitiveDescriptor.PropertyType as IPrimitiveType;

            this.IsPersistent = true;
            // The source name comes from the descriptor's identifier here, not from the primitive
            // type's identifier as in WSMultiValue.
            this.SourceName = primitiveDescriptor.Identifier;
            this.dataType = primitiveType.DataType;
            this.IsMandatory = primitiveDescriptor.IsMandatory;
            this.Accessibility = primitiveDescriptor.Accessibility;

            //Further readOnly attibute, related to versioning
            IEntityType parentEntityType = primitiveDescriptor.ParentItem.ParentItem as IEntityType;

            // The entity type is the descriptor's grandparent. If that item is not an IEntityType,
            // the as-cast gives null and IsVersionable throws.
            this.readOnlyRelatedToVersioning = parentEntityType.IsVersionable 
                && primitiveDescriptor.VersioningBehaviour == VersioningBehaviour.Vers;
        }

		public override bool ReadOnly {
			get { 
				// An unsaved value stays editable so it can be filled in before its first save.
				// With the base flag false and the versioning flag true, the getter returns false
				// while IsSaved is false and true once IsSaved is true.
				return base.ReadOnly || (this.IsSaved && this.readOnlyRelatedToVersioning);                
			}

			set {
				// Only the base flag changes, so the versioning rule above still applies after
				// setting false.
				base.ReadOnly = value;
			}
		}
		#endregion
	}

}
