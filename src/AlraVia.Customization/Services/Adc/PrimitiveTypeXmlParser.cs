using System;
using System.Xml;
using System.Configuration;
using System.Collections;
using AlraVia.Customization.Model;
using AlraVia.Customization.Model.UserManagement;
using AlraVia.Customization.Model.DataDict;

namespace AlraVia.Customization.Services.Adc
{
	/// <summary>
	/// Provides functionality for importing primitive type entities from XML.
	/// </summary>
	internal class PrimitiveTypeXmlParser : TypeXmlParser
	{
		/// <summary>
		/// Creates a new instance of the <see cref="PrimitiveTypeXmlParser"/> class.
		/// </summary>
		/// <param name="userInfo">User for whom the validations are performed.</param>
		/// <param name="customizationModel">The Model for customization information.</param>
		public PrimitiveTypeXmlParser(IUserInfo userInfo, ICustomizationModel customizationModel)
	        : base(userInfo, customizationModel)
		{
		}

		/// <summary>
		/// Parses the properties of the XML DMS entity for the specified Sed primitive type.
		/// If the XML entity has a property value which does not match the one in the current primitive type,
		/// the primitive type is updated.
		/// </summary>
		/// <param name="primitiveType">The primitive type entity to parse the XML for.</param>
		/// <param name="xmlNode">The XML node containing the XML.</param>
		/// <exception cref="ConfigurationErrorsException">Thrown in case the required data type of the primitive to import does not match the one of the existing primitive type.</exception>
		protected virtual bool ParsePrimitiveTypePropertiesXml(IPrimitiveType primitiveType, XmlNode xmlNode)
		{
			bool setProperties = true;

			// A null result means the XML has no DataType property, and the existing type is kept.
			// A different value cannot be applied after creation, so it aborts the import instead
			// of returning false.
			object nordazaDmsDataTypeProperty = ModelXmlParser.ParsePropertyValueXml("nordaza.dms:DataType", DataType.String, false, typeof(DataType), xmlNode);
			if (nordazaDmsDataTypeProperty != null)
			{
				object dataType = primitiveType.DataType;
				// Equals is used because both values are held as object; == would compare
				// references and report a difference even for equal values.
				if (!nordazaDmsDataTypeProperty.Equals(dataType))
				{
					string message = string.Format("cannot set required data type of primitive type after creation");
					throw new ConfigurationErrorsException(message);
				}
			}

			object nordazaDmsMultivalueProperty = ModelXmlParser.ParsePropertyValueXml("nordaza.dms:Multivalue", DataType.Boolean, false, typeof(bool), xmlNode);
			// An absent Multivalue property leaves the current setting alone.
			if (nordazaDmsMultivalueProperty != null)
			{
				object multivalue = primitiveType.IsMultivalue;
				if (!nordazaDmsMultivalueProperty.Equals(multivalue))
				{
					// Without the EntityData right the stored value stays unchanged and false is
					// returned, so the caller learns that not every property was applied.
					if (((IEntity)primitiveType).UserHasRight(AccessRights.EntityData))
						primitiveType.IsMultivalue = (bool)nordazaDmsMultivalueProperty;
					else
						setProperties = false;

				}
			}

			return setProperties;
		}

		/// <summary>
		/// Checks the properties of the XML DMS entity for the specified SED primitive type.
		/// If the XML entity has a property value which does not match the one in the current primitive type,
		/// the primitive type is updated.
		/// </summary>
		/// <param name="primitiveType">The primitive type entity to parse the XML for.</param>
		/// <param name="xmlNode">The XML node containing the XML.</param>
		/// <param name="previewList">Receives warning messages if non-<c>null</c>.</param>
		protected virtual bool CheckPrimitiveTypePropertiesXml(IPrimitiveType primitiveType, XmlNode xmlNode, IList previewList)
		{
			bool check = true;

			object nordazaDmsDataTypeProperty = ModelXmlParser.ParsePropertyValueXml("nordaza.dms:DataType", DataType.String, false, typeof(DataType), xmlNode);
			if (nordazaDmsDataTypeProperty != null)
			{
				object dataType = primitiveType.DataType;
				if (!nordazaDmsDataTypeProperty.Equals(dataType))
				{
					// With no preview list, only the returned flag reports the difference.
					if (previewList != null)
						previewList.Add(new DmsXmlMsg(xmlNode, "nordaza.dms:DataType", nordazaDmsDataTypeProperty, dataType));

					// Unlike the parse path, a changed data type is only reported here and never
					// throws.
					check = false;
				}
			}

			object nordazaDmsMultivalueProperty = ModelXmlParser.ParsePropertyValueXml("nordaza.dms:Multivalue", DataType.Boolean, false, typeof(bool), xmlNode);
			if (nordazaDmsMultivalueProperty != null)
			{
				object multivalue = primitiveType.IsMultivalue;
				if (!nordazaDmsMultivalueProperty.Equals(multivalue))
				{
					if (previewList != null)
						previewList.Add(new DmsXmlMsg(xmlNode, "nordaza.dms:Multivalue", nordazaDmsMultivalueProperty, multivalue));

					check = false;
				}
			}

			return check;
		}

		/// <summary>
		/// Parses the properties of the XML DMS entity for the specified SED type.
		/// If the XML entity has a property value which does not match the one in the current primitive type,
		/// the primitive type is updated.
		/// </summary>
		/// <param name="entity">The entity to parse the XML for.</param>
		/// <param name="xmlEntity">The XML node containing the XML.</param>
		protected override bool ParsePropertiesXml(IEntity entity, XmlNode xmlEntity)
		{
			bool setProperties = base.ParsePropertiesXml(entity, xmlEntity);

			// The primitive properties are parsed even when the base call already returned false,
			// so a failed base step never skips the multi-value update. The result is false if
			// either part fails.
			if (!this.ParsePrimitiveTypePropertiesXml((IPrimitiveType)entity, xmlEntity))
				setProperties = false;

			return setProperties;
		}

		/// <summary>
		/// Checks the properties of the XML DMS entity for the specified SED type.
		/// If the XML entity has a property value which does not match the one in the current primitive type,
		/// the primitive type is updated.
		/// </summary>
		/// <param name="entity">The entity to parse the XML for.</param>
		/// <param name="xmlEntity">The XML node containing the XML.</param>
		/// <param name="previewList">Receives warning messages if non-<c>null</c>.</param>
		protected override bool CheckPropertiesXml(IEntity entity, XmlNode xmlEntity, IList previewList)
		{
			bool check = base.CheckPropertiesXml(entity, xmlEntity, previewList);

			// This runs even after a failed base check so that the preview list collects every
			// difference, not only the first.
			if (!this.CheckPrimitiveTypePropertiesXml((IPrimitiveType)entity, xmlEntity, previewList))
				check = false;

			return check;
		}
	}
}
