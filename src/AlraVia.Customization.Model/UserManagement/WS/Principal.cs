/*
 * Wraps a user-management principal, a user or a group, as a model item whose Id, name, domain,
 * class and display name come from the source object. Reading maps each attribute's source name to
 * a source property. Writing ignores the naming attributes and passes any other attribute to the
 * base. `FullName`, built as `Domain\Name(Class)`, is also the identifier. Validation flags names
 * the user-management utility reports as unknown.
 */
using System;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;
using AlraVia.Customization.Model.WS;
using AlraVia.Customization.UserManagement;

namespace AlraVia.Customization.Model.UserManagement.WS
{
	/// <summary>
	/// UserManagement wrapper: Represents a User management's Principal object.
	/// A Principal could be seen as an abstract entity which represents a User or a Group.
	/// Principal implementation does not work directly with the users management service but with an UserManagementDirectory instance.
	/// </summary>
	public class Principal : WSAbstractModelItem, IPrincipal
	{
		/// <summary>
		/// These names serve both as attribute keys and as the source names switched on when
		/// reading and writing.
		/// </summary>
		private const string AttrNameId = "Id";
		private const string AttrNameName = "Name";
		private const string AttrNameDisplayName = "DisplayName";
		private const string AttrNameDomain = "Domain";
		private const string AttrNameClass = "Class";

		#region Constructors

		public Principal()
		{
		}

		public Principal(AlraVia.Customization.UserManagement.Principal principal) : base(principal)
		{
		}

		/// <summary>
		/// Parses an identifier such as `_internal\Admins(Group)` into `Name` and `Domain`. A
		/// missing part falls back to the defaults in `ExtractName` and `ExtractDomain`.
		/// </summary>
		protected Principal(string identifier)
		{
			Name = ExtractName(identifier);
			Domain = ExtractDomain(identifier);
		}
		#endregion

		protected override void OnInitAttributes(AttributeCollection attributeCollection)
		{
			base.OnInitAttributes(attributeCollection);

			AbstractAttribute attribut = null;

			// Attribute Id
			attribut = AddAttribute(attributeCollection, AttrNameId);
			// The `Id` getter unboxes to `long`, so the initial value has to be a boxed `long`; a
			// plain `0` would fail the cast.
			attribut.InitialValue = 0L;
			attribut.IsPersistent = true;
			attribut.CacheValue = false;
			attribut.Accessibility = Accessibility.Hidden;

			// Attribute Name
			attribut = AddAttribute(attributeCollection, AttrNameName);
			attribut.InitialValue = String.Empty;
			attribut.IsPersistent = true;
			attribut.Accessibility = Accessibility.ReadWrite;

			// Attribute Domain
			attribut = AddAttribute(attributeCollection, AttrNameDomain);
			// This default domain matches the fallback used when an identifier has no backslash.
			attribut.InitialValue = "_internal";
			attribut.IsPersistent = true;
			attribut.Accessibility = Accessibility.ReadWrite;

			// Attribute Class
			attribut = AddAttribute(attributeCollection, AttrNameClass);
			attribut.InitialValue = "Principal";
			attribut.IsPersistent = true;
			attribut.Accessibility = Accessibility.ReadWrite;

			// Attribute DisplayName
			attribut = AddAttribute(attributeCollection, AttrNameDisplayName);
			attribut.InitialValue = String.Empty;
			attribut.IsPersistent = true;
			attribut.Accessibility = Accessibility.ReadWrite;

			// Attribute IsValid
			attribut = AddAttribute(attributeCollection, "IsValid");
			// `IsValid` is never persisted and starts as true; its getter unboxes to `bool`, so it
			// has to hold a boxed `bool`.
			attribut.InitialValue = true;
			attribut.IsPersistent = false;
			attribut.Accessibility = Accessibility.Hidden;
		}

		protected AlraVia.Customization.UserManagement.Principal UmPrincipal
		{
			get
			{
				return SourceObject as AlraVia.Customization.UserManagement.Principal;
			}
		}

		protected override object OnReadAttributeValueFromSource(AlraVia.Cafe.Model.IModelItemAttribute modelItemAttribute, AlraVia.Cafe.Model.IModelItemCollection modelItemCollection, AlraVia.Cafe.Model.ReadAttributeValueMode readAttributeValueMode)
		{
			object value = null;

			switch (modelItemAttribute.SourceName)
			{
				case AttrNameId:
					value = UmPrincipal.Id;
					break;
				case AttrNameName:
				case AttrNameDisplayName:
					// `DisplayName` has no source value of its own and is read from the source
					// `Name`.
					value = UmPrincipal.Name;
					break;
				case AttrNameDomain:
					value = UmPrincipal.Domain;
					break;
				case AttrNameClass:
					// Source type names map to "Principal", "User" or "Group"; any other name
					// yields an empty class.
					if (UmPrincipal.PrincipalTypeName.Equals("ixObject"))
						value = "Principal";
					else if (UmPrincipal.PrincipalTypeName.Equals("ixUser"))
						value = "User";
					else if (UmPrincipal.PrincipalTypeName.Equals("ixGroup"))
						value = "Group";
					else
						value = "";
					break;
				default:
					value = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
					break;
			}
			return value;
		}

		protected override void OnWriteAttributeValueToSource(AlraVia.Cafe.Model.IModelItemAttribute modelItemAttribute, object value)
		{
			switch (modelItemAttribute.SourceName)
			{
				case AttrNameName:
				case AttrNameDisplayName:
				case AttrNameDomain:
				case AttrNameClass:
					// Name, display name, domain and class are never written back; only the
					// remaining attributes reach the base.
					break;
				default:
					base.OnWriteAttributeValueToSource(modelItemAttribute, value);
					break;
			}
		}

		protected override AlraVia.Cafe.Model.ValidateError OnValidate(AlraVia.Cafe.Model.ValidateMode validateModeDone, AlraVia.Cafe.Model.ValidateMode validateModeToDo)
		{
			AlraVia.Cafe.Model.ValidateError result = null;

			if ((validateModeToDo & AlraVia.Cafe.Model.ValidateMode.DataType) != 0)
			{
				// The check runs only when data-type validation is requested, and it yields a
				// warning. The same text is also logged as an error.
				if (UserManagementUtil.IsUnknownFullQualifiedName(FullName))
				{
					result = new AlraVia.Cafe.Model.ValidateError(AlraVia.Cafe.Model.ValidateErrorType.Warning, "", DorraTecWS.FormatString("Principal.PrincipalDoesNotExist", Class, FullName));
					string message = DorraTecWS.FormatString("DmsAbstractModelItem.ErrorText.ValidationError",
											TypeText.ToLower(System.Globalization.CultureInfo.InvariantCulture), FullName, result.Description);
					CafeLog.WriteMessage(LogType.Error, message, false);
				}
			}

			if (result == null)
			{
				// Base validation runs only when this check found no problem, so a warning here
				// hides any base error.
				result = base.OnValidate(validateModeDone, validateModeToDo);
			}

			return result;
		}
		#region IPrincipal Members

		public virtual string FullName
		{
			set { }
			// Example: domain `_internal`, name `Admins` and class `Group` give
			// `_internal\Admins(Group)`. The setter discards what it is given.
			get { return Domain + "\\" + Name + "(" + Class + ")"; }
		}

		public virtual long Id
		{
			set { SetAttributeValue(AttrNameId, value); }
			get { return (long)GetAttributeValue(AttrNameId); }
		}

		public virtual String DisplayName
		{
			set { SetAttributeValue(AttrNameDisplayName, value); }
			get { return GetAttributeValue(AttrNameDisplayName) as string; }
		}

		public virtual String Class
		{
			set { SetAttributeValue(AttrNameClass, value); }
			get { return GetAttributeValue(AttrNameClass) as string; }
		}

		public virtual string Domain
		{
			set { SetAttributeValue(AttrNameDomain, value); }
			get { return GetAttributeValue(AttrNameDomain) as string; }
		}

		public virtual string Name
		{
			set { SetAttributeValue(AttrNameName, value); }
			get { return GetAttributeValue(AttrNameName) as string; }
		}

		/// <summary>
		/// This property does not match with source value.
		/// </summary>
		public virtual bool IsValid
		{
			set
			{
				SetAttributeValue("IsValid", value);
			}
			get { return (bool)GetAttributeValue("IsValid"); }
		}

		/// <summary>
		/// Collections keyed by identifier therefore use `FullName`, so changing the name, domain
		/// or class changes the key.
		/// </summary>
		public override string Identifier { get { return FullName; } }

		#endregion IPrincipal Members

		private void SplitIdentifier(string identifier, ref string name, ref string domain, ref string className)
		{
			// Trace for `_internal\Admins(Group)`: the backslash is at 9, so the domain is
			// `_internal` and the rest is `Admins(Group)`. The parenthesis is then at 6, so the
			// name is `Admins`.
			int pos = identifier.IndexOf("\\");
			if (pos >= 0)
			{
				domain = identifier.Substring(0, pos);
				identifier = identifier.Substring(pos + 1);
			}
			pos = identifier.IndexOf("(");
			if (pos >= 0)
			{
				name = identifier.Substring(0, pos);
				className = identifier.Substring(pos, identifier.Length - name.Length - 1);
			}
			else
			{
				// With no parenthesis, the whole remainder is the name, and the class keeps the
				// caller's default.
				name = identifier;
			}
		}

		private string ExtractName(string identifier)
		{
			string name = String.Empty, domain = "_internal", className = "Principal";
			SplitIdentifier(identifier, ref name, ref domain, ref className);
			return name;
		}

		private string ExtractDomain(string identifier)
		{
			string name = String.Empty, domain = "_internal", className = "Principal";
			SplitIdentifier(identifier, ref name, ref domain, ref className);
			return domain;
		}
	}
}
