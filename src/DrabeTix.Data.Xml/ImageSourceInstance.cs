/*
 * Represents an image source as an "imageInstance" XML element and produces a new ImageSource
 * object each time GetSource is called. Orientation, resolution and pixel size live as attributes
 * on the inner XML node, and each getter reads them fresh through the invariant culture. Pages are
 * exposed through a collection view that is rebuilt on every access, and CreatePageInstance first
 * scans that view for a page number before it adds a new PageInstance. The public constructors
 * reach the base class directly; only the protected constructor, which serves derived types,
 * registers the instance in the pool's sourceInstanceIdentities table.
 */
using System;
using System.IO;
using System.Xml;

namespace DrabeTix.Data.Xml
{
	[Xml.XmlName("imageInstance")]
	public class ImageSourceInstance : SourceInstance, IImageSource
	{
		private const string XMLNAME = "imageInstance";
		public static readonly string DefaultVariantName = "image";

		/// <summary>
		/// The directory part is dropped for Id and Url, but MakeResource gets the full fileName.
		/// </summary>
		public ImageSourceInstance(DataPool dataPool, string fileName, byte[] bytes, bool compressed) : this(dataPool, Path.GetFileName(fileName))
		{
			// NOTE: Read bytes and create resource only.
			MakeResource(fileName, bytes, compressed);
		}

		public ImageSourceInstance(DataPool dataPool, string path) : this(dataPool, System.Guid.NewGuid())
		{
			// A null or empty path is rejected; an extension-less path gives an empty SourceType.
			if ( (path == null) || (path.Length <= 0) )
				throw new ArgumentException("Initializing SourceInstance failed, argument 'path' is null.");

			this.Id = Path.GetFileNameWithoutExtension(path);
			this.SourceType = Path.GetExtension(path).Trim(new char[] { '.' });
			this.Url = path;
		}

		/// <summary>
		/// The id, path and source type are stored exactly as given, without the checks the
		/// path-only constructor makes.
		/// </summary>
		public ImageSourceInstance(DataPool dataPool, string id, string path, string sourceType) : this(dataPool, System.Guid.NewGuid())
		{
			this.Id = id;
			this.SourceType = sourceType;
			this.Url = path;
		}

		public ImageSourceInstance(DataPool dataPool, Guid guid)
			:
			base(dataPool, XMLNAME, guid)
		{
		}

		protected ImageSourceInstance(DataPool dataPool, String xmlName, Guid guid)
			:
			base(dataPool, xmlName, guid)
		{
			// Stores this instance in the pool's Guid-keyed table, replacing any earlier entry
			// with the same Guid; none of the public constructors in this class pass through here.
			this.dataPool.sourceInstanceIdentities[this.Guid] = this;
		}

		public ImageSourceInstance(DataPool dataPool, XmlNode xmlNode)
			:
			base(dataPool, xmlNode)
		{
		}

		/// <summary>
		/// Creates the image source according to this instance.
		/// </summary>
		/// <returns>Returns a newly allocated ImageSource according to this instance.</returns>
		public override Source GetSource()
		{
			return new ImageSource(this);
		}

		/// <summary>
		/// Each read builds a new PageInstanceCollection over the same owner, so two reads do not
		/// return the same collection object.
		/// </summary>
		public PageInstanceCollection Pages
		{
			get
			{
				return new PageInstanceCollection(this.dataPool, this);
			}
		}

		/// <summary>
		/// Get-or-create: with Id "scan" and pageNumber 1, a missing page gets an id made of
		/// "scan_" and index 0, zero-padded, so ids are zero-based while PageNumber stays
		/// one-based.
		/// </summary>
		public PageInstance CreatePageInstance(int pageNumber)
		{
			PageInstance existingPage = this.GetPageInstance(pageNumber);
			if( existingPage == null )
			{
			    string pageId = string.Format("{0}_{1:0000#}", this.Id, pageNumber-1);   
				existingPage = new PageInstance(this.OwnerDataPool, pageId, pageNumber);
				this.Pages.Add(existingPage);
			}
			return existingPage;
		}

		private PageInstance GetPageInstance(int pageNumber)
		{
			// Linear scan through a fresh collection view; the first page with a matching number
			// wins, and null means none matched.
			foreach ( PageInstance pageInstance in this.Pages )
			{
				if ( pageInstance.PageNumber == pageNumber )
					return pageInstance;
			}
			return null;
		}

        /// <summary>
        /// A missing variantName attribute reads as "image", while the setter defers to the base
        /// class.
        /// </summary>
        public override string VariantName
        {
            get
            {
                XmlAttribute variantName = this.innerXmlNode.Attributes["variantName"];
                if( variantName == null )
                    return ImageSourceInstance.DefaultVariantName;
                return variantName.Value;
            }
            set
            {
                base.VariantName = value;
            }
        }

        public Int32 Orientation
        {
            get
            {
                XmlAttribute xmlAttribute = this.innerXmlNode.Attributes["Orientation"];
                // A missing attribute reads as 0; a present but non-numeric value makes
                // Int32.Parse throw.
                if( xmlAttribute == null )
                    return 0;
                return Int32.Parse(xmlAttribute.Value, System.Globalization.CultureInfo.InvariantCulture);
            }
            set
            {
                ((XmlElement) this.innerXmlNode).SetAttribute("Orientation", value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Invariant culture on both read and write keeps the decimal separator stable, so a value
        /// such as 300.5 round-trips regardless of machine locale.
        /// </summary>
        public double XResolution
        {
            get
            {
                XmlAttribute xmlAttribute = this.innerXmlNode.Attributes["XResolution"];
                if( xmlAttribute == null )
                    return 0.0;
                return double.Parse(xmlAttribute.Value, System.Globalization.CultureInfo.InvariantCulture);
            }
            set
            {
                ((XmlElement) this.innerXmlNode).SetAttribute("XResolution", value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        public double YResolution
        {
            get
            {
                XmlAttribute xmlAttribute = this.innerXmlNode.Attributes["YResolution"];
                if( xmlAttribute == null )
                    return 0.0;
                return double.Parse(xmlAttribute.Value, System.Globalization.CultureInfo.InvariantCulture);
            }
            set
            {
                ((XmlElement) this.innerXmlNode).SetAttribute("YResolution", value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Same attribute pattern as Orientation: missing means 0, and the setter casts the inner
        /// node to XmlElement.
        /// </summary>
        public Int32 Height
        {
            get
            {
                XmlAttribute xmlAttribute = this.innerXmlNode.Attributes["Height"];
                if( xmlAttribute == null )
                    return 0;
                return Int32.Parse(xmlAttribute.Value, System.Globalization.CultureInfo.InvariantCulture);
            }
            set
            {
                ((XmlElement) this.innerXmlNode).SetAttribute("Height", value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        public Int32 Width
        {
            get
            {
                XmlAttribute xmlAttribute = this.innerXmlNode.Attributes["Width"];
                if( xmlAttribute == null )
                    return 0;
                return Int32.Parse(xmlAttribute.Value, System.Globalization.CultureInfo.InvariantCulture);
            }
            set
            {
                ((XmlElement) this.innerXmlNode).SetAttribute("Width", value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
        }
    }
}
