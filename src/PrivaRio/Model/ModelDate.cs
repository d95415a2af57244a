using System;

namespace AlraVia.Cafe.Model
{
	/// <summary>
	/// A simple class to specifially handle date attributes because the Date Time Typepicker doesn't work that way.
	/// </summary>
	public class ModelDate
	{
		public ModelDate(DateTime dateTime)
		{
			this.dateTime = dateTime;
		}

		public DateTime DateTime
		{
			get { return this.dateTime; }
			set { this.dateTime = value; }
		}

		public override string ToString()
		{
			return this.dateTime.ToString();
		}

		private DateTime dateTime;
	}
}
