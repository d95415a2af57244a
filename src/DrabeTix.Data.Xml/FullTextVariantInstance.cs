/*
 * A variant source instance that is stored as a "fullTextVariantInstance" XML element, with
 * constructors that set its id, source type, location and variant name either from a file path or
 * from explicit values, or that wrap an already parsed XML node. The path-based and byte-based
 * constructors chain down to the protected Guid constructor, so each new instance gets a fresh
 * Guid before any property is written. The byte-based constructors then pass the original file
 * name and the bytes to MakeResource.
 */
using System;
using System.IO;
using System.Xml;

namespace DrabeTix.Data.Xml
{
	[Xml.XmlName("fullTextVariantInstance")]
    public class FullTextVariantInstance : VariantSourceInstance
    {
        private const string XMLNAME = "fullTextVariantInstance";

        /// <summary>
        /// Hides the base default with "new"; the path-only and byte-only constructors use this
        /// name when no variant name is passed.
        /// </summary>
        public static new readonly string DefaultVariantName = "fulltext";

		public FullTextVariantInstance(DataPool dataPool, string path) : this(dataPool, path, FullTextVariantInstance.DefaultVariantName)
		{
		}

		public FullTextVariantInstance(DataPool dataPool, string path, string variantName) : this(dataPool, XMLNAME, Guid.NewGuid())
		{
			// Both a null and an empty path are rejected before any property is set.
			if ( (path == null) || (path.Length <= 0) )
				throw new ArgumentException("Initializing SourceInstance failed, argument 'path' is null.");

			// Example: "scans/page.txt" gives Id "page", SourceType "txt" (Trim drops the leading
			// dot) and Url "scans/page.txt"; a path without an extension leaves SourceType empty.
			this.Id = Path.GetFileNameWithoutExtension(path);
			this.SourceType = Path.GetExtension(path).Trim(new char[] { '.' });
			this.Url = path;
			this.VariantName = variantName;
		}

		/// <summary>
		/// Only the file-name part of fileName becomes Id and Url, so no directory is kept, while
		/// MakeResource still receives the full fileName.
		/// </summary>
		public FullTextVariantInstance(DataPool dataPool, string fileName, byte[] bytes, bool compressed) : this(dataPool, Path.GetFileName(fileName), FullTextVariantInstance.DefaultVariantName)
		{
			// NOTE: Read bytes and create resource only.
			MakeResource(fileName, bytes, compressed);
		}

		public FullTextVariantInstance(DataPool dataPool, string fileName, string variantName, byte[] bytes, bool compressed) : this(dataPool, Path.GetFileName(fileName), variantName)
		{
			// NOTE: Read bytes and create resource only.
			MakeResource(fileName, bytes, compressed);
		}

        public FullTextVariantInstance(DataPool dataPool, string id, string path, string sourceType, string variantName) : base(dataPool, XMLNAME, id, path, sourceType, variantName)
		{
		}

		public FullTextVariantInstance(DataPool dataPool, Guid guid) : base(dataPool, XMLNAME, guid)
		{
		}

		protected FullTextVariantInstance(DataPool dataPool, String xmlName, Guid guid) : base(dataPool, xmlName, guid)
		{
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="FullTextVariantInstance"/> class.
		/// </summary>
		/// <param name="xmlNode">The parsed XmlNode of this instance.</param>
		public FullTextVariantInstance(DataPool dataPool, XmlNode xmlNode)
			:
			base(dataPool, xmlNode)
		{
		}
    }
}
