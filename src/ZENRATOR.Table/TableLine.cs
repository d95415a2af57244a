using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace ZENRATOR.Table
{
	/// <summary>
	/// Describes a tabular line consisting of a set of non overlapping fields
	/// that are distributed along the horizontal axis of the table.
	/// </summary>
	public class TableLine : ICloneable
	{
		#region Constructors

		/// <summary>
		/// Private default constructor to Clone()
		/// </summary>
		private TableLine() { }

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="cells">Specifies the table line's tabular cell set.</param>
		public TableLine(TableCell[] cells) : this(cells, 0, null) { }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="cells">Specifies the table line's tabular cell set</param>
		/// <param name="pageNumber">Specifies the table line's page number</param>
		/// <param name="creatorModelId">Id of model that was used as template for extraction</param>
		public TableLine(TableCell[] cells, int pageNumber, string creatorModelId)
		{
			// The array is kept by reference, so later changes to the caller's array show up in
			// Cells; Init must run after Cells and PageNumber are set because it derives Top and
			// Bottom from them.
			this.Cells = cells;
			this.Confirmed = false;
			this.CreatorModelId = creatorModelId;
			this.PageNumber = pageNumber;
			Init();
		}

		/// <summary>
		/// Constructor for a single left key line.
		/// </summary>
		/// <param name="startCell">The left key cell of this line.</param>
		/// <param name="pageNumber">The line's page number.</param>
		/// <param name="startIndex">The index in Cells array of the left key cell.</param>
		/// <param name="cellsTotal">The total number of cells in this line.</param>
		public TableLine(TableCell startCell, int pageNumber, int startIndex, int cellsTotal)
		{
			// Every slot except startIndex stays null, so Finished is false until the other cells
			// are filled in.
			Cells = new TableCell[cellsTotal];
			Cells[startIndex] = startCell;
			this.PageNumber = pageNumber;
			Init();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="gLine">Specifies the table line's graphical line.</param>
		/// <param name="pageNumber">Specifies the page number of the table line.</param>
		/// <param name="colDescs">Specifies the set of target variables/names for the fields of the table line.</param>
		/// <param name="parameters">Specifies the table parameters.</param>
		public TableLine(GraphicalLine gLine, int pageNumber, ColumnDescription[] colDescs, TableParams parameters)
		{
			// colDescs must have at least as many entries as gLine.Cells, and each description is
			// cloned so cells of different lines never share one.
			this.Cells = new TableCell[gLine.Cells.Length];
			for (int i = 0; i < Cells.Length; i++)
			{
				this.Cells[i] = new TableCell(gLine.Cells[i], colDescs[i].Clone(parameters));
			}
			this.PageNumber = pageNumber;
			Init();
		}

		#endregion

		#region Static Methods

		/// <summary>
		/// Constructs an IsConfirmed table line.
		/// </summary>
		/// <param name="cells">Specifies the table line's tabular cell set.</param>
		/// <param name="pageNumber">Specifies the table line's page number.</param>
		/// <param name="creatorModelId">Id of model that was used as template for extraction</param>
		/// <returns></returns>
		public static TableLine Construct(TableCell[] cells, int pageNumber, string creatorModelId)
		{
			// Same as the three-argument constructor, except that the line is marked confirmed
			// afterwards; Init does not read Confirmed, so the order makes no difference.
			return new TableLine(cells, pageNumber, creatorModelId) { Confirmed = true };
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Creates a deep copy of the table line.
		/// </summary>
		/// <returns>Returns the cloned table line.</returns>
		public object Clone()
		{
			// The private constructor skips Init, so the copy's bounds are only valid after the
			// Init call at the end.
			TableLine tl = new TableLine();
			tl.Confirmed = Confirmed;
			tl.CreatorModelId = CreatorModelId;
			// Init resets OriginalLineNumber to -1 in every constructor; the value copied here is
			// also overwritten when tl.Init() runs.
			tl.OriginalLineNumber = OriginalLineNumber;
			tl.PageNumber = PageNumber;
			tl.Cells = new TableCell[Cells.Length];
			for (int i = 0; i < Cells.Length; i++)
			{
				if (Cells[i] != null)
				{
					// Null slots stay null, so a partly filled left key line clones as partly
					// filled.
					tl.Cells[i] = (TableCell)Cells[i].Clone();
				}
			}
			// Recomputes Top, Bottom and the page break bounds from the cloned cells.
			tl.Init();
			return tl;
		}

		//*********************************************************************

		/// <summary>
		/// Specifies at which vertical coordinate the table line ends.
		/// </summary>
		public int Bottom { get; private set; }

		//*********************************************************************

		/// <summary>
		/// Specifies the tabular cell set of the table line.
		/// </summary>
		public TableCell[] Cells { get; private set; }

		//*********************************************************************

		/// <summary>
		/// Specifies, whether the table line is confirmed by the user.
		/// </summary>
		public bool Confirmed { get; set; }

		//*********************************************************************

		/// <summary>
		/// Specifies costs or in other words the reliability of the table line.
		/// </summary>
		public ITableLineCosts Costs { get; set; }

		//*********************************************************************

		/// <summary>
		/// Specifies the id of the model, that was used as template for extraction
		/// </summary>
		public string CreatorModelId { get; set; }

		//*********************************************************************

		/// <summary>
		/// Specifies, whether the table line is fully determined.
		/// </summary>
		public bool Finished
		{
			get
			{
				// True only when every slot holds a cell; an empty Cells array counts as finished.
				return !Cells.Any(x => x == null);
			}
		}

		//*********************************************************************

		/// <summary>
		/// Specifies at which horizontal coordinate the table line starts.
		/// </summary>
		public int HorizontalOffset { get; internal set; }

		//*********************************************************************

		/// <summary>
		/// Specifies wheter this table line has to be normalized (True/False), or whether there is
		/// no information about this (Null).
		/// </summary>
		public bool? IsNormalizable
		{
			get
			{
				// Cells with no normalisation information are ignored; one cell that is explicitly
				// false makes the whole line false.
				IEnumerable<TableCell> tmp = Cells.Where(c => c != null && c.IsNormalizable.HasValue);
				if (tmp.Any())
					return !tmp.Any(c => c.IsNormalizable == false);
				return null;
			}
		}

		//*********************************************************************

		/// <summary>
		/// Specifies, whether the table line have valid graphical representations.
		/// </summary>
		public bool NoGeometry
		{
			get
			{
				// Dereferences every cell, so this must not be called on a line that still has
				// null slots; an empty Cells array yields true.
				return !Cells.Any(x => !x.Zone.IsEmpty);
			}
		}

		//*********************************************************************

		/// <summary>
		/// Specifies the numebr of cells in this tabular line.
		/// </summary>
		public int NumCells
		{
			get
			{
				return Cells.Length;
			}
		}

		//*********************************************************************

		/// <summary>
		/// Specifies the number of the line in the table.
		/// </summary>
		public int OriginalLineNumber { get; set; }

		//*********************************************************************
		/// <summary>
		/// Specifies the page number  of the table line.
		/// </summary>
		public int PageNumber { get; private set; }

		//*********************************************************************

		/// <summary>
		/// Specifies at which vertical coordinate the table line begins.
		/// </summary>
		public int Top { get; private set; }

		//*********************************************************************

		/// <summary>
		/// Specifies, whether the table line shows any cell on a following page break.
		/// </summary>
		public bool WithPageBreak
		{
			get
			{
				foreach (var cell in Cells)
				{
					// Null slots are skipped, so this also works on partly filled left key lines.
					if (cell != null && cell.OnFollowingPage)
						return true;
				}
				return false;
			}
		}

		//*********************************************************************

		/// <summary>
		/// Computes the overlapping vertical offset between a vertical and a given horizontal table line.
		/// </summary>
		/// <param name="relativeTo">Specifies the horizontal table line relative to which the
		/// vertical line's adjustment should be calculated. The cells don't have to match
		/// exactly but they have to have the same names of their target variables or the
		/// cells of the vertical table line must be a subset of the cells set of the
		/// horizontal table line.</param>
		/// <param name="columnDescriptions">Specifies which columns in relativeTO table line to match to corresponding 
		/// columns in this table line</param>
		public void ComputeHorizontalOffset(TableLine relativeTo, ColumnDescription[] columnDescriptions)
		{
			// Only columns on the same page are averaged, because zones on the following page are
			// in another page's coordinates.
			int total = 0;
			int count = 0;
			for (int i = 0; i < columnDescriptions.Length; i++)
			{
				TableCell cell1 = relativeTo.Cells[i];
				TableCell cell2 = this.Cells[i];
				// Both lines must have at least columnDescriptions.Length cells, in the same
				// column order.
				if (columnDescriptions[i].OnFollowingPage == false)
				{
					switch (columnDescriptions[i].Alignment)
					{
						// The anchor edge follows the column's alignment; for example,
						// left-aligned zones at 120 and 100 add 20 to the total.
						case Alignment.Left: total += cell2.Zone.Left - cell1.Zone.Left;
							break;
						case Alignment.Right: total += cell2.Zone.Right - cell1.Zone.Right;
							break;
						default: total += cell2.Zone.HorCenter - cell1.Zone.HorCenter;
							break;
					}
					count++;
				}
			}
			// When every column is on the following page, count is 0 and the double division gives
			// NaN; the int cast of that result is unspecified.
			this.HorizontalOffset = (int)Math.Round((double)total / (double)count);
		}

		//*********************************************************************

		/// <summary>
		/// Deletes a tabular cell in the table line.
		/// </summary>
		/// <param name="i">Specifies the index of the cell to delete.</param>
		public void DeleteNthCell(int i)
		{
			// Builds a new array, so references obtained earlier from Cells still see the old
			// cells; Top and Bottom are not recomputed here.
			List<TableCell> listCells = Cells.ToList();
			listCells.RemoveAt(i);
			Cells = listCells.ToArray();
		}

		//*********************************************************************

		/// <summary>
		/// compares each cell with the geoword they are pointing at and corrects the cell value if
		/// neccesary
		/// </summary>
		/// <remarks>sometimes meal-ocr result one character less for a cell, when you want to detect a single geoword by
		/// geting the graphical line</remarks>
		public void ComplementCellValues(FulltextContainer pages, TableParams parameters, TraceDelegate trace)
		{
			foreach (TableCell tc in Cells)
			{
				// A cell is re-read from the page only when its value is empty, or when it is
				// longer than one character and either its zone is at least
				// GeowordPossiblyMultilineLimit high or its value contains a separator symbol.
				if (tc.Value.Length != 0 && (tc.Value.Length <= 1 || (tc.Zone.Height < parameters.GeowordPossiblyMultilineLimit &&
					!tc.Value.Any(c => Character.IsSeparatorSymbol(c)))))
					continue;

				int pageNumber = GetCellPageNumber(tc);
				// Cells on a following page that lies beyond the last loaded page are left
				// unchanged.
				if (pageNumber >= pages.Length)
					continue;

				GeowordStore page = pages.GetNthPage(pageNumber);
				string oldValue = tc.Value;
				// The value is rebuilt from the geowords inside the cell zone using a blank,
				// unnamed column description; only the value is taken over, not the zone.
				tc.Value = page.ConstructCell(tc.Zone, new ColumnDescription(string.Empty, false, parameters), null, null, parameters, true).Value;
				if (oldValue != tc.Value)
					trace("Table: Changed cell value from '" + oldValue + "' to '" + tc.Value + "', page " + pageNumber.ToString(), 6);
			}
		}

		//*********************************************************************

		/// <summary>
		/// Determines the nearest left key to the left of a cell for each cell of the table line.
		/// </summary>
		/// <param name="pages">Specifies the pages of the image.</param>
		public void DetermineLeftKeys(FulltextContainer pages)
		{
			foreach (TableCell c in Cells)
			{
				// A cell on the following page must look for its left keys among the geowords of
				// that page.
				int pn = GetCellPageNumber(c);
				if (pn >= pages.Length)
					continue;
				GeowordStore page = pages.GetNthPage(pn);
				c.DetermineLeftKeys(page.Geowords);
			}
		}

		//*********************************************************************

		/// <summary>
		/// Determines whether the specified object is equal to this table line.
		/// </summary>
		/// <param name="obj">Specifies the object to which the comparison is done.</param>
		/// <returns>True, if the specified object is equal to this, false otherwise.</returns>
		public override bool Equals(object obj)
		{
			if (!(obj is TableLine))
			{
				return false;
			}
			TableLine comp = (TableLine)obj;
			if (Cells.Length != comp.Cells.Length)
			{
				return false;
			}
			for (int i = 0; i < Cells.Length; i++)
			{
				// Two null slots at the same index count as equal, so unfinished lines compare
				// slot by slot.
				if (Cells[i] == null)
				{
					if (comp.Cells[i] != null)
					{
						return false;
					}
				}
				else
				{
					if (comp.Cells[i] == null)
					{
						return false;
					}
					if (!Cells[i].Equals(comp.Cells[i]))
					{
						return false;
					}
				}
			}
			return true;
		}

		//*********************************************************************


		public int GetCellPageNumber(TableCell cell)
		{
			// The only allowed page offset is one, which matches a row that spans at most one page
			// break.
			return cell.OnFollowingPage ? PageNumber + 1 : PageNumber;
		}
		//*********************************************************************

		/// <summary>
		/// Collects all column descriptors of all tabular cells of this table line.
		/// </summary>
		/// <returns>Returns an array of all column descriptors.</returns>
		public ColumnDescription[] GetColumnDescriptions()
		{
			ColumnDescription[] cds = new ColumnDescription[Cells.Length];
			for (int i = 0; i < Cells.Length; i++)
			{
				// Throws on a null slot, so this needs a finished line.
				cds[i] = Cells[i].ColumnDescription;
			}
			return cds;
		}

		//*********************************************************************

		/// <summary>
		/// Computes a hash code for the table line.
		/// </summary>
		/// <returns>Returns the computed hash code.</returns>
		public override int GetHashCode()
		{
			// Reference hash while Equals compares contents: equal lines can hash differently, so
			// hashed collections will not find equal lines.
			return base.GetHashCode();
		}

		//*********************************************************************

		/// <summary>
		/// Gets all column descriptors of cells which are identical in this table line as
		/// well as in comp. A cell is identical in two tables lines if it has the same 
		/// column descriptor, no empty cell zone and identical value.
		/// </summary>
		/// <param name="comp">A table line to compare with.</param>
		/// <param name="parameters">Parameter for table analysis.</param>
		/// <returns>Returns the set of all column descriptors of identical cells of the two table lines.</returns>
		public ColumnDescription[] GetSharedCells(TableLine comp, TableParams parameters)
		{
			List<ColumnDescription> equalHeader = new List<ColumnDescription>();
			foreach (var cell1 in Cells)
			{
				foreach (var cell2 in comp.Cells)
				{
					// All pairs are compared, so one column description is added once for each
					// matching cell in comp; duplicates are possible.
					if (cell1.ColumnDescription.Equals(cell2.ColumnDescription) && !cell1.Zone.IsEmpty && !cell2.Zone.IsEmpty && this.GetCellPageNumber(cell1) == comp.GetCellPageNumber(cell2) && cell1.IsIdenticalWith(cell2, parameters))
					{
						equalHeader.Add(cell1.ColumnDescription);
					}
				}
			}
			return equalHeader.ToArray();
		}
		//*********************************************************************

		/// <summary>
		/// Merges this table line with a shared part. This table line is
		/// te remainder part and should be the shared companion only
		/// at the given positions.
		/// </summary>
		/// <param name="sharedPart">Specifies the shared part of the remainder this table line.</param>
		/// <param name="modelRemainder">Specifies the base model from that this table line is derived
		/// as a model remainder.</param>
		/// <param name="modelShared">Specifies the base model from the the shared part.</param>
		/// <param name="parameters">Specifies the table parameters.</param>
		/// <returns>Specifies, whether the merging was successfull.</returns>
		public bool Merge(TableLine sharedPart, TableModel modelRemainder, TableModel modelShared, TableParams parameters)
		{
			//merge only "on or across" the same pageNumers
			if (PageNumber != sharedPart.PageNumber)
			{
				return false;
			}
			// The guard above already makes both page numbers equal, so this always gives
			// PageNumber.
			int actualPageNumber = PageNumber < sharedPart.PageNumber ? PageNumber : sharedPart.PageNumber;
			List<TableCell> newCells = new List<TableCell>();
			foreach (TableCell cell in Cells)
			{
				bool overPageBreak = false;
				int cellPageNumber = GetCellPageNumber(cell);
				// Single() throws unless the remainder model has exactly one column with the
				// cell's name.
				int expectedPageNumber = modelRemainder.ColumnDescriptions.Where(x => x.Name == cell.Name).Single().OnFollowingPage ? actualPageNumber + 1 : actualPageNumber;
				// A cell is accepted only where the model expects it: on the base page, or on the
				// next page for columns flagged OnFollowingPage; any other placement cancels the
				// whole merge.
				if (cellPageNumber == expectedPageNumber && cellPageNumber == actualPageNumber)
				{
					overPageBreak = false;
				}
				else if (cellPageNumber == expectedPageNumber && cellPageNumber == actualPageNumber + 1)
				{
					overPageBreak = true;
				}
				else
				{
					// Returning here leaves this line unchanged, because Cells is only replaced
					// after both loops succeed.
					return false;
				}
				//Parameter false because over links only between model shared and model remainder are allowed
				ColumnDescription cd = new ColumnDescription(cell.ColumnDescription.Name, cell.ColumnDescription.Type, overPageBreak, false, parameters);
				TableCell tCell = cell.Clone(cd);
				newCells.Add(tCell);

			}

			foreach (TableCell cell in sharedPart.Cells)
			{
				bool overPageBreak = false;
				int cellPageNumber = sharedPart.GetCellPageNumber(cell);
				int expectedPageNumber = modelShared.ColumnDescriptions.Where(x => x.Name == cell.Name).Single().OnFollowingPage ? actualPageNumber + 1 : actualPageNumber;
				if (cellPageNumber == expectedPageNumber && cellPageNumber == actualPageNumber)
				{
					overPageBreak = false;
				}
				else if (cellPageNumber == expectedPageNumber && cellPageNumber == actualPageNumber + 1)
				{
					overPageBreak = true;
				}
				else
				{
					return false;
				}

				ColumnDescription cd = new ColumnDescription(cell.ColumnDescription.Name, cell.ColumnDescription.Type, overPageBreak, true, parameters);
				TableCell tCell = cell.Clone(cd);
				newCells.Add(tCell);
			}

			// An empty result still returns true but keeps the old cells; Init is not called
			// again, so Top and Bottom still describe the cells from before the merge.
			if (newCells.Any())
			{
				this.PageNumber = actualPageNumber;
				// The merged cells are placed by horizontal position, not by the column order of
				// either model.
				newCells.Sort(new CellComparerByHorPos());
				this.Cells = newCells.ToArray();
			}

			return true;
		}

		//*********************************************************************

		/// <summary>
		/// Checks whether this table line overlaps with another table line.
		/// Two table lines overlap if their boundings are shifted in vertical
		/// direction (they don't start and end in the same page) and if they are
		/// not distributed along the vertical axis.
		/// </summary>
		/// <param name="comp">Specifies the comparing table line.</param>
		/// <returns>True, if the lines overlap, false otherwise.</returns>
		public bool OverlapsWith(TableLine comp)
		{
			IEnumerable<TableCell> thisNotNull = Cells.Where(x => x != null);
			IEnumerable<TableCell> compNotNull = comp.Cells.Where(x => x != null);

			// Compares line bounds only when neither line has a shared cell, since shared cells
			// can lie on both lines.
			if (!thisNotNull.Concat(compNotNull).Any(x => x.ColumnDescription.Shared))
			{
				// The lines overlap in this case: this line starts above the bottom of comp's last
				// page, and it ends below the start of comp. For example, bottoms 100 and 150
				// overlap on the same page when this.BottomOfFirstCell is 100 and
				// comp.TopOfLastCell is 120, and this.TopOfLastCell is 160 and
				// comp.BottomOfFirstCell is 150.
				if (((this.PageNumber < comp.LastPageNumber)) || (this.PageNumber == comp.LastPageNumber && this.BottomOfFirstCell < comp.TopOfLastCell))
				{
					if (this.LastPageNumber > comp.PageNumber || (this.LastPageNumber == comp.PageNumber && this.TopOfLastCell > comp.BottomOfFirstCell))
					{
						return true;
					}
				}
			}

			// Otherwise, any two non-shared cells whose zones intersect on the same page count as
			// an overlap.
			foreach (var cell1 in thisNotNull.Where(x => !x.ColumnDescription.Shared))
			{
				int page1 = this.GetCellPageNumber(cell1);
				foreach (var cell2 in compNotNull.Where(x => !x.ColumnDescription.Shared))
				{
					int page2 = comp.GetCellPageNumber(cell2);
					if (page1 == page2 && cell1.Zone.IntersectsWith(cell2.Zone))
					{
						return true;
					}
				}
			}
			return false;
		}

		//*********************************************************************

		/// <summary>
		/// Rearranges the cells of the table line according to their horizontal positions.
		/// </summary>
		public void RearrangeCells()
		{
			List<TableCell> list = this.Cells.ToList();
			list.Sort(new CellComparerByHorPos());
			this.Cells = list.ToArray();
		}

		//*********************************************************************

		/// <summary>
		/// Reduces the table zeile to those cell descriptors contained in cds.
		/// In case that all cells are on the next page, their pagebreak support
		/// is deleted and the page numbers of the whole table line is increased.
		/// </summary>
		/// <param name="cds">Specifies the</param>
		/// <returns>Returns the reduced table line.</returns>
		public TableLine Reduce(ColumnDescription[] cds)
		{
			TableLine tl = (TableLine)this.Clone();
			// Also removes null slots; the result keeps the cells in their original order.
			tl.Cells = tl.Cells.Where(x => x != null && cds.Any(y => y.Name == x.ColumnDescription.Name)).ToArray();
			// If no remaining cell is on the base page (including when none remain), the line
			// moves to the next page. The OnFollowingPage flag is cleared on the cloned
			// descriptions, so the original line keeps its flags.
			if (!tl.Cells.Any(x => !x.OnFollowingPage))
			{
				foreach (var cell in tl.Cells)
				{
					cell.ColumnDescription.OnFollowingPage = false;
				}
				// Top and Bottom are recomputed after the move from the cleared flags.
				tl.PageNumber++;
				tl.Init();
			}
			return tl;
		}

		//*********************************************************************

		/// <summary>
		/// Resorts the table line's cells so that they comply with 
		/// the spatial order of the column descriptors of a model.
		/// </summary>
		/// <param name="model">Specifies the reference model.</param>
		/// <returns>Returns the resorted table line.</returns>
		public TableLine ResortCells(TableModel model)
		{
			if (Cells.Length != model.ColumnDescriptions.Length)
			{
				return null;
			}
			TableCell[] cells = new TableCell[model.ColumnDescriptions.Length];
			for (int i = 0; i < model.ColumnDescriptions.Length; i++)
			{
				// SingleOrDefault throws if two cells share a description; a missing column
				// returns null for the whole method.
				TableCell cell = Cells.SingleOrDefault(x => x.ColumnDescription.Equals(model.ColumnDescriptions[i]));
				if (cell == null)
				{
					return null;
				}
				cells[i] = cell;
			}
			TableLine tl = (TableLine)this.Clone();
			tl.Cells = cells;
			return tl;
		}

		//*********************************************************************

		/// <summary>
		/// Removes empty cells from left key declination lists.
		/// </summary>
		/// <param name="linesToLearn">Specifies the left key declination lists.</param>
		public static void SelectTrainableLines(List<TableLine> linesToLearn)
		{
			List<String> emptyCols = new List<string>();
			foreach (var line in linesToLearn)
			{
				line.CheckTrainableCells(emptyCols);
			}
			// A column emptied in one line stays trainable when some line still has an active cell
			// for it.
			for (int i = 0; i < emptyCols.Count; )
			{
				// CheckTrainableCells set Active = false on empty cells, so only columns with no
				// active cell in any line remain in emptyCols.
				if (linesToLearn.Any(l => l.Cells.Any(c => c.ColumnDescription.Active && c.Name == emptyCols[i])))
					emptyCols.RemoveAt(i);
				else
					i++;
			}
			for (int i = 0; i < linesToLearn.Count; i++)
			{
				if (linesToLearn[i].Cells.Any(c => emptyCols.Contains(c.Name)))
				{
					// Rebuilt through the constructor so Init recomputes the bounds without the
					// removed cells; OriginalLineNumber becomes -1.
					linesToLearn[i] = new TableLine(
						linesToLearn[i].Cells.Where(c => !emptyCols.Contains(c.Name)).ToArray(),
						linesToLearn[i].PageNumber,
						linesToLearn[i].CreatorModelId
					) { Confirmed = linesToLearn[i].Confirmed };
				}
			}
			for (int i = 0; i < linesToLearn.Count; )
			{
				// Drops lines that have no cells left or that still contain an inactive cell.
				if (!(linesToLearn[i].Cells.Any() && !linesToLearn[i].Cells.Any(c => !c.ColumnDescription.Active)))
				{
					linesToLearn.RemoveAt(i);
				}
				else
				{
					i++;
				}
			}
		}

		//*********************************************************************

		/// <summary>
		/// Collects all column names of deactivated cells.
		/// </summary>
		/// <param name="emptyCells">Returns the list of column names of
		/// deactivated cells.</param>
		private void CheckTrainableCells(List<String> emptyCells)
		{
			foreach (var c in Cells)
			{
				if (c.Zone.IsEmpty)
				{
					// Modifies the cell's column description in place, which affects every holder
					// of that description.
					c.ColumnDescription.Active = false;
					if (!emptyCells.Contains(c.ColumnDescription.Name))
						emptyCells.Add(c.ColumnDescription.Name);
				}
			}
		}

		//*********************************************************************

		/// <summary>
		/// Converts a logical table line into a graphical one.
		/// </summary>
		/// <param name="gcells">Specifies the list of graphical cells within the selected zone.</param>
		/// <param name="geowords">Specifies the list of geowords within the selected zone.</param>
		/// <param name="confirmed">Specifies, whether the new graphical table line is confirmed.</param>
		/// <returns>Returns the graphical table line.</returns>
		public GraphicalLine ToGraphicalLine(GraphicalCell[] gcells, Rectangle[] geowords, bool confirmed)
		{
			GraphicalCell[] cells = new GraphicalCell[this.Cells.Length];
			for (int i = 0; i < cells.Length; i++)
			{
				TableCell cell = this.Cells[i];
				// Carriage returns are removed so the value matches the graphical cell values,
				// which have none.
				string cellValue = cell.Value.Replace("\r", "");// remove newlines as core removes newlines (faield unit tests)
				var rect = gcells.Where(x => x.Zone.Contains(cell.Zone));
				rect = rect.Where(x => x.Value == cellValue);
				// Needs exactly one graphical cell that contains the zone and has the same value;
				// zero or several matches make the whole conversion return null.
				if (rect.Count() == 1)
				{
					cells[i] = rect.First();
				}
				else
				{
					return null;
				}
			}
			return new GraphicalLine(cells, confirmed);
		}

		//*********************************************************************

		/// <summary>
		/// Converst the table line into a string representation.
		/// </summary>
		/// <returns>Returns the converted table line string.</returns>
		public override string ToString()
		{
			string s = string.Empty;
			foreach (TableCell cell in Cells)
			{
				if (s.Length > 0)
				{
					s += "   ";
				}
				if (cell?.Value != null)
				{
					s += cell.Value;
				}
			}
			return s;
		}

		//*********************************************************************

		#endregion

		#region Private Methods

		/// <summary>
		/// Initializes several parameters of the this class.
		/// </summary>
		private void Init()
		{
			// The extreme start values let the first cell seen set each bound; a line with no
			// non-null cell keeps Top at MaxValue and Bottom at MinValue.
			this.Top = Int32.MaxValue;
			this.Bottom = Int32.MinValue;
			this.BottomOfFirstCell = Int32.MaxValue;
			this.TopOfLastCell = 0;
			this.OriginalLineNumber = -1;

			bool hasPageBreakSupport = this.WithPageBreak;
			foreach (var cell in Cells)
			{
				if (cell != null)
				{
					if (!cell.OnFollowingPage)
					{
						if (cell.Zone.Top < this.Top)
						{
							this.Top = cell.Zone.Top;
						}
						if (cell.Zone.Bottom < this.BottomOfFirstCell)
						{
							this.BottomOfFirstCell = cell.Zone.Bottom;
						}
					}
					// With a page break, the lower bounds come only from cells on the following
					// page; without one, they come from all cells.
					if (!hasPageBreakSupport || (cell.OnFollowingPage))
					{
						if (cell.Zone.Bottom > this.Bottom)
						{
							this.Bottom = cell.Zone.Bottom;
						}
						if (cell.Zone.Top > this.TopOfLastCell)
						{
							this.TopOfLastCell = cell.Zone.Top;
						}
					}
				}
			}
		}

		//*********************************************************************

		/// <summary>
		/// Gets or sets the vertical coordinate of the bottom of the first cell which is not on a following page.
		/// </summary>
		private int BottomOfFirstCell { get; set; }

		//*********************************************************************

		/// <summary>
		/// Gets or sets the vertical coordinate of the top of the last cell which is on a following page.
		/// </summary>
		private int TopOfLastCell { get; set; }

		//*********************************************************************

		/// <summary>
		/// Gets the page number of the last line in this table line. If this is on a following page
		/// it is greater than the PageNumber, otherwise it is the same.
		/// </summary>
		private int LastPageNumber
		{
			get
			{
				// A line spans at most two pages, so the last page is at most one past PageNumber.
				if (this.WithPageBreak)
					return PageNumber + 1;

				return PageNumber;
			}
		}

		//*********************************************************************

		#endregion
	}
}
