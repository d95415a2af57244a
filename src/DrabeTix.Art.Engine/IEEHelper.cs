using DrabeTix.Algorithms.MathBase;
using DrabeTix.Art.Engine.Extension;

using ZENRATOR.Table;

namespace DrabeTix.Art.Engine
{
	/// <summary>
	/// This class contains some functions that are used in IEE.
	/// The methods work on a copy of the runtime document.
	/// </summary>
	public static class IEEHelper
	{
		/// <summary>
		/// Extracts table columns from a runtime document based on a
		/// sample document. This function should only be used by IEE.
		/// </summary>
		/// <param name="runtimeDocument">The runtime document to work on</param>
		/// <param name="sampleDocument">The sample document with table structure</param>
		/// <returns>A dataPool with the resulting runtime document</returns>
		public static Data.Xml.DataPool ExtractTable( DocumentData runtimeDocument, DocumentData sampleDocument)
		{
			DocumentData doc = Clone( runtimeDocument );

			TableParams parameter = new TableParams();
			parameter.Algorithm = TableParams.AlgorithmEnum.Traditional;

			foreach( Data.Xml.IField field in sampleDocument.Doc.Fields )
			{
				Data.Xml.Table sampleTable = field as Data.Xml.Table;
				if( sampleTable != null )
				{
					// The learned model is a string produced from the sample table alone. The
					// empty string is passed as the second argument.
					string learnedTable = TableWrapper.Learn( sampleTable, string.Empty, parameter );
					// Extraction writes into the clone. The caller's runtime document stays
					// unchanged.
					TableWrapper.Extract( doc.Doc, sampleTable, learnedTable, parameter );
				}
			}

			return MakeResultPool(doc);
		}

		/// <summary>
		/// Acts like the function TableAutoCompletion.
		/// </summary>
		/// <param name="runtimeDocument">The runtime document to work on</param>
		/// <param name="tableName">The name of the table, which should be completed</param>
		/// <returns>A dataPool with the modified runtime document</returns>
		public static Data.Xml.DataPool CompleteTable( DocumentData runtimeDocument, string tableName )
		{
			// Clone the runtime document to avoid changing "strange" things in the IEE
		    DocumentData doc = Clone( runtimeDocument );

			foreach( Data.Xml.IField field in doc.Doc.Fields )
			{
				if( IsWantedTable( field, tableName ) )
				{                    
				    Data.Xml.Table table = (Data.Xml.Table)field;
					// Non-sample rows are removed first, so completion starts from the sample rows
					// only.
					ArtDataPoolHelper.RemoveNonSampleRows( table );
					TableWrapper.TableAutoCompletion( table );
				}
			}

			return MakeResultPool( doc );
		}

		/// <summary>
		/// Acts like the function TableQualityCheck.
		/// </summary>
		/// <param name="runtimeDocument">The runtime document to work on</param>
		/// <param name="tableName">The name of the table, which should be postprocessed</param>
		/// <returns>A dataPool with the modified runtime document</returns>
		public static Data.Xml.DataPool PostprocessTable( DocumentData runtimeDocument, string tableName )
		{
			DocumentData doc = Clone( runtimeDocument );

			foreach( Data.Xml.IField field in doc.Doc.Fields )
			{
				if( IsWantedTable( field, tableName ) )
				{
					Data.Xml.Table table = (Data.Xml.Table)field;
					// The original table is looked up by name to recover which rows were sample
					// rows before post-processing.
					Data.Xml.Table originalTable = (Data.Xml.Table)runtimeDocument.Doc.Fields[table.Name];

					// Row states must be set before post-processing. Sample rows become newSource,
					// and all other rows except undefined ones become changelikeNewSource.
					PrepareForPostProcess( table );
					TableWrapper.TablePostprocess( table );

					// Preserve SampleRows:
					PreserveSampleRows( table, originalTable );

					RemoveIEEAnnotations( table );
				}
			}

			return MakeResultPool( doc );
		}

		/// <summary>
		/// The document tree is cloned. The compiled bytes are passed on as the same array
		/// reference.
		/// </summary>
		private static DocumentData Clone( DocumentData document )
		{
			return new DocumentData( (Data.Xml.Document)document.Doc.Clone(), document.Compiled );
		}

		private static Data.Xml.DataPool MakeResultPool( DocumentData document )
		{
			// Confidences and sample-row marks are set on the document before it is wrapped in a
			// pool.
			AddArtNodes( document );
			return ArtDataPoolHelper.CreatePool( document.Doc );
		}
 
		/// <summary>
		/// Sets the confidences of table rows and their fields
		/// and marks a sample row if none is set.
		/// </summary>
		private static void AddArtNodes( DocumentData document )
		{
			OcrText text = new OcrText( document );
			foreach( Data.Xml.Field field in document.Doc.Fields )
			{
				Data.Xml.Table tableField = field as Data.Xml.Table;
				if( tableField != null && tableField.Rows.Count > 0 )
				{
					for( int row = 0; row < tableField.Rows.Count; row++ )
					{
						// Every row gets confidence 90, since extracted rows usually keep an
						// unchanged state.
						Data.Xml.Field rowField = (Data.Xml.Field)tableField.Rows[row];
						
						// Since the extract algorithm works with ZENRATOR.Table.TableWrapper rows usually have state not changed.
						// But each row contains fields with confidences so we set the rows confidence manually.
						rowField.Confidence = 90;

						foreach( Data.Xml.Field subField in rowField.Fields )
						{
							// Determine page index of subfield:
						    int pageIndex = 0; 
                            // The page index is the position of the subfield's first image source
                            // among the document's sources. If no match is found, it becomes the
                            // number of sources.
                            foreach( Data.Xml.ImageSource imageSource in subField.ParentDocument.Sources )
							{
								if( imageSource.Guid == subField.Sources[0].Guid )
									break;
								pageIndex++;
							}

							OcrPage page = text.Pages[pageIndex];

							// Find all ocrChars in subfield
							long sumConf = 0;
							int numContained = 0;
							foreach( OcrWord word in page.Words )
							{
								// Words whose zone does not touch the subfield are skipped, so
								// characters are checked only in intersecting words.
								if( ! word.OriginalZone.IntersectsWith( subField.Zone ) )
									continue;

								foreach( OcrChar ocrChar in word.Chars )
								{
									if( FieldWordIndizes.IsContained( subField, ocrChar.OriginalZone, 4 ) )
									{
										sumConf += ocrChar.Confidence;
										numContained++;
									}
								}
							}

							//set value
							int ocrValue = numContained > 0 ? MathFunctions.Round( (double)sumConf / (double)numContained ) : 0;
							// The field confidence is fixed at 90. The OCR mean is stored
							// separately as the OCR confidence.
							subField.Confidence = 90;
						    ArtDataPoolHelper.SetOcrConfidence( subField, ocrValue, false );
							ArtDataPoolHelper.SetArtConfidence( subField, subField.Confidence, true );			
						}
					}

					// if not set, set first row as SampleRow:
					int sampleRows = ArtDataPoolHelper.GetSampleRowCount( tableField );
					// Each non-empty table ends with at least one sample row. The first row is
					// used when none is marked.
					if( sampleRows == 0 )
						ArtDataPoolHelper.SetAsSampleRow( tableField.Rows[0] as Data.Xml.TableRow );
				}//if( tableField != null )
			}//foreach( Data.Xml.Field field in document.Doc.Fields )
		}

		/// <summary>
		/// Removes the "__ModelId" annotation, so that the rows are displayed.
		/// </summary>
		private static void RemoveIEEAnnotations( Data.Xml.Table table )
		{
			foreach( Data.Xml.TableRow row in table.Rows )
			{
				// The rows stay hidden while the "__ModelId" annotation is present.
				Data.Xml.Annotation annotation = row.Annotations[ "__ModelId" ];
				if( annotation != null )
					row.Annotations.Remove( annotation );
			}
		}

		/// <summary>
		/// Changes the states of all the rows, so that the sample rows
		/// get new sources, if necessary.
		/// </summary>
		private static void PrepareForPostProcess( Data.Xml.Table table )
		{
			foreach( Data.Xml.TableRow row in table.Rows )
			{
				if( ArtDataPoolHelper.IsSampleRow( row ) )
				{
					// states of sample rows:
					row.State = Data.Xml.DataState.newSource;
				}
				else if( row.State != Data.Xml.DataState.undefined )
				{
					// states of conforming and nonconforming rows:
					row.State = Data.Xml.DataState.changelikeNewSource;
				}
			}
		}

		/// <summary>
		/// Reset sample rows.
		/// </summary>
		private static void PreserveSampleRows( Data.Xml.Table table, Data.Xml.Table originalTable )
		{
			if( table.Rows.Count == originalTable.Rows.Count )
			{
				for( int i = 0; i < table.Rows.Count; i++ )
				{
					if( ArtDataPoolHelper.IsSampleRow( originalTable.Rows[i] as Data.Xml.TableRow ) )
					{
						ArtDataPoolHelper.SetAsSampleRow( table.Rows[i] as Data.Xml.TableRow );
					}
				}
			}

		}

		/// <summary>
		/// Checks if @field is the table with the name tableName.
		/// If @tableName is null or empty, the method checks
		/// if @field is a table.
		/// </summary>
		private static bool IsWantedTable( Data.Xml.IField field, string tableName )
		{
			// A null or empty name matches any table. Otherwise the name must match exactly, with
			// case.
			return ( field is Data.Xml.Table &&	
					 ( string.IsNullOrEmpty( tableName ) || field.Name == tableName ) );
		}
	}
}
