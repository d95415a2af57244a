/*
 * A date-time field that stores each value it is given as UTC text in the "u" format. A
 * dateTimeKind attribute records whether the value came in as UTC or as local time. The implicit
 * DateTime conversion parses that text and returns UTC or local time as the attribute says. The +
 * and - operators go through that conversion and build new fields with the same pool and name.
 */
using System;
using System.Drawing;
using System.Xml;

namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// Summary description for DateTimeUtc.
	/// </summary>
	[XmlName("dateTimeUtcType")]
	[FieldParameter(XmlName="dateTimeUtcType")]
	public class DateTimeUtc : Field 
	{
		private const string XMLNAME = "dateTimeUtcType";
		
		//valid first elements that element value sequence can have
		private static string [] sequence = new string[] 
		{
			"value", "zone", "sources", "annotations", "alternatives", "rawValue"
		};

		public DateTimeUtc(DataPool dataPool, string name) : base (dataPool, name)
		{
			((XmlElement)this.InnerXmlNode).SetAttribute("class", XMLNAME);
		}

		/// <summary>
		/// SetValue is virtual, so an override in a subclass runs here, before the subclass
		/// constructor body.
		/// </summary>
		public DateTimeUtc(DataPool dataPool, string name, DateTime dateTime ) : base (dataPool, name)
		{
			((XmlElement)this.InnerXmlNode).SetAttribute("class", XMLNAME);
			//Siehe virtuelle Methode!
			SetValue(dateTime);
		}

		public DateTimeUtc(DataPool dataPool,string name,string value) : this(dataPool,name)
		{	
			this.Value = value; //hier wird Datumsformat normiert! 
		}

		public DateTimeUtc(DataPool dataPool,string name,string value,Rectangle zone) : this(dataPool,name,value)
		{
			base.Zone = zone;
		}

		public DateTimeUtc(DataPool dataPool,string name,DateTime value,Rectangle zone) : this(dataPool,name,value)
		{
			base.Zone = zone;
		}


		public DateTimeUtc(DataPool dataPool,XmlNode xmlNode) : base(dataPool,xmlNode)
		{
		}

		public override string Value
		{
			get
			{
				return base.Value;
			}

			set
			{
				// DateTime.Parse uses the current culture here, not the NormFormat culture. Text
				// without a time zone parses with kind Unspecified, which SetValue records as
				// Local.
				DateTime dVal = DateTime.Parse(value);
				SetValue(dVal);
			}
		}

		public virtual void SetValue(DateTime dateTime)
		{
			// Every kind other than Utc, Unspecified included, is recorded as Local, and
			// ToUniversalTime treats such a value as local time.
			if (dateTime.Kind==DateTimeKind.Utc)
			{
				SetAttribute("dateTimeKind",DateTimeKind.Utc.ToString());
			}
			else
			{
				SetAttribute("dateTimeKind",DateTimeKind.Local.ToString());
			}
			DateTime utcTime = dateTime.ToUniversalTime();
            // The "u" pattern writes yyyy-MM-dd HH:mm:ssZ, culture-invariant and without
            // fractional seconds.
            base.Value = utcTime.ToString("u");
		}

		public virtual DateTime GetValue()
		{
			return (DateTime) this;
		}

        public DateTimeKind Kind
        {
            get
            {
                // Enum.Parse throws when the attribute text is empty or is not a DateTimeKind
                // name.
                return (DateTimeKind)Enum.Parse(typeof(DateTimeKind), GetAttribute("dateTimeKind"));
            }
        }

		public static implicit operator DateTime (DateTimeUtc dateTimeUtc)
		{
			// Because of the trailing Z, Parse returns local time of kind Local. For example, UTC
			// 12:00 stored on a UTC+2 machine parses as 14:00 Local, and a Utc attribute turns it
			// back into 12:00 Utc.
			DateTime date = DateTime.Parse(dateTimeUtc.Value);
			if (dateTimeUtc.GetAttribute("dateTimeKind") == DateTimeKind.Utc.ToString())
			{
				date = date.ToUniversalTime();
			}
			else
			{
				date = date.ToLocalTime();
			}
			return date;
		}

		public static DateTimeUtc operator +(DateTimeUtc dateTimeUtc, TimeSpan timeSpan)
		{
			// The result is built from the converted DateTime, so the new field records the same
			// kind as the source.
			return new DateTimeUtc(dateTimeUtc.dataPool,dateTimeUtc.Name, (DateTime) dateTimeUtc + timeSpan);

		}
		public static DateTimeUtc operator -(DateTimeUtc dateTimeUtc, TimeSpan timeSpan)
		{
			return new DateTimeUtc(dateTimeUtc.dataPool,dateTimeUtc.Name, (DateTime) dateTimeUtc - timeSpan);
		}
	}
}
