/*
 * Records the removal of one or more images from a business document. The action name and the
 * leading resource text switch between singular and plural by image count, and the description
 * lists every removed image path in quotes.
 */
using System;
using System.Text;
using Lorvidex.Data.Properties;

namespace Lorvidex.Data.Events
{
    public class RemoveImagesUserAction : UserAction
    {
        private readonly BusinessImage[] images;

        #region Constructors
        /// <summary>
        /// More than one image gives "RemoveImages"; one or zero images give "RemoveImage". An
        /// empty array therefore yields the singular name and a description with no paths.
        /// </summary>
        public RemoveImagesUserAction(DateTime time, BusinessDocument document, BusinessImage[] images) : base(images.Length > 1 ? "RemoveImages" : "RemoveImage", time)
        {
            Document = document;
            this.images = images;
        }
        #endregion

        #region DocumentUserAction Members

        public override string Description
        {
            get
            {
                // Example with one image whose SafeString path is scan.tif: the RemoveImage text,
                // a space, 'scan.tif', then FromDocument0 formatted with the document name.
                StringBuilder descriptionBuilder = new StringBuilder();
                if (Images.Length > 1)
                {
                    descriptionBuilder.Append(Resources.RemoveImages);
                }
                else
                {
                    descriptionBuilder.Append(Resources.RemoveImage);
                }
                StringBuilder imageBuilder = new StringBuilder();
                foreach (BusinessImage businessImage in Images)
                {
                    // The separator goes before every image except the first, detected by the list
                    // builder still being empty.
                    if (imageBuilder.Length != 0)
                    {
                        imageBuilder.Append(", ");
                    }
                    imageBuilder.AppendFormat("'{0}'", SafeString(businessImage.Path));
                }
                descriptionBuilder.Append(" ").Append(imageBuilder.ToString());

                // FromDocument0 follows the list with no added space, so its resource text must
                // supply any leading spacing.
                descriptionBuilder.AppendFormat(Resources.FromDocument0, SafeString(Document.Model.Name));
                return descriptionBuilder.ToString();
            }
        }
        #endregion

        #region Properties
        public BusinessImage[] Images
        {
            get
            {
                return images;
            }
        }

        public BusinessDocument Document
        {
            get; private set;
        }
        #endregion
    }
}
