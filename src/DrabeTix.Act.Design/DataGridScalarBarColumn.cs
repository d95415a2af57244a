/*
 * Draws a DataGrid cell's decimal value as a horizontal bar instead of text: red for negative
 * values, green otherwise, with its length proportional to the absolute value against a maximum of
 * 1.0. The Paint overloads chain down to the seven-argument one, supplying default brushes.
 * Editing does nothing, and Commit and Abort only repaint. A value that is not a decimal leaves
 * only the background fill.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace DrabeTix.Act.Design
{
    public class DataGridScalarBarColumn : DataGridColumnStyle
    {
        public DataGridScalarBarColumn()
            : base()
        {
        }

        protected override void Abort(int rowNum)
        {
            Invalidate();
        }

        protected override bool Commit(CurrencyManager dataSource, int rowNum)
        {
            Invalidate();
            return true;
        }

        protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string displayText, bool cellIsVisible)
        {
            // empty   
        }

        protected override Size GetPreferredSize(Graphics g, object value)
        {
            return new Size(100, 10);
        }

        protected override int GetMinimumHeight()
        {
            return 14;
        }

        protected override int GetPreferredHeight(Graphics g, object value)
        {
            return 14;
        }

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum)
        {
            Paint(g, bounds, source, rowNum, false);
        }

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, bool alignToRight)
        {
            // Fills the background with red; the blue brush is passed as foreBrush.
            Paint(g, bounds, source, rowNum, Brushes.Red, Brushes.Blue, alignToRight);
        }

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
        {
            Rectangle rect = bounds;
            g.FillRectangle(backBrush, rect);
            // Insets the bar 2 pixels from the top and bottom, so a 14-pixel row gives a 10-pixel
            // bar. The bar starts at the cell's left edge.
            rect.Offset(0, 2);
            rect.Height -= 4;

            // if value is a decimal, and is between -1 and 1
            object o = this.GetColumnValueAtRow(source, rowNum);
            if (o is decimal)
            {
                decimal value = (decimal)o;
                decimal max = 1.0M;

                SolidBrush barBrush = new SolidBrush((value < 0M) ? Color.Red : Color.Green);
                // The bar's length is scaled to the cell width minus 4. For example, a cell 104
                // wide holding -0.25 gives 0.25 × 100 = 25 pixels, drawn in red.
                int barHalfWidth = (int)((Math.Abs(value) / max) * (rect.Width - 4));
                rect.Width = barHalfWidth;

                g.FillRectangle(barBrush, rect);
                barBrush.Dispose();
            }
        }

        protected override void SetDataGridInColumn(DataGrid value)
        {
            base.SetDataGridInColumn(value);
        }
    } // class
} // namespace
