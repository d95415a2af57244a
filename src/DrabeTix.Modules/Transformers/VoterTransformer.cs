using System;
using System.Collections;
using System.Drawing;
using System.Xml;

using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml;
using DrabeTix.Modules.Art;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Processor;
using DrabeTix.Runtime.Sitemap;

namespace DrabeTix.Modules.Transformers
{
	/// <summary>
	/// There are two main data structures: XmlDocument an DataPool
	/// Data are held by the DataPool by nodes. A DataNode is a generic representation
	/// of a hierchie object. This XML and the XmlDocument are the same.
	/// A Field is an specialization of a DataNode
	/// A Document is a specialization of Field. 
	/// </summary>
	[ComponentDescription("Voter", "Transformer", "Votes the rule based and the adaptive ocr results.", "Contoso Capture Labs")]
	[ComponentSettings(typeof(VoterTransformerSettings))]
	[ComponentDesigner(typeof(VoterTransformerDesigner))]
	public class VoterTransformer : BaseTransformer, IDescriptorConsumer, IConfigurable2<VoterTransformerSettings>
	{
		private VoterTransformerSettings settings;
		private static readonly ITrace trace = TraceManager.GetTracer(typeof(VoterTransformer));

		public VoterTransformer()
		{
		}

		public void Configure(VoterTransformerSettings settings)
		{
			this.settings = settings;
		}

		/// <summary>
		/// Matching documents are collected first and voted afterwards, so the tree edits made by
		/// voting never happen while the selected node collection is still being enumerated.
		/// </summary>
		public override XmlDocument transform(XmlDocument data, IParameters parameters)
		{

			DataPool p = new DataPool(data);
			  

			ArrayList list = new ArrayList();
			DataNodeCollection documentNodes = p.SelectNodes("//*[@baseType='documentType']");
			foreach (Document doc in documentNodes)
			{
				// Consider only extraction and recognition documents
				if (doc.Producer == "DrabeTix Extraction"
						|| doc.Producer == "Recognition"
						|| doc.Producer == "RecoStar")
				{
					list.Add(doc);
				}
			}

			foreach (Document doc in list)
			{
				VoteDocumentWithSubDocument(doc);
			}

			return data;
		}

		/// <summary>
		/// Most inner document 
		/// </summary>
		/// <param name="logicalDocument"></param>
		public void VoteDocumentWithSubDocument(Document logicalDocument)
		{
			// check wether there are multible documents inside of the given one.
			if (logicalDocument.Documents.Count > 0)
			{
				// Voting only happens when the document holds an ART sub-document. Otherwise it is
				// left untouched, including its producer.
				Document artDocument = (Document)logicalDocument.SelectSingleNode("./*[@producer='DrabeTix ART']");

				// check, the existence of an Art Document
				if (artDocument != null)
				{
					// The clone keeps the non-ART content and becomes the extraction side. Its
					// copy of the ART sub-document is removed so only the original ART document
					// takes part in the vote.
					Document extractionDocument = (Document)logicalDocument.Clone();
					Document extractionInternaleDocument = (Document)extractionDocument.SelectSingleNode("./*[@producer='DrabeTix ART']");
					if (extractionInternaleDocument != null)
					{
						extractionDocument.Documents.Remove(extractionInternaleDocument);
					}

					// logicalDocument will be the container for the result of the VoteDocument
					logicalDocument.Producer = "DrabeTix Voter";
					logicalDocument.Documents.Add(extractionDocument);

					// The order of arguments matters here: the extraction clone is read as the
					// first input, and the original document, now the voter container, receives
					// the voted fields as the third argument.
					VoteDocument(extractionDocument, artDocument, logicalDocument);

					// With intermediate results dropped, only the voted fields stay on the
					// container, and both the extraction clone and the ART sub-document are
					// removed.
					if (settings.KeepIntermediateResults == false)
					{
						logicalDocument.Documents.Clear();
					}
				}
			}
		}

		/// <summary>
		/// One Logical document 
		/// </summary>
		/// <param name="logicalDocument"></param>
		public void VoteDocument(Document logicalDocument, Document artDocument, Document extractionDocument)
		{
			if (logicalDocument == null)
			{
				throw new System.ArgumentNullException("logicalDocument");
			}
			if (artDocument == null)
			{
				throw new System.ArgumentNullException("artDocument");
			}
			if (extractionDocument == null)
			{
				throw new System.ArgumentNullException("extractionDocument");
			}

			// The ART classification replaces the document type unless ART reports "unknown",
			// compared case-insensitively. The Sample attribute is copied from ART whenever both
			// types agree or ART wins.
			if (artDocument.Name != extractionDocument.Name)
			{
				if (artDocument.Name.ToLower() != "unknown")
				{
					trace.WriteFine("Voting Classification: change logical documenttype from '" + extractionDocument.Name + "' to '" + artDocument.Name + "'.");
					extractionDocument.Rename(artDocument.Name);
					extractionDocument.SetAttribute("Sample", artDocument.GetAttribute("Sample"));
				}
				else
				{
					trace.WriteFine("Voting Classification: not required. One is unknown");
				}
			}
			else
			{
				trace.WriteFine("Voting Classification: not required. Both types are the same.");
				extractionDocument.SetAttribute("Sample", artDocument.GetAttribute("Sample"));
			}

			// First pass: every ART field is voted against the same-named field, if any. The old
			// field is removed and the voted clone added, so each name appears once. A null vote,
			// possible only in Only modes, leaves the field absent.
			foreach (IField artField in artDocument.Fields)
			{
				VoterItem votingParameter = settings.FindVoterItem(artField);
				IDataNode node = extractionDocument.SelectSingleNode(artField.Name);
				IField extractionField = null;
				if (node != null)
				{
					extractionField = (IField)node;
				}

				IField votedField = VoteField(extractionField, artField, votingParameter);

				// remove old
				if (extractionDocument.SelectSingleNode(artField.Name) != null)
				{
					extractionDocument.Fields.Remove(extractionDocument.SelectSingleNode(artField.Name));
				}
				// add new
				if (votedField != null)
				{
					extractionDocument.Fields.Add(votedField);
				}
			}

			// Second pass covers fields that exist only on the extraction side. Fields already
			// handled in the first pass are skipped by the lookup into the ART document.
			foreach (IField extractionField in logicalDocument.Fields)
			{
				VoterItem votingParameter = settings.FindVoterItem(extractionField);
				IDataNode node = artDocument.SelectSingleNode(extractionField.Name);
				if(node == null)
				{
				IField votedField = VoteField(extractionField, null, votingParameter);

					// remove old
					if (extractionDocument.SelectSingleNode(extractionField.Name) != null)
					{
						extractionDocument.Fields.Remove(extractionDocument.SelectSingleNode(extractionField.Name));
					}
					// add new
					if (votedField != null)
					{
						extractionDocument.Fields.Add(votedField);
					}
				}
			}
		}

		private IField VoteField(IField extractionField, IField artField, VoterItem votingParameter)
		{

			string fieldName = "";
			if (extractionField != null)
			{
				fieldName = extractionField.Name;
			}
			else if (artField != null)
			{
				fieldName = artField.Name;
			}

			trace.WriteFine(string.Format("{0}: vote field with ({1})", fieldName, votingParameter));
			try
			{
				// Table voting is tried when every non-null side is a Table. Any exception there,
				// including a failed cast or an unknown mode, is logged and the plain field vote
				// below is used instead.
				if ((extractionField == null || extractionField is Table) && (artField == null || artField is Table))
				{
					return VoteTable((Table)extractionField, (Table)artField);
				}
			}
			catch (Exception ex)
			{
				//if item is not a table, voting should go on with the simple voting algorithmus
				trace.WriteWarning(ex.Message, ex);
			}

			IField voterResultField = null;

			// A mode outside these cases returns null, which leaves the field out of the result.
			switch (votingParameter.VotingMode)
			{
				case VotingMode.PreferArt:
					voterResultField = VoteFieldPreferArt(extractionField, artField, votingParameter);
					break;
				case VotingMode.PreferExtraction:
					voterResultField = VoteFieldPreferExtraction(extractionField, artField, votingParameter);
					break;
				case VotingMode.OnlyArt:
					voterResultField = VoteFieldOnlyArt(extractionField, artField, votingParameter);
					break;
				case VotingMode.OnlyExtraction:
					voterResultField = VoteFieldOnlyExtraction(extractionField, artField, votingParameter);
					break;
				case VotingMode.Automatic:
					voterResultField = VoteFieldAutomatic(extractionField, artField, votingParameter);
					break;
			}
			return voterResultField;
		}

		private IField VoteFieldPreferArt(IField extractionField, IField artField, VoterItem votingParameter)
		{

			if (extractionField == null)
			{
				return (IField)artField.Clone();
			}
			if (artField == null)
			{
				return (IField)extractionField.Clone();
			}
			// ART wins only when its state is OK and its confidence reaches the configured
			// threshold. Equality counts: a threshold of 80 accepts an ART confidence of 80.
			if (artField.State == DataState.Ok && artField.Confidence >= votingParameter.Confidence)
			{
				return (IField)artField.Clone();
			}
			return (IField)extractionField.Clone();
		}

		private IField VoteFieldPreferExtraction(IField extractionField, IField artField, VoterItem votingParameter)
		{
			if (extractionField == null)
			{
				return (IField)artField.Clone();
			}
			if (artField == null)
			{
				return (IField)extractionField.Clone();
			}
			// Under this preference an OK extraction always wins, whatever either confidence is.
			// ART is considered only when extraction is not OK.
			if (extractionField.State == DataState.Ok)
			{
				trace.WriteFine(string.Format("{0}: Extraction wins because state is ok ({1})", extractionField.Name, votingParameter));
				return (IField)extractionField.Clone();
			}
			if (artField.State == DataState.Ok && artField.Confidence >= votingParameter.Confidence)
			{
				trace.WriteFine(string.Format("{0}: ART wins ({1})", extractionField.Name, votingParameter));
				return (IField)artField.Clone();
			}
			trace.WriteFine(string.Format("{0}: Extraction wins ({1})", extractionField.Name, votingParameter));
			return (IField)extractionField.Clone();
		}

		private IField VoteFieldOnlyArt(IField extractionField, IField artField, VoterItem votingParameter)
		{
			if (artField != null)
			{
				return (IField)artField.Clone();
			}
			return null;
		}

		private IField VoteFieldOnlyExtraction(IField extractionField, IField artField, VoterItem votingParameter)
		{
			if (extractionField != null)
			{
				return (IField)extractionField.Clone();
			}
			return null;
		}

		private IField VoteFieldAutomatic(IField extractionField, IField artField, VoterItem votingParameter)
		{
			// A pure confidence comparison happens only when both sides exist and are OK. Ties go
			// to ART, so 75 vs 75 picks ART. Every other case falls back to preferring extraction.
			if (extractionField != null && extractionField.State == DataState.Ok && artField != null && artField.State == DataState.Ok)
			{
				if (artField.Confidence >= extractionField.Confidence)
				{
					trace.WriteFine(string.Format("{0}: ART wins ({1}), conf: {2} >= {3}", extractionField.Name, votingParameter, artField.Confidence, extractionField.Confidence));
					return (IField)artField.Clone();
				}
				else
				{
					trace.WriteFine(string.Format("{0}: Extraction wins ({1}),  conf: {3} > {2}", extractionField.Name, votingParameter, artField.Confidence, extractionField.Confidence));
					return (IField)extractionField.Clone();
				}
			}
			else
			{
				return VoteFieldPreferExtraction(extractionField, artField, votingParameter);
			}
		}

		/// <summary>
		/// Two row lists that look like
		/// Tree
		/// -Child1   *
		/// -Child2
		/// -Child3     *
		/// Shrub
		/// -Child4   *
		/// -Child5
		/// -Child6     *
		/// are being merged in O(n). A pseudo algorithm looks like this:
		/// 1. Get First entry E1 from list 1.
		/// 2. Get first entry E2 from list 2.
		/// 3. Given the left aligned zone of the entries decide which item
		/// to pass to the result vector.
		/// 4. If an item I from a vector has no zone it got one by its child
		/// element with the zone Z, which has the highest position in the 
		/// write order.
		/// 
		/// Z = I[0]
		/// if(Z==null) foreach child.zone in I Z= min(child zone)
		/// if(Z==null) Z= Table.zone
		/// 
		/// 5. Given to entries to different order. All entries of of the first 
		/// order were added to result list. To entries to the second order are
		/// ignored.  
		/// 
		/// -Child4
		/// -Child1  *
		/// -Child5
		/// -Child2  *
		/// -Child6
		/// -Child3  *
		/// 
		/// The following sorting operates in O(n)
		/// 
		/// 6. If order is 0, then add entry from list 1,
		/// If order is 1, then add entry from list 2
		/// If order is 2, then add both entries.
		/// 
		/// 
		/// </summary>
		/// <param name="t1"></param>
		/// <param name="t2"></param>
		/// <returns></returns>
		private Table VoteTable(Table t1, Table t2)
		{
			Table extractionTable = t1;
			Table artTable = t2;

			string name = "unknownTable";
			VoterItem votingParameter;
			if (t1 != null)
			{
				name = t1.Name;
				votingParameter = settings.FindVoterItem(t1);
			}
			else if (t2 != null)
			{
				name = t2.Name;
				votingParameter = settings.FindVoterItem(t2);
			}
			else
			{
				trace.WriteFine("neither extraction nor art table available");
				return null;
			}

			trace.WriteFine("--> Table <-- Name: " + name);

			// In the four fixed modes the whole table of one side is cloned and no rows are
			// merged. Only Automatic with both tables present reaches the row interleaving below.
			if (votingParameter.VotingMode == VotingMode.PreferArt)
			{
				if (artTable == null || artTable == null || artTable.Rows.Count == 0)
				{
					if (extractionTable != null && extractionTable.Rows.Count > 0)
					{
						trace.WriteFine("VoteTable(" + name + "): votingMode=" + votingParameter.VotingMode + ", using extraction table with rowCount " + extractionTable.Rows.Count);
						return (Table)extractionTable.Clone();
					}
				}
				if (artTable == null)
				{
					trace.WriteFine("VoteTable(" + name + "): votingMode=" + votingParameter.VotingMode + ",  but neither art table nor extraction table available");
					return null;
				}

				trace.WriteFine("VoteTable(" + name + "): votingMode=" + votingParameter.VotingMode + ",  using art table with rowCount " + artTable.Rows.Count);
				return (Table)artTable.Clone();
			}
			if (votingParameter.VotingMode == VotingMode.PreferExtraction)
			{
				if (extractionTable == null || extractionTable == null || extractionTable.Rows.Count == 0)
				{
					if (artTable != null && artTable.Rows.Count > 0)
					{
						trace.WriteFine("VoteTable(" + name + "): votingMode=" + votingParameter.VotingMode + ",  using art table with rowCount " + artTable.Rows.Count);
						return (Table)artTable.Clone();
					}
				}
				if (extractionTable == null)
				{
					trace.WriteFine("VoteTable(" + name + "): votingMode=" + votingParameter.VotingMode + ",  but neither extraction table nor art table available");
					return null;
				}

				trace.WriteFine("VoteTable(" + name + "): votingMode=" + votingParameter.VotingMode + ", using extraction table with rowCount " + extractionTable.Rows.Count);
				return (Table)extractionTable.Clone();
			}
			if (votingParameter.VotingMode == VotingMode.OnlyArt)
			{
				if (artTable == null)
				{
					trace.WriteFine("VoteTable(" + name + "): votingMode=" + votingParameter.VotingMode + ", but no art table available");
					return null;
				}
				trace.WriteFine("VoteTable(" + name + "): votingMode=" + votingParameter.VotingMode + ",  using art table with rowCount " + artTable.Rows.Count);
				return (Table)artTable.Clone();
			}
			if (votingParameter.VotingMode == VotingMode.OnlyExtraction)
			{
				if (extractionTable == null)
				{
					trace.WriteFine("VoteTable(" + name + "): votingMode=" + votingParameter.VotingMode + ", but no extraction table available");
					return null;
				}
				trace.WriteFine("VoteTable(" + name + "): votingMode=" + votingParameter.VotingMode + ", using extraction table with rowCount " + extractionTable.Rows.Count);
				return (Table)extractionTable.Clone();
			}
			if (votingParameter.VotingMode == VotingMode.Automatic)
			{
				if (artTable == null && extractionTable != null)
				{
					trace.WriteFine("VoteTable(" + name + "): votingMode=" + votingParameter.VotingMode + ",  using extractionTable table with rowCount " + extractionTable.Rows.Count);
					return (Table)extractionTable.Clone();
				}
				if (artTable != null && extractionTable == null)
				{
					trace.WriteFine("VoteTable(" + name + "): votingMode=" + votingParameter.VotingMode + ",  using art table with rowCount " + artTable.Rows.Count);
					return (Table)artTable.Clone();
				}
				if (artTable == null && extractionTable == null)
				{
					trace.WriteFine("VoteTable(" + name + "): votingMode=" + votingParameter.VotingMode + ",  but neither extraction table nor art table available");
					return null;
				}
			}
			else
			{
				throw new System.Exception("VoteTable(" + name + "): Unknown Votingmode.");
			}

			// An empty table counts as absent, so the other side is returned whole instead of
			// being merged.
			if (t1 == null || t1.Rows.Count == 0)
			{
				if (t2 != null)
				{
					return (Table)t2.Clone();
				}
				return null;
			}
			if (t2 == null || t2.Rows.Count == 0)
			{
				if (t1 != null)
				{
					return (Table)t1.Clone();
				}
				return null;
			}

			int i = 0;
			int j = 0;

			// The merged table belongs to the extraction table's data pool and takes the name of
			// the first table that was present.
			Table r = new Table(t1.OwnerDataPool, name);

			string lastSource1 = "";
			string lastSource2 = "";
			// Each iteration consumes at least one row from one of the tables. The loop ends once
			// both indices have passed their row counts.
			while (true)
			{
				TableRow row1 = null;
				TableRow row2 = null;
				//INITIALIZE ROW VECTORS
				if (i < t1.Rows.Count)
				{
					row1 = (TableRow)t1.Rows[i];

					Rectangle z = row1.Zone;
					// A row without its own zone gets the union of its column zones. This writes
					// into the input row, not into a copy, because later steps compare zones.
					if (z.IsEmpty)
					{
						row1.Zone = UnionZoneOfFields(row1.Columns);
					}
					// A row without sources borrows a clone of the first source found on its
					// columns. The source URL read below depends on this.
					if (row1.Sources.Count == 0 && row1.Columns.Count > 0)
					{
						foreach (IField row1Col in row1.Columns)
						{
							if (row1Col.Sources.Count > 0)
							{
								row1.Sources.Add((ImageSource)((IDataNode)row1Col.Sources[0]).Clone());
								break;
							}
						}
					}
				}
				if (j < t2.Rows.Count)
				{
					row2 = (TableRow)t2.Rows[j];


					Rectangle z = row2.Zone;
					if (z.IsEmpty)
					{
						row2.Zone = UnionZoneOfFields(row2.Columns);
					}
					if (row2.Sources.Count == 0 && row2.Columns.Count > 0)
					{
						foreach (IField row2Col in row2.Columns)
						{
							if (row2Col.Sources.Count > 0)
							{
								row2.Sources.Add((ImageSource)((IDataNode)row2Col.Sources[0]).Clone());
								break;
							}
						}
					}
				}

				if (row1 == null && row2 == null)
				{
					break;
				}

				//Sources are null for text files

				string row1ThisSource = "";
				string row2ThisSource = "";
				if (row1 != null && row1.Sources.Count > 0)
				{
					row1ThisSource = ((ImageSource)row1.Sources[0]).Url;
				}
				if (row2 != null && row2.Sources.Count > 0)
				{
					row2ThisSource = ((ImageSource)row2.Sources[0]).Url;
				}

				//only compare row entries that are from the same Image file
				//Text files are special cases.
				if (row1 != null && row2 != null && row1ThisSource != row2ThisSource)
				{
					if (row1ThisSource != lastSource1)
					{
						row1 = null;
					}
					if (row2ThisSource != lastSource2)
					{
						row2 = null;
					}
				}

				// Here order 1 takes the row from the first table, order 2 from the second, and
				// order 0 merges both. When one row is missing, the remaining one is taken.
				int order = 0;
				if (row1 == null)
				{
					order = 2;
				}
				else if (row2 == null)
				{
					order = 1;
				}
				else
				{
					order = CompareRow(row1, row2);
				}

				if (order == 1)
				{
					//PUSH IN ENTRY FROM ROW 1
					trace.WriteFine("USE ROW FROM SOURCE 1, pos1=" + i + " pos2=" + j);
					r.Rows.Add((TableRow)t1.Rows[i].Clone());
					i = i + 1;
					lastSource1 = row1ThisSource;
				}
				if (order == 2)
				{
					//PUSH IN ENTRY FROM ROW 2
					trace.WriteFine("USE ROW FROM SOURCE 2, pos1=" + i + " pos2=" + j);
					if (j >= t2.Rows.Count)
					{
						trace.WriteFine("");
					}
					// Rows taken only from the second table are cloned and tagged with ItemState
					// "confirmed" and ItemType "voted" columns.
					TableRow t2row = (TableRow)t2.Rows[j].Clone();
					Field f1 = new Field(t2row.OwnerDataPool, "ItemState", "confirmed");
					Field f2 = new Field(t2row.OwnerDataPool, "ItemType", "voted");
					t2row.Columns.Add(f1);
					t2row.Columns.Add(f2);
					r.Rows.Add(t2row);
					j = j + 1;
					lastSource2 = row2ThisSource;
				}
				if (order == 0)
				{
					//PUSH MERGED ENTRY
					trace.WriteFine("VOTE BOTH ROWS, pos1=" + i + " pos2=" + j);
					i = i + 1;
					j = j + 1;
					lastSource1 = row1ThisSource;
					lastSource2 = row2ThisSource;
					// Both indices advance together, so each pair of overlapping rows yields
					// exactly one merged row.
					r.Rows.Add(VoteTableRow(row1, row2));
				}
			}

			// The table zone is the union of all row zones. This would throw on an empty result,
			// since UnionZoneOfFields reads the first element.
			r.Zone = UnionZoneOfFields(r.Rows);

			//fill in missing source information
			if (r.Rows.Count > 0)
			{
				// The table takes its source from the first merged row, when that row has one.
				if (((TableRow)r.Rows[0]).Sources.Count > 0)
				{
					r.Sources.Add((ImageSource)((IDataNode)((TableRow)r.Rows[0]).Sources[0]).Clone());
				}
			}
			return r;
		}


		/// <summary>
		/// Returns 0 if both rows intersect.
		/// Return 1 if row1 is on top of row2.
		/// Return 2 if row2 is on top of row1.
		/// </summary>
		/// <param name="row1"></param>
		/// <param name="row2"></param>
		/// <returns></returns>
		private int CompareRow(TableRow row1, TableRow row2)
		{
			int t1 = row1.Zone.Top;
			int t2 = row2.Zone.Top;
			// Any overlap counts as the same row. Example: row1 has Top 100 and Height 20, and
			// row2 has Top 110, so they give 0. If row2 has Top 150 instead, they do not overlap
			// and the result is 1, meaning row1 comes first. A tie on Top without overlap also
			// gives 1.
			if (row1.Zone.IntersectsWith(row2.Zone))
			{
				return 0;
			}
			else
			{
				if (t1 > t2)
				{
					return 2;
				}
				return 1;
			}
		}

		/// <summary>
		/// The row with the highest priorty will be cloned and all of its sub-nodes will be replaced 
		/// with info taken from the second row.
		///   1. A new element is added if it is not present in row 1.
		///   2. An element is replaced if it is not present in row 2.
		/// </summary>
		/// <param name="row1"></param>
		/// <param name="row2"></param>
		/// <returns></returns>
		private TableRow VoteTableRow(TableRow row1, TableRow row2)
		{
            // The result starts as a copy of the first row. Each column of the second row is voted
            // and replaces the same-named column, and columns present only in the first row are
            // kept as they are.
            TableRow resultRow = (TableRow)row1.Clone();
			foreach (IField extractionField in row2.Columns)
			{
				string name = extractionField.Name;
				VoterItem votingParameter = settings.FindVoterItem(extractionField);
				IDataNode node = row1.Columns[extractionField.Name];
				IField artField = null;
				if (node != null)
				{
					artField = (IField)node;
				}

				IField votedField = VoteField(artField, extractionField, votingParameter);
				//remove old
				if (resultRow.Columns[extractionField.Name] != null)
				{
					resultRow.Columns.Remove(resultRow.Columns[extractionField.Name]);
				}
				//add new
				if (votedField != null)
				{
					resultRow.Columns.Add(votedField);
				}

			}

			return resultRow;
		}

		/// <summary>
		/// If not field is non-empty then we are in big trouble.
		/// </summary>
		/// <param name="fields"></param>
		/// <returns></returns>
		private Rectangle UnionZoneOfFields(FieldCollection fields)
		{
			// The union starts from the first field, so the collection must hold at least one
			// entry. Empty zones are skipped, so they do not stretch the union up to the origin.
			Rectangle union = fields[0].Zone;
			foreach (IField c in fields)
			{
				if (c.Zone.IsEmpty)
				{
					continue;
				}
				union = union.IsEmpty ? c.Zone : Rectangle.Union(union, c.Zone);
			}
			return union;
		}
	}
}
