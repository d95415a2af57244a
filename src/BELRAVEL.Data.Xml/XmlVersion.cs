using System;
using System.Xml;

namespace BELRAVEL.Data.Xml
{
	/// <summary>
	/// Summary description for XmlVersion.
	/// </summary>
	public class XmlVersion : IXmlVersion
	{
		/// <summary>
		/// The attribute name for storing <see cref="BELRAVEL.Data.Xml.IXmlVersion"/>
		///	informatin in an Xml document.
		/// </summary>
		public static readonly string AttributeName = "version";

		/// <summary>
		/// Create a new instance of the <see cref="BELRAVEL.Data.Xml.XmlVersion"/> class.
		/// </summary>
		/// <param name="major">The major version number.</param>
		/// <param name="minor">The minor version number.</param>
		/// <param name="release">The release version number.</param>
		/// <param name="build">The build version number.</param>
		public XmlVersion(int major, int minor, int release, int build)
		{
			Major = major;
			this.minor = minor;
			Release = release;
			this.build = build;
		}

		/// <summary>
		/// Gets a value indicating the major version number of the protocol.
		/// </summary>
		public int Major { get; }

		/// <summary>
		/// Gets a value indicating the minor version number of the protocol..
		/// </summary>
		public int Minor 
		{
			get 
			{
				return minor;
			}
		}

		/// <summary>
		/// Gets a value indicating the release version number of the protocol.
		/// </summary>
		public int Release { get; }

		/// <summary>
		/// Gets the build number of the protocol.
		/// </summary>
		public int Build 
		{
			get 
			{
				return build;
			}
		}

		/// <summary>
		/// Stringifies this instance.
		/// </summary>
		/// <returns>A <see langword="string"/> representation of this <see cref="BELRAVEL.Data.Xml.IXmlVersion"/> instance.</returns>
		public override String ToString()
		{
			// For example, 22, 4, 0 and 1289 give "22.4.0.1289", the four-part form FromString
			// expects.
			return string.Format("{0}.{1}.{2}.{3}", Major, minor, Release, build);
		}

		/// <summary>
		/// Gets a <see cref="BELRAVEL.Data.Xml.XmlVersion"/> from the supplied <see cref="IXmlVersion"/>
		///	information in an <see cref="System.Xml.XmlElement"/> instance.
		/// </summary>
		/// <param name="element">An <see cref="System.Xml.XmlElement"/> to store the information in. This cold be <see langword="null"/>.</param>
		/// <param name="version">The <see cref="IXmlVersion"/> to store.</param>
		/// <returns>If <paramref name="element"/> is not <see langword="null"/> and there alreade exist a <see cref="IXmlVersion"/>
		///	information, that is returned; else the supplied <paramref name="version"/>.</returns>
		public static IXmlVersion FromXmlElement(System.Xml.XmlElement element, IXmlVersion version)
		{
			// The version argument must not be null.
			return XmlVersion.FromXmlElement(element, version.Major, version.Minor, version.Release, version.Build);
		}

		/// <summary>
		/// Gets a <see cref="BELRAVEL.Data.Xml.XmlVersion"/> from the supplied <see cref="IXmlVersion"/>
		///	information in an <see cref="System.Xml.XmlElement"/> instance.
		/// </summary>
		/// <param name="element">An <see cref="System.Xml.XmlElement"/> to store the information in. This cold be <see langword="null"/>.</param>
		/// <param name="major">The major version number.</param>
		/// <param name="minor">The minor version number.</param>
		/// <param name="release">The release version number.</param>
		/// <param name="build">The build version number.</param>
		/// <returns>If <paramref name="element"/> is not <see langword="null"/> and there alreade exist a <see cref="IXmlVersion"/>
		///	information, that is returned; else the supplied version id parameters.</returns>
		public static IXmlVersion FromXmlElement(System.Xml.XmlElement element, int major, int minor, int release, int build)
		{
			IXmlVersion version = new XmlVersion(major, minor, release, build);
			// Without an element, the supplied numbers are returned unchanged.
			if(element == null) {
				return version;
			}
			
			System.Xml.XmlAttribute att = (System.Xml.XmlAttribute) element.Attributes.GetNamedItem(XmlVersion.AttributeName);
			if (att == null) {
				// create a new att
				att = element.OwnerDocument.CreateAttribute(XmlVersion.AttributeName);
				element.Attributes.Append(att);
				att.Value = version.ToString();
			}
			else {
				// The stored value must parse as four dot-separated integers, or FormatException
				// is thrown.
				version = XmlVersion.FromString(att.Value);
			}
			return version;
		}

		/// <summary>
		/// Gets a <see cref="BELRAVEL.Data.Xml.XmlVersion"/> from a string representation.
		/// </summary>
		/// <param name="version">A <see langword="string"/> representation of a <see cref="BELRAVEL.Data.Xml.XmlVersion"/> instance.</param>
		/// <returns>A <see cref="BELRAVEL.Data.Xml.XmlVersion"/> instance.</returns>
		public static IXmlVersion FromString(string version)
		{
			string[] parts = version.Split(new char[]{'.'});
			// "22.4" gives two parts and throws here. "22.4.0.x" passes this check but throws in
			// Convert.ToInt32.
			if(parts.Length != 4) {
				throw new FormatException(string.Format(ResourceString.Load(typeof(XmlVersion), "XmlVersion.FormatError"), version)); 
			}
			// Convert.ToInt32 uses the current culture and throws OverflowException for values
			// outside the int range.
			return new XmlVersion(Convert.ToInt32(parts[0]), Convert.ToInt32(parts[1]), Convert.ToInt32(parts[2]), Convert.ToInt32(parts[3]));
		}

		readonly int minor;
		readonly int build;
	}
}
