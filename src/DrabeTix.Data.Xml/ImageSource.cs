/*
 * Represents an "image" source element in a data pool and forwards its image properties
 * (orientation, resolutions, height, width) to the underlying source instance through
 * IImageSource. A nested debugger view exposes the id, url, type, guid, annotations and raw XML.
 * Constructors either wrap an existing XML node or build a new element, and one of them also
 * stores given bytes as a resource. MakeAllDeembedded writes embedded data to a directory, either
 * through each page-instance variant or through a resource lookup gated by handleOldDataPools.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;

namespace DrabeTix.Data.Xml
{
    [XmlName("image")]
    [DebuggerTypeProxy(typeof(ImageSourceDebugView))]
    [DebuggerDisplay("ImageSource {Id} FileName={FileName}")]
    public class ImageSource : Source, IImageSource
    {
        /// <summary>
        /// Its setters write through to the wrapped source, so edits made in the debugger change
        /// the live object.
        /// </summary>
        private class ImageSourceDebugView
        {
            private ImageSource source;

            public ImageSourceDebugView(ImageSource source)
            {
                this.source = source;
            }

            public string Id
            {
                get
                {
                    return this.source.Id;
                }
                set
                {
                    this.source.Id = value;
                }
            }

            public string FileName
            {
                get
                {
                    return this.source.Url;
                }
                set
                {
                    this.source.Url = value;
                }
            }

            public string ImageType
            {
                get
                {
                    return this.source.SourceType;
                }
                set
                {
                    this.source.SourceType = value;
                }
            }

            public Guid Guid
            {
                get
                {
                    return source.Guid;
                }
                set
                {
                    source.Guid = value;
                }
            }

            public AnnotationCollection Annotations
            {
                get
                {
                    return source.Annotations;
                }
            }

            public string OuterXml
            {
                get
                {
                    return source.InnerXmlNode.OuterXml;
                }
            }
        }

        const string XMLNAME = "image";

        #region Constructors

        public ImageSource(IInst instance) : base(instance, ImageSource.XMLNAME) { }

        [Obsolete("Please use one of the other Source constructors.")]
        public ImageSource(DataPool dataPool)
            : this(dataPool, string.Empty, string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Only the file name part goes to the path constructor, while MakeResource receives the
        /// full name. For example, "c:\scans\a.tif" gives Id "a", SourceType "tif" and Url "a.tif".
        /// The bytes are then stored, compressed or not as requested.
        /// </summary>
        public ImageSource(DataPool dataPool, string fileName, byte[] bytes, bool compressed)
            : this(dataPool, Path.GetFileName(fileName))
        {
            GetSourceInstance().MakeResource(fileName, bytes, compressed);
        }

        public ImageSource(DataPool dataPool, string path)
            : base(dataPool, ImageSource.XMLNAME, String.Empty, String.Empty, String.Empty)
        {
            // Both null and empty paths are rejected here, before any field is derived from the
            // path.
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("Initializing SourceInstance failed, argument 'path' is null.");
            }
            // For example, "scans/page1.tif" gives Id "page1" and SourceType "tif", because the
            // dot is trimmed from the extension. Url is set to the whole path. A path without an
            // extension gives an empty SourceType.
            this.Id = Path.GetFileNameWithoutExtension(path);
            this.SourceType = Path.GetExtension(path).Trim(new char[] { '.' });
            this.Url = path;
        }

        public ImageSource(DataPool dataPool, string id, string path, string sourceType)
            : base(dataPool, ImageSource.XMLNAME, id, path, sourceType)
        {
        }

        [Obsolete("Please use the constructor ImageSource(DataPool dataPool, string path)")]
        internal ImageSource(DataPool dataPool, string id, string path, string sourceType, Guid guid)
            : base(dataPool, ImageSource.XMLNAME, id, path, sourceType, guid)
        {
        }

        public ImageSource(DataPool dataPool, Resource resource)
            : base(dataPool, ImageSource.XMLNAME, resource)
        {
        }

        public ImageSource(DataPool dataPool, XmlNode xmlNode)
            : base(dataPool, xmlNode)
        {
        }

        #endregion

        #region IPageSource	Members

        #region override IPageSource members for covariant return types

        public override Type InstType
        {
            get
            {
                return typeof(ImageSourceInstance);
            }
        }

        /// <summary>
        /// Returns null when no page instance is attached; otherwise the page instance does the
        /// lookup by variant name.
        /// </summary>
        public virtual SourceInstance SelectInstance(string variantName)
        {
            if (this.PageInstance == null)
                return null;
            return this.PageInstance.SelectInstance(variantName);
        }

        public virtual SourceInstance SelectInstance(Type variantType, string variantName)
        {
            if (this.PageInstance == null)
                return null;
            return this.PageInstance.SelectInstance(variantType, variantName);
        }

        #endregion

        #endregion

        #region IImageSource members

        /// <summary>
        /// Each image property casts the source instance to IImageSource, so an instance that does
        /// not implement it causes an InvalidCastException.
        /// </summary>
        public int Orientation
        {
            get
            {
                return ((IImageSource)GetSourceInstance()).Orientation;
            }
            set
            {
                ((IImageSource)this.GetSourceInstance()).Orientation = value;
            }
        }
        public double XResolution
        {
            get
            {
                return ((IImageSource)GetSourceInstance()).XResolution;
            }
            set
            {
                ((IImageSource)this.GetSourceInstance()).XResolution = value;
            }
        }
        public double YResolution
        {
            get
            {
                return ((IImageSource)GetSourceInstance()).YResolution;
            }
            set
            {
                ((IImageSource)this.GetSourceInstance()).YResolution = value;
            }
        }
        public int Height
        {
            get
            {
                return ((IImageSource)GetSourceInstance()).Height;
            }
            set
            {
                ((IImageSource)this.GetSourceInstance()).Height = value;
            }
        }
        public int Width
        {
            get
            {
                return ((IImageSource)GetSourceInstance()).Width;
            }
            set
            {
                ((IImageSource)this.GetSourceInstance()).Width = value;
            }
        }
        #endregion

        #region deembedded methods
        /// <summary>
        /// When a page instance exists, every variant deembeds itself into the directory and the
        /// method returns. Otherwise the legacy branch runs only if handleOldDataPools is set and
        /// the source is embedded; in every other case nothing happens.
        /// </summary>
        public void MakeAllDeembedded(string directory, bool handleOldDataPools)
        {
            if (this.PageInstance != null)
            {
                foreach (VariantSourceInstance variant in this.PageInstance.Variants)
                {
                    variant.MakeDeembedded(directory);
                }
                return;
            }
            if (handleOldDataPools && this.IsEmbedded)
            {
                 // The resource looked up is named after the source's resource id with its
                 // extension changed to "xml"; for example, "a.tif" becomes "a.xml". Its bytes are
                 // written to that file in the directory, and it is removed from the root
                 // resources before the source itself is deembedded.
                 string name = Path.ChangeExtension(this.Resource.Id, "xml");
                 string pathName = Path.Combine(directory, name); 
                 Resource res = this.OwnerDataPool.RootNode.Resources[name];
                 File.WriteAllBytes(pathName, res.BinaryData);
                this.OwnerDataPool.RootNode.Resources.Remove(res);
                this.MakeDeembedded(directory);
                return;
            }
        }
        #endregion
    }
}
