/*
 * Holds the options of the invoice items module. These are whether field names are found
 * automatically, the names of the items and totals fields, and five flags for deleting or keeping
 * items and cells. Each setter stores a new value and raises PropertyChanged only when it differs
 * from the stored one, so assigning the current value again is silent. The editing control binds
 * its text boxes and check boxes to these properties by name, then returns this same object when
 * saving.
 */
using System.ComponentModel;

namespace DrabeTix.Modules.InvoiceItems
{
    public class InvoiceItemsSettings : INotifyPropertyChanged
    {
        /// <summary>
        /// These defaults hold until a setter changes them. Auto mode is on, and every flag is on
        /// except keepDeletedItems, which is false by default.
        /// </summary>
        private bool autoMode = true;
        private string invoiceItemsField = "InvoiceItems";
        private string invoiceTotalField = "InvoiceTotals";
        private bool deleteNonItems = true;
        private bool deleteUncertainItems = true;
        private bool deleteUncertainCells = true;
        private bool keepDeletedItems;
        private bool cleanNonItemCells = true;

        public bool AutoMode
        {
            get { return (autoMode); }
            set
            {
                // Skipping equal values stops a bound control and this object from notifying each
                // other in a loop when a change is written back.
                if (value != autoMode)
                {
                    autoMode = value;
                    OnNotifyPropertyChanged("AutoMode");
                }
            }
        }
        
        public string InvoiceItemsField
        {
            get { return (invoiceItemsField); }
            set 
            {
                // String != compares by value, so assigning an equal string raises nothing. Null
                // counts as a differing value and is stored and announced like any other.
                if (value != invoiceItemsField)
                {
                    invoiceItemsField = value;
                    OnNotifyPropertyChanged("InvoiceItemsField");
                }
            }
        }

        public string InvoiceTotalField
        {
            get { return (invoiceTotalField); }
            set
            {
                if (value != invoiceTotalField)
                {
                    invoiceTotalField = value;
                    OnNotifyPropertyChanged("AmountField");
                }
            }
        }

        public bool DeleteNonItems
        {
            get { return (deleteNonItems); }
            set
            {
                if (value != deleteNonItems)
                {
                    deleteNonItems = value;
                    OnNotifyPropertyChanged("DeleteNonItems");
                }
            }
        }

        public bool DeleteUncertainItems
        {
            get { return (deleteUncertainItems); }
            set
            {
                if (value != deleteUncertainItems)
                {
                    deleteUncertainItems = value;
                    OnNotifyPropertyChanged("DeleteUncertainItems");
                }
            }
        }

        public bool DeleteUncertainCells
        {
            get { return (deleteUncertainCells); }
            set
            {
                if (value != deleteUncertainCells)
                {
                    deleteUncertainCells = value;
                    OnNotifyPropertyChanged("DeleteUncertainCells");
                }
            }
        }

        public bool KeepDeletedItems
        {
            get { return (keepDeletedItems); }
            set
            {
                if (value != keepDeletedItems)
                {
                    keepDeletedItems = value;
                    OnNotifyPropertyChanged("KeepDeletedItems");
                }
            }
        }

        public bool CleanNonItemCells
        {
            get { return (cleanNonItemCells); }
            set
            {
                if (value != cleanNonItemCells)
                {
                    cleanNonItemCells = value;
                    OnNotifyPropertyChanged("CleanNonItemCells");
                }
            }
        }
        
        #region INotifyPropertyChangedMember
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// It is virtual, so a derived class can hook every change. It raises nothing while no
        /// handler is subscribed, and it passes info through unchanged as the property name in the
        /// event arguments.
        /// </summary>
        protected virtual void OnNotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }
        #endregion
    }
}
