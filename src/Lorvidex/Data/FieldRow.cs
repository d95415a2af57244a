/*
 * A grid row that holds its FieldCells in column order, with the backing TableRow, the owning
 * grid, a row index and two source page/zone pairs. Selection changes are tracked in
 * SelectionChanged, cells are found by field name, and Terminate detaches every cell from its
 * field.
 */
#region Using directives

using System.Windows;
using System.Collections.ObjectModel;
using DrabeTix.Data.Xml;
using Lorvidex.Data.UI;
using DrabeTix.Rules;
#endregion

namespace Lorvidex.Data
{
    public class FieldRow
    {
        public DrabeTix.Data.Xml.TableRow drow;
        private bool isSelected;
        public bool SelectionChanged;
        public BusinessDataGrid dgrid;
        public ObservableCollection<FieldCell> cells { get; } = new ObservableCollection<FieldCell>();

        /// <summary>
        /// True when every cell reports emptycell, and also when there are no cells.
        /// </summary>
        public bool emptyrow
        {
            get
            {
                for (int a = 0; a < cells.Count; a++)
                {
                    if (!cells[a].emptycell)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Returns the first cell whose Field.Name equals colname, or null; every cell checked must
        /// have a non-null Field. GetFieldCell does the same lookup.
        /// </summary>
        public FieldCell this[string colname]
        {
            get
            {
                FieldCell res = null;
                foreach (FieldCell fc in cells)
                {
                    if (colname == fc.Field.Name)
                    {
                        res = fc;
                        break;
                    }
                }
                return res;
            }
        }

        /// <summary>
        /// A source counts only with a page above zero and a zone that RectIsEmpty rejects; the
        /// second pair follows the same rule.
        /// </summary>
        public bool hasFirstSource
        {
            get { return FirstSourcePage > 0 && !TableAutoCompletion.RectIsEmpty(FirstSourceZone); }
        }

        public int FirstSourcePage { get; set; }

        public Rect FirstSourceZone { get; set; }

        public bool hasSecondSource
        {
            get { return SecondSourcePage > 0 && !TableAutoCompletion.RectIsEmpty(SecondSourceZone); }
        }

        public int SecondSourcePage { get; set; }

        public Rect SecondSourceZone { get; set; }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // Records whether the last assignment changed the value, so assigning the same
                // value resets it to false.
                SelectionChanged = !(value == isSelected);
                isSelected = value;
            }
        }

        public FieldRow(BusinessDataGrid bdg)
        {
            dgrid = bdg;
        }

        /// <summary>
        /// Unsubscribes each cell from its field's PropertyChanged.
        /// </summary>
        public void Terminate()
        {
            foreach (FieldCell fcell in cells)
            {
                fcell.Terminate();
            }
        }

        public int RowIndex { get; set; }

        public FieldCell GetFieldCell(string colName)
        {
            foreach (FieldCell fc in cells)
            {
                if (fc.Field.Name == colName)
                {
                    return fc;
                }
            }
            return null;
        }
    }
}
