using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ZENRATOR.Table
{
	/// <summary>
	/// The layout-independent table model: besides the layout statistics of a TableModel, each
	/// column has a regular expression learned from its examples, which the global algorithm
	/// uses to find the table's lines on pages of any layout.
	/// </summary>
	public class TableModelGlobal : TableModel
	{
		public TableModelGlobal(ColumnDescription[] columnDescriptions, TableParams parameters, TraceDelegate trace)
			: base(columnDescriptions, parameters, trace)
		{
			ColumnModels = ColumnDescriptions.Select((d, i) => new ColumnModelGlobal(d, new string[0], i)).ToArray();
		}

		public ColumnModelGlobal[] ColumnModels { get; private set; }

		/// <summary>
		/// Learns the column patterns from the confirmed lines' cell values, then the layout.
		/// </summary>
		public override void TrainTable(FulltextContainer pages, TableParams parameters)
		{
			foreach (ColumnModelGlobal column in ColumnModels)
			{
				string[] examples = TempLinesPositive.SelectMany(l => l.Cells)
					.Where(c => c != null && c.ColumnDescription != null && c.ColumnDescription.Name == column.Description.Name && !string.IsNullOrEmpty(c.Value))
					.Select(c => c.Value).ToArray();
				if (examples.Any())
					column.AddExamples(column.Description, examples, parameters);
			}
			base.TrainTable(pages, parameters);
		}

		public void EstimateColumnsSpecifity(GraphicalCell[] someRandomCells)
		{
			foreach (ColumnModelGlobal column in ColumnModels)
				column.EstimateSpecifity(someRandomCells);
		}

		/// <summary>
		/// The lines that complete the given start line (its first cell set, columns in the order
		/// of sortedModels) with one matching, unused cell for each further column.
		/// </summary>
		public IEnumerable<GraphicalLine> FindStartLine(ColumnModelGlobal[] sortedModels, GraphicalCell[] cells, GraphicalLine line, Random rnd)
		{
			return FindStartLine(sortedModels, cells, (GraphicalCell[])line.Cells.Clone(), 1);
		}

		IEnumerable<GraphicalLine> FindStartLine(ColumnModelGlobal[] sortedModels, GraphicalCell[] cells, GraphicalCell[] lineCells, int column)
		{
			if (column >= lineCells.Length)
			{
				yield return new GraphicalLine((GraphicalCell[])lineCells.Clone(), true);
				yield break;
			}
			foreach (GraphicalCell cell in cells)
			{
				if (Array.IndexOf(lineCells, cell, 0, column) >= 0 || !sortedModels[column].Matches(cell))
					continue;
				lineCells[column] = cell;
				foreach (GraphicalLine found in FindStartLine(sortedModels, cells, lineCells, column + 1))
					yield return found;
			}
			lineCells[column] = null;
		}

		/// <summary>
		/// Puts the cells of a line found in sortedModels' order back into the column order.
		/// </summary>
		public GraphicalLine SortToOriginalOrder(GraphicalLine line, ColumnModelGlobal[] sortedModels)
		{
			var cells = new GraphicalCell[ColumnModels.Length];
			for (int i = 0; i < sortedModels.Length; i++)
				cells[Array.IndexOf(ColumnModels, sortedModels[i])] = line.Cells[i];
			return new GraphicalLine(cells, line.Confirmed);
		}

		/// <summary>
		/// The cells (in column order) that are missing or do not match their column's pattern.
		/// </summary>
		public int CountNonmatchingCells(TableCell[] cells)
		{
			int count = 0;
			for (int i = 0; i < ColumnModels.Length; i++)
				if (i >= cells.Length || cells[i] == null || !ColumnModels[i].Matches(cells[i].Value ?? string.Empty))
					count++;
			return count;
		}

		/// <summary>
		/// The table model's fields with the prefix of global models, then the column patterns.
		/// </summary>
		public override string Serialize()
		{
			var sb = new StringBuilder(GlobalPrefix);
			sb.Append(base.Serialize());
			sb.Append(Constants.SeparatorBig);
			for (int i = 0; i < ColumnModels.Length; i++)
			{
				if (i > 0)
					sb.Append(Constants.SeparatorFine);
				ColumnModels[i].Serialize(sb);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Reads what Serialize wrote (the prefix already taken off the id). The layout half models
		/// are not kept: the global algorithm scores lines by its patterns.
		/// </summary>
		public static TableModelGlobal Deserialize(int modelVersion, string modelId, string[] segms, TableParams parameters, TraceDelegate trace)
		{
			if (segms.Length < 2)
				return null;
			string plainModel = modelId + Constants.SeparatorBig + string.Join(Constants.SeparatorBig.ToString(), segms.Take(segms.Length - 1));
			TableModel plain = TableModel.Deserialize(modelVersion, plainModel, parameters, trace);
			var model = new TableModelGlobal(plain.ColumnDescriptions, parameters, trace) { Id = modelId, NumSuccessfulRows = plain.NumSuccessfulRows };
			model.LineDistance.Deserialize(modelVersion, plain.LineDistance.Serialize(), parameters);
			model.ColumnModels = segms[segms.Length - 1].Split(Constants.SeparatorFine).Select((c, i) => ColumnModelGlobal.Deserialize(c, i)).ToArray();
			return model;
		}
	}
}
