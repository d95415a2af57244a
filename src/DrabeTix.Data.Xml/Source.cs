/*
 * A source is a small "source" XML element holding only a guid attribute, which names an instance
 * registered in the data pool. Nearly every property and operation, such as Id, Url, SourceType,
 * VariantName, annotations and embedding, reads or writes that instance through GetSourceInstance.
 * Instance resolves the guid and throws when nothing is registered; GetSourceInstance then returns
 * a source instance as it is, or the default variant of a page instance. Constructors either point
 * at an existing instance or create one of type InstType, add it to the root's SourceInstances and
 * fill in its Id, Url and SourceType. Attribute access splits too: "guid" stays on this element,
 * and every other name goes to the instance.
 */
using System;
using System.Xml;
using System.IO;
using DrabeTix.Diagnostics;
using System.Diagnostics;


namespace DrabeTix.Data.Xml 
{	
	/// <summary>
	/// Summary description for Source.
	/// </summary>
	[XmlName(XMLNAME)]
    [DebuggerDisplay("Source {Id} FileName={FileName}")]
	[DebuggerTypeProxy(typeof(SourceDebugView))]
	public class Source : DataNode, ISource, IGetSource, IInstType
	{
		private const string XMLNAME = "source";

        /// <summary>
        /// Subclasses override this to choose what the constructors create through Activator; the
        /// type needs a public (DataPool, Guid) constructor and must be a SourceInstance for the
        /// casts below.
        /// </summary>
        public virtual Type InstType
		{
			get { return typeof(SourceInstance); }
		}

		public Source(IInst instance)
			: this(instance, XMLNAME) 
		{}
			
		protected Source(IInst instance, string xmlName) :
			base(((DataNode)instance).OwnerDataPool, xmlName)
        {
            // Only copies the guid, so the new element refers to the given instance and nothing
            // new is created.
            this.Guid = instance.Guid;
		}

        [Obsolete("Please use one of the other Source constructors.", false)]
        public Source(DataPool dataPool) :
            this(dataPool, string.Empty, string.Empty, string.Empty)
        {
        }

		public Source(DataPool dataPool, string fileName, byte[] bytes, bool compressed) :
            this(dataPool, Path.GetFileName(fileName))
		{
			// By this point the chained constructor has created the instance with the bare file
			// name as Url, and the full fileName and bytes go to that instance.
			GetSourceInstance().MakeResource(fileName, bytes, compressed);
		}

        public Source(DataPool dataPool, string path) :
            this(dataPool, XMLNAME, string.Empty, string.Empty, string.Empty)
        {
            // Both null and empty paths are rejected.
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException(
                    "Initializing SourceInstance failed, argument 'path' is null.");
            }
            // For "D:\in\scan.png", Id is "scan", SourceType is "png" and Url keeps the full path.
            this.Id = Path.GetFileNameWithoutExtension(path);
            this.SourceType = Path.GetExtension(path).Trim(new char[] { '.' });
            Url = path;
         }

		public Source(DataPool dataPool, string id, string path, string sourceType) :
            this(dataPool, XMLNAME, id, path, sourceType)
		{}
		
        public Source(DataPool dataPool, Resource resource) :
            this( dataPool, XMLNAME, resource )
        {}

        protected Source(DataPool dataPool, string xmlName, string id, string path, string sourceType) :
            this(dataPool, xmlName, id, path, sourceType, Guid.NewGuid())
        {}

		protected Source(DataPool dataPool, string xmlName, string id, string path, string sourceType, Guid guid) : 
            base(dataPool, xmlName)
		{
            // Guid.Empty is refused because it is also what the Guid getter reports when the
            // attribute is missing.
            if (guid == Guid.Empty)
            {
                throw new ArgumentException("Initializing Source failed. Guid must need be empty.");
            }

			this.Guid = guid;

            // Reuses an instance already registered under this guid and overwrites its Id, Url and
            // SourceType below; a new one is only created and added to SourceInstances when none
            // exists.
            SourceInstance sourceInstance = (SourceInstance)SourceInstance.GetInstance(this.dataPool, this.Guid);
            if (sourceInstance == null)
            {
                sourceInstance = (SourceInstance)Activator.CreateInstance(InstType, dataPool, guid);
                this.dataPool.RootNode.SourceInstances.Add(sourceInstance);
            }
			sourceInstance.Id = id;
			sourceInstance.Url = path;
			sourceInstance.SourceType = sourceType;
		}

        protected Source(DataPool pool, string xmlName, Resource resource)
            : base(pool, xmlName)
        {
                // The resource's own guid is kept when it has one; unlike the constructor above,
                // this one always creates and adds a new instance.
                Guid guid = (resource.Guid != Guid.Empty) ? resource.Guid : Guid.NewGuid();
                this.Guid = guid;

                SourceInstance sourceInstance = (SourceInstance)Activator.CreateInstance(InstType, dataPool, guid);
                this.dataPool.RootNode.SourceInstances.Add(sourceInstance);
                try
                {
                    // Any exception while treating the resource id as a path keeps the raw id
                    // instead.
                    sourceInstance.Id = Path.GetFileNameWithoutExtension(resource.Id);
                }
                catch
                {
                    sourceInstance.Id = resource.Id;
                }
                try
                {
                    // If the id cannot be parsed as a path, SourceType is left unset.
                    sourceInstance.SourceType = Path.GetExtension(resource.Id).Trim(new char[] { '.' });
                }
                catch
                { }

                if (resource.Guid != Guid.Empty)
                {
                    // Url becomes an in-document reference such as "#" + FullPath + "[@guid=...]",
                    // with the value formatted by GetXpathStringForAttributeValue; resources
                    // without a guid are matched by id instead.
                    sourceInstance.Url = string.Format("#{0}[@guid={1}]", resource.FullPath, GetXpathStringForAttributeValue(resource.Guid.ToString()));
                }
                else
                {
                    sourceInstance.Url = string.Format("#{0}[@id={1}]", resource.FullPath, GetXpathStringForAttributeValue(resource.Id));
                }
        }

        public Source(DataPool dataPool, XmlNode xmlNode) : 
      	  base(dataPool, xmlNode)
		{}


		public Source GetSource()
		{
			// Returns a copy made by Clone, not this element.
			return (Source)Clone();
		}


        public AnnotationCollection Annotations
        {
            get { return this.GetSourceInstance().Annotations; }            
        }

		public string Url
		{
			get 
            {
                return this.GetSourceInstance().Url; 
            }
            set 
            {
                this.GetSourceInstance().Url = value;
            }
		}

        [Obsolete("Please use SourceType to get the image type.", false)]
        public string ImageType
        {
            get { return this.SourceType; }
            set { this.SourceType = value; }
        }

        public SourceInstance GetSourceInstance()
        {
            IInst instance = this.Instance;
            // For a page instance, every delegated property acts on its default variant; any other
            // IInst type throws.
            if (instance is SourceInstance)
            {
                return (SourceInstance)instance;
            }
            else if (instance is PageInstance)
            {
                return ((PageInstance)instance).GetDefaultVariant();
            }
            else
            {
                throw new Exception("Getting SourceInstance failed. Unknown instance type.");
            }
        }

		public PageInstance PageInstance
		{
			// A registered instance that is not a page gives null, though a missing instance still
			// throws inside Instance.
			get { return this.Instance as PageInstance; }
		}

        public IInst Instance
        {
            get
            {
                // A guid with no registered instance throws here, so each delegating member throws
                // for such a source instead of returning null.
                IInst instance = SourceInstance.GetInstance(dataPool, this.Guid);
                if (instance == null)
                {
                    throw new Exception(string.Format("Instance with identity {0} does not exist.", this.Guid));
                }
                return instance;
            }
        }

		
        public string SourceType
		{
			get 
            {
                return this.GetSourceInstance().SourceType; 
            }
            set
            {
                this.GetSourceInstance().SourceType = value;
            }
		}

        public string Id
        {
            get { return this.GetSourceInstance().Id; }
            set { this.GetSourceInstance().Id = value; }
        }

		public Guid Guid
		{
            get
            {
                XmlAttribute guidAttr = this.innerXmlNode.Attributes["guid"];
                // Same rule as the instance guid: a missing attribute gives Guid.Empty.
                return (guidAttr != null) ? new Guid(guidAttr.Value) : Guid.Empty;
        }
			internal set
			{
				((XmlElement)innerXmlNode).SetAttribute("guid", value.ToString());
			}
		}

        public string VariantName
        {
            get { return this.GetSourceInstance().VariantName; }
            set { this.GetSourceInstance().VariantName = value; }
        }

        public int PageNumber
        {
            get 
            {
                // Non-page instances report -1, and the setter ignores them.
                IInst instance = this.Instance;
                if (instance is PageInstance)
                {
                    return ((PageInstance)instance).PageNumber;
                }
                return -1;
            }
            set
            {
                IInst instance = this.Instance;
                if (instance is PageInstance)
                {
                    ((PageInstance)instance).PageNumber = value;
                }
            }
        }

        public bool IsArchived
        {
            get { return this.GetSourceInstance().IsArchived; }
            set { this.GetSourceInstance().IsArchived = value; }
        }

        public byte[] ReadBytes()
        {
            return this.GetSourceInstance().ReadBytes();
        }

        public void MakeEmbedded()
        {
            this.GetSourceInstance().MakeEmbedded();
        }

        public void MakeEmbedded(string newId)
        {
            this.GetSourceInstance().MakeEmbedded(newId);
        }

        public void MakeEmbedded(string newId, byte[] bytes)
        {
            this.GetSourceInstance().MakeEmbedded(newId, bytes);
        }

        public void MakeDeembedded(string directory)
        {
            this.GetSourceInstance().MakeDeembedded(directory);
        }

        public void MakeDeembedded(string directory, string fileName)
        {
            this.GetSourceInstance().MakeDeembedded(directory, fileName);
        }


		public static void MakeEmbedded(DataPool dataPool, string sourceId)
		{
			SourceInstance.MakeEmbedded(dataPool, sourceId);
		}


        [Obsolete( "Please use DataPoolMakeAllEmbedded().", false )]
        public static void MakeAllEmbedded(DataPool dataPool)
		{
			dataPool.MakeAllEmbedded();
		}

        [Obsolete("Please use DataPoolMakeAllEmbedded(string directory).", false)]
        public static void MakeAllDeembedded( DataPool dataPool, string directory )
		{
			dataPool.MakeAllDeembedded(directory);
		}


		public bool IsEmbedded
		{
			get { return this.GetSourceInstance().IsEmbedded; }
		}


		public bool IsFile
		{
			get { return this.GetSourceInstance().IsFile; }
		}

		
		public Resource Resource
		{
			get { return this.GetSourceInstance().Resource; }
		}

        [Obsolete("Please use property Url")]
        public string FileName
        {
            get { return this.Url; }
            set { this.Url = value; }
        }

        /// <summary>
        /// The guid must stay on this element because it is the link; other attributes live on the
        /// instance, so every source sharing the guid sees the same values.
        /// </summary>
        public override void SetAttribute(string name, string value)
        {
            if (name == "guid")
            {
                base.SetAttribute(name, value);
            }
            else
            {
                this.GetSourceInstance().SetAttribute(name, value);
            }
        }

        public override string GetAttribute(string name)
        {
            if (name == "guid")
            {
                return base.GetAttribute(name);
            }
            else
            {
                return this.GetSourceInstance().GetAttribute(name);
            }
        }

        public override bool HasAttribute(string name)
        {
            if (name == "guid")
            {
                return base.HasAttribute(name);
            }
            else
            {
                return this.GetSourceInstance().HasAttribute(name);
            }
        }


		/// <summary>
		/// Shows values resolved through the instance, so inspecting a source with an unregistered
		/// guid throws in the debugger.
		/// </summary>
		private class SourceDebugView
		{
			Source source;
			public SourceDebugView(Source source)
			{
				this.source = source;
			}
			

			public string Id
			{
				get { return source.Id; }
				set { source.Id = value; }
			}

            public string Url
            {
                get { return source.Url; }
                set { source.Url = value; }
            }

			public string SourceType
			{
				get { return source.SourceType; }
				set { source.SourceType = value; }
			}

			public Guid Guid
			{
				get { return source.Guid; }
				set { source.Guid = value; }
			}

			public AnnotationCollection Annotations
			{
				get { return source.Annotations; }
			}

			public string OuterXml
			{
				// Shows this element only, not the instance it points to.
				get { return source.InnerXmlNode.OuterXml; }
            }
        }
	}
}
