/*
 * Builds a multi-valued model property from a type definition. The source is either raw
 * web-service descriptors, whose property maps supply Mandatory, DataType, Accessibility and
 * versioning entries, or a data-dictionary descriptor that exposes these directly. Both
 * constructors mark the value persistent, set its source name, and compute a versioning read-only
 * flag, which the ReadOnly getter ORs with the base flag. The time-zone switch is static, so every
 * instance shares it.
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
	/// Summary description for WSMultiValue.
	/// </summary>
	public class WSMultiValue : MultiValue{
		#region Vars

        //use local timezone (= true) or Greenwich Mean Time (= false)
		private static bool useLocalTimeZone = true;
        
        object dataType = null; 
        bool readOnlyRelatedToVersioning = false;

		#endregion

		public WSMultiValue(string name, Type type, bool isByReference, WSEntity wsEntity, WSPrimitiveDescriptor wsPrimitiveDescriptor) : base(name,type,isByReference){

			CustomizationModel model = CustomizationModel.GetModel();
			IDataDictionary dd= model.DataDictionary;
		
			// There is no fallback when the identifier is not a web-service type. If the entry is
			// not a WSPrimitiveType, the as-cast yields null and reading its property map throws
			// NullReferenceException.
			WSPrimitiveType wsPrimitiveType = WSEntity.wsTypesMap[wsPrimitiveDescriptor.identifier] as WSPrimitiveType; 

			this.IsPersistent = true;
			this.SourceName =  wsPrimitiveDescriptor.identifier;

			// IsMandatory
			WSSimpleProperty wsProperty = wsPrimitiveDescriptor.WSPropertiesMap["ixos.dms:Mandatory"] as WSSimpleProperty;
			// Convert.ToBoolean accepts "True" or "False" in any case, maps a null string to
			// false, and throws FormatException for any other text.
			this.IsMandatory = Convert.ToBoolean(wsProperty.value);

			// Datatype
			wsProperty = wsPrimitiveType.WSPropertiesMap["ixos.dms:DataType"] as WSSimpleProperty;
            dataType = WSConvert.ToModelDataType(wsProperty.value);


			// Accessibility
            wsProperty = wsPrimitiveDescriptor.WSPropertiesMap["ixos.dms:Accessibility"] as WSSimpleProperty;
			long accessibility = (long)WSConvert.ToModelValue(wsProperty.value, AlraVia.Customization.Model.DataDict.DataType.Integer) ;
            // Enum.ToObject accepts any number, including one with no named Accessibility member.
            this.Accessibility = (AlraVia.Cafe.Model.Accessibility)Enum.ToObject(typeof(AlraVia.Cafe.Model.Accessibility), accessibility);
            


            ////Further readOnly attibute, related to versioning
            WSSimpleProperty wsVersionable = wsEntity.WSPropertiesMap["ixos.dms:Versionable"] as WSSimpleProperty;
            bool isVersionable = (bool)WSConvert.ToModelValue(wsVersionable.value, AlraVia.Customization.Model.DataDict.DataType.Boolean);

            wsProperty = wsPrimitiveDescriptor.WSPropertiesMap["ixos.dms:VersioningBehaviour"] as WSSimpleProperty;
            VersioningBehaviour versioningBehaviour = (VersioningBehaviour)
                Enum.ToObject(typeof(VersioningBehaviour), WSConvert.ToModelValue(wsProperty, AlraVia.Customization.Model.DataDict.DataType.Integer));

            // The value becomes read-only through versioning only when both conditions hold: the
            // owning entity is versionable and this property's behaviour is Vers.
            this.readOnlyRelatedToVersioning = isVersionable && versioningBehaviour == VersioningBehaviour.Vers;

        }

        public WSMultiValue(string name, Type type, bool isByReference, IPrimitiveDescriptor primitiveDescriptor) : base(name, type, isByReference)
        {
            IPrimitiveType primitiveType = primitiveDescriptor.PropertyType as IPrimitiveType;

            this.IsPersistent = true;
            // Here the source name is the primitive type's identifier; WSSingleValue uses the
            // descriptor's identifier instead.
            this.SourceName = primitiveType.Identifier;
            this.IsMandatory = primitiveDescriptor.IsMandatory;
            this.dataType = primitiveType.DataType;
            this.Accessibility = primitiveDescriptor.Accessibility;

            // The entity type is taken from the descriptor's grandparent. If that item is not an
            // IEntityType, the cast yields null and IsVersionable throws.
            IEntityType parentEntityType = primitiveDescriptor.ParentItem.ParentItem as IEntityType;

            //Further readOnly attibute, related to versioning
            this.readOnlyRelatedToVersioning = parentEntityType.IsVersionable
                && primitiveDescriptor.VersioningBehaviour == VersioningBehaviour.Vers;

        }

		public override bool ReadOnly {
			get { 
				// The setter writes only the base flag, so assigning false can still read back
				// true while the versioning flag is set.
				return base.ReadOnly || this.readOnlyRelatedToVersioning;
			}

			set {
				base.ReadOnly = value;
			}
		}


		public static bool UseLocalTimeZone {
			get {
				return useLocalTimeZone;
			}
			set {
				useLocalTimeZone = value;
			}
		}


        /// <summary>
        /// GetModel is resolved again on every read; subclasses can override this to supply another
        /// model.
        /// </summary>
        protected virtual CustomizationModel Model
        {
            get
            {
                return CustomizationModel.GetModel();
            }
        }
	}
}
