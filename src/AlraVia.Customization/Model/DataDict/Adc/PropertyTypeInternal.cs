namespace AlraVia.Customization.Model.DataDict.Adc
{
	using AlraVia.Customization.Lib.Impl;
	using AlraVia.Customization.Model.Project.Adc;
	using System;
	using System.Text;
	using System.Xml;
	using AlraVia.Cafe.Model;

	public class PropertyTypeInternal : TypeInternal, IPropertyTypeInternal, ITypeInternal, IEntityInternal, IPropertySetInternal
	{
		#region protected and internal class constructors

		/// <summary>
		/// This constructor is only provided because it was required by the XMLFactory.
		/// It's not supposed to be used otherwise, okay?
		/// </summary>
		protected internal PropertyTypeInternal(ProjectInternal project, ProjectObjectInfo projectObjectInfo, IBaseProjectObject projectXml, object[] idValues) : this(project, projectObjectInfo, projectXml)
		{
			IdValues = idValues;
			IsNewlyCreated = true;
			SetXmlNode(toDOM(ProjectXml.XmlDocument));
			IsModified = false;
		}

		protected internal PropertyTypeInternal(ProjectInternal project, ProjectObjectInfo projectObjectInfo, IBaseProjectObject projectXml, XmlNode xmlNode) : this(project, projectObjectInfo, projectXml)
		{
			SetXmlNode(xmlNode);
			IsModified = false;
		}

		protected PropertyTypeInternal(ProjectInternal project, ProjectObjectInfo projectObjectInfo, IBaseProjectObject projectXml) : base(project, projectObjectInfo, projectXml)
		{
			setEntityType(myEntityType);
			setProperty("Type", "PropertyType");
		}
		#endregion

		#region static object variables

		public static IEntityType myEntityType;
		#endregion

		#region ITypeInternal Members

		public override string Identifier
		{
			get
			{
				return getIdentifier();
			}
			set
			{
				setIdentifier(value);
			}
		}

		public virtual IEntityType EntityType
		{
			get
			{
				return getEntityType();
			}
		}
		#endregion

		public override string ToString()
		{
			StringBuilder retVal = new StringBuilder(base.ToString());
			return (new string(retVal.ToString().ToCharArray()));
		}

		/// <summary>
		/// The object must be a PropertyTypeInternal; the result then comes from the base
		/// comparison of identifiers.
		/// </summary>
		public override bool Equals(object toWhat)
		{
			bool equal = false;
			if (toWhat is PropertyTypeInternal)
			{
				equal = base.Equals(toWhat);
				PropertyTypeInternal test = (PropertyTypeInternal)toWhat;
			}
			return equal;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
