/*
 * Holds a grid position and a field's size in raster cells. Setting a desired width or height also
 * resets the current size, so both start at one cell.
 */
namespace Lorvidex.Data
{
    public class RasterPosition
    {
        public int Column { get; set; }
        public int Row { get; set; }

        public RasterPosition()
        {
        }

        /// <summary>
        /// Takes the row before the column.
        /// </summary>
        public RasterPosition(int row, int column)
        {
            this.Column = column;
            this.Row = row;
        }
    }

    public class FieldRasterSettings
    {
        private int desiredWidth;
        private int desiredHeight;

        /// <summary>
        /// Setting DesiredWidth overwrites Width; Width can later change without touching the
        /// desired value.
        /// </summary>
        public int DesiredWidth
        {
            get => this.desiredWidth;
            set
            {
                this.desiredWidth = value;
                this.Width = value;
            }
        }

        public int DesiredHeight
        {
            get => this.desiredHeight;
            set
            {
                this.desiredHeight = value;
                this.Height = value;
            }
        }

        public int Width { get; set; }
        public int Height { get; set; }

        public FieldRasterSettings()
        {
            this.DesiredWidth = 1;
            this.DesiredHeight = 1;
        }
    }
}
