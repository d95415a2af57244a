/*
 * Keeps three selection scopes consistent with each other: field, image and document, each
 * injected by Unity under a named registration. Selecting a field selects its document and its
 * image, and selecting an image selects its document. A document change adjusts the image and
 * field selections, then asks the affected roots and documents to refresh their selected-item
 * state. Every change the connector makes is done by setting IsSelected on a business item.
 * Handlers are attached in the constructor and detached in the finalizer.
 */
using System;
using Microsoft.Practices.Unity;

namespace Lorvidex.Data
{
    public class SelectionScopeConnector : ISelectionScopeConnector
    {
        #region Fields

        private readonly ISelectionScope imageScope;

        #endregion

        #region Properties

        public ISelectionScope FieldScope { get; private set; }

        public ISelectionScope ImageScope
        {
            get { return imageScope; }
        }

        public ISelectionScope DocumentScope { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// The Dependency attributes select named registrations, so the container must register
        /// ISelectionScope under all three names.
        /// </summary>
        public SelectionScopeConnector([Dependency("FieldSelectionScope")] ISelectionScope fieldScope, 
            [Dependency("ImageSelectionScope")] ISelectionScope imageScope,
            [Dependency("DocumentSelectionScope")] ISelectionScope documentScope)
        {
            FieldScope = fieldScope;
            this.imageScope = imageScope;
            DocumentScope = documentScope;
            
            this.imageScope.SelectedItemChanged += ImageSelectedItemChanged;
            DocumentScope.SelectedItemChanged += DocumentSelectedItemChanged;
            FieldScope.SelectedItemChanged += FieldSelectedItemChanged;
        }

        #endregion

        #region Destructor
        ~SelectionScopeConnector()
        {
            imageScope.SelectedItemChanged -= ImageSelectedItemChanged;
            DocumentScope.SelectedItemChanged -= DocumentSelectedItemChanged;
            FieldScope.SelectedItemChanged -= FieldSelectedItemChanged;
        }
        #endregion

        #region Interface methods
        /// <summary>
        /// Clears the field, then the image, then the document selection. Each step acts only when
        /// its scope holds an item of the expected type.
        /// </summary>
        public void DeselectAll()
        {
            DeselectedField();
            DeselectedImage();
            DeselectedDocument();
        }

        /// <summary>
        /// Selects the document's first field, or clears the field selection when the document has
        /// no fields.
        /// </summary>
        public void RefreshFieldSelection(BusinessDocument document)
        {
            if (document.Fields.Count > 0)
            {
                document.Fields[0].IsSelected = true;
            }
            else
            {
                DeselectedField();
            }
        }
        #endregion

        #region Helper methods

        /// <summary>
        /// Returns false when nothing is selected or the selection is not a BusinessImage.
        /// Otherwise it compares the image's document with the given document using Equals.
        /// </summary>
        protected bool IsSelectedImageFromDocument(BusinessDocument document)
        {
            BusinessImage businessImage = imageScope.SelectedItem as BusinessImage;
            if (businessImage == null)
            {
                return false;
            }
            else
            {
                return businessImage.Document.Equals(document);
            }
        }

        protected bool IsSelectedFieldFromDocument(BusinessDocument document)
        {
            BusinessField field = FieldScope.SelectedItem as BusinessField;
            if (field == null)
            {
                return false;
            }
            else
            {
                return field.Document.Equals(document);
            }
        }

        /// <summary>
        /// Deselecting means clearing IsSelected on the currently selected item. Nothing happens
        /// when the scope is empty or holds an item of another type.
        /// </summary>
        protected void DeselectedImage()
        {
            BusinessImage businessImage = imageScope.SelectedItem as BusinessImage;
            if (businessImage != null)
            {
                businessImage.IsSelected = false;
            }
        }

        protected void DeselectedField()
        {
            BusinessField field = FieldScope.SelectedItem as BusinessField;
            if (field != null)
            {
                field.IsSelected = false;
            }
        }

        protected void DeselectedDocument()
        {
            BusinessDocument document = DocumentScope.SelectedItem as BusinessDocument;
            if (document != null)
            {
                document.IsSelected = false;
            }
        }

        #endregion

        #region Event handlers
        /// <summary>
        /// When a document becomes selected and the selected image belongs elsewhere, there are two
        /// cases. If the document's first focusable field is missing or has no image, the
        /// document's first image is selected; otherwise the image selection is cleared. Clearing
        /// the document selection clears both the image and the field selection. A selected field
        /// from another document is cleared. Last, the roots of both the previous and the new
        /// document refresh their selected document.
        /// </summary>
        private void DocumentSelectedItemChanged(object sender, SelectionScopeChangedEventArgs e)
        {
            BusinessDocument previousSelection = e.PreviousSelection as BusinessDocument;
            BusinessDocument newSelection = e.NewSelection as BusinessDocument;
            
            if (newSelection != null && !IsSelectedImageFromDocument(newSelection))
            {
                BusinessField field = newSelection.GetFirstFocusableField();
                if (field == null || field.Image == null)
                {
                    // Requires the newly selected document to have at least one image, because
                    // Images[0] is read without a count check.
                    newSelection.Images[0].IsSelected = true;
                }
                else
                {
                    DeselectedImage();
                }
            }
            else if (newSelection == null && previousSelection != null)
            {
                DeselectedImage();
            }

            if (newSelection != null && !IsSelectedFieldFromDocument(newSelection))
            {
                DeselectedField();
            }

            if (newSelection == null)
            {
                DeselectedField();
            }

			// Both roots are refreshed so that two documents under different roots each update;
			// when they share one root, it is refreshed twice.
			if (previousSelection != null)
			{
				previousSelection.Root.ForceSelectedDocumentUpdate();
			}

			if (newSelection != null)
			{
				newSelection.Root.ForceSelectedDocumentUpdate();
			}
        }

        /// <summary>
        /// Selecting an image also selects its owning document. Then the previous image's document
        /// and the new image's document update their selected image, in that order.
        /// </summary>
        private void ImageSelectedItemChanged(object sender, SelectionScopeChangedEventArgs e)
        {
            BusinessImage newSelection = e.NewSelection as BusinessImage;
            if (newSelection != null)
            {
                newSelection.Document.IsSelected = true;
            }

            BusinessImage previousSelection = e.PreviousSelection as BusinessImage;
            if (previousSelection != null)
            {
                previousSelection.Document.ForceSelectedImageUpdate();
            }

            if (newSelection != null)
            {
                newSelection.Document.ForceSelectedImageUpdate();
            }
        }

        /// <summary>
        /// Selecting a field selects its document and, if the field has one, its image. The
        /// previous field gets a "Value" change notification only when the selection is cleared,
        /// not when it moves to another field.
        /// </summary>
        private void FieldSelectedItemChanged(object sender, SelectionScopeChangedEventArgs e)
        {
            BusinessField newSelection = e.NewSelection as BusinessField;
            if (newSelection != null)
            {
                newSelection.Document.IsSelected = true;
                if (newSelection.Image != null)
                {
                    newSelection.Image.IsSelected = true;
                }
            }
            else
            {
                BusinessField previousSelection = e.PreviousSelection as BusinessField;
                if (previousSelection != null)
                {
                    previousSelection.SendPropertyChanged("Value");
                }
            }
        }

        #endregion
    }
}
