/*
 * Records an edit of a field's value as a "ChangeFieldValue" user action. It keeps the business
 * field together with its previous and new values, and describes the change by field name,
 * document name and both values.
 */
using System;
using Lorvidex.Data.Properties;

namespace Lorvidex.Data.Events
{
    public class ChangeFieldValueUserAction : UserAction
    {
        private readonly string newValue;

        #region Constructors
        public ChangeFieldValueUserAction(DateTime time, BusinessField field, string previousValue, string newValue) : base("ChangeFieldValue", time)
        {
            Field = field;
            PreviousValue = previousValue;
            this.newValue = newValue;
        }
        #endregion

        #region Properties
        public override string Description
        {
            // Format argument order is field name, the field's document name, previous value, new
            // value. Each argument passes through SafeString.
            get { return String.Format(Resources.ChangeValueOfField0OfDocument1From2To3, SafeString(Field.Name), SafeString(Field.Document.Name), SafeString(PreviousValue), SafeString(NewValue)); }
        }

        public BusinessField Field { get; private set; }

        public string PreviousValue { get; private set; }

        public string NewValue
        {
            get { return newValue; }
        }
        #endregion
    }
}
