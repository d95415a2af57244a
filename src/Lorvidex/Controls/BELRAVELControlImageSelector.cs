using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using Lorvidex.Data;
using DrabeTix.Diagnostics.Tracing;
using BELRAVEL;
using BELRAVEL.Data.Xml.Document;
using BELRAVEL.Imaging;
using BusinessImage = Lorvidex.Data.BusinessImage;
using OldImage = BELRAVEL.Imaging.Image;

namespace Lorvidex.Controls
{
    /// <summary>
    /// handles the connection of the BELRAVEL control and an IImage
    /// </summary>
    /// <remarks>
    /// a document has to be activated in the right moment!
    /// </remarks>
    internal class BELRAVELControlImageSelector
    {
        /// <summary>
        /// inits BELRAVELImageSelector with desired BELRAVELControl
        /// </summary>
        /// <param name="control"></param>
        public BELRAVELControlImageSelector(BELRAVELControl control)
        {
            this.control = control;
            trace = TraceManager.GetTracer(MethodInfo.GetCurrentMethod().DeclaringType);
            // A 20 ms tick defers document activation so that a quick run of image changes only
            // activates the last document.
            timer = new DispatcherTimer {Interval = TimeSpan.FromMilliseconds(20)};
        }

        /// <summary>
        /// image in preview state has changed
        /// </summary>
        /// <remarks>
        /// if this is null then SelectedImage of the control has to be displayed
        /// </remarks>
        /// <param name="image">IImage with active PreviewState</param>
        public void OnPreviewImageChanged(BusinessImage image)
        {
            // A preview with no path falls through to the normal display, as a null preview does.
            if (image != null && image.Path != null)
            {
                // don't activate document
                CancelActivateDocument();
                // set page to null
                control.InnerControl.Controller.ActivePage = null;
                // preview
                OldImage image2;
                try
                {
                    image2 = new OldImage(image.Path);
                }
                catch (Exception e)
                {
                    trace.WriteError("BELRAVEL control could not load image " + image.Path, e);
                    return;
                }
                control.InnerControl.ImageControl.Image = image2;
                control.InnerControl.Angle = image.Angle;
            }
            else
            {
                // get normal display
                if (control.SelectedImage != null)
                {
                    // Redisplays the tracked image, which also re-subscribes it to property
                    // changes.
                    OnSelectedImageChanged(currentImage);
                }
                else
                {
                    control.InnerControl.ImageControl.Image = null;
                }
            }
        }


        /// <summary>
        /// image has changed in model
        /// </summary>
        /// <param name="image"></param>
        public void OnSelectedImageChanged(BusinessImage image)
        {
            // Unsubscribe first so a replaced image no longer drives this control; passing the
            // same image again unsubscribes and re-subscribes it once.
            if (currentImage != null)
            {
                currentImage.PropertyChanged -= OnImagePropertyChanged;
            }
            if (image != null)
            {
                image.PropertyChanged += OnImagePropertyChanged;
                if (image.BELRAVELDocument != null)
                {
                    BeginActivateDocument(image.BELRAVELDocument);
                }
                else
                {
                    // With no document and no readable file, the previous image stays displayed.
                    OldImage image2 = null;
                    if (!string.IsNullOrEmpty(image.Path) && File.Exists(image.Path))
                    {
                        try
                        {
                            image2 = new OldImage(image.Path);
                        }
                        catch (Exception e)
                        {
                            trace.WriteError("BELRAVEL control could not load image " + image.Path, e);
                            // On a load failure currentImage is left unchanged, and the new image
                            // stays subscribed.
                            return;
                        }

                        control.InnerControl.ImageControl.Image = image2;
                    }
                }
            }
            else
            {
                control.InnerControl.ImageControl.Image = null;
            }
            // Set last, so that the unsubscribe above always targets the image seen previously.
            currentImage = image;
        }


        /// <summary>
        /// handle "big" events
        /// </summary>
        private void OnImagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var image = sender as BusinessImage;
            if (e.PropertyName == "BELRAVELDocument")
            {
                if (image.BELRAVELDocument != null)
                {
                    BeginActivateDocument(image.BELRAVELDocument);
                }
                else
                {
                    // Clearing the document first makes the fallback show the image file instead
                    // of the old document.
                    control.InnerControl.Controller.Document = null;
                    OnSelectedImageChanged(image);
                }
            }
            if (e.PropertyName == "Angle")
            {
                control.InnerControl.Angle = image.Angle;
            }
            if (e.PropertyName == "Image")
            {
                control.InnerControl.Refresh();
            }
            if (e.PropertyName == "Field")
            {
                OnFieldPropertyChanged("Field");
            }
        }

        /// <summary>
        /// activate document in control
        /// </summary>
        private void OnActivateDocument(object sender, EventArgs e)
        {
            // Skips re-assigning the same document while a page is shown, which would reset the
            // view to the first page.
            if ((currentDocument != null) && ((control.InnerControl.Controller.Document != currentDocument)
                || (control.InnerControl.Controller.ActivePage == null)))
            {
                control.InnerControl.Controller.Document = currentDocument;
                control.InnerControl.Controller.FirstPage();
                if (currentImage != null)
                {
                    control.InnerControl.Angle = currentImage.Angle;
                }
            }
            // Activation runs only once per request; the handler is detached from the timer here.
            CancelActivateDocument();
        }

        /// <summary>
        /// starts activating document
        /// </summary>
        /// <param name="belravelDocument"></param>
        public void BeginActivateDocument(IDocument belravelDocument)
        {
            currentDocument = belravelDocument;
            // Stop and restart the timer so each request waits a full interval from the latest
            // call.
            timer.Stop();
            // Tick is subscribed here and removed in CancelActivateDocument, so only one handler
            // stays attached while activations alternate with cancels.
            timer.Tick += OnActivateDocument;
            timer.Start();
        }

        /// <summary>
        /// cancels activating document
        /// </summary>
        public void CancelActivateDocument()
        {
            // Clearing the document turns any tick that is still queued into a no-op.
            currentDocument = null;
            timer.Stop();
            timer.Tick -= OnActivateDocument;
        }

        /// <summary>
        /// called when fields of current image properties have changed
        /// </summary>
        public event EventHandler FieldPropertyChanged;
        /// <summary>
        /// called when fields of current image properties have changed
        /// </summary>
        /// <param name="propertyName"></param>
        protected void OnFieldPropertyChanged(string propertyName)
        {
            if (FieldPropertyChanged != null)
            {
                FieldPropertyChanged(this, new EventArgs());
            }
        }


        /// <summary>
        /// holds the BELRAVEL control
        /// </summary>
        private BELRAVELControl control;

        /// <summary>
        /// currently displayed image
        /// </summary>
        private BusinessImage currentImage;

        /// <summary>
        /// currently displayed document
        /// </summary>
        private IDocument currentDocument;

        /// <summary>
        /// timer used to start document activation
        /// </summary>
        private DispatcherTimer timer;
        /// <summary>
        /// The trace object for the BELRAVEL control class.
        /// </summary>
        private readonly ITrace trace;
    }
}
