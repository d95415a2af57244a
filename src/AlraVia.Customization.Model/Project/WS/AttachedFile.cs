/*
 * Presents the main component of an entity's original rendition as a file with three model
 * attributes: file name, MIME type and content. Reads of these attributes go through Component and
 * return null when there is no rendition or main component. Only content writes reach the
 * component, as a fresh copy of the incoming stream. MIME type and file name writes fall through
 * to the base class writer. Items hash on their file name.
 */
using System;
using AlraVia.WSService;
using System.IO;
using AlraVia.Customization.Model;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.WS;
using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.Project.WS
{
    /// <summary>
    /// Attached file backed directly by the main component of the entity's original rendition
    /// rather than by a project entity.
    /// </summary>
    public class AttachedFile : EntityProjectPart, IAttachedConfigurationFile
    {
        #region Constructors
        /// <summary>
        /// Sets the base class flag enableContent to true, as the WSEntity constructor also does.
        /// </summary>
        public AttachedFile()
            : base()
        {
            enableContent = true;
        }

        /// <summary>
        /// This constructor does not set enableContent, unlike the other two.
        /// </summary>
        public AttachedFile(string identifier, string entityTypeIdentifier, string componentDisplayName, string componentMimeType)
            : base(identifier, entityTypeIdentifier, componentDisplayName, componentMimeType)
        {
        }

        public AttachedFile(WSEntity wsEntity)
            : base(wsEntity)
        {
            enableContent = true;
        }
        #endregion

        #region Accessor: MimeType
        /// <summary>
        /// The value is read from the component's MimeType; the cast gives null if the attribute
        /// holds no string.
        /// </summary>
        public virtual string MimeType
        {
            get
            {
                return this.GetAttributeValue("MimeType") as string;
            }
            set
            {
                this.SetAttributeValue("MimeType", value);
            }
        }
        #endregion

        #region Accessor: FileName
        /// <summary>
        /// When read from the source, this is the component's DisplayName, not a separate file-name
        /// property.
        /// </summary>
        public virtual string FileName
        {
            get
            {
                return this.GetAttributeValue("FileName") as string;
            }
            set
            {
                this.SetAttributeValue("FileName", value);
            }
        }
        #endregion

        #region Accessor: Content
        public virtual Stream Content
        {
            get
            {
                // Null is returned both when the attribute is null and when it holds something
                // other than a Stream.
                object o = this.GetAttributeValue("Content");
                return o as Stream;
            }
            set
            {
                this.SetAttributeValue("Content", value);
            }
        }
        #endregion

        #region HashKey
        /// <summary>
        /// The key follows the attribute value, so renaming the file changes the key of an item
        /// already placed in a hashed collection.
        /// </summary>
        public override string HashKey
        {
            get
            {
                return this.FileName;
            }
        }
        #endregion

        #region OnInitAttributes
        /// <summary>
        /// Adds three attributes after the base ones, all persistent and read-write. Validation is
        /// turned off for MimeType and Content but left on for FileName.
        /// </summary>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            AbstractAttribute attr = this.AddAttribute(attributeCollection, "FileName");
            attr.IsPersistent = true;
            attr.Accessibility = Accessibility.ReadWrite;
            attr.InitialValue = String.Empty;

            attr = this.AddAttribute(attributeCollection, "MimeType");
            attr.IsPersistent = true;
            attr.Accessibility = Accessibility.ReadWrite;
            attr.InitialValue = String.Empty;
            attr.EnableValidation = false;

            attr = this.AddAttribute(attributeCollection, "Content");
            attr.IsPersistent = true;
            attr.Accessibility = Accessibility.ReadWrite;
            // Starts Content as an empty stream rather than null, so a new item has a zero-length
            // content value before any is set.
            attr.InitialValue = new MemoryStream();
            attr.EnableValidation = false;
        }
        #endregion

        #region OnReadAttributeValueFromSource
        /// <summary>
        /// Handles the three file attributes here and sends every other attribute to the base
        /// reader. Each case looks up Component again rather than caching it.
        /// </summary>
        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object result = null;

            switch (modelItemAttribute.SourceName)
            {
                case "Content":
                    // When there is no original rendition or main component, the attribute reads
                    // as null instead of throwing.
                    IEntityComponent component = this.Component;
                    if (null != component)
                    {
                        result = component.Content;
                    }
                    break;
                case "MimeType":
                    component = this.Component;
                    if (null != component)
                    {
                        result = component.MimeType;
                    }
                    break;
                case "FileName":
                    component = this.Component;
                    if (null != component)
                    {
                        result = component.DisplayName;
                    }
                    break;
                default:
                    result = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }
            return result;
        }
        #endregion

        #region OnWriteAttributeValueToSource
        /// <summary>
        /// Only Content has its own case here. MimeType and FileName writes go to the base writer,
        /// so this method never sets the component's MIME type or display name.
        /// </summary>
        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            switch (modelItemAttribute.SourceName)
            {
                case "Content":
                    Stream content = value as Stream;
                    // The incoming stream is rewound so the whole content is copied even if it was
                    // read before; the copy is a separate stream at position zero handed to the
                    // component. Lengths over int.MaxValue do not fit the int casts.
                    content.Seek(0, System.IO.SeekOrigin.Begin);
                    byte[] buffer = new byte[content.Length];
                    content.Read(buffer, 0, (int)content.Length);
                    MemoryStream stream = new MemoryStream();
                    stream.Write(buffer, 0, (int)content.Length);
                    stream.Position = 0;

                    // When there is no component, the copied stream is discarded and the write
                    // does nothing.
                    IEntityComponent component = this.Component;
                    if (null != component)
                    {
                        component.Content = stream;
                    }
                    break;
                default:
                    base.OnWriteAttributeValueToSource(modelItemAttribute, value);
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Null when the entity has no original rendition.
        /// </summary>
        private IEntityComponent Component
        {
            get
            {
                IEntityComponent component = null;
                // The main component is taken only from the original rendition, so content in
                // other renditions is never read or written here.
                IEntityRendition rendition = this.OriginalRendition;
                if (null != rendition)
                {
                    component = rendition.MainComponent;
                }
                return component;
            }
        }
    }
}
