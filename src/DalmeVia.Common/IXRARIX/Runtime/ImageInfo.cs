/*
 * Holds one bitmap with its name, pixel format, size and resolution, and disposes that bitmap when
 * it is replaced or when Dispose is called.
 */
using System;

namespace IXRARIX.Runtime {
  public class ImageInfo : IDisposable {
    private System.Drawing.Bitmap _bitmap = null;

    public string Name;
    public System.Drawing.Bitmap ImageBitmap {
      get { return _bitmap; }
      set { 
        // Any earlier bitmap is disposed here, so other references to it become unusable.
        if (_bitmap != null)
          _bitmap.Dispose();
        _bitmap = value; }
    }
    public System.Drawing.Imaging.PixelFormat PixelFormat;
    public int Height;
    public int Width;
    public float VerticalResolution;
    public float HorizontalResolution;
    public int Orientation;

    public void Dispose() {
      if(ImageBitmap != null)
        ImageBitmap.Dispose();
    }
  }
}
