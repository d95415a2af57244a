using System;
using System.Xml;
using BELRAVEL;
using BELRAVEL.Imaging;
using DrabeTix.Data.Xml.Design.Utility;
using DrabeTix.Data.Xml.Schema;
using System.Drawing;

namespace DrabeTix.Data.Xml.Design
{
    /// <summary>
    /// A <c>BindingsProxy</c> for <c>ImageBundle</c> classes.
    /// </summary>
    public class ImageBindingProxy : BindingProxy
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <c>ImageBindingProxy</c> class.
        /// </summary>
        public ImageBindingProxy() : base() { }

        /// <summary>
        /// Initializes a new instance of the <c>ImageBindingProxy</c> class with a schema and an image.
        /// </summary>
        /// <param name="schema">The schema.</param>
        /// <param name="image">The image.</param>
        public ImageBindingProxy(DataSchema schema, ImageSource image)
		{
            // The public ImageSource setter also goes through Attach, so the same null and type
            // checks apply in both places.
            Attach(schema, image, null);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Detaches this <c>ImageBindingProxy</c>.
        /// </summary>
        public override void Detach()
        {
            this.image = null;
        }

        /// <summary>
        /// Attaches this <c>ImageBindingProxy</c> to the given datasources.
        /// </summary>
        /// <param name="schema">The schema.</param>
        /// <param name="dataObject">The <c><see cref="ImageSource"/></c>.</param>
        /// <param name="data">Additional data.</param>
        public override void Attach(DataSchema schema, object dataObject, object data)
        {
            // A null or non-ImageSource object throws before any state changes, so a failed attach
            // leaves the previous image in place.
            Guard.ArgumentNotNull(dataObject, "dataObject");
            Guard.ArgumentIsType(dataObject, "dataObject", typeof(ImageSource));
            
            this.schema = schema;
            image = (ImageSource)dataObject;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the <c><see cref="BELRAVEL.Imaging.Image"/></c>.
        /// </summary>
        public BELRAVEL.Imaging.Image Image
        {
            // The image is not stored here; it is resolved on every read from the nearest ancestor
            // that provides images.
            get 
            {
                //Get the DocumentProxy of this image
                IBindingProxyImageProvider imageProvider = GetAncestor<IBindingProxyImageProvider>(Parent);
                if (imageProvider == null)
                {
                    // This returns null when the proxy has no parent chain that provides images,
                    // for example before Parent is set.
                    return null;
                }

                return imageProvider.GetImage(this);
            }
        }

        /// <summary>
        /// Gets the <c>Guid</c> of the ImageSource.
        /// </summary>
        public Guid Guid
        {
            get
            {
                if (this.ImageSource == null)
                {
                    // A detached proxy reports Guid.Empty, so callers can compare Guids without
                    // checking for null.
                    return Guid.Empty;
                }

                return this.ImageSource.Guid;
            }
        }

        /// <summary>
        /// Gets or sets the <c><see cref="ImageSource"/></c>.
        /// </summary>
        public ImageSource ImageSource
        {
            get { return image; }
            set
            {
                // Assigning null throws from Attach's guard; use Detach to clear the image.
                Attach(schema, value, null);
            }
        }

        /// <summary>
        /// Gets the document proxy.
        /// </summary>
        /// <value>The document proxy.</value>
        public DocumentBindingProxyBase DocumentProxy
        {
            get
            {
                return GetAncestor<DocumentBindingProxyBase>(Parent);
            }
        }
        #endregion

        #region Fields

        private ImageSource image;
        private DataSchema schema;

        #endregion
    }
}
