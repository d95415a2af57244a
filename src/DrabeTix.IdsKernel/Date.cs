using System;
using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
  /// <summary>
  /// Class that represents a date and/or a time of day or a relative date.
  /// </summary>
  public class Date
  {	
    DateTime dateTime;			// date and/or time of day
    TimeSpan timeSpan;			// relative date and/or time of day
    bool	 isRelative;		// indicates if the date member is relative
     
    /// <summary>
    /// Constructs a date instance representing a relative date (and/or time of day).
    /// </summary>
    public Date(TimeSpan value) 
    { 
      timeSpan = value;
      isRelative = true;
    }

    /// <summary>
    /// Constructs a date instance representing a date and/or time of day.
    /// </summary>
    public Date(DateTime value) 
    {
      // VerfY the value is a valid dates
      DateTime MinDate = new DateTime(     1500, 1, 1);
      // Dates are clamped to run from 1 Jan 1500 to 31 Dec 9999; for example, 1 Jan 1200 is stored
      // as 1 Jan 1500.
      DateTime MaxDate = new DateTime(9999, 12, 31);
      if(value < MinDate)
	value = new DateTime(1500, 1, 1);
      if(value > MaxDate)
	value = new DateTime(9999, 12, 31);

      dateTime		= value;
      isRelative	= false; 
    }

    /// <summary>
    /// Gets a value indicating if this instance represents a relative date or not.
    /// </summary>
    public bool IsRelative
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get { return isRelative; }
    }

    /// <summary>
    /// Defines implicit conversion from a <see cref="TimeSpan"/> to <see cref="Date"/>.
    /// </summary>
    public static implicit operator Date(TimeSpan value)
    {
      return new Date(value);
    }

    /// <summary>
    /// Defines implicit conversion from a <see cref="DateTime"/> to <see cref="Date"/>.
    /// </summary>
    public static implicit operator Date(DateTime value)
    {
      new Date( value );
      return new Date(value);
    }
	
    /// <summary>
    /// Defines implicit conversion from a <see cref="Date"/> to <see cref="DateTime"/>.
    /// </summary>
    public static implicit operator DateTime(Date date)
    {
      // An absolute date is returned as it is; a relative one is read against today's midnight.
      if(!date.isRelative)
	return date.dateTime;

      DateTime now = System.DateTime.Now;
      // A relative value of 2 days 6 hours read on 10 March gives 12 March at 06:00; the result
      // shifts with the current day.
      return now.Date + date.timeSpan;	// set date to date; add time
    }

    /// <summary>
    /// Defines implicit conversion from a <see cref="Date"/> to <see cref="TimeSpan"/>.
    /// </summary>
    public static implicit operator TimeSpan(Date date)
    {
      if(date.isRelative)
	return date.timeSpan;

      // An absolute date becomes an offset from today's midnight, so a date in the past gives a
      // negative TimeSpan.
      return date.dateTime - DateTime.Now.Date;		// return time only, so subtract the date part
    }
  }
}
