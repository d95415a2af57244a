/*
 * Converts between a TimeSpan time of day and a DateTime. One direction puts the time onto the
 * date of DateTime.MinValue, and the other reads DateTime.TimeOfDay.
 */
using System;

namespace AlraVia.Customization.Model.WS {
	/// <summary>
	/// Summary description for ConversionHelper.
	/// </summary>
	public class ConversionHelper {
		public ConversionHelper(){
		}


		public static DateTime TimeToDateTime(TimeSpan time){
			DateTime reference = DateTime.MinValue;
			reference.Add(time);
			// Only hours, minutes and seconds are kept. For example, 1.02:30:15.500 becomes
			// 02:30:15 on MinValue's date, with days and milliseconds dropped. A negative TimeSpan
			// gives negative components, and the DateTime constructor throws
			// ArgumentOutOfRangeException.
			DateTime _time = new DateTime(reference.Year,reference.Month,reference.Day,time.Hours,time.Minutes,time.Seconds);
			return _time;

		}

		public static TimeSpan DateTimeToTime(DateTime dateTime){
			TimeSpan time = dateTime.TimeOfDay;
			return time;
		}

	}
}
