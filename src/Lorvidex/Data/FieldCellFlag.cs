/*
 * A debit/credit sign cell that compares the field value with the table's CreditSign and
 * DebitSign. It caches the result in a credit flag and a label dText, and picks a background
 * brush. Setting Credit writes the matching sign through MyValue with scripting disabled and the
 * root's UserCode forced true, then restores both and notifies DText and MyFlagBackGround. The
 * base FieldCell skips grid refresh and table-emptiness toggling for this type.
 */
#region Using directives

using System;
using System.Windows.Media;
using DrabeTix.Data.Xml;
using DalmeVia.Common;

#endregion

namespace Lorvidex.Data
{
    public class FieldCellFlag : FieldCell
    {
        private string dText;
        private bool credit;

        public override bool emptycell
        {
            get { return true; }
        }
        
        public FieldCellFlag(IField field, FieldRow row, BusinessDataGrid table, bool pflichtfeld)
            : base(field, row, table, pflichtfeld)
        {
            // credit already defaults to false, so this assignment changes nothing and raises no
            // notification.
            Credit = false;
        }

        public Brush MyFlagBackGround
        {
            get
            {
                // Any non-blank value other than "S" gives haben, while blank or "S" gives soll.
                if (!String.IsNullOrWhiteSpace(MyValue) && MyValue != "S")
                {
                    return BusinessDataGrid.haben;
                }
                else
                {
                    return BusinessDataGrid.soll;
                }
            }
            set { return; }
        }

        public string DText
        {
            get
            {
                // An empty label falls back to the raw value. That value is then mapped:
                // CreditSign becomes CreditValue, and DebitSign or an empty MyValue becomes
                // DebitValue. For example, a blank field yields DebitValue.
                if (dText == null || dText == string.Empty)
                {
                    dText = MyValue;
                }

                if (dText == BusinessTable.CreditSign)
                {
                    dText = Properties.Resource1.CreditValue;
                }
                else if (dText == BusinessTable.DebitSign || String.IsNullOrEmpty(MyValue))
                {
                    dText = Properties.Resource1.DebitValue;
                }

                return dText;
            }
            set
            {
                dText = value;
            }
        }

        public bool Credit
        {
            get {
                bool c = credit;
                if (MyValue == BusinessTable.CreditSign)
                {
                    c = true;
                }
                if (MyValue == BusinessTable.DebitSign)
                {
                    c = false;
                }
                // When the stored sign contradicts the cached flag, the getter updates the cached
                // flag and label without writing the value back.
                if (c != credit)
                {
                    credit = c;
                    DText = c ? Properties.Resource1.CreditValue : Properties.Resource1.DebitValue;
                    return c;
                }
                return credit;
            }
            set
            {
                // Assigning the current value does nothing and raises no notifications.
                if (value != credit)
                {
                    credit = value;
                    // During the write, UserCode is true and scripting is off, so MyValue skips
                    // FieldChangedScriptingExtension and the empty-value reset. Afterwards
                    // UserCode gets its saved value back and DisableScripting is set to false.
                    bool olduCode = BusinessTable.Document.Root.UserCode;
                    BusinessTable.Document.Root.UserCode = true;
                    BusinessTable.DisableScripting = true;
                    if (credit)
                    {
                        MyValue = BusinessTable.CreditSign;
                        DText = Properties.Resource1.CreditValue;
                    }
                    else
                    {
                        MyValue = BusinessTable.DebitSign;
                        DText = Properties.Resource1.DebitValue;
                    }
                    BusinessTable.DisableScripting = false;
                    BusinessTable.Document.Root.UserCode = olduCode;
                    SendPropertyChanged("DText");
                    SendPropertyChanged("MyFlagBackGround");
                }
            }
        }
    }
}
