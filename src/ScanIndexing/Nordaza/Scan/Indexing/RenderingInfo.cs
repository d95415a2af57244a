/*
 * Per-control layout hints that MaskRenderer reads: whether the control shows its own caption,
 * auto-sizes and paints a back color, plus vertical offset and height adjustments.
 */
using System;
using System.Windows.Forms;

namespace Nordaza.Scan.Indexing
{
  class RenderingInfo
  {
    public static int OperatingSystemVersionMajor;

    private bool m_HasCaption;

    public bool AutoSize;
    public bool HasBackColor;

    public int DeltaY;
    public int DeltaHeight;

    public RenderingInfo(bool hasCaption)
    {
      // The OS major version is cached in a static on the first construction; zero means not read
      // yet.
      if (OperatingSystemVersionMajor == 0)
      {
        OperatingSystemVersionMajor = Environment.OSVersion.Version.Major;
      }

      m_HasCaption = hasCaption;
      HasBackColor = true;
    }

    public static bool HasCaption(Control control)
    {
      if (!(control is IGetRenderingInfo))
      {
        return false;
      }

      return (control as IGetRenderingInfo).RenderingInfo.m_HasCaption;
    }
  }
}
