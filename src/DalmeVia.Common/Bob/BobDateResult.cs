/*
 * Represents a recognised date together with its day/month/year order string, DateEndian, and its
 * reliability flags. Dates arrive either as eight-digit internal strings read by ParseInternalDate
 * or as yyyy-MM-dd strings handled by the static Serialize/Deserialize pair. DateTime.MinValue
 * stands for no date in both forms and makes ToString return empty. The swap methods reorder date
 * fields and keep DateEndian in step, and DayYearImplausible flags a day that looks like the
 * current two-digit year.
 */
using System;
using System.Globalization;

namespace Bob
{
	///////////////////////////////////////////////////////////////////////
	/// Class BobDateResult
	/// A string result with accompanying date
	///////////////////////////////////////////////////////////////////////// 
	public class BobDateResult : BobResult
	{
		///////////////////////////////////////////////////////////////////
		/// Properties
		/// 
		public DateTime DateTime { get; set; }
		public string DateEndian { get; set; }
		public bool MonthReliable { get; set; }
		public bool YearReliable { get; set; }

		///////////////////////////////////////////////////////////////////
		/// BobDateResult
		/// 
		protected BobDateResult() { }
		/// <summary>
		/// DateTime is not set here and keeps its default, which equals DateTime.MinValue, so
		/// ToString returns empty.
		/// </summary>
		public BobDateResult(BobStringResult bobRes) : base(bobRes) { this.DateEndian = ""; }

		///////////////////////////////////////////////////////////////////
		/// BobDateResult
		/// 
		public BobDateResult(string name) : base(name)
		{
			this.DateTime = System.DateTime.MinValue;
			this.DateEndian = "";
		}
		
		///////////////////////////////////////////////////////////////////
		/// BobDateResult
		/// 
		public BobDateResult(BobResult bobRes, DateTime date, string dateEndian) : base(bobRes)
		{
			this.DateTime = date;
			this.DateEndian = dateEndian;
		}

		///////////////////////////////////////////////////////////////////
		/// BobDateResult
		/// 
		public BobDateResult(BobResult bobRes, string date, string dateEndian, bool monthReliable) : this(bobRes, System.DateTime.MinValue, dateEndian)
		{
			this.MonthReliable = monthReliable;
			// Runs after the chained constructor has stored dateEndian, because ParseInternalDate
			// may flip that string when it reads day and month the other way round.
			this.ParseInternalDate(date);
		}

		///////////////////////////////////////////////////////////////////
		/// BobDateResult
		/// 
		public BobDateResult(DateSerializationResult result) : base(result)
		{
			this.DateTime = Deserialize(result.value);
			this.DateEndian = "";
		}

		public void SwapDayAndMonth()
		{
			// Only a day of 12 or less can act as a month; for example Day 11, Month 4 becomes Day
			// 4, Month 11.
			if (this.DateTime.Day <= 12) // Tag and Monat können getauscht werden
			{
				try
				{
					this.DateTime = new System.DateTime(this.DateTime.Year, this.DateTime.Day, this.DateTime.Month);
				}
				catch (ArgumentOutOfRangeException)
				{
					return;
				}
				this.SwapDayAndMonthInfo();
			}
		}

		public void SwapDayAndYear()
		{
			var year = this.DateTime.Year % 100;
			// Applies only when the year's last two digits, 1 to 31, could be a day: Year 2012,
			// Day 25 becomes Year 2025, Day 12, with the month kept. If the new date does not
			// exist, the exception leaves both the date and DateEndian unchanged.
			if (year > 0 && year <= 31) // Jahr und Tag können getauscht werden
			{
				try
				{
					this.DateTime = new System.DateTime(2000 + this.DateTime.Day, this.DateTime.Month, year);
				}
				catch (ArgumentOutOfRangeException)
				{
					return;
				}
				this.SwapDayAndYearInfo();
			}
		}

		private void SwapDayAndMonthInfo()
		{
			// Swaps the adjacent D/M pair, so DMY becomes MDY and YMD becomes YDM; strings with no
			// such pair are left as they are.
			if (this.DateEndian.Contains("DM"))
			{
				this.DateEndian = this.DateEndian.Replace("DM", "MD");
			}
			else if (this.DateEndian.Contains("MD"))
			{
				this.DateEndian = this.DateEndian.Replace("MD", "DM");
			}
		}

		private void SwapDayAndYearInfo()
		{
			// Only the exact strings DMY and YMD are mapped; any other order, including an empty
			// one, stays unchanged.
			if (this.DateEndian == "DMY")
			{
				this.DateEndian = "YMD";
			}
			else if (this.DateEndian == "YMD")
			{
				this.DateEndian = "DMY";
			}
		}

		///////////////////////////////////////////////////////////////////
		/// Deserialize (public static member function)
		/// 
		public static System.DateTime Deserialize(string str)
		{
			if(!string.IsNullOrEmpty(str))
			{
				// Expects yyyy-MM-dd as Serialize writes it: characters 0-3 are the year, 5-6 the
				// month and 8-9 the day. A year not above 0, or a day and month that make no real
				// date, yields MinValue.
				int year = int.Parse(str.Substring(0, 4));
				int month = int.Parse(str.Substring(5, 2));
				int day = int.Parse(str.Substring(8, 2));
				if(year > 0)
				{
					try
					{
						return new DateTime(year, month, day);
					}
					catch(ArgumentOutOfRangeException)
					{
					}
				}
			}
			return System.DateTime.MinValue;
		}

		///////////////////////////////////////////////////////////////////
		/// Serialize (public static member function)
		/// 
		public static string Serialize(DateTime dt)
		{
			string tmpString = "";
			// MinValue is written as an empty string, which Deserialize maps back to MinValue, so
			// no date survives a round trip as no date.
			if(dt != System.DateTime.MinValue)
			{
				tmpString = dt.Year.ToString("0000", CultureInfo.InvariantCulture) + "-" + dt.Month.ToString("00", CultureInfo.InvariantCulture) + "-" + dt.Day.ToString("00", CultureInfo.InvariantCulture);
			}
			return tmpString;
		}

		///////////////////////////////////////////////////////////////////
		/// ParseInternalDate (private member function)
		/// Parse a result date string in internal format
		/// 
		private void ParseInternalDate(string str)
		{
			if(!string.IsNullOrEmpty(str))
			{
				if(str.Length == 8)
				{
					try 
					{
						int year = int.Parse(str.Substring(0, 4));
						// Reads yyyy and then two two-digit fields. If the first can be a month,
						// it is used as the month: 20230412 gives Month 4, Day 12. Otherwise, when
						// the fields fit the other way round, 20231305 gives Month 5, Day 13, and
						// DateEndian is swapped to match.
						int descNo = int.Parse(str.Substring(4, 2));
						int lastDayMonth = int.Parse(str.Substring(6, 2));
						if(descNo <= 12 && lastDayMonth <= 31)
						{
							this.DateTime = new DateTime(year, descNo, lastDayMonth);
							return;
						}
						else if(descNo <= 31 && lastDayMonth <= 12)
						{
							this.SwapDayAndMonthInfo();
							this.DateTime = new DateTime(year, lastDayMonth, descNo);
							return;
						}
					}
					catch(FormatException e)
					{
						trace.WriteWarning("Could not parse as date: " + str, e);
					}
					catch(ArgumentOutOfRangeException e)
					{
						trace.WriteWarning("Could not parse as date: " + str, e);
					}
				}
				else
				{
					trace.WriteWarning("Could not parse as date: " + str);
				}
			}
			// Reached by every path that returns no date, including null, empty and wrong-length
			// input.
			this.DateTime = System.DateTime.MinValue;
		}

		///////////////////////////////////////////////////////////////////
		/// DayYearImplausible (public member function)
		/// 
		public bool DayYearImplausible()
		{
			if (!this.YearReliable)
			{
				var currentYear = DateTime.Now.Year;
				var deltaDayFirst = currentYear - this.DateTime.Year;
				// deltaDayLast is 0 or 1 when the day equals the current year's last two digits,
				// or the year before, for a 20xx year. The date is then implausible if its year is
				// also more than 5 years back, which is the day/year mix-up that SwapDayAndYear
				// reverses.
				var deltaDayLast = currentYear - 2000 - this.DateTime.Day;
				if (deltaDayLast == 0 || deltaDayLast == 1)
				{ 
					if (deltaDayFirst > 5)
						return true;
				}
			}
			return false;
		}

		///////////////////////////////////////////////////////////////////
		/// ToSerializationResult (public member function)
		/// 
		public override SerializationResult ToSerializationResult()
		{
			return new DateSerializationResult(this);
		}

		///////////////////////////////////////////////////////////////////
		/// ToString (virtual member function)
		/// 
		public override string ToString()
		{
			if(this.DateTime == System.DateTime.MinValue)
			{
				return "";
			}
			return this.DateTime.ToString("yyyyMMdd");
		}
	}

}
