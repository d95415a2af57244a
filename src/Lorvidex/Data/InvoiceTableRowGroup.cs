/*
 * Observable collections for grouping invoice table rows: a group holds rows and a groups
 * collection holds groups, each with an auto-property kept apart from its own items.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Unity;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema;

namespace Lorvidex.Data
{
    /// <summary>
    /// Group of table rows
    /// </summary>
    public class InvoiceTableGroup : ObservableCollection<InvoiceTableRow>
    {
        /// <summary>
        /// Setting this does not change the group's items or raise a property change notification.
        /// </summary>
        public ObservableCollection<InvoiceTableRow> Rows { get; set; }
    }

    /// <summary>
    /// Collection of table row groups
    /// </summary>
    public class InvoiceTableGroups : ObservableCollection<InvoiceTableGroup>
    {
        /// <summary>
        /// Typed as a collection of rows and kept apart from the groups stored in this collection.
        /// </summary>
        public ObservableCollection<InvoiceTableRow> Groups { get; set; }

        public void AddGroupseparatorBelow(InvoiceTableRow row)
        {
        }
    }
}
