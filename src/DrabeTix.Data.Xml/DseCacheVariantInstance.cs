/*
 * A variant source instance stored as a dseCacheVariantInstance element whose variant name
 * defaults to "dsecache". Path constructors take Id and SourceType from the file name and keep the
 * full path as Url. Byte constructors chain through the path constructor with only the file name,
 * then hand the full name and bytes to MakeResource. The remaining constructors go straight to
 * VariantSourceInstance.
 */
using System;
using System.Xml;
using System.IO;
using DrabeTix.Diagnostics;


namespace DrabeTix.Data.Xml {
    [XmlName(XMLNAME)]
    public class DseCacheVariantInstance : VariantSourceInstance {
        private const string XMLNAME = "dseCacheVariantInstance";

        public readonly static string DefaultVariantName = "dsecache";


        public DseCacheVariantInstance(DataPool dataPool, string path)
            : this(dataPool, path, DefaultVariantName) { }

        public DseCacheVariantInstance(DataPool dataPool, string path, string variantName) :
            this(dataPool, XMLNAME, Guid.NewGuid()) {
            // Rejects both null and empty paths.
            if (string.IsNullOrEmpty(path)) {
                throw new ArgumentException(
                    "Initializing SourceInstance failed, argument 'path' is null.");
            }
            // For "C:\scans\page1.tif", Id becomes "page1" and SourceType becomes "tif" once the
            // dot is trimmed; a path with no extension gives an empty SourceType.
            this.Id = Path.GetFileNameWithoutExtension(path);
            this.SourceType = Path.GetExtension(path).Trim(new char[] { '.' });
            Url = path;
            VariantName = variantName;
        }

        public DseCacheVariantInstance(DataPool dataPool, string fileName, byte[] bytes, bool compressed) :
            this(dataPool, Path.GetFileName(fileName), DefaultVariantName) {
            MakeResource(fileName, bytes, compressed);
        }

        public DseCacheVariantInstance(DataPool dataPool, string fileName, string variantName,
          byte[] bytes, bool compressed) :
          this(dataPool, Path.GetFileName(fileName), variantName) {
            MakeResource(fileName, bytes, compressed);
        }

        public DseCacheVariantInstance(DataPool dataPool, string id, string path, string sourceType, string variantName) :
            base(dataPool, XMLNAME, id, path, sourceType, variantName) { }

        public DseCacheVariantInstance(DataPool dataPool, Guid guid) :
            base(dataPool, XMLNAME, guid) { }

        protected DseCacheVariantInstance(DataPool dataPool, string xmlName, Guid guid) :
            base(dataPool, xmlName, guid) { }

        public DseCacheVariantInstance(DataPool dataPool, XmlNode xmlNode) :
            base(dataPool, xmlNode) { }
    }
}
