/*
 * Picks words out of an OCR extraction document whose text matches a regular expression and writes
 * each one, with its box, as a one-field row of a new table added to the pool document.
 */
using System;
using DrabeTix.Data.Xml;
using System.Xml;
using System.Drawing;
using System.Text.RegularExpressions;


namespace InvoiceCENTER.Data
{
	public class OcrObjectFilter
	{
		private string m_filterPattern;
		private string m_outFieldName;
		private string m_ocrObjectPath;
		
		public OcrObjectFilter(string outFieldName, string ocrObjectPath, string pattern)
		{
			m_filterPattern = pattern;
			m_outFieldName = outFieldName;
			m_ocrObjectPath = ocrObjectPath;
		}

		public void filterOneImage(XmlDocument extractionDoc, ImageSource image, DataPool pool, Field poolDocument)
		{
			// add a section for the output	   
			Table outTable = new Table(pool, m_outFieldName);
			// The table is marked Valid and added before the loop, so a page with no matching word
			// still yields an empty output table.
			outTable.State = DataState.Valid;
			outTable.Sources.Add((ImageSource)image.Clone() );
			poolDocument.Fields.Add(outTable);

			// iterate over matched words
			foreach (XmlNode wordNode in extractionDoc.SelectNodes( m_ocrObjectPath ) )
			{
				XmlNode wordValueNode = wordNode.SelectSingleNode("value/text()");
				XmlNode boxNode = wordNode.SelectSingleNode("box/text()");
				// Split() with no argument cuts on whitespace, so a box text of "10 20 300 40"
				// becomes the rectangle at x 10, y 20 with width 300 and height 40; it needs four
				// integer tokens.
				string [] boxValues = (boxNode != null) ? boxNode.Value.Split() : null;
				
				// if the regex matches	   
				if (wordValueNode != null &&
					boxNode != null &&
					Regex.IsMatch(wordValueNode.Value, m_filterPattern))
				{
					// create the pool field for that object result
					Field poolOutItem = new Field(pool,
						m_outFieldName,
						wordValueNode.Value,
						new Rectangle( Int32.Parse(boxValues[0]), Int32.Parse(boxValues[1]), Int32.Parse(boxValues[2]), Int32.Parse(boxValues[3])),
						DataState.Valid);
					poolOutItem.Sources.Add((ImageSource)image.Clone() );

					// add the result
					TableRow tableRow = new TableRow( pool );
					tableRow.Fields.Add( poolOutItem );
					outTable.Rows.Add( tableRow );									
				}
			}
		}
	}
}
