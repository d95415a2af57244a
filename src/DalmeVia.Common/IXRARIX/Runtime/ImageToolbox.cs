using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace IXRARIX.Runtime {

   public class ImageToolbox {
    /// <summary>
    /// Codec for JPEG image
    /// </summary>
    private static ImageCodecInfo JpegCodecInfo;

    /// <summary>
    /// Codec for PNG image
    /// </summary>
    private static ImageCodecInfo PngCodecInfo;

    /// <summary>
    /// Wanted resolution for the web (Image)
    /// </summary>
    private ImageResolution settingsResolution;

    /// <summary>
    /// Maximal size for the thumbnail
    /// </summary>
    private int settingsMaximalThumbnailWidth;
    private int settingsMaximalThumbnailHeight;

    /// <summary>
    /// Quality of JPEG format
    /// </summary>
    private int settingsJpegQuality;

    /// <summary>
    /// Resolution border with higher pixel reesample and higher image quality
    /// </summary>
    private readonly float resolutionBorder = 300f;

    /// <summary>
    /// The codecs are static but set on every construction; a missing encoder leaves them null and
    /// saving then fails.
    /// </summary>
    public ImageToolbox() {
      JpegCodecInfo = GetEncoderInfo("image/jpeg");
      PngCodecInfo = GetEncoderInfo("image/png");
    }

    /// <summary>
    /// Prepare settings
    /// </summary>
    /// <param name="resolution">Resolution</param>
    /// <param name="thumbnailWidth">Maximal thumbnail width</param>
    /// <param name="thumbnailHeight">Maximal thumbnail height</param>
    /// <param name="jpegQuality">JPEG quality</param>
    public void TransferSettings(ImageResolution resolution, int thumbnailWidth, int thumbnailHeight, int jpegQuality) {
      this.settingsResolution = resolution;
      this.settingsMaximalThumbnailWidth = thumbnailWidth;
      this.settingsMaximalThumbnailHeight = thumbnailHeight;
      this.settingsJpegQuality = jpegQuality;
    }

    /// <summary>
    /// The stream is left open because GDI+ may need it for later reads of the image; callers
    /// still copy it into a new Bitmap straight away.
    /// </summary>
    private Image byteArrayToImage(byte[] bytesArr) {
      MemoryStream ms = new MemoryStream(bytesArr);
      var image = Image.FromStream((Stream)ms);
      return image;
    }

    /// <summary>
    /// The decoded image is disposed here, so the returned info must hold its own bitmap copy.
    /// </summary>
    public ImageInfo LoadImage(string fileName, byte[] byteImage) {
      using(var image = this.byteArrayToImage(byteImage))
        return this.PrepareImage(fileName, image);
    }

    private ImageInfo PrepareImage(string fileName, Image image) {
      ImageInfo iInfo = new ImageInfo();

      try {
        iInfo.Name = fileName;

        iInfo.PixelFormat = image.PixelFormat;

        // Only scans above 300 dpi are scaled down at load. Example: 600 dpi to DPI150 gives a
        // factor of 4, so 4960 px wide becomes 1240.
        if((ImageResolution.Unchanged != settingsResolution)) {
          if((image.HorizontalResolution > resolutionBorder) || (image.VerticalResolution > resolutionBorder)) {
            //resample
            float resolutionIndex = (float)settingsResolution;
            float scaleFactorX = image.HorizontalResolution / resolutionIndex;
            float scaleFactorY = image.VerticalResolution / resolutionIndex;
            // Truncation to int can give 0 for tiny images, and Bitmap then throws.
            int newWidth = (int)(image.Width / scaleFactorX);
            int newHeight = (int)(image.Height / scaleFactorY);

            // This Bitmap constructor redraws at the new size in 32bpp ARGB; the original format
            // is kept only in PixelFormat.
            iInfo.ImageBitmap = new Bitmap(image, newWidth, newHeight);
            iInfo.Height = newHeight;
            iInfo.Width = newWidth;
            iInfo.VerticalResolution = resolutionIndex;
            iInfo.HorizontalResolution = resolutionIndex;
          }
          else {
            iInfo.ImageBitmap = new Bitmap(image);
            iInfo.Height = image.Height;
            iInfo.Width = image.Width;
            iInfo.VerticalResolution = image.VerticalResolution;
            iInfo.HorizontalResolution = image.HorizontalResolution;
          }
        }
        else {
          iInfo.ImageBitmap = new Bitmap(image);
          iInfo.Height = image.Height;
          iInfo.Width = image.Width;
          iInfo.VerticalResolution = image.VerticalResolution;
          iInfo.HorizontalResolution = image.HorizontalResolution;
        }

      } catch(Exception ex) {
        throw new Exception("Error loading image " + fileName, ex);
      }

      return iInfo;
    }

    public byte[] CreateWebImage(string inputImageName, ImageInfo imageInfo) {
      try {
        // Resamples again whenever either axis is above the target, including images of 300 dpi or
        // less left unscaled at load.
        if((ImageResolution.Unchanged != settingsResolution)) {
          if((imageInfo.HorizontalResolution > (int)settingsResolution)
            || (imageInfo.VerticalResolution > (int)settingsResolution))
            ReSample2(imageInfo, (float)settingsResolution);
        }

        //the Web version of the image always is JPEG (smaller, faster, specially for vector images)
        var outFileName = Path.ChangeExtension(inputImageName, ".Web");
        // Only Name changes; the JPEG bytes are returned and nothing is written to this path.
        imageInfo.Name = outFileName + ".jpg";
        return CreateJpeg(imageInfo, settingsJpegQuality);
      } catch(Exception ex) {
        throw new Exception("Web image: Error while working on image " + inputImageName, ex);
      }
    }

    public byte[] CreateThumbnail(string inputImageName, ImageInfo imageInfo) {
      try {

        var outFileName = Path.ChangeExtension(inputImageName, ".WebThumbnail");

        // The thumbnail holds its own bitmap and is disposed here; the caller's image stays alive.
        using(var thumbnailimageInfo = Resize2Thumbnail(imageInfo, settingsMaximalThumbnailWidth,
                                                          settingsMaximalThumbnailHeight)) {
          // Renames the source info, not the thumbnail that gets encoded.
          imageInfo.Name = outFileName + ".jpg";
          return CreateJpeg(thumbnailimageInfo, settingsJpegQuality);
        }
      } catch(Exception ex) {
        throw new Exception("Thumbnail: Error while working on image " + inputImageName, ex);
      }
    }

    private byte[] CreateJpeg(ImageInfo imageInfo, long quality) {
      // Stamps the dpi into the JPEG so viewers know the physical size.
      imageInfo.ImageBitmap.SetResolution(imageInfo.HorizontalResolution, imageInfo.VerticalResolution);

      var parameters = CreateJpegEncoder(quality);
      using(var stream = new MemoryStream()) {
        imageInfo.ImageBitmap.Save(stream, JpegCodecInfo, parameters);
        return stream.ToArray();
      }
    }

    private byte[] CreatePng(ImageInfo imageInfo, PixelFormat pixelFormat) {
      Bitmap p = null;
      // Indexed formats are cloned back to their stored format so the PNG keeps a small palette.
      if((PixelFormat.Format1bppIndexed == pixelFormat) || (PixelFormat.Format8bppIndexed == pixelFormat)) {
        Rectangle srcrect = new Rectangle(0, 0, imageInfo.Width, imageInfo.Height);
        p = imageInfo.ImageBitmap.Clone(srcrect, pixelFormat);
      }
      else {
        p = (Bitmap)imageInfo.ImageBitmap.Clone();
      }

      using(p) {
        p.SetResolution(imageInfo.HorizontalResolution, imageInfo.VerticalResolution);
        using(var stream = new MemoryStream()) {
          p.Save(stream, PngCodecInfo, null);
          return stream.ToArray();
        }
      }
    }

    /// <summary>
    /// Resample the picture to a new resolution
    /// </summary>
    /// <param name="imageInfo">iamge to re dsample</param>
    /// <param name="targetResolution">new resolution</param>
    private static void ReSample(ImageInfo imageInfo, float targetResolution) {
      // Same scaling as at load but with the plain Bitmap resize; the clone to the stored format
      // follows.
      float scaleFactorX = imageInfo.HorizontalResolution / targetResolution;
      float scaleFactorY = imageInfo.VerticalResolution / targetResolution;
      imageInfo.Width = (int)(imageInfo.Width / scaleFactorX);
      imageInfo.Height = (int)(imageInfo.Height / scaleFactorY);
      imageInfo.ImageBitmap = new Bitmap(imageInfo.ImageBitmap, imageInfo.Width, imageInfo.Height);
      imageInfo.HorizontalResolution = targetResolution;
      imageInfo.VerticalResolution = targetResolution;

      var rec = new Rectangle(0, 0, imageInfo.Width, imageInfo.Height);

      Bitmap p = imageInfo.ImageBitmap.Clone(rec, imageInfo.PixelFormat);
      p.SetResolution(imageInfo.HorizontalResolution, imageInfo.VerticalResolution);
      imageInfo.ImageBitmap = p;
    }

    /// <summary>
    /// Resample the picture to a new resolution, done with the Graphics class
    /// </summary>
    /// <param name="iInfo">iamge to re dsample</param>
    /// <param name="targetResolution">new resolution</param>
    private static void ReSample2(ImageInfo iInfo, float targetResolution) {
      // calculate new image width and height
      var scaleFactorX = (float)iInfo.HorizontalResolution / targetResolution;
      var scaleFactorY = (float)iInfo.VerticalResolution / targetResolution;
      var newWidth = (int)(iInfo.Width / scaleFactorX);
      var newHeight = (int)(iInfo.Height / scaleFactorY);
      // create new (pixel) image 
      using(Bitmap target = new Bitmap(newWidth, newHeight)) {
        target.SetResolution(targetResolution, targetResolution);

        using(var g = Graphics.FromImage(target)) {
          g.CompositingQuality = CompositingQuality.HighQuality;
          // Bicubic interpolation keeps thin text strokes readable when downscaling scans.
          g.InterpolationMode = InterpolationMode.HighQualityBicubic;
          g.SmoothingMode = SmoothingMode.HighQuality;
          g.DrawImage(iInfo.ImageBitmap, 0, 0, target.Width, target.Height);
        }

        // create "logical" new image
        iInfo.ImageBitmap = target.Clone(new Rectangle(0, 0, target.Width, target.Height), iInfo.PixelFormat);
        iInfo.HorizontalResolution = targetResolution;
        iInfo.VerticalResolution = targetResolution;
        iInfo.Width = target.Width;
        iInfo.Height = target.Height;
      }
    }

    /// <summary>
    /// Method resize image to thumbnail dimensions,
    /// with saved ratio
    /// </summary>
    /// <param name="imageInfo">iamge to re dsample</param>
    /// <param name="newWidth">width of thumbnail</param>
    /// <param name="newHeight">height of thumbnail</param>
    private ImageInfo Resize2Thumbnail(ImageInfo imageInfo, int newWidth, int newHeight) {
      // calculate new image width and height
      if(imageInfo.Width == imageInfo.Height)
        newWidth = newHeight = Math.Min(newWidth, newHeight);

      // Fits both sides within their limits and scales them by the same factor. Example:
      // 2000x1000 in 200x200 gives factor 10, so 200x100.
      if(imageInfo.Width > imageInfo.Height) {
        var scaleFactor = Math.Max((float)imageInfo.Width / newWidth, (float)imageInfo.Height / newHeight);
        // The factor also covers the short side's limit, so the ratio is kept.
        newWidth = (int)(imageInfo.Width / scaleFactor);
        newHeight = Math.Min((int)(imageInfo.Height / scaleFactor), newHeight);
      }
      else {
        var scaleFactor = Math.Max((float)imageInfo.Height / newHeight, (float)imageInfo.Width / newWidth);
        newHeight = (int)(imageInfo.Height / scaleFactor);
        newWidth = Math.Min((int)(imageInfo.Width / scaleFactor), newWidth);
      }

      ImageInfo info = new ImageInfo {
        Name = imageInfo.Name,
        ImageBitmap = new Bitmap(imageInfo.ImageBitmap, newWidth, newHeight),
        Width = newWidth,
        Height = newHeight,
        PixelFormat = imageInfo.PixelFormat,
        VerticalResolution = imageInfo.VerticalResolution,
        HorizontalResolution = imageInfo.HorizontalResolution,
        Orientation = imageInfo.Orientation
      };

      return info;
    }

    /// <summary>
    /// Get image Codec for a specific mime type
    /// </summary>
    private static ImageCodecInfo GetEncoderInfo(string mimeType) {
      // Returns the first encoder whose MIME type matches exactly; null when none does.
      var encoders = ImageCodecInfo.GetImageEncoders();
      for(var j = 0; j < encoders.Length; ++j) {
        if(encoders[j].MimeType == mimeType)
          return encoders[j];
      }
      Console.WriteLine("Error: encoder unknown");
      return null;
    }

    /// <summary>
    /// Create encoder for JPEG
    /// </summary>
    /// <param name="quality">Wanted Quality</param>
    /// <returns>Encoder settings</returns>
    private EncoderParameters CreateJpegEncoder(long quality) {
      var encodingSettingcollection = new EncoderParameters(1);
      // Quality must be a long; GDI+ reads 0..100, higher meaning larger files.
      encodingSettingcollection.Param[0] = new EncoderParameter(Encoder.Quality, quality);
      return encodingSettingcollection;
    }
  }
}
