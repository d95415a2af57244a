/*
 * A control's grid placement: row and column plus a span of Width columns and Height rows. It
 * offers copy helpers and an overlap test.
 */
using System;

namespace DalmeVia.Common
{
    [Serializable]
    public class LayoutRaster
    {
        /// <summary>
        /// Row and column start at -1, with a 1 by 1 span.
        /// </summary>
        public LayoutRaster()
        {
            Column = -1;
            Row = -1;
            Width = 1;
            Height = 1;
        }
        public LayoutRaster(int row, int column, int width, int height)
        {
            Row = row;
            Column = column;
            Width = width;
            Height = height;
        }

        public int Column { get; set; }

        public int Row { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public LayoutRaster Clone()
        {
            return new LayoutRaster() { Row = Row, Column = Column, Width = Width, Height = Height };
        }

        public void CopyFrom(LayoutRaster r)
        {
            Row = r.Row;
            Column = r.Column;
            Height = r.Height;
            Width = r.Width;

        }

        /// <summary>
        /// For each axis, tests whether either block's end edge (start plus span) lies inside the
        /// other block's range, excluding its start and including its end; both axes must pass.
        /// Columns 0 width 2 and 1 width 2 give 2 &gt; 1 and 2 &lt;= 3, so they overlap
        /// horizontally. Columns 0 width 1 and 1 width 1 only touch, and the test is false.
        /// </summary>
        public bool Overlaps(LayoutRaster raster)
        {
            if ((Column + Width > raster.Column && Column + Width <= raster.Column + raster.Width)
                ||
              (raster.Column + raster.Width > Column && raster.Column + raster.Width <= Column + Width))
            {
                if ((Row + Height > raster.Row && Row + Height <= raster.Row + raster.Height)
                    ||
                  (raster.Row + raster.Height > Row && raster.Row + raster.Height <= Row + Height))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
