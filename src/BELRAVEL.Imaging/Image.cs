using System;
using System.IO;

using BELRAVEL.Imaging.Interop;

namespace BELRAVEL.Imaging
{
    /// <summary>
    /// Owns one native image data handle and releases it through Close, Dispose or the finalizer.
    /// Angle records the right-angle rotation already applied to the pixel data. The coordinate
    /// mappings use it to get back to the image as loaded.
    /// </summary>
    public class Image : IDisposable
    {
        private int RotatedAngle;
        internal string Path;

        public IntPtr Handle { get; private set; } = IntPtr.Zero;

        /// <summary>
        /// Initialize a new instance 
        /// </summary>
        /// <param name="handle">Image handle</param>
        public Image(IntPtr handle)
        {
            Handle = handle;
            AssertValid();
        }

        /// <summary>
        /// Initialize a new instance 
        /// </summary>
        /// <param name="file">Image file object</param>
        public Image(ImageFile file) : this()
        {
            // this() has already created a new empty handle; the file is only attached here, not
            // loaded.
            ImageFile = file;
        }

        /// <summary>
        /// Initialize a new instance 
        /// </summary>
        public Image()
        {
            new Img();
            Handle = Img.ImgDataCreate();
            AssertValid();
        }

        /// <summary>
        /// Initialize a new instance 
        /// </summary>
        public Image(string FileName)
        {
            Load(FileName);
        }

        /// <summary>
        /// Initialize a new instance from stream
        /// </summary>
        /// <param name="Stream">Stream with image</param>
        public Image(Stream Stream)
        {
            Load(Stream);
        }

        /// <summary>
        /// Initialize a new instance from byte array
        /// </summary>
        /// <param name="data">Image data</param>
        public Image(byte[] data)
        {
            Load(data);
        }

        /// <summary>
        /// Image file
        /// </summary>
        public ImageFile ImageFile { get; private set; }

        /// <summary>
        /// Path to image file
        /// </summary>
        public string FileName => Path;

        /// <summary>
        /// Load image from file
        /// </summary>
        /// <param name="FileName">Path to file</param>
        public void Load(string FileName)
        {
            // Any handle held before is released first; if loading then fails, this instance is
            // left without a handle.
            Close();
            ImageFile file = new ImageFile(FileName);
            Image taken = file.GetImage(0);
            // The handle is taken over from the temporary image and that image's fields are
            // cleared. Without this, its Close or finalizer would unlink the handle now owned
            // here.
            Handle = taken.Handle;
            Path = taken.Path;
            ImageFile = taken.ImageFile;
            taken.ImageFile = null;
            taken.Handle = IntPtr.Zero;
            taken.Path = null;
        }

        /// <summary>
        /// Load image from byte array
        /// </summary>
        public void Load(byte[] data)
        {
            // MemoryStream uses the array without copying it; a null array throws
            // ArgumentNullException.
            MemoryStream stream = new MemoryStream(data);
            Load(stream);
        }

        /// <summary>
        /// Load image from stream
        /// </summary>
        public void Load(Stream Stream)
        {
            Close();
            ImageFile file = new ImageFile(Stream);
            Image taken = file.GetImage(0);
            // Unlike Load(string), this does not take over ImageFile; an earlier one is dropped,
            // so Save writes the pixel data loaded here.
            Handle = taken.Handle;
            Path = taken.Path;
            ImageFile = null;
            taken.Handle = IntPtr.Zero;
            taken.Path = null;
        }

        /// <summary>
        /// Save image to TIFF file
        /// </summary>
        /// <param name="fileName">Target file</param>
        public void Save(string fileName)
        {
            AssertValid();

            // With exactly one page in the source file, saving is delegated to ImageFile.
            // Otherwise the current pixel data is written as TIFF through the driver.
            if (ImageFile != null && ImageFile.Count == 1)
            {
                ImageFile.Save(fileName);
            }
            else
            {
                IntPtr fileHandle = Img.ImgFileOpen(fileName, "w", "TIFF");
                // A zero handle means the open failed and is reported as FileNotFoundException
                // without the driver's error code.
                if (fileHandle == IntPtr.Zero)
                {
                    throw new FileNotFoundException();
                }

                // A non-zero handle can still carry an error; it is unlinked before the error is
                // thrown.
                int errorCode = Img.ImgFileGetLastError(fileHandle);
                if (errorCode != 0)
                {
                    Img.ImgFileUnlink(fileHandle);
                    ImageFileException.ThrowException(errorCode);
                }
                SetCompression(fileHandle);
                // ImgFileWrite returns 0 on failure; the helper reads the error and closes the
                // handle before throwing.
                if (Img.ImgFileWrite(fileHandle, Handle) == 0)
                {
                    ImageFileException.UnlinkFileHandleAndThrowException(fileHandle);
                }
                // Reached only after a successful write; the failure paths release the handle
                // themselves.
                Img.ImgFileClose(fileHandle);
            }
        }

        /// <summary>
        /// Save image to stream
        /// </summary>
        /// <param name="stream">Stream to save into</param>
        public void Save(Stream stream)
        {
            AssertValid();
            if (ImageFile != null && ImageFile.Count == 1)
            {
                ImageFile.Save(stream);
            }
            else
            {
                // Checked before any driver handle is opened, so nothing needs releasing.
                if (!stream.CanWrite)
                {
                    throw new ArgumentException();
                }
                // Opened with mode "wm"; the TIFF is read back through ImgFileGetBuffer instead of
                // from disk.
                IntPtr fileHandle = Img.ImgFileOpen(FileName, "wm", "TIFF");
                if (fileHandle == IntPtr.Zero)
                {
                    throw new OutOfMemoryException();
                }

                int errorCode = Img.ImgFileGetLastError(fileHandle);
                if (errorCode != 0)
                {
                    Img.ImgFileUnlink(fileHandle);
                    ImageFileException.ThrowException(errorCode);
                }
                SetCompression(fileHandle);
                if (Img.ImgFileWrite(fileHandle, Handle) == 0)
                {
                    ImageFileException.UnlinkFileHandleAndThrowException(fileHandle);
                }
                ImgFileBuffer ThisImgFileBuffer = new ImgFileBuffer();
                if (Img.ImgFileGetBuffer(fileHandle, ref ThisImgFileBuffer) == 0)
                {
                    ImageFileException.UnlinkFileHandleAndThrowException(fileHandle);
                }
                // The bytes are copied out before ImgFileUnlink releases the handle the buffer
                // came from. Convert.ToInt32 throws OverflowException for a length above
                // int.MaxValue.
                byte[] Contents = new byte[ThisImgFileBuffer.Length];
                System.Runtime.InteropServices.Marshal.Copy(ThisImgFileBuffer.Buffer, Contents, 0, Convert.ToInt32(ThisImgFileBuffer.Length));
                stream.Write(Contents, 0, Contents.Length);
                Img.ImgFileUnlink(fileHandle);
            }
        }

        /// <summary>
        /// Raw image data of rotated image
        /// </summary>
        public virtual Image RawImage => this;

        /// <summary>
        /// Resolution in X direction
        /// </summary>
        public virtual int XResolution => GetDataInfo().ResolutionX;

        /// <summary>
        /// Resolution in Y direction
        /// </summary>
        public virtual int YResolution => GetDataInfo().ResolutionY;

        /// <summary>
        /// Image width
        /// </summary>
        public int Width => GetDataInfo().Width;

        /// <summary>
        /// Image height
        /// </summary>
        public int Height => GetDataInfo().Height;

        /// <summary>
        /// Image size
        /// </summary>
        public System.Drawing.Size Size
        {
            get
            {
                var Info = GetDataInfo();
                return new System.Drawing.Size(Info.Width, Info.Height);
            }
        }

        /// <summary>
        /// Gets width of real image (before rotation)
        /// </summary>
        public int OriginWidth => OriginSize.Width;

        /// <summary>
        /// Gets height of real image (before rotation)
        /// </summary>
        public int OriginHeight => OriginSize.Height;

        /// <summary>
        /// Gets size of real image (before rotation)
        /// </summary>
        public System.Drawing.Size OriginSize
        {
            get
            {
                // Maps the four corners back by -Angle around the center and takes their bounding
                // box. Example: a 100x50 image at Angle 90 has centered corners (-50,25) to
                // (-50,-25). These map to x in -25..25 and y in -50..50, giving 50x100.
                System.Drawing.Size SizeImage = Size;
                System.Drawing.Point LeftTop = GetCenteredOrigin(SizeImage, new System.Drawing.Point(0, 0));
                System.Drawing.Point RightTop = GetCenteredOrigin(SizeImage, new System.Drawing.Point(SizeImage.Width, 0));
                System.Drawing.Point RightBottom = GetCenteredOrigin(SizeImage, new System.Drawing.Point(SizeImage.Width, SizeImage.Height));
                System.Drawing.Point LeftBottom = GetCenteredOrigin(SizeImage, new System.Drawing.Point(0, SizeImage.Height));
                LeftTop = Transform(-Angle, LeftTop);
                RightTop = Transform(-Angle, RightTop);
                RightBottom = Transform(-Angle, RightBottom);
                LeftBottom = Transform(-Angle, LeftBottom);
                int MinX0 = Math.Min(LeftTop.X, RightTop.X);
                int MinX1 = Math.Min(RightBottom.X, LeftBottom.X);
                int MinX = Math.Min(MinX0, MinX1);
                int MaxX0 = Math.Max(LeftTop.X, RightTop.X);
                int MaxX1 = Math.Max(RightBottom.X, LeftBottom.X);
                int MaxX = Math.Max(MaxX0, MaxX1);
                int MinY0 = Math.Min(LeftTop.Y, RightTop.Y);
                int MinY1 = Math.Min(RightBottom.Y, LeftBottom.Y);
                int MinY = Math.Min(MinY0, MinY1);
                int MaxY0 = Math.Max(LeftTop.Y, RightTop.Y);
                int MaxY1 = Math.Max(RightBottom.Y, LeftBottom.Y);
                int MaxY = Math.Max(MaxY0, MaxY1);
                // Adding absolute values equals max minus min because the corners lie on both
                // sides of the center.
                int SizeX = Math.Abs(MinX) + Math.Abs(MaxX);
                int SizeY = Math.Abs(MinY) + Math.Abs(MaxY);
                return new System.Drawing.Size(SizeX, SizeY);
            }
        }
        /// <summary>
        /// Gets Bits per pixel
        /// </summary>
        public int BitsPerPixel => GetDataInfo().BitsPerPixel;

        /// <summary>
        /// Convert pixel to english
        /// </summary>
        /// <param name="Pixel">Value to convert</param>
        public int PixelToEnglish(int Pixel)
        {
            // Single values always use XResolution; the Point and Rectangle overloads use
            // YResolution for vertical values.
            return PixelToEnglish(Pixel, XResolution);
        }

        /// <summary>
        /// Convert pixel to english
        /// </summary>
        /// <param name="Pixel">Value to convert</param>
        /// <param name="Resolution">Resolution</param>
        public int PixelToEnglish(int Pixel, int Resolution)
        {
            double ValuePixel = Convert.ToDouble(Pixel);
            // 100 units per inch makes one English unit a hundredth of an inch: 300 pixels at 300
            // dpi give 100.
            double CalculationInEnglish = 100;        // english units per inch
            double ResolutionXForDouble = Convert.ToDouble(Resolution);
            // A Resolution of 0 gives infinity or NaN, which Round turns into an
            // OverflowException.
            double valueX = ValuePixel * CalculationInEnglish / ResolutionXForDouble;
            return Round(valueX);
        }

        /// <summary>
        /// Convert pixel to metric
        /// </summary>
        /// <param name="Pixel">Value to convert</param>
        public int PixelToMetric(int Pixel)
        {
            return PixelToMetric(Pixel, XResolution);
        }

        /// <summary>
        /// Convert pixel to metric
        /// </summary>
        /// <param name="Pixel">Value to convert</param>
        /// <param name="Resolution">Resolution</param>
        public int PixelToMetric(int Pixel, int Resolution)
        {
            double ValuePixel = Convert.ToDouble(Pixel);
            // 254 units per inch makes one metric unit a tenth of a millimetre: 300 pixels at 300
            // dpi give 254.
            double CalculationInMetric = 254;         // metric units per inch
            double ResolutionXForDouble = Convert.ToDouble(Resolution);
            double valueX = ValuePixel * CalculationInMetric / ResolutionXForDouble;
            return Round(valueX);
        }

        /// <summary>
        /// Convert pixel to metric
        /// </summary>
        /// <param name="Pixel">Value to convert</param>
        public System.Drawing.Point PixelToMetric(System.Drawing.Point Pixel)
        {
            return new System.Drawing.Point(PixelToMetric(Pixel.X, XResolution), PixelToMetric(Pixel.Y, YResolution));
        }

        /// <summary>
        /// Convert pixel to english
        /// </summary>
        /// <param name="Pixel">Value to convert</param>
        public System.Drawing.Point PixelToEnglish(System.Drawing.Point Pixel)
        {
            return new System.Drawing.Point(PixelToEnglish(Pixel.X, XResolution), PixelToEnglish(Pixel.Y, YResolution));
        }

        /// <summary>
        /// Convert pixel to metric
        /// </summary>
        /// <param name="Pixel">Value to convert</param>
        public System.Drawing.Rectangle PixelToMetric(System.Drawing.Rectangle Pixel)
        {
            System.Drawing.Rectangle TheRectangle = new System.Drawing.Rectangle();
            TheRectangle.X = PixelToMetric(Pixel.Left, XResolution);
            TheRectangle.Y = PixelToMetric(Pixel.Top, YResolution);
            // Width is converted on its own rather than from Right, so after rounding X plus Width
            // can differ by one from the converted right edge.
            TheRectangle.Width = PixelToMetric(Pixel.Width, XResolution);
            TheRectangle.Height = PixelToMetric(Pixel.Height, YResolution);
            return TheRectangle;
        }

        /// <summary>
        /// Convert pixel to english
        /// </summary>
        /// <param name="Pixel">Value to convert</param>
        public System.Drawing.Rectangle PixelToEnglish(System.Drawing.Rectangle Pixel)
        {
            System.Drawing.Rectangle TheRectangle = new System.Drawing.Rectangle();
            TheRectangle.X = PixelToEnglish(Pixel.Left, XResolution);
            TheRectangle.Y = PixelToEnglish(Pixel.Top, YResolution);
            TheRectangle.Width = PixelToEnglish(Pixel.Width, XResolution);
            TheRectangle.Height = PixelToEnglish(Pixel.Height, YResolution);
            return TheRectangle;
        }

        /// <summary>
        /// Convert english to pixels
        /// </summary>
        /// <param name="english">Value to convert</param>
        public int EnglishToPixel(int english)
        {
            return EnglishToPixel(english, XResolution);
        }

        /// <summary>
        /// Convert english to pixels
        /// </summary>
        /// <param name="english">Value to convert</param>
        /// <param name="Resolution">Resolution</param>
        public int EnglishToPixel(int english, int Resolution)
        {
            double ValueEnglish = Convert.ToDouble(english);
            double CalculationInEnglish = 100;        // english units per inch
            double ResolutionXForDouble = Convert.ToDouble(Resolution);
            // Example: 100 English units at 200 dpi give 200 pixels.
            double valueX = ValueEnglish * ResolutionXForDouble / CalculationInEnglish;
            return Round(valueX);
        }

        /// <summary>
        /// Convert metric to pixels
        /// </summary>
        /// <param name="metric">Value to convert</param>
        public int MetricToPixel(int metric)
        {
            return MetricToPixel(metric, XResolution);
        }

        /// <summary>
        /// Convert metric to pixels
        /// </summary>
        /// <param name="metric">Value to convert</param>
        /// <param name="Resolution">Resolution</param>
        public int MetricToPixel(int metric, int Resolution)
        {
            double ValueMetric = Convert.ToDouble(metric);
            double CalculationInMetric = 254;         // metric units per inch
            double ResolutionXForDouble = Convert.ToDouble(Resolution);
            // Example: 254 metric units at 300 dpi give 300 pixels.
            double valueX = ValueMetric * ResolutionXForDouble / CalculationInMetric;
            return Round(valueX);
        }

        /// <summary>
        /// Convert english to pixels
        /// </summary>
        /// <param name="english">Value to convert</param>
        public System.Drawing.Point EnglishToPixel(System.Drawing.Point english)
        {
            return new System.Drawing.Point(EnglishToPixel(english.X, XResolution), EnglishToPixel(english.Y, YResolution));
        }

        /// <summary>
        /// Convert English to pixels
        /// </summary>
        /// <param name="english">Value to convert</param>
        public System.Drawing.Rectangle EnglishToPixel(System.Drawing.Rectangle english)
        {
            System.Drawing.Rectangle TheRectangle = new System.Drawing.Rectangle();
            TheRectangle.X = EnglishToPixel(english.Left, XResolution);
            TheRectangle.Y = EnglishToPixel(english.Top, YResolution);
            TheRectangle.Width = EnglishToPixel(english.Width, XResolution);
            TheRectangle.Height = EnglishToPixel(english.Height, YResolution);
            return TheRectangle;
        }

        /// <summary>
        /// Convert metric to pixel
        /// </summary>
        /// <param name="metric">Value to convert</param>
        public System.Drawing.Point MetricToPixel(System.Drawing.Point metric)
        {
            return new System.Drawing.Point(MetricToPixel(metric.X, XResolution), MetricToPixel(metric.Y, YResolution));
        }

        /// <summary>
        /// Convert metric to pixel
        /// </summary>
        /// <param name="metric">Value to convert</param>
        public System.Drawing.Rectangle MetricToPixel(System.Drawing.Rectangle metric)
        {
            System.Drawing.Rectangle TheRectangle = new System.Drawing.Rectangle();
            TheRectangle.X = MetricToPixel(metric.Left, XResolution);
            TheRectangle.Y = MetricToPixel(metric.Top, YResolution);
            TheRectangle.Width = MetricToPixel(metric.Width, XResolution);
            TheRectangle.Height = MetricToPixel(metric.Height, YResolution);
            return TheRectangle;
        }

        /// <summary>
        /// Transform Pixel coordinate in coordinate of image made before rotation
        /// </summary>
        /// <param name="Pixel">Coordinates to transform</param>
        public System.Drawing.Point TransformToOrigin(System.Drawing.Point Pixel)
        {
            // Example: a 100x50 image at Angle 90 has an origin size of 50x100. Its point (0,0)
            // centers to (-50,25), rotates to (-25,-50) and lands at (0,100) of the unrotated
            // image.
            System.Drawing.Point CenteredPoint = GetCenteredOrigin(Size, Pixel);
            System.Drawing.Point UncenterdPoint = Transform(-Angle, CenteredPoint);
            return GetLeftTopOrigin(OriginSize, UncenterdPoint);
        }

        /// <summary>
        /// Transform Pixel rectangle in rectangle of image made before rotation
        /// </summary>
        /// <param name="Pixel">Rectangle to transform</param>
        public System.Drawing.Rectangle TransformToOrigin(System.Drawing.Rectangle Pixel)
        {
            // Only the two stored corners are mapped, and Rect rebuilds the result from them.
            // After a rotation they may no longer be the top-left and bottom-right.
            Rect Rect = new Rect(Pixel);
            System.Drawing.Point LeftTop = Rect.LeftTop;
            System.Drawing.Point RightBottom = Rect.RightBottom;
            Rect.LeftTop = TransformToOrigin(LeftTop);
            Rect.RightBottom = TransformToOrigin(RightBottom);
            return Rect.Rectangle;
        }

        /// <summary>
        /// Transform Pixel in coordinate of complete image made after final rotation
        /// </summary>
        /// <param name="Pixel">Coordinate</param>
        public System.Drawing.Point TransformToRotated(System.Drawing.Point Pixel)
        {
            // Opposite direction to TransformToOrigin: centered on OriginSize, rotated by +Angle,
            // re-anchored on the current Size.
            System.Drawing.Point NotRotatedPoint = GetCenteredOrigin(OriginSize, Pixel);
            System.Drawing.Point RotatedPoint = Transform(Angle, NotRotatedPoint);
            return GetLeftTopOrigin(Size, RotatedPoint);
        }

        /// <summary>
        /// Transform rectangle in rectangle in coordinate of complete image made after final final rotation
        /// </summary>
        /// <param name="Pixel">Rectangle</param>
        public System.Drawing.Rectangle TransformToRotated(System.Drawing.Rectangle Pixel)
        {
            Rect Rect = new Rect(Pixel);
            System.Drawing.Point LeftTop = Rect.LeftTop;
            System.Drawing.Point RightBottom = Rect.RightBottom;
            Rect.LeftTop = TransformToRotated(LeftTop);
            Rect.RightBottom = TransformToRotated(RightBottom);
            return Rect.Rectangle;
        }

        /// <summary>
        /// Transform image by given corners
        /// </summary>
        /// <param name="corners">Corners</param>
        public Image TransformToCorners(System.Drawing.Point[] corners)
        {
            // corners needs at least four points. Indices 0 to 3 follow the order used by Cut and
            // Angle: top-left, top-right, bottom-right, bottom-left.
            Img.ImgTrafoReset(out ImgTrafoPar par);
            Img.ImgTrafoSetCorner(ref par, 0, corners[0].X, corners[0].Y);
            Img.ImgTrafoSetCorner(ref par, 1, corners[1].X, corners[1].Y);
            Img.ImgTrafoSetCorner(ref par, 2, corners[2].X, corners[2].Y);
            Img.ImgTrafoSetCorner(ref par, 3, corners[3].X, corners[3].Y);
            Image res = new Image();
            // Driver errors from the transform are raised by the AssertValid calls on both
            // handles. The result copies Path and Angle without rotating again, and this image is
            // unchanged.
            Img.ImgDataTransform(res.Handle, Handle, ref par);
            AssertValid();
            res.AssertValid();
            res.Path = Path;
            res.RotatedAngle = Angle;
            return res;
        }

        public int Angle
        {
            get => RotatedAngle;
            set
            {
                AssertValid();
                int XResolution = this.XResolution;
                int YResolution = this.YResolution;

                // Only multiples of 90 are accepted; 45 throws ArgumentException before any driver
                // call.
                if (value % 90 != 0)
                    throw new ArgumentException(ResourceString.Load(this, "Image.WrongAngle"), nameof(Angle));

                // newangle, the stored value, drops one full turn at ±360, while normalizeAngle
                // drops it only beyond ±360. Setting 360 from 0 therefore rotates by 360 and
                // stores 0; setting 450 rotates by 90 and stores 90.
                int newangle = value;
                int normalizeAngle = value;
                if (newangle >= 360)
                {
                    newangle -= 360;
                }
                if (newangle <= -360)
                {
                    newangle += 360;
                }
                if (normalizeAngle > 360)
                {
                    normalizeAngle -= 360;
                }
                if (normalizeAngle < -360)
                {
                    normalizeAngle += 360;
                }

                // The pixel data already carries RotatedAngle, so the driver is given only the
                // difference. Going from 90 to 270 rotates by 180.
                int difference = normalizeAngle - RotatedAngle;

                // Corners are inclusive pixel indices, so the last column is Width-1. The floor of
                // 1 keeps a 1-pixel image from collapsing all four corners onto (0,0).
                int WidthM1 = Math.Max(Width - 1, 1);
                int HeightM1 = Math.Max(Height - 1, 1);

                Img.ImgTrafoReset(out ImgTrafoPar par);
                par.RotAngle = difference;
                Img.ImgTrafoSetCorner(ref par, 0, 0, 0);
                Img.ImgTrafoSetCorner(ref par, 1, WidthM1, 0);
                Img.ImgTrafoSetCorner(ref par, 2, WidthM1, HeightM1);
                Img.ImgTrafoSetCorner(ref par, 3, 0, HeightM1);
                Image newimage = new Image();
                Img.ImgDataTransform(newimage.Handle, Handle, ref par);
                AssertValid();
                newimage.AssertValid();
                // The old handle is unlinked only after both handles passed AssertValid, so a
                // failed rotation leaves this image as it was. Clearing newimage.Handle stops its
                // finalizer from unlinking the handle taken over here.
                Img.ImgDataUnlink(Handle);
                Handle = newimage.Handle;
                newimage.Handle = IntPtr.Zero;
                // Stored before the event is raised, so handlers read the new angle.
                RotatedAngle = newangle;
                OnAngleChanged();
            }
        }

        /// <summary>
        /// Cut image
        /// </summary>
        /// <param name="Rect">cutting area</param>
        public Image Cut(System.Drawing.Rectangle Rect)
        {
            AssertValid();
            // Corners are inclusive, so a width of 10 at left 5 ends at 14. The extent is capped
            // at the image size: Rect.Width 200 on a 100-pixel image ends at Left+99.
            int maxx = Rect.Left + Math.Min(Width - 1, Rect.Width - 1);
            int maxy = Rect.Top + Math.Min(Height - 1, Rect.Height - 1);
            Img.ImgTrafoReset(out ImgTrafoPar par);
            Img.ImgTrafoSetCorner(ref par, 0, Rect.Left, Rect.Top);
            Img.ImgTrafoSetCorner(ref par, 1, maxx, Rect.Top);
            Img.ImgTrafoSetCorner(ref par, 2, maxx, maxy);
            Img.ImgTrafoSetCorner(ref par, 3, Rect.Left, maxy);
            Image Cut = new Image();
            Cut.AssertValid();
            Img.ImgDataTransform(Cut.Handle, Handle, ref par);
            Cut.AssertValid();
            AssertValid();
            // Copies Path and Angle; the cut is not rotated again.
            Cut.Path = Path;
            Cut.RotatedAngle = Angle;
            return Cut;
        }

        /// <summary>
        /// Assert if this object is valid.
        /// </summary>
        public void AssertValid()
        {
            // 11 is ImgData_E_NoHandle. A non-zero handle is then checked for the driver's last
            // error on it.
            if (Handle == IntPtr.Zero)
                ImageException.ThrowException(11);
            int Err = Img.ImgDataGetLastError(Handle);
            if (Err != 0)
                ImageException.ThrowException(Err);
        }

        /// <summary>
        /// Is triggered if angle has changed
        /// </summary>
        public event EventHandler AngleChanged;

        /// <summary>
        /// Triggers event AngleChanged
        /// </summary>
        public virtual void OnAngleChanged()
        {
            // Raised with EventArgs.Empty by the Angle setter after each completed rotation.
            if (AngleChanged != null)
                AngleChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Releases the handle if neither Dispose nor Close was called.
        /// </summary>
        ~Image()
        {
            Close();
        }

        #region IDisposable Members

        /// <summary>
        /// Dispose does not suppress finalization, so the finalizer still runs Close. It then finds
        /// Handle zero and unlinks nothing.
        /// </summary>
        public void Dispose()
        {
            Close();
        }

        public void Close()
        {
            // Only Path and the handle are cleared; ImageFile keeps its value.
            Path = null;

            if (Handle != IntPtr.Zero)
            {
                Img.ImgDataUnlink(Handle);
                Handle = IntPtr.Zero;
            }
        }

        #endregion

        #region Details...

        /// <summary>
        /// Get image properties
        /// </summary>
        internal ImgDataInfo GetDataInfo()
        {
            // Fields are zeroed before the query, and AssertValid runs after it so driver errors
            // from the query surface as ImageException.
            AssertValid();
            ImgDataInfo ThisDataInfo = new ImgDataInfo();
            ThisDataInfo.BitsPerPixel = 0;
            ThisDataInfo.Height = 0;
            ThisDataInfo.Width = 0;
            ThisDataInfo.ResolutionY = 0;
            ThisDataInfo.ResolutionX = 0;
            ThisDataInfo.Preference = 0;
            Img.ImgDataGetInfo(Handle, ref ThisDataInfo);
            AssertValid();
            return ThisDataInfo;
        }

        /// <summary>
        /// Rounds value. 0.49999->0 0.5->1
        /// </summary>
        /// <param name="x">Value to round</param>
        protected int Round(double x)
        {
            // Convert.ToInt32 throws OverflowException for NaN or values outside the int range.
            return Convert.ToInt32(x);
        }

        private System.Drawing.Point GetCenteredOrigin(System.Drawing.Size SizeImage, System.Drawing.Point Point)
        {
            // Moves the origin to the image center with y pointing up; Width/2 uses integer
            // division. In a 100x50 image, (0,0) becomes (-50,25) and (100,50) becomes (50,-25).
            return new System.Drawing.Point(-SizeImage.Width / 2 + Point.X, SizeImage.Height / 2 - Point.Y);
        }

        private System.Drawing.Point GetLeftTopOrigin(System.Drawing.Size SizeImage, System.Drawing.Point Point)
        {
            // Inverse of GetCenteredOrigin for the same size: (-50,25) in a 100x50 image returns
            // to (0,0).
            return new System.Drawing.Point(SizeImage.Width / 2 + Point.X, -(Point.Y - SizeImage.Height / 2));
        }

        /// <summary>
        /// Rotates a centered point by Angle degrees. The truncated Pi leaves cos(90°) near 4.5e-11
        /// rather than 0, which Round removes for multiples of 90.
        /// </summary>
        private System.Drawing.Point Transform(int Angle, System.Drawing.Point CenteredPoint)
        {
            double Pi = 3.1415926535;
            double AngleInDegrees = Convert.ToDouble(Angle) * Pi / 180;
            double x = Convert.ToDouble(CenteredPoint.X);
            double y = Convert.ToDouble(CenteredPoint.Y);
            double Cos = Math.Cos(AngleInDegrees);
            double Sin = Math.Sin(AngleInDegrees);
            int Xs = Round(x * Cos + y * Sin);
            int Ys = Round(-x * Sin + y * Cos);
            return new System.Drawing.Point(Xs, Ys);
        }
        /// <summary>
        /// Sets compression 
        /// </summary>
        private void SetCompression(IntPtr fileHandle)
        {
            // Without an ImageFile, no compression setting is applied before writing.
            if(ImageFile != null )
                this.ImageFile.SetCompression(fileHandle);
        }

        #endregion
    }
}
