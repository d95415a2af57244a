using System;
using System.IO;
using System.Xml;

namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// The one stored instance of a source (a file or an embedded resource) that <see cref="Source"/>
	/// nodes point at by guid. It stands in the root node's "sourceInstances" and holds the id, the
	/// url ("#xpath" for a resource of the pool), the source type and the variant name.
	/// </summary>
	[XmlName(XMLNAME)]
	public class SourceInstance : BaseInstance, ISource
	{
		private const string XMLNAME = "sourceInstance";

		public const string DefaultVariantName_Image = "image";
		public const string DefaultVariantName_Origin = "image";
		public const string DefaultVariantName_OcrImage = "ocr";
		public const string DefaultVariantName_Reference = "ocr";
		public const string DefaultVariantName_FullText = "fulltext";
		public const string DefaultVariantName_Pdf = "pdf";
		public const string DefaultVariantName_DseCache = "dsecache";

		/// <summary>
		/// The file name of a variant: a variant name other than the default stands as a second
		/// extension, so "a.pdf" with "signed" gives "a.signed.pdf".
		/// </summary>
		public static string ExtendFileName(string fileName, string variantName, string defaultVariantName)
		{
			if (string.IsNullOrEmpty(variantName) || variantName == defaultVariantName)
				return fileName;
			return Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName) + "." + variantName + Path.GetExtension(fileName));
		}

		public SourceInstance(DataPool dataPool, Guid guid)
			: base(dataPool, XMLNAME, guid)
		{
		}

		protected SourceInstance(DataPool dataPool, string xmlName, Guid guid)
			: base(dataPool, xmlName, guid)
		{
		}

		public SourceInstance(DataPool dataPool, XmlNode xmlNode)
			: base(dataPool, xmlNode)
		{
		}

		/// <summary>
		/// Gets the source or page instance registered under the guid in the pool, or null. An instance
		/// element not wrapped yet (the pool's document was loaded after the pool was made, as the file
		/// writer does) is wrapped, and so registered, on the first look-up.
		/// </summary>
		public static IInst GetInstance(DataPool dataPool, Guid guid)
		{
			if (dataPool.sourceInstanceIdentities[guid] == null)
			{
				foreach (XmlNode node in dataPool.XmlDocument.SelectNodes(string.Format("//*[@guid='{0}']", guid)))
					dataPool.XmlToDataNode(node);
			}
			return (IInst)dataPool.sourceInstanceIdentities[guid];
		}

		/// <summary>Embeds the source instance with the id into the pool.</summary>
		public static void MakeEmbedded(DataPool dataPool, string sourceId)
		{
			foreach (SourceInstance instance in dataPool.RootNode.GetAllSourceInstances())
			{
				if (instance.Id == sourceId)
				{
					instance.MakeEmbedded();
					return;
				}
			}
			throw new ArgumentException(string.Format("Source instance '{0}' does not exist.", sourceId), "sourceId");
		}

		public override Source GetSource()
		{
			return new Source(this);
		}

		public string Id
		{
			get { return ((XmlElement)innerXmlNode).GetAttribute("id"); }
			set { ((XmlElement)innerXmlNode).SetAttribute("id", value); }
		}

		public string Url
		{
			get { return ((XmlElement)innerXmlNode).GetAttribute("url"); }
			set { ((XmlElement)innerXmlNode).SetAttribute("url", value); }
		}

		public string SourceType
		{
			get { return ((XmlElement)innerXmlNode).GetAttribute("sourceType"); }
			set { ((XmlElement)innerXmlNode).SetAttribute("sourceType", value); }
		}

		public virtual string VariantName
		{
			get { return ((XmlElement)innerXmlNode).GetAttribute("variantName"); }
			set { ((XmlElement)innerXmlNode).SetAttribute("variantName", value); }
		}

		public AnnotationCollection Annotations
		{
			get { return new AnnotationCollection(dataPool, this); }
		}

		public bool IsArchived
		{
			get { return ((XmlElement)innerXmlNode).GetAttribute("archived") == "true"; }
			set { ((XmlElement)innerXmlNode).SetAttribute("archived", value ? "true" : "false"); }
		}

		/// <summary>True when the url points at a resource of the pool ("#xpath").</summary>
		public bool IsEmbedded
		{
			get { return Url.StartsWith("#"); }
		}

		/// <summary>True when the url names a file.</summary>
		public bool IsFile
		{
			get { return Url.Length > 0 && !IsEmbedded; }
		}

		/// <summary>Gets the resource that an embedded instance points at, or null.</summary>
		public Resource Resource
		{
			get { return IsEmbedded ? dataPool.SelectSingleNode(Url.Substring(1)) as Resource : null; }
		}

		public byte[] ReadBytes()
		{
			return new EntityResolver().ReadBytes(this);
		}

		public void MakeEmbedded()
		{
			MakeEmbedded(Id);
		}

		public void MakeEmbedded(string newId)
		{
			MakeEmbedded(newId, ReadBytes());
		}

		/// <summary>Stores the bytes as a resource of the pool and points the url at it.</summary>
		public void MakeEmbedded(string newId, byte[] bytes)
		{
			Resource oldResource = Resource;
			MakeResource(newId, bytes, false);
			if (oldResource != null)
				oldResource.InnerXmlNode.ParentNode.RemoveChild(oldResource.InnerXmlNode);
			Id = newId;
		}

		public void MakeDeembedded(string directory)
		{
			MakeDeembedded(directory, string.IsNullOrEmpty(SourceType) ? Id : Id + "." + SourceType);
		}

		/// <summary>Writes an embedded instance to a file, drops its resource and points the url at the file.</summary>
		public void MakeDeembedded(string directory, string fileName)
		{
			Resource resource = Resource;
			if (resource == null)
				return;
			string path = Path.Combine(directory, fileName);
			File.WriteAllBytes(path, resource.BinaryData);
			resource.InnerXmlNode.ParentNode.RemoveChild(resource.InnerXmlNode);
			Url = path;
		}

		/// <summary>Creates a resource of the pool from the bytes and points the url at it by guid.</summary>
		internal void MakeResource(string fileName, byte[] bytes, bool compressed)
		{
			Resource resource = new Resource(dataPool, Path.GetFileName(fileName), bytes, compressed);
			dataPool.RootNode.Resources.Add(resource);
			Url = string.Format("#{0}[@guid={1}]", resource.FullPath, GetXpathStringForAttributeValue(resource.Guid.ToString()));
		}
	}
}
