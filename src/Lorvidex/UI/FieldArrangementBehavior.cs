/*
 * Lays out a Grid's children in a raster whose column count comes from the current field layout,
 * putting each child at the next free cell with the span from its field's raster. It arranges on
 * load and again whenever the DataContext becomes a BusinessDocument or that document raises
 * FieldArrangeRequest. Each arrangement clears all rows and columns and adds equal star-width
 * columns. It then walks the children in order, pairing child i with doc.Fields[i], narrowing or
 * wrapping fields that overrun the last column, adding auto-height rows as needed, and marking
 * filled cells in a 100-row occupancy table.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Lorvidex.Data;
using Lorvidex.Data.Properties;
using Lorvidex.Services;
using Lorvidex.UI.Interactivity;
using Microsoft.Practices.Unity;

namespace Lorvidex.UI
{
    public class FieldArrangementBehavior : Behavior<FrameworkElement>
    {
        #region Data members
        
        Grid grid;
        
        #endregion

        #region Methods
        
        protected override void OnLoaded()
        {
            AssociatedObject.DataContextChanged += OnDataContextChanged;
            BusinessDocument doc = AssociatedObject.DataContext as BusinessDocument;

            if (doc != null)
            {
                doc.FieldArrangeRequest += OnFieldArrangeRequest;
                
                ArrangeFields();
            }
        }

        protected override void OnUnloaded()
        {
            base.OnUnloaded();

            AssociatedObject.DataContextChanged -= OnDataContextChanged;
            BusinessDocument doc = AssociatedObject.DataContext as BusinessDocument;

            if (doc != null)
            {
                doc.FieldArrangeRequest -= OnFieldArrangeRequest;
            }
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            BusinessDocument doc = e.NewValue as BusinessDocument;

            if (doc == null)
            {
                return;
            }

            doc.FieldArrangeRequest += OnFieldArrangeRequest;
            ArrangeFields();
        }

        void OnFieldArrangeRequest(object sender, EventArgs e)
        {
            ArrangeFields();
        }

        void ArrangeFields()
        {
            // Any associated object that is not a Grid is left as it is.
            grid = AssociatedObject as Grid;

            if (grid == null)
            {
                return;
            }

            grid.ColumnDefinitions.Clear();
            grid.RowDefinitions.Clear();

            // Generate the necessary columns
            int colCount = ColumnCount();

            for (int i = 0; i < colCount; i++)
            {
                GenerateColumn();
            }

            SetControls(colCount);
        }

        private int ColumnCount()
        {
            // The layout falls back to one column when no LayoutService or current field layout
            // can be found.
            LayoutService layoutService = RootService.Instance.Resolve<LayoutService>();

            if (layoutService == null)
            {
                return 1;
            }

            FieldViewLayout viewLayout = layoutService.CurrentFieldLayout;

            if (viewLayout == null)
            {
                return 1;
            }
            
            return viewLayout.FieldColumns;
        }

        void GenerateColumn()
        {
            // Star widths give every column an equal share of the grid width.
            ColumnDefinition c = new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) };
            grid.ColumnDefinitions.Add(c);
        }
        
        void GenerateRow()
        {
            RowDefinition r = new RowDefinition() { Height = GridLength.Auto };
            grid.RowDefinitions.Add(r);
        }

        void SetControls(int colCount)
        {
            // Row 0, column -1 makes the first search begin at column 0 of row 0.
            RasterPosition pos = new RasterPosition(0, -1);
            BusinessDocument doc = AssociatedObject.DataContext as BusinessDocument; 
            
            // The occupancy table has 100 rows, and GetNextAvailablePosition throws TooManyFields
            // when no free cell is left in them.
            bool[,] usedPosition = new bool[100, colCount];
            // numRows holds the index of the last row created, not a count: after the first
            // GenerateRow, row 0 exists and numRows is 0.
            int numRows = 0;
            GenerateRow();
            
            for (int i = 0; i < grid.Children.Count; i++)
            {
                UIElement control = grid.Children[i];
                // Child i is taken to belong to doc.Fields[i], so the children and the fields must
                // be in the same order.
                BusinessField field = doc.Fields[i];
                
                pos = GetNextAvailablePosition(pos, colCount, usedPosition);
                // Example: with colCount 3, a field at column 1 with DesiredWidth 2 gives 1 + 2 =
                // 3 >= 3, so its raster is recalculated to fit the 2 columns left.
                if(pos.Column + field.Raster.DesiredWidth >= colCount)
                {
                    field.RecalculateRaster(colCount - pos.Column);

                    // If the narrowed field would reach below the last existing row, it moves to
                    // column 0 of a new row and takes the full width; for example, numRows 0, row
                    // 0 and height 2 give 0 + 2 - 1 = 1 > 0.
                    if(pos.Row + field.Raster.Height - 1 > numRows)
                    {
                        pos.Row = numRows + 1;
                        pos.Column = 0;

                        field.RecalculateRaster(colCount);
                    }
                }

                // Make sure there is enough room
                for (int row = numRows + 1; row < pos.Row + field.Raster.Height; row++)
                {
                    // Rows are added until index pos.Row + Height - 1 exists; for example, numRows
                    // 0, row 1 and height 2 add rows 1 and 2.
                    GenerateRow();
                    numRows++;
                }

                Grid.SetRow(control, pos.Row);
                Grid.SetColumn(control, pos.Column);
                Grid.SetColumnSpan(control, field.Raster.Width);
                Grid.SetRowSpan(control, field.Raster.Height);

                MarkUsedPositions(pos, field.Raster.Width, field.Raster.Height, usedPosition);
            }
        }

        /// <summary>
        /// Scans the rest of the current row to the right, then each later row from column 0, so
        /// free cells to the left in the current row are not revisited.
        /// </summary>
        RasterPosition GetNextAvailablePosition(RasterPosition pos, int colCount, bool[,] usedPosition)
        {
            // See if there is anything left in current row
            for (int col = pos.Column + 1; col < colCount; col++)
            {
                if (!usedPosition[pos.Row, col])
                {
                    return new RasterPosition(pos.Row, col);
                }
            }

            // Find the first free position
            for (int row = pos.Row + 1; row < 100; row++)
            {
                for (int col = 0; col < colCount; col++)
                {
                    if (!usedPosition[row, col])
                    {
                        return new RasterPosition(row, col);
                    }
                }
            }

            throw new Exception(Resources.TooManyFields);
        }

        void MarkUsedPositions(RasterPosition pos, int width, int height, bool[,] usedPosition)
        {
            for (int row = pos.Row; row < pos.Row + height; row++)
            {
                for (int col = pos.Column; col < pos.Column + width; col++)
                {
                    // Marks the whole Width by Height rectangle, so spanned cells are never given
                    // to a later field.
                    usedPosition[row, col] = true;
                }
            }
        }
        #endregion
    }
}
