/*
 * Ordered, observable collection of the field cells of one table row, with a lookup by field name
 * that returns the first match, or null for a null or empty name.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Lorvidex.Data
{
    public class Cells : ObservableCollection<XmlBusinessField>
    {
        public TableBusinessRow TableRow { get; private set; }
        public Cells(TableBusinessRow tableRow) : base()
        {
            this.TableRow = tableRow;
        }

        public XmlBusinessField this[string index]
        {
            get
            {
                if (String.IsNullOrEmpty(index))
                    return null;

                foreach (XmlBusinessField field in this)
                    if (index.Equals(field.Name))
                        return field;
                return null;
            }
        }
    }
}
