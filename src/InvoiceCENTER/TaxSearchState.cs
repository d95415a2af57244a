/*
 * Records how far a tax-table search has got as a cloneable node state: the running sum, the next
 * row, the stage reached and one TableAmount per tax figure. success reports completion when the
 * stage is Success, or when every table row is consumed and a total was found.
 */
namespace InvoiceCENTER
{
	using System;

	using DrabeTix.Diagnostics.Tracing;
	using System.Xml;
	using System.Linq;
	using DrabeTix.USE;
	using DrabeTix.Data.Xml;

	public class TaxSearchState : INodeState, ICloneable
	{
		public decimal actSum;
		public TableAmount subtotal, assessable, discount, excise, cess, she, net, vat, vatRate, additionalVat, additionalVatRate, total;
		/// <summary>
		/// Index of the next table row to read; success needs it to equal the row count.
		/// </summary>
		public int nextRow = 0;
		public enum state { Positions, Assessable, Discount, Excise, Net, Vat, Total, Success }
		public state globalState;
		private DrabeTix.Data.Xml.Table poolTable;

		public TaxSearchState(DrabeTix.Data.Xml.Table table)
		{
			this.subtotal = new TableAmount();
			this.discount = new TableAmount();
			this.assessable = new TableAmount();
			this.excise = new TableAmount();
			this.cess = new TableAmount();
			this.cess = new TableAmount();
			this.she = new TableAmount();
			this.net = new TableAmount();
			this.vat = new TableAmount();
			this.vatRate = new TableAmount();
			this.additionalVat = new TableAmount();
			this.additionalVatRate = new TableAmount();
			this.total = new TableAmount();
			this.poolTable = table;
		}

		public bool success()
		{
			if (globalState == state.Success)
			{
				return true;
			}

			if (nextRow != poolTable.Rows.Count)
			{
				return false;
			}

			if (total.amount == decimal.MaxValue)
			{
				return false;
			}

			return true;
		}

		public override string ToString()
		{
			return string.Format("nextRow = {0}, actSum = {1}, globalState = {2}", nextRow, actSum, globalState);
		}
		public virtual object Clone()
		{
			// Shallow copy: clones share the TableAmount objects and the table, so an amount
			// changed in place shows in every copy.
			return this.MemberwiseClone();
		}
	}
}
