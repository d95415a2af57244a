using System;
using System.Text;
using System.Drawing;
using RecoStar;
using DrabeTix.Runtime;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml.Schema;
using DrabeTix.Data.Xml.Norm;
using RecoStar.Result.Parser;

namespace DrabeTix.Modules.Recognition
{
	/// <summary>
	/// Writes the fields, which have been read on a page, into the data pool.
	/// </summary>
	public class PoolFieldWriter
	{
		#region Attributes
		/// <summary>
		/// The pattern for internal fields (from the schema).
		/// </summary>
		protected string internalFieldsPattern;
		/// <summary>
		/// The name of the found type field (from the schema).
		/// </summary>
		protected string foundTypeField;
		/// <summary>
		/// The resolution used for recognition.
		/// </summary>
		protected int resolution;
		/// <summary>
		/// The used upright transformation.
		/// </summary>
		protected Transformation uprightTrafo;
		#endregion

		#region Class Constructor
		/// <summary>
		/// Creates a new instance of the <see cref="PoolFieldWriter"/> class.
		/// </summary>
		/// <param name="internalFieldsPattern">The pattern for internal fields (from the schema).</param>
		/// <param name="foundTypeField">The name of the found type field (from the schema).</param>
		/// <param name="resolution">The resolution used for recognition.</param>
		/// <param name="uprightTrafo">The used upright transformation.</param>
		public PoolFieldWriter(string internalFieldsPattern, string foundTypeField, int resolution, Transformation uprightTrafo)
		{
			this.internalFieldsPattern = internalFieldsPattern;
			this.foundTypeField = foundTypeField;
			this.uprightTrafo = uprightTrafo;
			this.resolution = resolution;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Builds the rectangles and result fields for a page.
		/// </summary>
		/// <param name="pTagWorkItem">The result file, which contains the information of a page.</param>
		/// <param name="pageDocument">A data pool page (PIC activities only).</param>
		/// <param name="imageSource">The image source of the page.</param>
		/// <param name="uprightTrafo">The used upright transformation for coordinate correction.</param>
		/// <param name="isFormsProject">True, if the project was for forms, otherwise false.</param>
		/// <returns>True, if the page was added successful, otherwise false.</returns>
		public bool WriteResultFieldsToDocument(PTagWorkItem pTagWorkItem, Document pageDocument, IImageSource imageSource, Transformation uprightTrafo, bool isFormsProject)
		{
			// The page starts from needs_verification unless it is already marked malfunction,
			// which no later step can lift.
			DataState documentState = (pageDocument.State == DataState.malfunction) ? DataState.malfunction : DataState.needs_verification;

			using (DocumentParser document = DocumentParser.LoadFromTagWorkItem(pTagWorkItem))
			{
				if (document == null)
				{
					return false;
				}

				// The non-short-circuit & evaluates both sides; a classification name is only
				// applied for forms projects.
				if (document.Name != "" & isFormsProject)
				{
					// With a found type field configured the name goes into that field; otherwise
					// the page document itself is renamed.
					if (foundTypeField.Length > 0)
					{
						AddClassificationField(pageDocument, foundTypeField, document.Name);
					}
					else
					{
						pageDocument.Rename(document.Name);
					}
				}

				// process read areas
				WriteReadAreas(document, pageDocument, imageSource, ref documentState);

				// overall status: if no field has decided the state and the document was read without problems, the page is ok
				if (documentState == DataState.needs_verification && document.Info == DocumentParser.EDocumentInfo.ok)
				{
					documentState = DataState.ok;
				}

				pageDocument.State = documentState;
			}

			return true;
		}

		private void WriteReadAreas(DocumentParser document, Document pageDocument, IImageSource imageSource, ref DataState documentState)
		{
			// Each sub read area is written right after its parent, so fields appear in
			// parent-then-children order.
			foreach (ReadAreaParser readArea in document.ReadAreas)
			{
				WriteReadArea(readArea, pageDocument, imageSource, ref documentState);
				// process sub read areas
				foreach (ReadAreaParser subReadArea in readArea.SubReadAreas)
				{
					WriteReadArea(subReadArea, pageDocument, imageSource, ref documentState);
				}
			}
		}

		private void WriteReadArea(ReadAreaParser readArea, Document pageDocument, IImageSource imageSource, ref DataState documentState)
		{
			String fieldName = readArea.Name;
			if (RecognitionHelper.IsInternalField(fieldName, internalFieldsPattern))
			{ // don't write internal fields
				return;
			}

			// create the field value and compute the confidence for the read area
			DataPool pool = pageDocument.OwnerDataPool;
			Field field = new Field(pool, fieldName);
			String value = String.Empty;
			int confidence = 0;
			Rectangle rectangle = Rectangle.Empty;
			bool amountHasRejectChars = false;

			// Pixel counters set the value to "X" when in range, and confidence to 100 regardless
			// of range.
			foreach (PixelCounterParser countersParser in readArea.PixelCounters)
			{
				if (countersParser.IsInRange)
				{
					value = "X";
				}
				confidence = 100;
			}

			if (readArea.BarCodes.Count > 0)
			{
				int i = 0;
				foreach (BarCodeParser barCode in readArea.BarCodes)
				{
					int barcodeConfidence = RecognitionHelper.TransformConfidence(barCode.Quality);
					Rectangle barcodeRectangle = ((Parallelogram)barCode.Geometry).ToRectangle();
					// Only the first barcode becomes the field value; every further barcode is
					// stored as an alternative with its own zone.
					if (i == 0)
					{
						if (value.Length > 0)
						{
							value += "\r\n";
						}
						value += barCode.Text;
						confidence = barcodeConfidence;
						rectangle = RecognitionHelper.CombineRectangles(rectangle, barcodeRectangle);
					}
					else
					{ // add alternative
						Field alternative = new Field(pool, fieldName, barCode.Text);
						alternative.Confidence = barcodeConfidence;
						// Alternatives get their zone scaled but not passed through the upright
						// transformation, unlike the main field.
						alternative.Zone = TransformRectangleTo10thMM(barcodeRectangle);
						alternative.Sources.Add(imageSource.GetSource());
						field.Alternatives.Add(alternative);
					}
					i++;
				}
			}
			if (readArea.TextLines.Count > 0)
			{
				double sumConfidences = 0.0;
				foreach (TextLineParser textLine in readArea.TextLines)
				{
					if (value.Length > 0)
					{
						value += "\r\n";
					}
					if (IsAmountSyntax(readArea.SyntaxMode))
					{  // format amount
						value += FormatAmount(textLine, ref amountHasRejectChars);
						sumConfidences += textLine.BestStringConfidence;
					}
					else if (textLine.BestString.Length > 0)
					{  // recognized text
						value += textLine.BestString;
						sumConfidences += textLine.BestStringConfidence;
					}
					else
					{  // checkbox result, built from the single characters
						value += TransformCheckBoxResult(textLine);
						// the value of sumConfidences is: rows * max. confidence
						sumConfidences += 255;
					}

					// For one-line text the flag is overwritten per line, so the last line decides
					// and an amount reject flag may be cleared.
					if (readArea.Type == ReadAreaParser.EReadAreaType.oneLineText)
					{
						amountHasRejectChars = HasRejectChars(textLine);
					}
					rectangle = RecognitionHelper.CombineRectangles(rectangle, ((Parallelogram)textLine.Geometry).ToRectangle());
				}
				// Example: two lines with 200 and 255 give an average of 227.5, rounded before
				// scaling to 0...100.
				int averageConfidence = RecognitionHelper.Round(sumConfidences / readArea.TextLines.Count);
				confidence = RecognitionHelper.TransformConfidence(averageConfidence);  // scale to 0...100
			}

			// field value for text area
			field.Value = value;

			if (rectangle.IsEmpty)
			{  // if no text or barcode -> use read area geometry (area for "no, checkbox is not checked" in case of checkbox)
				rectangle = ((Parallelogram)readArea.Geometry).ToRectangle();
			}

			field.Zone = TransformRectangleTo10thMM(rectangle);
			// The zone is first scaled to tenths of millimetres, then corrected for the upright
			// rotation of the page.
			field.Zone = uprightTrafo.GetTransformed(field.Zone);
			field.Sources.Add(imageSource.GetSource());
			field.Confidence = confidence;

			// field state from the read area info; fields without value get status not_available
			if (readArea.Info == ReadAreaParser.EReadAreaInfo.ok)
			{
				// A reject in an amount or one-line text marks an otherwise ok field as empty.
				if (amountHasRejectChars)
				{
					field.State = DataState.empty;
				}
				else
				{
					field.State = DataState.ok;
				}
			}
			else if (readArea.Info == ReadAreaParser.EReadAreaInfo.recoFailed)
			{
				field.State = DataState.empty;
			}
			else
			{
				field.State = DataState.malfunction;
			}

			// One-line text is not_available only when no line was read; other areas when the
			// value holds nothing but line breaks. This overrides any earlier state.
			if ((readArea.Type == ReadAreaParser.EReadAreaType.oneLineText && readArea.TextLines.Count == 0) || ((readArea.Type != ReadAreaParser.EReadAreaType.oneLineText) && value.Replace("\r\n", "").Length == 0))
			{
				field.State = DataState.not_available;
			}

			// add field to page's data pool page
			pageDocument.Fields.Add(field);

			// set new document state depending on the field state
			if ((field.State == DataState.ok) || (field.State == DataState.empty))
			{
				if (documentState == DataState.needs_verification || documentState == DataState.ok)
				{
					documentState = field.State;
				}
			}
			else if ((field.State == DataState.not_available) && (documentState == DataState.needs_verification))
			{
				documentState = DataState.ok;
			}
			else if (field.State == DataState.malfunction)
			{
				documentState = DataState.malfunction;
			}
		}

		private void AddClassificationField(Document doc, string fieldName, string fieldValue)
		{
			Field foundTypeField = new Field(doc.OwnerDataPool, fieldName);
			foundTypeField.Value = fieldValue;
			// The classification name "unknown", in any case, marks the field as failed with zero
			// confidence.
			if (foundTypeField.Value.ToLower() == "unknown")
			{
				foundTypeField.State = DataState.malfunction;
				foundTypeField.Confidence = 0;
			}
			else
			{
				foundTypeField.State = DataState.ok;
				foundTypeField.Confidence = 100;
			}
			doc.Fields.Add(foundTypeField);
		}

		private static string FormatAmount(TextLineParser textLine, ref bool containsRejects)
		{
			String amountString;
			bool hasNoRejects = textLine.BestStringInfo.HasFlag(StringParser.EStringInfo.hasNoRejects);
			// A string ending in "00" is also formatted even with rejects, but the reject flag is
			// still set below.
			if (hasNoRejects || textLine.BestString.EndsWith("00") == true)
			{
				if (textLine.BestString.Length > 2)
				{
					// Example: "12345" becomes "123.45"; "5" becomes "0.05" and an empty string
					// "0.00".
					amountString = textLine.BestString.Insert(textLine.BestString.Length - 2, ".") ;
				}
				else if (textLine.BestString.Length == 2)
				{
					amountString = "0." + textLine.BestString;
				}
				else if (textLine.BestString.Length == 1)
				{
					amountString = "0.0" + textLine.BestString;
				}
				else
				{
					amountString = "0.00";
				}
			}
			else
			{
				amountString = textLine.BestString;
			}

			if (!hasNoRejects)
			{
				containsRejects = true;
			}

			return amountString;
		}

		private static bool IsAmountSyntax(ReadAreaParser.ESyntaxMode syntax)
		{
			return (syntax == ReadAreaParser.ESyntaxMode.amountUnipolar ||
				syntax == ReadAreaParser.ESyntaxMode.amountBipolar ||
				syntax == ReadAreaParser.ESyntaxMode.amountWord ||
				syntax == ReadAreaParser.ESyntaxMode.europeDateAmountEurope ||
				syntax == ReadAreaParser.ESyntaxMode.europeDateAmountEnglandUsa);
		}

		private static bool HasRejectChars(TextLineParser textLine)
		{
			foreach (CharacterParser character in textLine.Characters)
			{
				if (character.IsReject)
				{
					return true;
				}
			}
			return false;
		}

		private static string TransformCheckBoxResult(TextLineParser textLine)
		{
			StringBuilder checkBoxResult = new StringBuilder();
			foreach (CharacterParser character in textLine.Characters)
			{
				if (character.IsReject)
				{
					// A rejected checkbox character is written as 'O'.
					checkBoxResult.Append('O');
				}
				else
				{
					checkBoxResult.Append(character.UnicodeChar);
				}
			}
			return checkBoxResult.ToString();
		}

		private Rectangle TransformRectangleTo10thMM(Rectangle pixelRectangle)
		{
			// 254 tenths of a millimetre per inch; at 300 dpi a 300 pixel width becomes 254.
			double xscale = 254d / resolution;
			double yscale = 254d / resolution;
			return new Rectangle(RecognitionHelper.Round(pixelRectangle.Left * xscale), RecognitionHelper.Round(pixelRectangle.Top * yscale), RecognitionHelper.Round(pixelRectangle.Width * xscale), RecognitionHelper.Round(pixelRectangle.Height * yscale));
		}
		#endregion
	}
}
