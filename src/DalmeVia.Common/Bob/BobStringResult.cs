/*
 * The main text result. Value holds the normalised string and is what ToString, serialisation and
 * equality use, while RawResult keeps the text as recognised. Constructors take a name and text, a
 * compact field, a table cell, a data pool field, a serialisation result, a decimal result, a
 * phrase or an XML node, and several chain to the full constructor that sets geometry, confidence,
 * quality and state. For table cells, the trimmed text and zone live in Value and Zone, and the
 * untrimmed ones in RawResultUncut and ZoneUncut.
 */
using System;
using System.Xml;
using System.Globalization;

using DrabeTix.Data.Xml;

using FENVABEX;
using ZENRATOR.Table;
using ContSelfAdapt;

namespace Bob
{
	///////////////////////////////////////////////////////////////////////
	/// Class BobStringResult (base class)
	///
	/// This class contains the information of the result of a page
	/// layout analysis.
	///////////////////////////////////////////////////////////////////////// 
	public class BobStringResult : BobResult
	{
		///////////////////////////////////////////////////////////////////
		/// Constructors
		/// 
		protected BobStringResult() : base()  { }

		///////////////////////////////////////////////////////////////////
		/// Value
		/// Normalized OCR result string as "stripped"
		///
		private string _value;
		public string Value
		{
			get
			{
				return this._value;
			}
			set
			{
				// Cleaned the same way as RawResult, so a carriage return is dropped and a value
				// with any character XML cannot hold is stored empty.
				this._value = CleanString(value);
			}
        }

        /// <summary>
        /// Value before any SnapTable configfile based trimming was initiated.
        /// <see cref="ZoneUncut"/>
        /// </summary>
        public string RawResultUncut { get; set; }
        /// <summary>
        /// Zone used for uncut pre-trimming value.
        /// </summary>
        /// <example>
        /// RawResult is trimmed to the lite version being
        /// Value, the uncut version is RawResultUncut,
        /// replaces the corresponding zone property when
        /// handling <see cref="BobTableResult"/>s and 
        /// serializing.
        /// </example>
        public System.Drawing.Rectangle ZoneUncut { get; set; }

        public override string ToString()
        {
            // The value alone, so conversions that use ToString, such as ToDataPool and
            // ToCompactField, write Value and not RawResult.
            return this.Value;
        }

        ///////////////////////////////////////////////////////////////////
        /// Constructor
        /// 
        public BobStringResult(string name) : base(name)
		{
			this.Value = "";
		}

		///////////////////////////////////////////////////////////////////
		/// Constructor
		/// 
		public BobStringResult(string name, string value): 
			this(name)
		{
			this.Value = value;
			// Value and RawResult both start as the given text, so the raw text matches the value
			// until a later step changes one of them.
			this.RawResult = value;
		}

		///////////////////////////////////////////////////////////////////
		/// Constructor
		/// 
		public BobStringResult(Field fld, string name, int page):
			this(new CompactField(fld, name, page))
		{
		}

		///////////////////////////////////////////////////////////////////
		/// Constructor
		/// 
		public BobStringResult(CompactField cf):
			this(cf.Name, cf.NormedValue, cf.Page, cf.Rect, cf.Confidence, cf.OcrQuality, 
			(cf.State == DataState.Modified || cf.State == DataState.New ? BobResultState.Ok : BobResultState.Error))
		{
			// Replaces the NormedValue that the chained constructor put into RawResult with the
			// compact field's own raw value. Only Modified or New compact fields count as Ok; any
			// other state maps to Error.
			this.RawResult = cf.RawValue;
		}

		///////////////////////////////////////////////////////////////////
		/// Constructor
		/// 
		public BobStringResult(string name, string resultString, int pageNo, System.Drawing.Rectangle zone) :
			this(name, resultString, pageNo, zone, 0, BobResultState.Ok)
		{
		}

		///////////////////////////////////////////////////////////////////
		/// Constructor
		/// 
		public BobStringResult(string name, string resultString, int pageNo, System.Drawing.Rectangle zone, int confidence,
            BobResultState state):
			this(name, resultString, pageNo, zone, confidence, -1, state)
		{
		}

		///////////////////////////////////////////////////////////////////
		/// Constructor
		/// 
		public BobStringResult(string name, string resultString, int pageNo, System.Drawing.Rectangle zone, int confidence, int ocrQuality,
            BobResultState state) :
			this(name, resultString)
		{
			this.Zone = zone;
			this.PageNumber = pageNo;
			this.Confidence = confidence;
			this.OcrQuality = ocrQuality;
			this.State = state;
			// Set here, so every result built through this constructor starts as not normalised.
			this.ZENRATORNormalized = false;
        }

        ///////////////////////////////////////////////////////////////////
        /// Constructor
        /// 
        public BobStringResult(TableCell cell, int pageNo) :
            this(cell.ColumnDescription.Name,
                        cell.ValueCut == null ? cell.Value : cell.ValueCut,
                        cell.OnFollowingPage ? pageNo + 1 : pageNo,
                        DataTranslator.ToRectangle(cell.ZoneCut.IsEmpty ? cell.Zone : cell.ZoneCut))
        {
            this.OcrQuality = cell.OcrQuality;
            // A non-empty cut zone means the cell was trimmed. Value and Zone above take the cut
            // text and zone, and the full cell value and zone are kept as uncut. A cell on the
            // following page is placed on pageNo + 1.
            if (!cell.ZoneCut.IsEmpty) {
                this.RawResultUncut = cell.Value;
                this.ZoneUncut = DataTranslator.ToRectangle(cell.Zone);
            }
        }

		///////////////////////////////////////////////////////////////////
		/// Constructor
		/// 
		public BobStringResult(BobResult baseRes, string value) : base(baseRes)
		{
			this.Value = value;
		}

		///////////////////////////////////////////////////////////////////
		/// Constructor
		/// 
		public BobStringResult(StringSerializationResult result) : base(result)
		{
			// A null serialised value becomes an empty string instead of staying null.
			this.Value = (result.value == null) ? "" : result.value;
		}

		///////////////////////////////////////////////////////////////////
		/// Constructor
		/// 
		public BobStringResult(IField field) : base(field)
		{
			this.Value = field.Value;
		}

		///////////////////////////////////////////////////////////////////
		/// Constructor
		/// 
		public BobStringResult(BobDecimalResult res) : base(res)
        {
            // An invalid decimal, the marker value, becomes empty text; a valid one uses invariant
            // formatting, such as 1234.50.
            if (res.IsValid)
            {
                this.Value = res.DecimalValue.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                this.Value = "";
            }
        }
        

		///////////////////////////////////////////////////////////////////
		/// Constructor
		/// 
		public BobStringResult(string name, LUPLPhrase luplPhrase, int page, int confidence):
            this(name, luplPhrase.content, page, luplPhrase.zone, confidence, luplPhrase.OcrQuality, BobResultState.Ok)
		{
		}

		///////////////////////////////////////////////////////////////////
		/// Constructor from XmlNode
		/// 
		protected BobStringResult(XmlNode root, int pageNo) : base(root, pageNo)
		{
			// The base has already cleaned RawResult, so Value starts equal to it.
			this.Value = this.RawResult;
		}

		///////////////////////////////////////////////////////////////////
		/// ToSerializationResult (virtual member function)
		/// 
		public override SerializationResult ToSerializationResult()
		{
            return new StringSerializationResult(this);
		}

		///////////////////////////////////////////////////////////////////
		/// GetHashCode (virtual member function)
		/// 
        public override int GetHashCode()
        {
			return base.GetHashCode();
        }

		///////////////////////////////////////////////////////////////////
		/// Equals (virtual member function)
		/// 
		public override bool Equals(Object obj) 
		{
			BobStringResult bsr = obj as BobStringResult;

			// Only Value is compared; name, zone, page and type are ignored. Two results from
			// different fields with the same text are therefore equal, and these are the
			// duplicates that BobListResult.Distinct removes.
			if((bsr != null) && this.Value == bsr.Value)
			{
				return true;
			}

			return false;
		}

		///////////////////////////////////////////////////////////////////
		/// ZENRATORNormalized
		/// 
		public bool ZENRATORNormalized { get; set; }
	}
}
