/*
 * Defines a date field type whose custom format is the current culture's short date pattern, and
 * DateAdapter, which wraps a DateTime for use as a list item. The adapter fixes its display text
 * when it is built. Its Equals matches a DateTime, another adapter or a date string, which lets
 * date values be found among combo box items.
 */
using System;
using System.Windows.Forms;
using System.Globalization;

namespace Nordaza.Scan.Indexing.FieldTypes
{
	/// <summary>
	/// Field for dates.
	/// </summary>
	public class FieldTypeDate : FieldTypeDateTime
	{
		public FieldTypeDate()
		{
		}

		/// <summary>
		/// Gets the display name of the field type.
		/// </summary>
		public override string DisplayName
		{
			get { return "Date"; }
		}

		protected override string CustomFormat
		{
		   get {return DateTimeFormatInfo.CurrentInfo.ShortDatePattern;}
		}
	}

   public class DateAdapter
   {
      public readonly DateTime Date;
      private string m_StringValue;
      public DateAdapter(DateTime date)
      {
         this.Date = date;
         // The text is computed once, so a later change of the current culture does not alter what
         // ToString returns.
         m_StringValue = this.Date.ToString(DateTimeFormatInfo.CurrentInfo.ShortDatePattern);
      }

      public DateAdapter(string date)
      {
         // Parses with the current culture and throws FormatException on text it cannot read; any
         // time part stays in Date.
         this.Date = DateTime.Parse(date);
         m_StringValue = this.Date.ToString(DateTimeFormatInfo.CurrentInfo.ShortDatePattern);
      }

      public override string ToString()
      {
         return m_StringValue;
      }

      public override bool Equals(object obj)
      {
         //Check for null values and compare run-time types.
         if (obj == null)
            return false;
         try
         {
            //compare DateTime with DateAdapter
            if (obj is DateTime)
               return this.Date == (DateTime)obj;

            // compare string with DateAdapter
            string strObj = obj.ToString();
            // Other objects, including another DateAdapter, are compared first by their ToString
            // text and then by parsing that text. Text that cannot be parsed ends in the catch and
            // counts as unequal.
            if (m_StringValue == strObj)
               return true;
            DateTime objDate = DateTime.Parse(strObj);
            if (this.Date == objDate)
               return true;
            return false;
         }
         catch
         {
            return false;
         }
      }

      public override int GetHashCode()
      {
         return base.GetHashCode();
      }
   }
}
