/*
 * Three indexing controls expose RenderingInfo so MaskRenderer can adjust their layout, and
 * several apply extra offsets only when the OS major version is 5. The date picker also paints its
 * own background with a brush kept in step with BackColor.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Nordaza.Scan.Indexing
{
  class CustomCheckBox : CheckBox, IGetRenderingInfo
  {
    private RenderingInfo m_CustomRenderingInfo;

    public CustomCheckBox()
    {
      // Passing true makes MaskRenderer put the field name into the check box text instead of
      // adding a caption label. AutoSize keeps its row buttons anchored left.
      m_CustomRenderingInfo = new RenderingInfo(true);
      m_CustomRenderingInfo.AutoSize = true;

      if (RenderingInfo.OperatingSystemVersionMajor == 5)
      {
        m_CustomRenderingInfo.DeltaY = 2;
      }
    }

    #region IGetRenderingInfo Members

    public RenderingInfo RenderingInfo
    {
      get { return m_CustomRenderingInfo; }
    }
    #endregion
  }

  class CustomComboBox : ComboBox, IGetRenderingInfo
  {
    private RenderingInfo m_CustomRenderingInfo;

    public CustomComboBox()
    {
      this.FormattingEnabled = true;

      m_CustomRenderingInfo = new RenderingInfo(false);

      if (RenderingInfo.OperatingSystemVersionMajor == 5)
      {
        // On major version 5, MaskRenderer makes the combo box 3 px taller.
        m_CustomRenderingInfo.DeltaHeight = 3;
      }
    }

    #region IGetRenderingInfo Members

    public RenderingInfo RenderingInfo
    {
      get { return m_CustomRenderingInfo; }
    }
    #endregion
  }

  class CustomDateTimePicker : DateTimePicker, IGetRenderingInfo
  {
    private RenderingInfo m_CustomRenderingInfo;

    private SolidBrush m_BackColorBrush;

    public CustomDateTimePicker()
    {
      m_CustomRenderingInfo = new RenderingInfo(false);
      // HasBackColor false makes MaskRenderer give this control a red color border label.
      m_CustomRenderingInfo.HasBackColor = false;

      if (RenderingInfo.OperatingSystemVersionMajor == 5)
      {
        m_CustomRenderingInfo.DeltaHeight = 3;
      }

      DropDownAlign = LeftRightAlignment.Right;
    }

    #region IGetRenderingInfo Members

    public RenderingInfo RenderingInfo
    {
      get { return m_CustomRenderingInfo; }
    }
    #endregion

    public override Color BackColor
    {
      get { return base.BackColor; }
      set
      {
        // Setting the same color again keeps the existing brush. System colors get no brush at
        // all, so erasing falls back to the window brush.
        if (m_BackColorBrush != null && m_BackColorBrush.Color == value)
        {
          base.BackColor = value;
          return;
        }

        if (m_BackColorBrush != null)
        {
          m_BackColorBrush.Dispose();
          m_BackColorBrush = null;
        }

        if (!value.IsSystemColor)
        {
          m_BackColorBrush = new SolidBrush(value);
        }

        base.BackColor = value;
        Invalidate();
      }
    }

    const int WM_PAINT = 0xF;
    const int WM_ERASEBKGND = 0x14;

    protected override void WndProc(ref Message m)
    {
      switch (m.Msg)
      {
        case WM_PAINT:
          // Let windows handle this.
          base.WndProc(ref m);

          break;

        // Background erase is handled here instead of by the native control. The whole device
        // context is filled with the current back color brush, or SystemBrushes.Window when there
        // is none, over a 65535 by 65535 area that covers any control size.
        case WM_ERASEBKGND:
          using (Graphics graphics = Graphics.FromHdc(m.WParam))
          {
              Brush backgroundBrush = m_BackColorBrush;

              if (backgroundBrush == null)
              {
                  backgroundBrush = SystemBrushes.Window;
              }

              graphics.FillRectangle(backgroundBrush, new Rectangle(0, 0, UInt16.MaxValue, UInt16.MaxValue));
              graphics.Dispose();
          }

          break;

        default:
          base.WndProc(ref m);

          break;
      }
    }

    protected override bool ProcessDialogKey(Keys keyData)
    {
      // On Enter the native window is recreated and a right-arrow keystroke with a repeat count of
      // zero is queued. Normal dialog-key handling then runs as usual.
      if (keyData == Keys.Enter)
      {
        RecreateHandle();
        SendKeys.Send("{RIGHT 0}");
      }

      return base.ProcessDialogKey(keyData);
    }
  }
}
