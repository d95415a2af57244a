using System;
using System.Xml;
using System.Runtime.InteropServices;

using BELRAVEL.Exceptions;

namespace BELRAVEL.Data.Xml.Configuration.DataType
{
	using XmlElement = System.Xml.XmlElement;
	/// <summary>
	/// describes a system information
	/// </summary>
	/// <remarks>
	/// supported properties are:
	/// Format: the requested kind of system information
	/// </remarks>
	[ComVisible(true),
	 ClassInterface(ClassInterfaceType.None),
	 Guid("7D2414AB-03B8-415B-8FE6-0D6CABED92D2"),
	 ProgId("BELRAVEL.Data.Xml.Configuration.DataType.SystemInformation")]
	public class SystemInformation : BELRAVEL.Data.Xml.Configuration.DataType.DataType, ISystemInfomationDataType
	{
		/// <summary>
		/// name of the xml element
		/// </summary>
		public static readonly string XmlElementName = "systeminformation";

		/// <summary>
		/// name of the xml format attribute
		/// </summary>
		public static readonly string XmlFormat = "format";

		/// <summary>
		/// the default caption of this datatype 
		/// </summary>
		public static readonly string DefaultCaption = ResourceString.Load("BELRAVEL.Data.Xml.Configuration.DataTypes", "SystemInformation.DefaultCaption");

		/// <summary>
		/// constructor
		/// </summary>
		public SystemInformation()
			: this(String.Empty, String.Empty)
		{}

		/// <summary>
		/// constructor
		/// </summary>
		public SystemInformation(string name, string format)
			: base(InternalXmlElement.document.CreateElement(SystemInformation.XmlElementName))
		{
			// Format is set before Name, and each setter raises the modified notification.
			this.Format = format;
			this.Name = name;
		}

		internal SystemInformation(XmlElement element)
			: base(element)
		{}

		/// <summary>
		/// Gets or sets the format of this system information.
		/// </summary>
		public string Format
		{
			get
			{
				// A missing format attribute is read as whatever GetAttribute yields, so a new
				// default instance carries an empty format.
				return this.GetAttribute(SystemInformation.XmlFormat);
			}
			set
			{
				this.SetAttribute(SystemInformation.XmlFormat, value);
				this.onModified();
			}
		}

		/// <summary>
		/// copy values from this instance to another instance of the same type
		/// </summary>
		/// <param name="datatype"></param>
		/// <exception cref="InvalidTypeException"></exception>
		public override void CopyTo(IDataType datatype)
		{
			// A null target passes the check and then fails at the cast below.
			if( datatype != null && datatype.GetType() != this.GetType() )
				throw new InvalidTypeException(datatype.GetType(), this.GetType(), "datatype");

			base.CopyTo(datatype);

			((SystemInformation)datatype).Format = this.Format;
		}

		public override bool CompareTo(IDataType datatype)
		{
			if (!base.CompareTo(datatype))
				return false;

			if (datatype != null && datatype.GetType() != this.GetType())
				throw new InvalidTypeException(datatype.GetType(), this.GetType(), "datatype");

			return ((SystemInformation)datatype).Format == this.Format;
		}
	}
}
