/*
 * Reads product metadata once from an XML file beside the executing assembly and exposes it
 * through static properties. Each getter calls FillInternals, which builds the file path, loads
 * the document and copies each Entry value into static fields before setting a flag. Absent
 * entries become empty strings. Load failures, and an empty owner name when the application folder
 * is requested, surface as ProductInfoException.
 */
using System;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Runtime.Serialization;
using DrabeTix.ApplicationEnvironment;

namespace DrabeTix
{
	public  class ProductInfo
	{
		private		const	string	productInfoFile = "ProductInfo.xml";
		private		static	string	path = String.Empty;
		private		static	bool	isFilled = false;
		private		static	string	_name = String.Empty;
		private		static	string	_version = String.Empty;
		private		static	string	_build = String.Empty;
		private		static	string	_servicepack = String.Empty;
		private		static	string[]	_features;
		private		static	string	_licensefilename = String.Empty;
		private		static	string	_ownername = String.Empty;

		public	static	String		Name		{ get { FillInternals(); return _name; } }
		public	static	String		Version		{ get { FillInternals(); return _version; } }
		public	static	String		Build		{ get { FillInternals(); return _build; } }
		public	static	String		ServicePack	{ get { FillInternals(); return _servicepack; } }
		public	static	String[]	Features	{ get { FillInternals(); return _features; } }
		public	static	String		LicenseFileName	{ get { FillInternals(); return _licensefilename; } }
		public	static	String		OwnerName	{ get { FillInternals(); return _ownername; } }
		public	static	String		ProductApplicationFolder
		{
			get	
			{
				// Reading OwnerName runs FillInternals first, so path already holds the full file
				// path used in the message below.
				string ownerName = ProductInfo.OwnerName;
				if (String.IsNullOrEmpty(ownerName))
					throw new ProductInfoException(String.Format("Getting product info failed, 'OwnerName' not found in {0}", path));
				// The folder is the common application data path joined with the owner name.
				return Path.Combine(SpecialFolders.GetCommonApplicationDataPath(), ownerName);
			}
		}
		

		private static void FillInternals()
		{
			// isFilled is set only after every value is read, so a failed load leaves it false and
			// the next property access retries the file.
			if (false == isFilled)
			{
				path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				path = Path.Combine(path, productInfoFile);

				XmlDocument doc = new XmlDocument();
				
				try
				{
					doc.Load(path);
				}
				catch (Exception ex)
				{
					throw new ProductInfoException(String.Format("Loading product info failed, path {0}", path), ex);
				}

				_name		= GetProductInfoValue(doc, "Product");
				_version	= GetProductInfoValue(doc, "Version");
				_build		= GetProductInfoValue(doc, "Build");
				_servicepack= GetProductInfoValue(doc, "ServicePack");
				// Entries are split on ';' and empty pieces are dropped, so "A;;B;" yields
				// ["A","B"] and a missing entry yields an empty array.
				_features	= GetProductInfoValue(doc, "Features").Split(new char[]{';'}, StringSplitOptions.RemoveEmptyEntries);
				_licensefilename = GetProductInfoValue(doc, "LicenseFileName");
				_ownername	= GetProductInfoValue(doc, "OwnerName");

				isFilled = true;
			}
		}

		private static string GetProductInfoValue(XmlDocument xmlDocument, string key)
		{
			// Matches the first Entry under /Configuration/System whose name attribute equals key;
			// with no such element the result is an empty string.
			XmlElement node		= (XmlElement)xmlDocument.SelectSingleNode(String.Format("/Configuration/System/Entry[@name='{0}']", key));
			var		value	= node != null ? node.GetAttribute("value") : String.Empty;
			return 	value;
		}
	}

	[Serializable()]
	public class ProductInfoException : System.ApplicationException
	{
		public ProductInfoException() : base() {}
		public ProductInfoException(string message) : base(message) {}
		public ProductInfoException(string message, System.Exception innerException) : base (message, innerException) {}
		protected ProductInfoException(SerializationInfo info, StreamingContext context) : base (info, context) {}
	}
}
