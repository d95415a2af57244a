/*
 * Renders an image at a given zoom: ImageView builds a scaled copy once, at construction, and
 * draws it through a native view handle into the control's device context at the control's offset.
 * Because zoom and grey conversion are fixed at construction, ImageControl replaces the view
 * whenever either changes, and the view asks the control to rebuild when its source image raises
 * AngleChanged. DrawImage is an Image that resamples a source with unequal X and Y resolution to
 * square pixels and reports resolutions adjusted to match.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using BELRAVEL.Imaging.Interop;

namespace BELRAVEL.Imaging
{
	using Win32 = BELRAVEL.Interop.Win32;
    /// <summary>
    /// a view of an image
    /// </summary>
    public class ImageView : IDisposable
    {
		#region Data members.

		private Image TheScaledImage;
		private readonly ImageControl TheControl;
        private readonly float scale = 1f;
        private readonly bool scaleToGrey = true;

		#endregion
        #region More public members.

		/// <summary>
		/// the handle of this view
		/// </summary>
		public IntPtr Handle { get; private set; } = IntPtr.Zero;

		/// <summary>
		/// the scaled image 
		/// </summary>
		public Image ScaledImage
		{
			get { return TheScaledImage; }
		}

	    #endregion
        #region Constructor / inner destructor.

		public ImageView(ImageControl Control, Image Image, float scale, bool scaleToGrey) 
		{
			this.Image = Image;
			TheControl = Control;
		    this.scale = scale;
		    this.scaleToGrey = scaleToGrey;

			ImgTrafoPar transform;
			Img.ImgTrafoReset(out transform);

			// Target size is the zoomed size and at least 1 pixel: a 2000-pixel height at zoom
			// 0.189 gives 378.
			transform.FitWidth = Math.Max(1, Convert.ToInt32(Image.Width * scale));
			transform.FitHeight = Math.Max(1, Convert.ToInt32(Image.Height * scale));
		    // With scaleToGrey, 1-bit images are transformed to 8 bits per pixel, so the scaled
		    // copy is grey instead of pure black and white.
		    if (scaleToGrey && Image.BitsPerPixel == 1)
		    {
		        transform.BitsPerPixel = 8;
		    }

			TheScaledImage = new Image();
			Img.ImgDataTransform(TheScaledImage.Handle, Image.Handle, ref transform); 
			Handle = Img.ImgViewCreate(TheScaledImage.Handle);
			// Removed again in Dispose(bool).
			this.Image.AngleChanged += OnAngleChanged;
		}

		/// <summary>
		/// the displayed source image
		/// </summary>
		public Image Image { get; } = null;

	    #endregion
        #region Public methods.

		public void Paint(Graphics graphics, UserControl control) 
		{
			Size offset = TheControl.Offset;
			RectangleF clip = graphics.ClipBounds;
			// The clip is moved into view coordinates by subtracting the offset from its left and
			// top, and widened by one pixel on each side.
			Rectangle clipBounds = Rectangle.FromLTRB(Convert.ToInt32(clip.Left - offset.Width) - 1, 
				Convert.ToInt32(clip.Top - offset.Height) - 1, Convert.ToInt32(clip.Right) + 1, Convert.ToInt32(clip.Bottom) + 1);

			IntPtr dc = graphics.GetHdc();
			// The viewport origin is moved to the offset so the native view draws in its own
			// coordinates; it is reset before the HDC is released.
			Win32.SetViewportOrgEx(dc, offset.Width, offset.Height, 0);
			// The previous map mode is put back only if this call returned a nonzero previous
			// mode.
			int oldMode = Win32.SetMapMode(dc, 1);

			Win32.RECT invalidRect = new Win32.RECT();
			invalidRect.left = Convert.ToInt32(clipBounds.X);
			invalidRect.top = Convert.ToInt32(clipBounds.Y);

			invalidRect.right = Convert.ToInt32(clipBounds.Right);
			invalidRect.bottom = Convert.ToInt32(clipBounds.Bottom);

			Img.ImgViewToWindows(Handle, control.Handle, dc, ref invalidRect); 
		
			if (oldMode != 0) 
				Win32.SetMapMode(dc, oldMode); 
		
			Win32.SetViewportOrgEx(dc, 0, 0, 0);
			// ReleaseHdc must come before the Graphics is used again, since OnPaint goes on to
			// change its transform.
			graphics.ReleaseHdc(dc);
		}

        private void OnAngleChanged(object sender, System.EventArgs e)
        {
            TheControl.RefreshImage(true);
        }

		/// <summary>
		/// destructor
		/// </summary>
        ~ImageView() 
		{
			Dispose(false);
		}

        /// <summary>
        /// dispose the memory in the unmanaged code
        /// </summary>
		public void Dispose() 
		{
			Dispose(true);		
		}

		/// <summary>
		/// Both paths unhook AngleChanged and release the native view; the scaled image is disposed
		/// only on an explicit Dispose, not from the finalizer.
		/// </summary>
		private void Dispose(bool dispose) {
            Image.AngleChanged -= OnAngleChanged;
			if (Handle != IntPtr.Zero) 
				Img.ImgViewUnlink(Handle); 
			Handle = IntPtr.Zero; 
			if (dispose) {
				if (TheScaledImage != null) 
					TheScaledImage.Dispose(); 
				TheScaledImage = null; 
			} 
		} 

		#endregion
	}


	class DrawImage : Image
	{
		private readonly float multiWidthX = 1;
		private readonly float multiWidthY = 1;
		private readonly float multiX = 1;
		private readonly float multiY = 1;

		public DrawImage(Image image)
		{
            InnerImage = image;
            Angle = image.Angle;

            // The lower-resolution axis is stretched: at 200×100 dpi, multiWidthY is 2, so a
            // 1000×500 image becomes 1000×1000.
            if (image.XResolution > image.YResolution)
				multiWidthY = (float)image.XResolution / (float)image.YResolution;
			else
				multiWidthX = (float)image.YResolution / (float)image.XResolution;

			ImgTrafoPar transform;
            Img.ImgTrafoReset(out transform);

            transform.FitWidth = Math.Max(1, Convert.ToInt32(image.Width * multiWidthX));
			transform.FitHeight = Math.Max(1, Convert.ToInt32(image.Height * multiWidthY));

			// The resampled data goes into this object's own handle, while InnerImage keeps the
			// source.
			Img.ImgDataTransform(Handle, image.Handle, ref transform);

			// The multipliers make the reported resolution independent of what the transform
			// stored: YResolution = Round(stored × 100 / stored × 2) = 200 dpi, the same as X.
			multiY = (float)image.YResolution / (float)OriginYResolution * multiWidthY;
			multiX = (float)image.XResolution / (float)OriginXResolution * multiWidthX;
		}

        /// <summary>
        /// when the angle changed
        /// </summary>
        public override void OnAngleChanged()
        {
            // Passes the new angle on to the wrapped source image.
            base.OnAngleChanged();
            if (InnerImage != null) InnerImage.Angle = Angle;
        }

        public override Image RawImage
		{
			get
			{
				return InnerImage;
			}
		}
		public Image InnerImage { get; }

	    public override int YResolution
        {
			get
			{
				int resolutionY = this.GetDataInfo().ResolutionY;
                return Round( resolutionY * multiY );
			}
		}

        public override int XResolution
        {
            get
            {
                int resolutionX = this.GetDataInfo().ResolutionX;
                return Round(resolutionX * multiX);
            }
        }

		/// <summary>
		/// The resolution stored in the resampled data, before the multiplier is applied.
		/// </summary>
		public int OriginYResolution
		{
			get
			{
                return this.GetDataInfo().ResolutionY;
			}
		}
		public int OriginXResolution
		{
			get
			{
				return this.GetDataInfo().ResolutionX;
			}
		}
	}

}
