/*
 * Records a move or resize of a field's zone as a "ChangeFieldZone" user action. It keeps the
 * business field with the previous and the new WPF Rect.
 */
using System;
using System.Windows;
using Lorvidex.Data.Properties;

namespace Lorvidex.Data.Events
{
    public class ChangeFieldZoneUserAction : UserAction
    {
        private Rect newValue;

        #region Constructors
        public ChangeFieldZoneUserAction(DateTime time, BusinessField field, Rect previousValue, Rect newValue) : base("ChangeFieldZone", time)
        {
            Field = field;
            PreviousValue = previousValue;
            this.newValue = newValue;
        }
        #endregion

        #region Properties
        public override string Description
        {
            // The name arguments pass through SafeString, but the two Rect values go straight into
            // String.Format, so they appear in Rect's own string form.
            get { return String.Format(Resources.ChangeZoneOfField0OfDocument1From2To3, SafeString(Field.Name), SafeString(Field.Document.Name), PreviousValue, NewValue); }
        }

        public BusinessField Field { get; private set; }

        public Rect PreviousValue { get; private set; }

        public Rect NewValue
        {
            get { return newValue; }
        }
        #endregion
    }
}
