/*
 * A control that paints its text rotated to read from bottom to top, after filling its background
 * with BackColor. Setting Text or TextAlign repaints it, and so does a resize, so the alignment
 * follows the new height.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace DrabeTix.Act.Design.Analysis
{
  public class VerticalLabel : Control
  {
    private string labelText;
    private ContentAlignment labelTextAlign;
    private System.ComponentModel.Container components = null;

    public VerticalLabel()
    {
      InitializeComponent();
    }

    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if(components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code
    private void InitializeComponent()
    {
      this.Size = new System.Drawing.Size(24, 100);
    }
    #endregion
    
    protected override void OnPaint(PaintEventArgs e)
    {
      Color formBackColor = this.BackColor;

      Pen pen = new Pen(formBackColor,0.0F);
      SolidBrush sb = new SolidBrush(formBackColor);
      SolidBrush sbText = new SolidBrush(ForeColor);

      base.OnPaint(e);

      float width  = this.Size.Width;
      float height = this.Size.Height;      

      e.Graphics.DrawRectangle(pen, 0, 0, width, height);
      e.Graphics.FillRectangle(sb, 0, 0, width, height);

      // Moving the origin to the bottom-left corner and rotating by 270 degrees makes the x axis
      // run up the control, so the x offset given to DrawString is the distance from the bottom.
      float oX = 0F;
      float oY = height;

      e.Graphics.TranslateTransform(oX, oY);
      e.Graphics.RotateTransform(270.0F);
      float textLength = 0.0F;
      // Only the horizontal part of the alignment counts; e.g. height 100 and text 40 wide give 30
      // for center and 60 for right, while left stays at 0.
      if(labelTextAlign == ContentAlignment.BottomCenter ||  labelTextAlign == ContentAlignment.MiddleCenter ||  labelTextAlign == ContentAlignment.TopCenter)
      {
        SizeF stringSize = e.Graphics.MeasureString(labelText, this.Font);
        textLength = (this.Size.Height - stringSize.Width)/2;
      }

      if(labelTextAlign == ContentAlignment.BottomRight ||  labelTextAlign == ContentAlignment.MiddleRight ||  labelTextAlign == ContentAlignment.TopRight)
      {
        SizeF stringSize = e.Graphics.MeasureString(labelText, this.Font);
        textLength = this.Size.Height - stringSize.Width;
      }

      e.Graphics.DrawString(this.Text, this.Font, sbText, textLength, 0);
    }

    protected override void OnResize(EventArgs e)
    {
      // Centered and right placement depend on the height, so a resize must repaint.
      Invalidate();
      base.OnResize (e);
    }

    [Category("Verticallabel"), Description("Text is displayed vertiaclly in container")]
    public override string Text 
    {
      get 
      {
        return labelText;
      }
      set 
      {
        labelText = value;
        Invalidate();
      }
    }

    [Category("Verticallabel"), Description("Text Alignment")]
    public ContentAlignment TextAlign
    {
      get 
      {
        return labelTextAlign;
      }
      set 
      {
        labelTextAlign = value;
        Invalidate();
      }
    }
  }
}
