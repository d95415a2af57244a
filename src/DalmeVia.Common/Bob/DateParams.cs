/*
 * Default date parameters with limits from 1900-01-01 to 3000-01-01, which DateFunction writes
 * into its validation steps and may replace from DateLimits XML.
 */
using System;

namespace Bob
{
	[Serializable]
	public class DateParams : UserPlainFieldParams
	{
		#region Properties

		public DateTime LowerDateLimit { get; set; }
		public DateTime UpperDateLimit { get; set; }
		public string[] VendorCountries { get; set; }

		#endregion
		

		public DateParams()
		{
			EnableIntelligentNormalization = false;
			ExtractionMethodsVisible = false;
			this.Id = typeof(DateFunction).FullName;
			this.Name = "Date";
            this.LowerDateLimit = new DateTime(1900, 1,1);
            this.UpperDateLimit = new DateTime(3000, 1, 1);
            this.DateDataType = true;
        }

	}
}
