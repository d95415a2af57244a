/*
 * Holds the serializable options of one file import into a database table and can copy itself
 * through Clone.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.SnapMatch.Engine;
using System.Windows.Forms;

namespace DalmeVia.Common
{
	[Serializable()]
	public class ImportSettings : ICloneable
	{
		public string Separator { get; set; } = string.Empty;

		public string MachineName
		{
			get
			{
				return machineName;
			}
			set
			{
				machineName = value;
			}
		}
		private string machineName = string.Empty;

		/// <summary>
		/// Defaults to the local time at which the settings object is created.
		/// </summary>
		public DateTime ImportDate { get; set; } = DateTime.Now;
		public string FileName { get; set; } = string.Empty;
		public string DatabaseTableName { get; set; } = string.Empty;
		public FileDataReader.TextDelimiters TextDelimiter { get; set; }
		public int CodePage { get; set; }
		public LookupTableFieldsMapping Mapping { get; set; } = new LookupTableFieldsMapping();

		#region ICloneable implementation

		/// <summary>
		/// MemberwiseClone makes a shallow copy, so the clone shares the same Mapping object with
		/// the original, and edits to the mapping show in both.
		/// </summary>
		public object Clone()
		{
			return this.MemberwiseClone();
		}

		#endregion
	}
}
