/*
 * Base type for every extracted result: a name, state, zone, page, confidence and OCR quality,
 * plus raw text that always passes through CleanString. Constructors build it from defaults,
 * another result, a serialisation result, a data pool field or an XML result node. ToDataPool,
 * ToCompactField, ToTableCell and ToSerializationResult convert it back out, with subclasses
 * supplying the value through ToString. The 1-based page numbers of serialisation results and
 * field sources are turned into zero-based ones, with -1 for none. XmlInclude lists the derived
 * types the XmlSerializer may meet through this base.
 */
using System.Xml.Serialization;

using System.Collections.Generic ;

using System;
using System.Linq;
using System.Xml;
using System.Drawing;

using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;

namespace Bob
{
	///////////////////////////////////////////////////////////////////////
	/// Class BobResult (base class)
	///
	/// This class contains the information of the result of a page
	/// layout analysis.
	///////////////////////////////////////////////////////////////////////// 
	[XmlInclude(typeof(ContSelfAdapt.CompactTableField))]
	[XmlInclude(typeof(BobAddressResult))]
	[XmlInclude(typeof(BobAddressesResult))]
	[XmlInclude(typeof(BobAmountBlockResult))]
	[XmlInclude(typeof(BobAmountResult))]
	[XmlInclude(typeof(BobBarcodeResult))]
	[XmlInclude(typeof(BobClassificationResult))]
	[XmlInclude(typeof(BobDateResult))]
	[XmlInclude(typeof(BobDecimalResult))]
	[XmlInclude(typeof(BobDependentPartnersResult))]
	[XmlInclude(typeof(BobDSEStringResult))]
	[XmlInclude(typeof(BobIntegerResult))]
	[XmlInclude(typeof(BobListResult))]
	[XmlInclude(typeof(BobLookupListResult))]
	[XmlInclude(typeof(BobStringResult))]
	[XmlInclude(typeof(BobStringsResult))]
	[XmlInclude(typeof(BobStringSetResult))]
	[XmlInclude(typeof(BobStringSetsResult))]
	[XmlInclude(typeof(BobSwissQRCodeResult))]
	[XmlInclude(typeof(BobIndiaQRCodeResult))]
	[XmlInclude(typeof(BobPortugueseQRCodeResult))]
	[XmlInclude(typeof(BobTableResult))]
	public class BobResult : ICloneable
	{
		/// <summary>
		/// Shared with derived classes, which use it to trace parse warnings.
		/// </summary>
		protected static readonly ITrace trace = TraceManager.GetTracer(typeof(BobResult));

		///////////////////////////////////////////////////////////////////
		/// Properties
		/// 
		public virtual string Name { get; set; }
		public virtual BobResultState State { get; set; }
		public virtual System.Drawing.Rectangle Zone { get; set; }
		public virtual int PageNumber { get; set; }
		public virtual int Confidence { get; set; }
		/// <summary>
		/// -1 is also what the XML constructor leaves when the node has no quality.
		/// </summary>
		public virtual int OcrQuality { get; set; } = -1;

		///////////////////////////////////////////////////////////////////
		/// Temporary holders for Table parsing
		///
		public List<BobResult> TempResults { get; set; }
		public List<ContSelfAdapt.CompactField> TempResultsCF { get; set; }

		///////////////////////////////////////////////////////////////////
		/// Raw result
		private string _raw_result;
		public string RawResult
		{
			get
			{
				return _raw_result;
			}
			set
			{
				// Every assignment is cleaned: "AB\r\nC" is stored as "AB\nC", and a string with
				// any character XML cannot hold is stored as empty, not trimmed.
				_raw_result = CleanString(value);
			}
		}
		protected static string CleanString(string str)
		{
			if(str == null)
			{
				return str;
			}

			// replace '\r' (Carriage Return) which could stem from ghostscript warnings
			str = str.Replace("\r", "");

            // Check for special symbol in raw_value (.xdoc vs .fdoc)
            if (str.All(c => System.Xml.XmlConvert.IsXmlChar(c)))
            {
                return str;
            }

            // If special symbols are contained return empty string
            return string.Empty;

        }

		protected BobResult()
		{
			// These defaults are what the name, copy, serialisation and field constructors start
			// from before they override fields.
			this.State = BobResultState.Ok;
			this.Zone = Rectangle.Empty;
			this.PageNumber = -1;
			this.Confidence = 0;
			this.RawResult = "";

			this.TempResults = new List<BobResult>();
			this.TempResultsCF = new List<ContSelfAdapt.CompactField>();
		}

		///////////////////////////////////////////////////////////////////
		/// Constructors
		/// 
		public BobResult(string name) : this()
		{
			this.Name = name; 
		}

		public BobResult(string name, int pageNumber, System.Drawing.Rectangle zone) : this(name)
		{
			this.Zone = zone;
			this.PageNumber = pageNumber;
		}

		///////////////////////////////////////////////////////////////////
		/// BobResult
		/// Base constructor to copy results
		/// 
		public BobResult(BobResult baseRes) : this(baseRes.Name)
		{
			this.State = baseRes.State;
			this.Zone = baseRes.Zone;
			this.PageNumber = baseRes.PageNumber;
			this.Confidence = baseRes.Confidence;
			this.OcrQuality = baseRes.OcrQuality;
			this.RawResult = baseRes.RawResult;
			// The temporary lists are shared by reference, not copied. Adding to them through one
			// result shows in the other, and Dispose on one disposes the shared entries.
			this.TempResults = baseRes.TempResults;
			this.TempResultsCF = baseRes.TempResultsCF;
		}

		///////////////////////////////////////////////////////////////////
		/// BobResult
		/// Base constructor to copy results
		/// 
		public BobResult(SerializationResult result) : this(result.BobName)
		{
			this.State = BobResultState.Ok;
			this.Zone = new System.Drawing.Rectangle(result.pos_x, result.pos_y, result.width, result.height);
			this.OcrQuality = result.ocr_confidence;
			// Serialised page numbers are 1-based and only used when geometry is serialised;
			// otherwise the page is -1. Confidence is not carried over and stays 0.
			this.PageNumber = result.ShouldSerializeGeometry ? result.page_number - 1 : -1;
			this.RawResult = result.raw_value;
		}

		///////////////////////////////////////////////////////////////////
		/// BobResult
		/// Base constructor to create a BobResult from a Field of doc-service-lib
		/// 
		public BobResult(IField field) : this(field.Name)
		{
			this.State = BobResultState.Ok;
			this.Zone = field.Zone;
			// Field sources carry 1-based page numbers, and a field without sources gets page -1.
			// The field's confidence fills both Confidence and OcrQuality.
			this.PageNumber = field.Sources.Count == 0 ? -1 : field.Sources[0].PageNumber - 1;
			this.Confidence = field.Confidence;
			this.OcrQuality = field.Confidence;
			// When the lookup yields null, RawResult keeps the empty string set by the default
			// constructor.
			Annotation anno = field.Annotations[RawValueAnnotation];
			if(anno != null)
			{
				this.RawResult = anno.Value;
			}
		}

		///////////////////////////////////////////////////////////////////
		/// BobResult
		/// Constructor from XmlNode
		/// 
		public BobResult(XmlNode root, int pageNo)
		{
			// This constructor does not chain to the default one, so every property it needs is
			// set below, and Confidence keeps 0.
			XmlNode note_name = root.SelectSingleNode("name/text()") ;
			XmlNode note_value = root.SelectSingleNode("value/text()") ;
			XmlNode note_state = root.SelectSingleNode("state/text()") ;
			XmlNode note_box = root.SelectSingleNode("box/text()") ;
			XmlNode note_qual = root.SelectSingleNode("ocrquality/text()");
			XmlNode note_conf = root.SelectSingleNode("confidence/text()");

			if(note_name != null)
			{
				// Spaces in names become underscores, so "due date" gives "due_date". Without a
				// name child, the element's own name is used and, without a value child, its whole
				// inner text.
				this.Name = note_name.Value.Replace(" ", "_");
				this.RawResult = note_value != null? note_value.Value: "";
			}
			else
			{
                this.Name = root.Name.Replace(" ", "_");
				if(note_value != null)
				{
					this.RawResult = note_value.Value;
				}
				else
				{
					this.RawResult = root.InnerText;
				}
			}

            this.State = BobResultState.Error;
			// Only the state text "ok" gives Ok; every other listed state, an unknown one or a
			// missing state element leaves Error.
			switch(note_state != null? note_state.Value: "")
			{
				case "empty" :
                    this.State = BobResultState.Error;
                    break;
				case "error" : 
                    this.State = BobResultState.Error;
                    break ;
				case "none" : 
                    this.State = BobResultState.Error;
                    break ;
				case "ok" : 
                    this.State = BobResultState.Ok;
                    break ;
				case "reject" : 
                    this.State = BobResultState.Error;
                    break ;
			}

			if(string.IsNullOrEmpty(this.RawResult))
			{
				this.Zone = Rectangle.Empty;
			}
			else
			{
				// The box must hold four space-separated integers, x, y, width and height, or
				// int.Parse throws. A missing box gives a zero rectangle, and an empty raw value
				// always gives an empty zone.
				string[] ss = note_box != null ? note_box.Value.Split(' ') : new string[] { "0", "0", "0", "0" };
				this.Zone = new System.Drawing.Rectangle(int.Parse(ss[0]), int.Parse(ss[1]), int.Parse(ss[2]), int.Parse(ss[3]));
			}

			this.OcrQuality = -1;
			if(note_qual != null)
			{
				// ocrquality takes precedence over confidence; with neither, OcrQuality stays -1.
				this.OcrQuality = int.Parse(note_qual.Value);
			}
			else if(note_conf != null)
			{
				this.OcrQuality = int.Parse(note_conf.Value);
			}

			this.PageNumber = pageNo ;

			this.TempResults = new List<BobResult>();
			this.TempResultsCF = new List<ContSelfAdapt.CompactField>();
		}

		///////////////////////////////////////////////////////////////////
		/// Dispose
		/// 
		public void Dispose()
		{
			// Need some hierarchical dispose operation here as we may
			// have TempResults are BobResults that have to be disposed
			// in deep
			if(this.TempResults != null)
			{
				foreach(BobResult tempRes in this.TempResults) {
					// Disposes nested results first, then drops the lists and the raw text.
					// Afterwards TempResults and TempResultsCF are null, so later code must not
					// iterate them.
					tempRes.Dispose();
				}
				this.TempResults = null;
			}
			this.TempResultsCF = null;

			this.RawResult = null;
		}

		///////////////////////////////////////////////////////////////////
		/// ZENRATORNormalizedAnnotation
		/// 
		public static string ZENRATORNormalizedAnnotation { get { return "__ZENRATORNormalized"; } }

		///////////////////////////////////////////////////////////////////
		/// RawValueAnnotation
		/// 
		public static string RawValueAnnotation { get { return "__RawValue"; } }

		///////////////////////////////////////////////////////////////////
		/// Clone (virtual member function)
		/// 

		public virtual object Clone()
		{
			// A shallow copy: the clone shares the temporary lists with this result.
			return this.MemberwiseClone();
		}

		///////////////////////////////////////////////////////////////////
		/// ToString (virtual member function)
		/// 
		public override string ToString()
		{
			return "";
		}

		///////////////////////////////////////////////////////////////////
		/// ToCompactField (virtual member function)
		/// 
		public virtual ContSelfAdapt.CompactField ToCompactField()
		{
			// The page is narrowed to short, the compact field's value is the subclass's ToString,
			// and RawResult is kept alongside it.
			ContSelfAdapt.CompactField cf = new ContSelfAdapt.CompactField(this.Name, this.ToString(), this.Zone, (short)this.PageNumber);
			cf.RawValue = this.RawResult;
			return cf;
		}

		///////////////////////////////////////////////////////////////////
		/// ToDataPool
		/// 
		public virtual IEnumerable<Field> ToDataPool(Document doc)
		{
			List<Field> results = new List<Field>();
			DataState state;
			// Ok with empty text gives Clipped, Ok with text gives Modified, and Error or any
			// other state gives Deleted.
			if(this.State == BobResultState.Ok && string.IsNullOrEmpty(this.ToString()))
			{
				// we need to have state different from Ok
				state = DataState.Clipped;
			}
			else
			{
				switch(this.State)
				{
					case BobResultState.Error :
						state = DataState.Deleted;
						break;
					case BobResultState.Ok :
						state = DataState.Modified;
						break;
					default :
						state = DataState.Deleted;
						break;
				}
			}
			Field field = new Field(doc.OwnerDataPool, this.Name, this.ToString(), this.Zone, state);
			field.Zone = this.Zone;
			field.Confidence = Confidence;

            // PageNumber indexes doc.Sources directly, so a page of -1 or one past the end adds no
            // source. The raw value is stored under the annotation name that the IField
            // constructor reads back.
            if (this.PageNumber >= 0 && this.PageNumber < doc.Sources.Count)
            {
                field.Sources.Add((Source)doc.Sources[this.PageNumber].Clone());
            }
			field.Annotations.Add(new Annotation(doc.OwnerDataPool, RawValueAnnotation, this.RawResult));

			results.Add(field);
			return results;
		}

		///////////////////////////////////////////////////////////////////
		/// ToSerializationResult (virtual member function)
		/// 
		public virtual SerializationResult ToSerializationResult()
		{
			// Derived types override this; the base returns null.
			return null;
		}

		///////////////////////////////////////////////////////////////////
		/// GetPageNumber (static member function)
		/// 
		public static int GetPageNumber(Document doc, IField fld)
		{
			if(fld.Sources.Count > 0)
			{
				return GetPageNumber(doc, fld.Sources[0]);
			}
			return -1;
		}

		///////////////////////////////////////////////////////////////////
		/// GetPageNumber (static member function)
		/// 
		public static int GetPageNumber(Document doc, Source src)
		{
			// Finds the source by Guid and returns its zero-based index, or -1 when the document
			// does not contain it.
			for(int i = 0; i < doc.Sources.Count; ++i)
			{
				if(doc.Sources[i].Guid == src.Guid)
				{
					return i;
				}
			}
			return -1;
		}

        public ZENRATOR.Table.TableCell ToTableCell(ZENRATOR.Table.ColumnDescription column)
        {
            ZENRATOR.Table.TableCell cell = new ZENRATOR.Table.TableCell(column, ZENRATOR.Table.DataTranslator.ToRectangle(Zone), RawResult, ToString());
            var bsr = this as BobStringResult;
            // For a string result that kept its uncut text, the trimmed value and zone move to
            // ValueCut and ZoneCut, and the cell's main Value and Zone get the uncut ones.
            // BobStringResult's TableCell constructor reverses this.
            if (bsr != null && (bsr.RawResultUncut != null))
            {
                cell.ValueCut = cell.Value;
                cell.ZoneCut = cell.Zone;
                cell.Value = bsr.RawResultUncut;
                cell.Zone = ZENRATOR.Table.DataTranslator.ToRectangle(bsr.ZoneUncut);
            }

            // An empty value is replaced by the cell's NormalizedValueOutside only when the column
            // has no preconfigured regular expression.
            if (!column.PreconfiguredRegexpAvailable && cell.Value == "")
                cell.Value = cell.NormalizedValueOutside;

            return cell;
        }

        public bool Equals(ZENRATOR.Table.TableCell cell, int linePageNumber)
        {
            if (this.Name != cell.Name)
                return false;

            // A cell flagged as on the following page is matched one page after the line's page.
            // Only name, page and zone are compared, not the value.
            int page = linePageNumber + (cell.OnFollowingPage ? 1 : 0);
            if (this.PageNumber != page)
                return false;

            if (this.Zone != ZENRATOR.Table.DataTranslator.ToRectangle(cell.Zone))
                return false;

            return true;
        }

    }
}
