using System;
using System.IO;
using System.Xml;
using System.Reflection;

using DrabeTix;
using DrabeTix.Data;
using DrabeTix.Diagnostics;

namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// Eine VariantSourceInstance ist eine SourceInstance mit einem Variantennamen.
	/// </summary>
	[XmlName(XMLNAME)]
	public abstract class VariantSourceInstance : SourceInstance
	{
		#region Felder
		/// <summary>
		/// Knoten <variantInstance>
		/// </summary>
		private const string XMLNAME = "variantInstance";
		#endregion

		#region Konstruktion und Destruktion
		/// <summary>
		///		Erzeuge ein neues VariantSourceInstance.
		/// </summary>
		protected VariantSourceInstance(DataPool dataPool, string xmlName, string id, string path, string sourceType, string variantName)
			 : this(dataPool, xmlName, Guid.NewGuid())
		{
			// The Guid is registered in the data pool by the chained constructor before these
			// properties are set.
			Id = id;
			Url = path;
			SourceType = sourceType;
			VariantName = variantName;
		}

		/// <summary>
		///		Erzeuge ein neues VariantSourceInstance.
		/// </summary>
		/// <remarks>
		///		Der ParentInstance Knoten muss vorher gesetzt worden sein.
		/// </remarks>
		protected VariantSourceInstance(DataPool dataPool, string xmlName, Guid guid)
			 : base(dataPool, xmlName, guid)
		{
			//Füge die Identität im Datenpool ein
			dataPool.sourceInstanceIdentities[Guid] = this;
		}

		/// <summary>
		///		Erzeuge ein neues VariantSourceInstance.
		/// </summary>
		protected VariantSourceInstance(DataPool dataPool, XmlNode xmlNode)
			 : base(dataPool, xmlNode)
		{
		}
		#endregion

		#region Eigenschaften
		/// <summary>
		/// Liefert die Quelle der zugehörigen PageInstance.
		/// </summary>
		public override Source GetSource()
		{
			// Throws when the parent is not a PageInstance, because PageInstance is then null.
			return PageInstance.GetSource();
		}
		#endregion

		#region Methoden
		/// <summary>
		/// Der Erzeuger der Variante [Lesend Schreibend]
		/// </summary>
		public string Producer
		{
			get
			{
				XmlAttribute xmlAttribute = innerXmlNode.Attributes["producer"];

				// A missing producer attribute is reported as an empty string rather than null.
				if (xmlAttribute == null)
					return string.Empty;

				return xmlAttribute.Value;
			}
			set
			{
				((XmlElement)InnerXmlNode).
					SetAttribute("producer", value);
			}
		}

		/// <summary>
		/// The variant whose file name this variant's file shares; empty when none is set.
		/// </summary>
		public Guid FilenameGroupId
		{
			get
			{
				XmlAttribute xmlAttribute = innerXmlNode.Attributes["filenameGroupId"];
				return xmlAttribute == null ? Guid.Empty : new Guid(xmlAttribute.Value);
			}
			set
			{
				((XmlElement)InnerXmlNode).SetAttribute("filenameGroupId", value.ToString());
			}
		}

		/// <summary>
		/// Die übergeordnete PageInstance. [Nur lesend]
		/// </summary>
		public PageInstance PageInstance
		{
			get
			{
				// Null whenever the parent is not a PageInstance.
				return ParentInstance as PageInstance;
			}
		}

		/// <summary>
		/// Retuniert die Vorgabe des Variantennamens für einen Variantentyp (ImageVariant, FullTextVariant...).
		/// </summary>
		internal static string GetDefaultVariantName (Type type)
		{
			// Every variant type must declare a public static field DefaultVariantName; it is read
			// through reflection.
			FieldInfo fieldInfo =
				 type.GetField("DefaultVariantName", BindingFlags.Static | BindingFlags.Public);

			if (fieldInfo == null)
				throw new Exception(
					 string.Format("Selecting source instance failed, missing field 'DefaultVariantName' at variant type {0}.",
						  type));

			return (string)fieldInfo.GetValue(null);
		}

		/// <summary>
		/// VariantenUrl. aus vorhandener Url und Variantennamen ergeben.
		/// </summary>
		/// <param name="inputVariantUrl">Url der Variante an welcher sich die anderen Varianten orientieren.</param>
		/// <param name="inputVariantName">VariantName an welchem sich die anderen variantUrls orientieren.</param>
		/// <param name="targetVariantName">VariantName von der die Url erstellt werden soll.</param>
		/// <param name="extension">Extension der zu erstellenden Url.</param>
		/// <returns>targetVariantUrl</returns>
		public static string CreateVariantUrl(string inputVariantUrl, string inputVariantName, string targetVariantName, string extension)
		{
			// Only "tif" and "xml" are accepted, compared case-sensitively; "TIF" throws.
			if (!extension.Equals("tif") && !extension.Equals("xml"))
				throw new Exception(string.Format(@"{0} isn't a valid extension for a variant URL, use 'tif' or 'xml' !", extension));

			// "tif" maps to image variants, every other accepted extension to full-text variants.
			Type variantType = extension.Equals("tif") ? typeof(ImageVariantInstance) : typeof(FullTextVariantInstance);

			return CreateVariantUrl(inputVariantUrl, inputVariantName, targetVariantName, variantType);
		}

		/// <summary>
		/// VariantenUrl. aus vorhandener Url und Variantennamen ergeben.
		/// </summary>
		/// <param name="inputVariantUrl">Url der Variante an welcher sich die anderen Varianten orientieren.</param>
		/// <param name="inputVariantName">VariantName an welchem sich die anderen variantUrls orientieren.</param>
		/// <param name="targetVariantName">VariantName von der die Url erstellt werden soll.</param>
		/// <param name="variantType">Type der zu erstellenden VariantInstance.</param>
		/// <returns>targetVariantUrl</returns>
		public static string CreateVariantUrl(string inputVariantUrl, string inputVariantName, string targetVariantName, Type variantType)
		{
			string inputBaseName = null;
			inputBaseName = Path.GetFileNameWithoutExtension(inputVariantUrl);

			// A non-default input URL carries its variant name as a second extension, so it is
			// stripped as well; "a.v2.tif" gives "a".
			if (!IsDefaultVariant(inputVariantName))
				inputBaseName = Path.GetFileNameWithoutExtension(inputBaseName);
			return CreateVariantUrl(targetVariantName, variantType, DataPool.CacheFolder, inputBaseName);
		}

		/// <summary>
		/// VariantenUrl. aus vorhandener Url und Variantennamen ergeben.
		/// </summary>
		/// <returns>targetVariantUrl</returns>
		private static string CreateVariantUrl(string variantName, Type variantType, string cacheFolder, string inputBaseName)
		{
			string targetVariantUrl = null;
			// Any type other than ImageVariantInstance gets the "xml" extension.
			string extVariantSource = variantType == typeof(ImageVariantInstance) ? "tif" : "xml";

			// Bei der Standardvariante wird kein Variantenname in den Dateinamen eingefügt.
			
			if (IsDefaultVariant(variantName))
				targetVariantUrl = Path.Combine(cacheFolder, string.Format("{0}.{1}", inputBaseName, extVariantSource));
			else
				targetVariantUrl = Path.Combine(cacheFolder, string.Format("{0}.{1}.{2}", inputBaseName, variantName, extVariantSource));
			
			return targetVariantUrl;
		}

		/// <summary>
		/// Liefert wahr, falls es sich beim angegebenen Variantennamen um die Standardvariante handelt (falscher Namensbestandteil).
		/// </summary>
		public static bool IsDefaultVariant(string variantName)
		{
			// A null name is not the empty string, so it is never treated as the default here.
			return
				variantName == string.Empty ||
				variantName == DefaultVariantName_OcrImage ||
				variantName == DefaultVariantName_FullText ||
				variantName == DefaultVariantName_Pdf ||
				variantName == DefaultVariantName_DseCache;
		}

		/// <summary>
		/// Erzeugt eine VariantID für eine PageInstance.
		/// </summary>
		public static string CreateVariantId(PageInstance pageInst)
		{
			// The variant id is the page id itself, so all variants of one page share it.
			return pageInst.Id;
		}
		#endregion
	}
}
