/*
 * One model snapshot, serialized as snapshot_data. The database stores creation and last-access
 * times as tick counts, and the AsLong properties convert between those ticks and the DateTime
 * values that go into the XML. ModelSize is excluded from the XML.
 */
using System;
using System.Xml.Serialization;

namespace CaptureEngines.IEE.DirectStorage
{
	[XmlRoot(ElementName = "snapshot_data")]
	[XmlType(TypeName = "snapshot_data")]
	public class SnapshotData
	{
		[XmlElement(ElementName = "model_id")]
		public string ModelId { get; set; }
		[XmlElement(ElementName = "model_data")]
		public byte[] ModelData { get; set; }
		[XmlElement(ElementName = "created")]
		public DateTime Created { get; set; }
		[XmlElement(ElementName = "last_accessed")]
		public DateTime LastAccessed { get; set; }
		[XmlElement(ElementName = "usage_count")]
		public long UsageCount { get; set; }

		[XmlIgnore]
		public long ModelSize { get; set; }

		[XmlIgnore]
		public long CreatedAsLong
		{
			get
			{
				_ = Created;
				return Created.Ticks;
			}
			set
			{
				// Tick values outside the DateTime range throw ArgumentOutOfRangeException; 0
				// gives DateTime.MinValue.
				Created = new DateTime(value);
			}
		}

		[XmlIgnore]
		public long LastAccessedAsLong
		{
			get
			{
				_ = LastAccessed;
				return LastAccessed.Ticks;
			}
			set
			{
				LastAccessed = new DateTime(value);
			}
		}
	}
}
