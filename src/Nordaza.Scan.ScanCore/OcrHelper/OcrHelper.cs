/*
 * Decodes an image given as bytes with System.Drawing and re-encodes it as TIFF. It uses the first
 * registered encoder whose MIME type is image/tiff and passes a compression value of 6 as the only
 * encoder parameter. The public overload owns the input stream and the decoded image and disposes
 * both after the TIFF bytes come back.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.ScanCore.OcrHelper
{
    [Guid("C1DD02E5-FA71-45b1-9C33-16F77F6DF631")]
    [ComVisible(true)]
    public class OcrHelper : IOcrHelper
	{
        public OcrHelper()
		{}
  

        public byte[] ConvertBmp2UncompressedTiff(byte[] imgData)
        {
          using (MemoryStream ms = new MemoryStream(imgData))
          using (Image img = Image.FromStream(ms))
          {
            // The save runs inside both using blocks because a GDI+ image read from a stream needs
            // that stream open while the image is used.
            return ConvertBmp2UncompressedTiff(img);
          }
        }

        private byte[] ConvertBmp2UncompressedTiff(Image img)
        {
          byte[] resultImg = null;
          ImageCodecInfo tiffCodecInfo = null;
          foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
          {
            if (codec.MimeType == "image/tiff")
              {
                tiffCodecInfo = codec;
                break;
            }
          }

          EncoderParameters encoderParameters = new EncoderParameters(1);
          encoderParameters.Param[0] = new EncoderParameter(Encoder.Compression, 6L);
          MemoryStream resulStream = new MemoryStream();
          img.Save(resulStream, tiffCodecInfo, encoderParameters);

          resultImg = resulStream.ToArray();
          return resultImg;

        }

    }
}
