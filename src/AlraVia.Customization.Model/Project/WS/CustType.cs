/*
 * Specializes CustEntity for type definitions, adding a short name, a long name and a description.
 * Each is held twice: as a hidden LocalizedString attribute bound to the server type, and as a
 * plain string attribute that shows the current language's entry. The read and write overrides
 * route the LocalizedString attributes to the ITypeInternal properties, derive the plain strings
 * from them, and hand every other attribute to CustEntity. The nested TypeIdentifierValidator
 * checks identifier uniqueness against the data dictionary. Types whose SourceType is
 * ExternalEOModel are read-only once they have an Identifier, and they skip attribute validation.
 */
using System;
using System.Data;

using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.WS;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.WS;
using AlraVia.Customization.Model.DataDict.WSExternal;
using System.Collections.Generic;

namespace AlraVia.Customization.Model.Project.WS

{
	public abstract class CustType : CustEntity, IType
	{

		public CustType() : base()
		{
		}

		public CustType(ITypeInternal dmsType) : base((IEntityInternal) dmsType)
		{
		}

		public CustType(string identifier) : base(identifier)
		{
		}

		protected override void OnInitAttributes(AttributeCollection attributeCollection)
		{
			base.OnInitAttributes(attributeCollection);

			AbstractAttribute attr;
			IModelItemAttribute attrValidator;

			// modify identifier validator
			attrValidator = attributeCollection["Identifier"];
			// Replaces the validator that CustEntity.OnInitAttributes put on Identifier, so this
			// must run after the base call.
			attrValidator.Validator = new TypeIdentifierValidator();

			// Short name
			attr = AddAttribute(attributeCollection, "ShortDisplayNameEx", "nordaza.dms:ShortDisplayName");
			// Unlike the long name and description Ex attributes, validation is not switched off
			// here.
			attr.IsSystemType = true;
			attr.IsPersistent = true;
			attr.InitialValue = new LocalizedString();
			attr.Accessibility = Accessibility.Public;
			attr.Browsable = false;
			attr.Type = typeof(LocalizedString);

			// The plain string form gets no server property name; the "ShortDisplayName" cases in
			// the read and write overrides derive it from ShortDisplayNameEx.
			attr = AddAttribute(attributeCollection, "ShortDisplayName", true);
			attr.IsSystemType = true;
			attr.IsPersistent = true;
			attr.InitialValue = String.Empty;
			attr.Accessibility = Accessibility.Public;
			// Mandatory only when this instance is an IEntityContainerType.
			attr.IsMandatory = this is IEntityContainerType ? true : false;
			attr.Type = typeof(String);

			GenericModelItemAttributeValidator localValidator;
			localValidator = new GenericModelItemAttributeValidator();
			// The limit of 40 characters takes effect because CheckLength is set below.
			localValidator.MaxLength = 40;
			// The pattern accepts an empty string, a single non-space character, or text whose
			// first and last characters are non-space: "" and "Order" pass, while " Order" and
			// "Order " fail.
			localValidator.RegularExpression = @"(^$)|(^\S$)|(^[\S].*[\S]$)";
			localValidator.RegularExpressionMessage = DorraTecWS.GetString("Type.Validate.ShortNameAndLongNameLeadingTrailingWhites");
			localValidator.CheckLength = true;
			localValidator.CheckMandatoryAsWarning = true;
			attr.Validator = localValidator;
			
			// Long name
			attr = AddAttribute(attributeCollection, "LongDisplayNameEx", "nordaza.dms:LongDisplayName");
			attr.IsSystemType = true;
			attr.IsPersistent = true;
			attr.InitialValue = new LocalizedString();
			attr.Accessibility = Accessibility.Public;
			attr.Browsable = false;
			attr.Type = typeof(LocalizedString);
			attr.EnableValidation = false;

			attr = AddAttribute(attributeCollection, "LongDisplayName", true);
			attr.IsSystemType = true;
			attr.IsPersistent = true;
			attr.InitialValue = String.Empty;
			attr.Accessibility = Accessibility.Public;
			attr.Type = typeof(String);

			localValidator = new GenericModelItemAttributeValidator();
			// The long name allows 80 characters and uses the same leading/trailing whitespace
			// pattern, but has no mandatory rule.
			localValidator.MaxLength = 80;
			localValidator.RegularExpression = @"(^$)|(^\S$)|(^[\S].*[\S]$)";
			localValidator.RegularExpressionMessage = DorraTecWS.GetString("Type.Validate.ShortNameAndLongNameLeadingTrailingWhites");
			localValidator.CheckLength = true;
			attr.Validator = localValidator;

			// Description
			attr = AddAttribute(attributeCollection, "DescriptionEx", "nordaza.dms:Description");
			attr.IsSystemType = true;
			attr.IsPersistent = true;
			attr.InitialValue = new LocalizedString();
			attr.Accessibility = Accessibility.Public;
			attr.Browsable = false;
			attr.Type = typeof(LocalizedString);
			attr.EnableValidation = false;

			attr = AddAttribute(attributeCollection, "Description", true);
			attr.IsSystemType = true;
			attr.IsPersistent = true;
			attr.InitialValue = String.Empty;
			attr.Accessibility = Accessibility.Public;
			attr.Type = typeof(String);

			localValidator = new GenericModelItemAttributeValidator();
			// The description allows up to 1999 characters and has no pattern check.
			localValidator.MaxLength = 1999;
			localValidator.CheckLength = true;
			attr.Validator = localValidator;
		}

		/// <summary>
		/// Validates type identifiers; uniqueness is checked only for items that sit under an
		/// IDataDictionary.
		/// </summary>
		public class TypeIdentifierValidator : IdentifierValidator
		{
			/// <summary>
			/// Defaults to true. When false, a disconnected match is judged only by the RuntimeId
			/// comparison.
			/// </summary>
			private bool checkForDeletedTypes = true;
			public TypeIdentifierValidator() : base()
			{
			}

			public override string OnCheckUniqueness(IModelItemAttribute modelItemAttribute, string identifier, IModelItem parentModelItem)
			{
				// An empty message means the identifier is accepted.
				string errorMessage = "";
				if (IsInDataDictionary(parentModelItem))
				{
					// Find type in Data Dictionary
					IType type = CustomizationModel.GetModel().DataDictionary.GetTypeByIdentifier(identifier);
					if (type != null)
					{
						// The deleted-type check comes first: with CheckForDeletedTypes on, a
						// found type that is not connected is reported even if it is the item
						// being validated. Otherwise a match counts as an error only when its
						// RuntimeId differs from the attribute's parent item, so an item's own
						// entry passes.
						if (CheckForDeletedTypes && !type.Connected)
							errorMessage = DorraTecWS.GetString("IdentifierWithNamespaceValidator.RecreateDeletedEntity");
						else if (modelItemAttribute.ParentItem.RuntimeId != type.RuntimeId)
							errorMessage = DorraTecWS.FormatString("IdentifierValidator.Exists", identifier);
					}
				}
				return errorMessage;
			}

			public bool CheckForDeletedTypes
			{
				get { return checkForDeletedTypes; }
				set { checkForDeletedTypes = value; }
			}

			private bool IsInDataDictionary(IModelItem modelItem)
			{
				bool found = false;
				// Walks from the item itself up the ParentItem chain; a null start returns false.
				for (IModelItem item = modelItem; item != null; item = item.ParentItem)
				{
					if (item is IDataDictionary)
					{
						found = true;
						break;
					}
				}
				return found;
			}
		}

		protected ITypeInternal TypeInternal
		{
			get
			{
				// Null when there is no server object or it is not an ITypeInternal; the source
				// overrides check for this and leave the value null.
				return DmsObject as ITypeInternal;
			}
		}

		/// <summary>
		/// The getter and setter must stay symmetric. The getter drops the 5-character "evnem" and
		/// keeps "ex.", so "nordaza.dms:Type" shows as "alravia.dms:Type". The setter removes the
		/// 9-character "alravia." and adds "nordaza." back.
		/// </summary>
		public override string DisplayIdentifier
		{
			get
			{
				// The getter only passes the base value through MaskNordazaInIdentifier; the
				// stored identifier is not modified by reading.
				string displayIdentifier = base.DisplayIdentifier;

				// For display, map "nordaza..." to "alravia..."
				displayIdentifier = WSAbstractModelItem.MaskNordazaInIdentifier(displayIdentifier);

				return displayIdentifier; 
			}
			
			set
			{
				// UnmaskNordazaInIdentifier receives the current Identifier as well as the typed
				// text, and its result is what reaches base.DisplayIdentifier.
				string identifier = Identifier;
				string displayIdentifier = value;

				// For display, map "alravia..." to "nordaza..."
				displayIdentifier = WSAbstractModelItem.UnmaskNordazaInIdentifier(identifier, displayIdentifier);

				base.DisplayIdentifier = displayIdentifier;
			}
		}

		public override string EntityTypeIdentifier
		{
			get 
			{
				return "nordaza.dms:Type";
			}
		}

		// Type specific implementation of the Source property

		protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
		{
			object value = null;

			switch (modelItemAttribute.SourceName)
			{
				case "nordaza.dms:ShortDisplayName":
				{
					// The three server-bound cases read the LocalizedString properties of the
					// server type directly and return null when no ITypeInternal is attached.
					if (TypeInternal != null)
						value = TypeInternal.ShortDisplayNameEx;
					break;
				}
				case "nordaza.dms:LongDisplayName":
				{
					if (TypeInternal != null)
						value = TypeInternal.LongDisplayNameEx;
					break;
				}
				case "nordaza.dms:Description":
				{
					if (TypeInternal != null)
						value = TypeInternal.DescriptionEx;
					break;
				}
				case "ShortDisplayName":
				{
					// The plain-string cases come from the model's Ex attribute, not from the
					// server, so an unsaved change to ShortDisplayNameEx shows up here; the entry
					// for the current language is returned, or null if the Ex value is null.
					LocalizedString locString = this.ShortDisplayNameEx;
					if (locString != null)
						value = locString.GetString(LocalizedString.GetCurrentLanguageName());
					break;
				}
				case "LongDisplayName":
				{
					LocalizedString locString = this.LongDisplayNameEx;
					if (locString != null)
						value = locString.GetString(LocalizedString.GetCurrentLanguageName());
					break;
				}
				case "Description":
				{
					LocalizedString locString = this.DescriptionEx;
					if (locString != null)
						value = locString.GetString(LocalizedString.GetCurrentLanguageName());
					break;
				}
				default :
				{
					// Any other source name, including the CustEntity attributes, is read by
					// CustEntity via getProperty.
					value = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
					break;
				}
			}
			
			return value;
		}

		protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, Object value)
		{
			switch (modelItemAttribute.SourceName)
			{
				case "nordaza.dms:ShortDisplayName":
				{
					// A value that is not a LocalizedString is stored as null because of the as
					// cast; without a server type the write is dropped.
					if (TypeInternal != null)
						TypeInternal.ShortDisplayNameEx = value as LocalizedString;
					break;
				}
				case "nordaza.dms:LongDisplayName":
				{
					if (TypeInternal != null)
						TypeInternal.LongDisplayNameEx = value as LocalizedString;
					break;
				}
				case "nordaza.dms:Description":
				{
					if (TypeInternal != null)
						TypeInternal.DescriptionEx = value as LocalizedString;
					break;
				}
				case "ShortDisplayName":
				{
					// Only the current language's entry changes, and the whole LocalizedString is
					// written back through the ShortDisplayNameEx attribute, so the other
					// languages are kept. This relies on the Ex value being non-null, which its
					// initial value of a new LocalizedString provides.
					LocalizedString locString = this.ShortDisplayNameEx;
					locString.SetString(LocalizedString.GetCurrentLanguageName(), value as string);
					this.ShortDisplayNameEx = locString;
					break;
				}
				case "LongDisplayName":
				{
					LocalizedString locString = this.LongDisplayNameEx;
					locString.SetString(LocalizedString.GetCurrentLanguageName(), value as string);
					this.LongDisplayNameEx = locString;
					break;
				}
				case "Description":
				{
					LocalizedString locString = this.DescriptionEx;
					locString.SetString(LocalizedString.GetCurrentLanguageName(), value as string);
					this.DescriptionEx = locString;
					break;
				}
				default :
				{
					// Remaining source names go to CustEntity, which skips the audit properties.
					base.OnWriteAttributeValueToSource(modelItemAttribute, value);
					break;
				}
			}
		}

		public virtual string SourceText
		{
			get 
			{
				String sourceText = "";

				// An external identifier takes precedence over SourceType and yields the external
				// dictionary's display name.
				if (ExternalDataDictionariesUtil.IsExternalIdentifier(Identifier))
					sourceText = ExternalDataDictionariesUtil.ExtractExternalDataDictionaryDisplayName(Identifier, false);
				else
					switch (this.SourceType)
					{
						// Source types other than DataDictionary and ExternalEOModel leave the
						// text empty.
						case SourceType.DataDictionary:
							sourceText = DorraTecWS.GetString("ProjectEntityType.SourceText.DataDictionary");
							break;
						case SourceType.ExternalEOModel:
							sourceText = DorraTecWS.GetString("ProjectEntityType.SourceText.EOModel");
							break;
					}

				return sourceText; 
			}
		}

		// Type Properties

		public string ShortDisplayName
		{
			get 
			{ 
				return GetAttributeValue("ShortDisplayName") as String; 
			}

			set 
			{ 
				SetAttributeValue("ShortDisplayName", value); 
			}
		}

		public string LongDisplayName
		{
			get 
			{ 
				return GetAttributeValue("LongDisplayName") as String; 
			}

			set 
			{ 
				SetAttributeValue("LongDisplayName", value); 
			}
		}

		public string Description
		{
			get 
			{ 
				return GetAttributeValue("Description") as String; 
			}

			set 
			{ 
				SetAttributeValue("Description", value); 
			}
		}

		public LocalizedString ShortDisplayNameEx
		{
			get 
			{ 
				return GetAttributeValue("ShortDisplayNameEx") as LocalizedString; 
			}

			set 
			{ 
				SetAttributeValue("ShortDisplayNameEx", value); 
			}
		}

		public LocalizedString LongDisplayNameEx
		{
			get 
			{ 
				return GetAttributeValue("LongDisplayNameEx") as LocalizedString; 
			}

			set 
			{ 
				SetAttributeValue("LongDisplayNameEx", value); 
			}
		}

		public LocalizedString DescriptionEx
		{
			get 
			{ 
				return GetAttributeValue("DescriptionEx") as LocalizedString; 
			}

			set 
			{ 
				SetAttributeValue("DescriptionEx", value); 
			}
		}

		public override bool ReadOnly
		{
			// An item with a null Identifier falls through to CustEntity's rule even when its
			// SourceType is ExternalEOModel; otherwise an ExternalEOModel type is read-only
			// whatever its rights.
			get
			{
				// Types from EO/Datadictionary are always readOnly
				return (Identifier != null && SourceType == SourceType.ExternalEOModel) || base.ReadOnly;
			}
		}


		/// <summary>
		/// Performs validation of an attribute value. Returns a ValidateError if an
		/// error occurs.
		/// </summary>
		public override ValidateError ValidateAttribute(string name, object value, bool isMandatory, ValidateHint validateHint)
		{
			ValidateError validateError = null;

			// Attributes of types from an external EO model are not validated here, and the method
			// returns null for them.
			if(SourceType != SourceType.ExternalEOModel)
				validateError = base.ValidateAttribute(name, value, isMandatory, validateHint);

			return validateError;
		}

		private bool IsInDataDictionary(IModelItem modelItem)
		{
			bool found = false;
			for (IModelItem item = modelItem; item != null; item = item.ParentItem)
			{
				if (item is IDataDictionary)
				{
					found = true;
					break;
				}
			}
			return found;
		}

		private LocalizedString FilterEmptyStrings(LocalizedString locString)
		{
			LocalizedString filteredLocalizedString = null;

			if (locString != null)
			{
				filteredLocalizedString = new LocalizedString();
				foreach (System.Collections.DictionaryEntry e in locString.Strings)
				{
					if ((string) e.Value != String.Empty)
						filteredLocalizedString.SetString(e.Key as string, e.Value as string);
				}
			}

			return filteredLocalizedString;
		}
	}
}
