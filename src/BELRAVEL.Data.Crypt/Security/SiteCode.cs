using System;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Xml;

namespace BELRAVEL.Security
{
	/// <summary>
	/// LinkDemand makes the JIT check only the immediate caller's strong name against this public
	/// key, so only assemblies signed with the matching key can link to this type.
	/// </summary>
	[StrongNameIdentityPermissionAttribute(SecurityAction.LinkDemand, PublicKey = "00240000048000009400000006020000002400005253413100040000010001005dfd3042e83d8edc452ca3b8f41022d73c591b9c720a43e43d0f722b3b27d0f5867f4aaedae1695df1aadaf6da9c5a8c9aa56fd01d2d05d702c321e2dd81240e96ab0cd4299b6cec1cc7162e79788ac3b57354cd0c08f30d90dd427f6e3652a49aab53f0c5f0eba9fbce84b0e2895974656a149126826e8e6245afeaab45e6a9")]
	public sealed class SiteCode : CryptedXml
	{
		/// <summary>Name of the XML-Root-Element.</summary>
		public static string XmlRootElementName = "sc";

		/// <summary>Name of the XML-Attribute for machine-ID.</summary>
		public static string XmlMaschineIdAttributeName = "mid";

		/// <summary>Name of the XML-Attribute for shortened version-informations.</summary>
		public static string XmlVersionAttributeName = "cv";

		/// <summary>Name of the XML-Attribute for the computer-name.</summary>
		public static string XmlComputerNameAttributeName = "cn";

		/// <summary>
		/// Default constructor, creates a new empty site-code.
		/// </summary>
		public SiteCode()
		{
			//Check to link in BELRAVEL assemblies
			TokenTransfer.CheckToken(Assembly.GetCallingAssembly().Location, "SiteCode");

			// The element name must match RootElementName, which the base class uses to check that
			// a loaded site-code is genuine.
			XmlElement root = this.XmlDocument.CreateElement(XmlRootElementName);
			// The root is added once here, so every attribute accessor below works on this single
			// element.
			this.XmlDocument.AppendChild(root);
		}

		/// <summary>
		/// Gets or sets the machine-id.
		/// </summary>
		/// <value>A string containing the machine-id.</value>
		public string MachineId
		{
			// The attribute names are short so the encrypted XML stays compact; renaming any of
			// them breaks reading of site-codes already issued.
			get { return this.GetAttribute(XmlMaschineIdAttributeName); }
			set { this.SetAttribute(XmlMaschineIdAttributeName, value); }
		}

		/// <summary>
		/// Gets or sets a shortened version information for capturist.
		/// </summary>
		/// <value>A string containing the short version information.</value>
		public string Version
		{
			// Holds the short version, e.g. "22.4" as in RegistryVersion, not the full
			// "22.4.0.1289".
			get { return this.GetAttribute(XmlVersionAttributeName); }
			set { this.SetAttribute(XmlVersionAttributeName, value); }
		}

		/// <summary>
		/// Gets or sets the computer-name.
		/// </summary>
		/// <value>The computer-name is a string.</value>
		public string ComputerName
		{
			get { return this.GetAttribute(XmlComputerNameAttributeName); }
			set { this.SetAttribute(XmlComputerNameAttributeName, value); }
		}

		/// <summary>
		/// Gets the root element of the site-code.
		/// </summary>
		/// <value>The root element is the used for checking the site-code.</value>
		protected override string RootElementName
		{
			// Returns the same static name used at construction, so changing XmlRootElementName at
			// runtime would make older instances fail the check.
			get { return XmlRootElementName; }
		}
	}
}
