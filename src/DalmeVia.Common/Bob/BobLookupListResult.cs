using System;
using System.Xml.Serialization;

using DrabeTix.Data.Xml;

namespace Bob
{
	public class BobLookupListResult : BobResult
	{
		protected BobLookupListResult() { }

		public BobLookupListResult(string name) : base(name)
		{
		}

        public BobLookupListResult(IField snapmatchResultField)
            : base(snapmatchResultField == null ? String.Empty :snapmatchResultField.Name)
        {
            this.SnapmatchResultField = snapmatchResultField;
        }

        /// <summary>
        /// Null if lookup list has been extracted by snapmatching, not null
        /// if extracted by constraints config.
        /// </summary>
        [XmlIgnore]
        public IField SnapmatchResultField { get; private set; }
    }
}
