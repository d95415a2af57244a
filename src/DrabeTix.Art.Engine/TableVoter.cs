/*
 * Merges two extraction results of the same document, called art and iee, into one voted result
 * held in a private pool. A pool vote takes the first document of each pool. A document vote walks
 * the union of field names and votes only on tables. A table vote pairs rows by page and position,
 * and a row vote pairs cells by name before each cell pair is voted by overlap and confidence.
 * Every voted node is imported into the one pool the instance keeps, and Columns collects widths
 * of voted cells that later cell votes read back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DrabeTix.Algorithms.MathBase;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema.Design;

namespace DrabeTix.Art.Engine {
	public class TableVoter {

		#region Members

		/// <summary>
		/// Backing store for Offset; it is passed to every overlap and geometric-equality test
		/// below.
		/// </summary>
		private Point offset;

		/// <summary>
		/// Target of every import; it lives as long as the voter, so each document vote appends
		/// another document to the same pool.
		/// </summary>
		private DataPool votedPool = new DataPool();

		/// <summary>
		/// Keyed by cell name and filled by UpdateColumns as voted rows are added, so a cell vote
		/// only sees widths from rows voted before it.
		/// </summary>
		public Dictionary<string, VoterColumn> Columns { get; set; }
			= new Dictionary<string, VoterColumn>();

		#endregion // Members

		#region Constructors

		public TableVoter() {}

		public TableVoter(Point offset) {
			this.offset = offset;
		}

		#endregion // Constructors

		#region Properties

		/// <summary>
		/// Gets or sets the value by which all positions of the content of the candidate pool are moved,
		/// when comparing with content of the master pool.
		/// </summary>
		public Point Offset {
			get { return this.offset; }
			set { this.offset = value; }
		}

		#endregion // Properties

		#region Methods

		/// <summary>
		/// Only the first document of each pool is voted; the returned pool also holds documents
		/// from earlier calls on this instance.
		/// </summary>
		public DataPool Vote(DataPool artPool, DataPool ieePool) {
			var votedDoc = Vote(artPool.RootNode.Documents[0], ieePool.RootNode.Documents[0]);
			return votedDoc.OwnerDataPool;
		}

		public Document Vote(Document artDoc, Document ieeDoc) {
			var votedDoc = new Document(votedPool, artDoc.Name);
			ArtDataPoolHelper.CopyImages(artDoc, votedDoc);
			// Art names come first, then iee names that art lacks; if the art document has no
			// fields the list is empty even when iee has some.
			var fieldNames = CollectSubFieldNames(artDoc, ieeDoc);
			
			foreach (var name in fieldNames) {
				Field artField = artDoc.Fields[name] as Field;
				Field ieeField = ieeDoc.Fields[name] as Field;

				// Non-table fields are dropped; a table on one side is enough, and the missing or
				// non-table other side becomes null through the casts below.
				if (artField != null && artField is DrabeTix.Data.Xml.Table || ieeField != null && ieeField is DrabeTix.Data.Xml.Table) {
					var artTable = artField as DrabeTix.Data.Xml.Table;
					var ieeTable = ieeField as DrabeTix.Data.Xml.Table;
					var votedTable = Vote(artTable, ieeTable);
					if (votedTable != null) {
						votedDoc.Fields.Add(votedTable);
					}
				}
			}

			votedPool.RootNode.Documents.Add(votedDoc);
			return votedDoc;
		}

		public DrabeTix.Data.Xml.Table Vote(DrabeTix.Data.Xml.Table artTable, DrabeTix.Data.Xml.Table ieeTable) {
			DrabeTix.Data.Xml.Table votedTable = null;

			// With only one side present, that table is imported whole and no row matching takes
			// place.
			if (artTable == null) {
				votedTable = (DrabeTix.Data.Xml.Table)votedPool.ImportNode(ieeTable);
			} else if (ieeTable == null) {
				votedTable = (DrabeTix.Data.Xml.Table)votedPool.ImportNode(artTable);
			} else {
				// Rows are added in connection order: art rows in their own order, then iee rows
				// that matched no art row.
				votedTable = new DrabeTix.Data.Xml.Table(votedPool, artTable.Name);
				
				VoterTable artVoterTable = new VoterTable(artTable);
				VoterTable ieeVoterTable = new VoterTable(ieeTable);
				var connectedRows = IdentifyRowConnections(artVoterTable, ieeVoterTable);
				
				foreach (var connection in connectedRows) {
					VoterRow artVoterRow = GetIdentifiedRow(connection.Item1, artVoterTable);
					VoterRow ieeVoterRow = GetIdentifiedRow(connection.Item2, ieeVoterTable);
					
					var votedRow = Vote(artVoterRow, ieeVoterRow, artVoterTable);
					if (votedRow != null) {
						votedTable.Rows.Add(votedRow);
						// Widths are recorded right after each row so that cells in later rows can
						// compare against them.
						UpdateColumns(votedRow);
					}
				}
			}

			return votedTable;
		}

		public TableRow Vote(VoterRow artRow, VoterRow ieeRow, VoterTable artVoterTable) {
			TableRow votedNode = null;
			// An iee-only row is kept only if it lies inside the art table's extent. For example,
			// with LastPage 2 and TableBottom 700, a row on page 2 with top 650 is kept, while top
			// 720 or any row on page 3 is dropped.
			if (artRow == null) {
				if (ieeRow.PageIndex < artVoterTable.LastPage 
					|| (ieeRow.PageIndex == artVoterTable.LastPage && ieeRow.Field.Zone.Top < artVoterTable.TableBottom)) {
					votedNode = (TableRow)votedPool.ImportNode(ieeRow.Field);
				}
			} else if (ieeRow == null) {
				votedNode = (TableRow)votedPool.ImportNode(artRow.Field);
			} else {
				// Runs before the names are collected, so cells it removes from the iee row count
				// as absent on that side.
				RemoveOverlappingCells(ieeRow);
				var names = CollectSubFieldNames(artRow.Field, ieeRow.Field);
				// An art row without sub fields gives no names, so the method returns null and the
				// caller skips the row.
				if (names.Length > 0) {
					votedNode = new TableRow(votedPool);
					foreach (var name in names) {
						var artCell = artRow.Field.Fields[name] as Field;
						var ieeCell = ieeRow.Field.Fields[name] as Field;
						var votedField = Vote(artCell, ieeCell);
						if (votedField != null) {
							votedNode.Fields.Add(votedField);
						}
					}
					// The sample-row flag carries over if either source row has it.
					if (ArtDataPoolHelper.IsSampleRow(artRow.Field) || ArtDataPoolHelper.IsSampleRow(ieeRow.Field)) {
						ArtDataPoolHelper.SetAsSampleRow(votedNode);
					}
				}
			}

			return votedNode;
		}

		public Field Vote(Field artCell, Field ieeCell) {
			Field votedField = null;

			if (artCell == null) {
				votedField = (Field)votedPool.ImportNode(ieeCell);
			} else if (ieeCell == null) {
				votedField = (Field)votedPool.ImportNode(artCell);
			} else {
				double overlap = AlgorithmicHelper.DetermineRelativeOverlap(artCell.Zone, ieeCell.Zone, this.offset);
				// At 0.9 or more, iee wins outright when its value spans several lines. Otherwise
				// art is kept when its confidence scores at least 0.5 on the fuzzy 90 to 100
				// scale.
				if (overlap >= 0.9 ) {
					if (ieeCell.Value.Contains('\n')) {
						votedField = (Field)votedPool.ImportNode(ieeCell);
						votedField.Confidence = ieeCell.Confidence;
					} else {
						var artColumn = GetVoterColumn(artCell.Name);
						double artRelDeviation = 0;
						double ieeRelDeviation = 0;
						// For the first row carrying this cell name there is no column yet, and
						// both deviations stay 0.
						if (artColumn != null) {
							artRelDeviation = AlgorithmicHelper.DetermineWidthDeviation(artCell.Zone.Width, artColumn.WidthAverage);
							ieeRelDeviation = AlgorithmicHelper.DetermineWidthDeviation(ieeCell.Zone.Width, artColumn.WidthAverage);
						}
						double absDeviation = AlgorithmicHelper.DetermineWidthDeviation(artCell.Zone.Width, ieeCell.Zone.Width);
						
						double reliability = MathFunctions.FuzzyThresh(artCell.Confidence, FuzzyType.Large, 90, 100);
						double relevance = MathFunctions.FuzzyThresh(artRelDeviation - ieeRelDeviation, FuzzyType.Small, -0.5, 0.5);
						if(reliability >= 0.5) {
							votedField = (Field)votedPool.ImportNode(artCell);
						} else {
							votedField = (Field)votedPool.ImportNode(ieeCell);
						}
					}
				} else if (overlap >= 0.5) {
					votedField = (Field)votedPool.ImportNode(ieeCell);
					votedField.Confidence = Math.Min(artCell.Confidence, ieeCell.Confidence);
				} else {
					votedField = (Field)votedPool.ImportNode(ieeCell);
					votedField.Confidence = ieeCell.Confidence / 2;
				}

				// Only cells voted from both sides get their confidence written back this way;
				// one-sided imports keep what they carried.
				if (votedField != null) {
					ArtDataPoolHelper.SetArtConfidence(votedField, votedField.Confidence, true);
				}
			}

			return votedField;
		}

		/// <summary>
		/// Identifies row connections and order so as to resolve mismatching rows.
		/// Result list entry item1 == -1 indicates that a row was inserted.
		/// Result list entry item2 == -1 indicates that a row was deleted.
		/// </summary>
		/// <param name="artTable"></param>
		/// <param name="ieeTable"></param>
		private List<Tuple<int, int>> IdentifyRowConnections(VoterTable artTable, VoterTable ieeTable) {
			// Holds the iee indices not yet claimed. A match removes its index, so each iee row
			// pairs at most once and the lowest-index match wins.
			List<int> ieeTableRowRange = Enumerable.Range(0, ieeTable.Rows.Count).ToList<int>();
			List<Tuple<int, int>> result = new List<Tuple<int, int>>();
			for (int artRowIndex = 0; artRowIndex < artTable.Rows.Count; artRowIndex++) {
				int ieeRowIndex = -1;
				VoterRow artVoterRow = artTable.Rows[artRowIndex];
				for (int i = 0; i < ieeTableRowRange.Count; i++) {
					int ieeRowIndexTmp = ieeTableRowRange[i];
					VoterRow ieeVoterRow = ieeTable.Rows[ieeRowIndexTmp];
					if (EqualPositionedRows(artVoterRow, ieeVoterRow)) {
						ieeRowIndex = ieeRowIndexTmp;
						ieeTableRowRange.RemoveAt(i);
						break;
					}
				}
				var item = new Tuple<int, int>(artRowIndex, ieeRowIndex);
				result.Add(item);
			}

			// For example, with three art rows where only art 1 matches iee 0 and iee 1 is left
			// over, the result is (0,-1),(1,0),(2,-1),(-1,1).
			for (int i = 0; i < ieeTableRowRange.Count; i++) {
				var item = new Tuple<int, int>(-1, ieeTableRowRange[i]);
				result.Add(item);
			}

			return result;
		}

		#endregion // Methods

		#region Helper

		private static string[] CollectSubFieldNames(DrabeTix.Data.Xml.IField a, DrabeTix.Data.Xml.IField b) {
			List<string> result = new List<string>();

			if (a != null && a.Fields != null) {
				foreach (Field field in a.Fields) {
					result.Add(field.Name);
				}
				if (b != null && b.Fields != null) {
					foreach (Field field in b.Fields) {
						// Skips names already taken from a, so no name appears twice.
						if (a.Fields[field.Name] == null) {
							result.Add(field.Name);
						}
					}
				}
			}

			return result.ToArray();
		}

		/// <summary>
		/// When using articulated fields, there're chances, to wrongly find two succeeding articulations within on column.
		/// This function extractects these duplicates inside one row and voids wrongly detected co-columns.
		/// </summary>
		/// <param name="row"></param>
		private void RemoveOverlappingCells(VoterRow row) {
			
			TableRow tableRow = (TableRow)row.Field;

			if (tableRow.Fields.Count > 1) {
				// When fields i and j overlap at 0.8, both are removed. j goes first so that i
				// still points at the right field, and i-- makes the loop re-examine the same
				// index, which now holds the next field.
				for (int i = 0; i < tableRow.Fields.Count - 1; i++) {
					Field actualField = (Field)tableRow.Fields[i];
					for (int j = i + 1; j < tableRow.Fields.Count; j++) {
						Field nextField = (Field)tableRow.Fields[j];
						if (AlgorithmicHelper.FieldsGeometricEqual(actualField, nextField, 0.8, this.offset)) {
							tableRow.Fields.RemoveAt(j);
							tableRow.Fields.RemoveAt(i);
							i--;
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// The first width seen for a name creates its column; later widths are added to it.
		/// </summary>
		private void UpdateColumns(TableRow row) {
			foreach (Field cell in row.Fields) {
				if (Columns.ContainsKey(cell.Name)) {
					Columns[cell.Name].Add(cell.Zone.Width);
				} else {
					VoterColumn column = new VoterColumn(cell.Zone.Width);
					Columns.Add(cell.Name, column);
				}
			}
		}

		private VoterColumn GetVoterColumn(string name) {
			if (!Columns.ContainsKey(name)) {
				return null;
			}
			return Columns[name];
		}

		/// <summary>
		/// Rows pair only on the same page, with zones equal at tolerance 0.8 after the offset is
		/// applied.
		/// </summary>
		private bool EqualPositionedRows(VoterRow a, VoterRow b) {
			return (
				a.PageIndex == b.PageIndex
				&& AlgorithmicHelper.GeometricEqual(a.Field.Zone, b.Field.Zone, 0.8, this.offset)
				);
		}

		/// <summary>
		/// The -1 from the connection list becomes null, which selects the one-sided branches of
		/// the row vote.
		/// </summary>
		private static VoterRow GetIdentifiedRow(int rowIndex, VoterTable table) {
			if (rowIndex < 0) {
				return null;
			}
			return table.Rows[rowIndex];
		}

		#endregion // Helper
	}

}
