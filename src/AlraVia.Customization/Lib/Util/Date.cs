/*
 * Wraps a DateTime cut down to its day; the constructor drops the time of day via DateTime.Date.
 */
using System;

using AlraVia.Customization.Model;
using AlraVia.Customization.Model.DataDict;

namespace AlraVia.Customization.Lib.Util
{
	public class Date
	{

		private DateTime dateTime;

		public DateTime DateTime {
			get { return this.dateTime; }
		}

		public Date(DateTime dateTime)
		{
			this.dateTime = dateTime.Date;
		}

	}
}
