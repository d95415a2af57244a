/*
 * Works out which rows of an invoice's line-item table hold the assessable value, discounts,
 * service-tax amounts, VAT, net and grand total, by checking the amounts against each other and
 * against configured rates. The constructor stores the rate lists and registers fourteen step
 * functions with a TreeSearch. find copies the table without zero or unreadable amounts into
 * filteredItems and runs a depth-first search from a new TaxSearchState. Each step function clones
 * its parent state, tries to explain the next one to four rows from nextRow, and on success
 * advances nextRow, updates the running sum actSum and sets a new globalState. fillResults takes
 * the state find returned, writes the matched amounts into document fields and removes the matched
 * rows from the document's InvoiceItems table.
 */
using System;
using System.Linq;
using DrabeTix.Runtime;
using System.Collections.Generic;
using System.Globalization;
using DrabeTix.Data.Xml;
using InvoiceCENTER.Data.IntelligentLineItemMatcher;
using DrabeTix.Diagnostics.Tracing;
using Decimal = System.Decimal;
using System.Drawing;


namespace InvoiceCENTER

{
    /// <summary>
    /// Holds the rate lists, the filtered copy of the line items and the search tree; one instance
    /// can run find repeatedly, and each call replaces filteredItems, which every step function
    /// reads.
    /// </summary>
    public class TaxSearch
    {
        /// <summary>
        /// Search engine that calls the step functions registered in the constructor to expand
        /// TaxSearchState nodes; find resets it with init before each search.
        /// </summary>
        TreeSearch treeSearch = new TreeSearch();
        /// <summary>
        /// Shared tracer for all instances; step functions log their inputs at Finer level and
        /// successful matches at Fine level.
        /// </summary>
        static ITrace trace = TraceManager.GetTracer(typeof(TaxSearch));

        /// <summary>
        /// Clone of the invoice table with unusable rows removed, built by createFilteredItems; all
        /// row indexes in the step functions and helpers refer to this table, not to the document's
        /// table.
        /// </summary>
        private Table filteredItems;

        /// <summary>
        /// VAT rates kept as percentages (e.g. 5 for five percent); VatCst and VatCstAndAdditional
        /// divide them by 100 when computing expected amounts.
        /// </summary>
        private List<decimal> vatRates = new List<decimal>();
        /// <summary>
        /// Rates from the second input list, stored as fractions (input 12 becomes 0.12); each
        /// entry is tried in turn by the ServiceTax functions.
        /// </summary>
        private List<decimal> edRates = new List<decimal>();
        /// <summary>
        /// Stored as fractions; the ServiceTax functions read only the first entry, so this list
        /// must not be empty whenever edRates has entries, or indexing [0] throws.
        /// </summary>
        private List<decimal> ecRates = new List<decimal>();
        /// <summary>
        /// Stored as fractions; like ecRates, only entry [0] is used, so it must hold at least one
        /// value when edRates is non-empty.
        /// </summary>
        private List<decimal> shRates = new List<decimal>();
        /// <summary>
        /// Additional VAT rates stored as fractions (input 1 becomes 0.01); VatCstAndAdditional
        /// multiplies the matched one by 100 again to report it as a percentage.
        /// </summary>
        private List<decimal> addVatRates = new List<decimal>();

        /// <summary>
        /// fülle den Suchbaum
        /// </summary>
        public TaxSearch(List<List<decimal>> VatRates)
        {
            // The outer list must hold at least five inner lists, indexed 0 to 4, or this
            // constructor throws; index 0 is copied unchanged as percentages.
            for (int i = 0; i < VatRates[0].Count; i++)
            {
                vatRates.Add(VatRates[0][i]);
            }

            for (int i = 0; i < VatRates[1].Count; i++)
            {
                // The remaining four lists are divided by 100 so they can be multiplied directly
                // with an amount: 1000 × 0.12 = 120.
                edRates.Add(VatRates[1][i] / 100);
            }

            for (int i = 0; i < VatRates[2].Count; i++)
            {
                ecRates.Add(VatRates[2][i] / 100);
            }

            for (int i = 0; i < VatRates[3].Count; i++)
            {
                shRates.Add(VatRates[3][i] / 100);
            }

            for (int i = 0; i < VatRates[4].Count; i++)
            {
                addVatRates.Add(VatRates[4][i] / 100);
            }

            //in diesem Abschnitt wird der Suchbaum aufgefüllt

            treeSearch.childFuncList.Add(new childFunc(ServiceTax4));//ED, CESS, SH und Summe der Steuer

            // The step functions are registered in this fixed sequence; the same delegate list
            // serves every search run by this instance.
            treeSearch.childFuncList.Add(new childFunc(ServiceTax3));//ED, CESS, SH in drei Zeilen

            treeSearch.childFuncList.Add(new childFunc(ServiceTax2));//ED, CESS + SH in zwei Zeilen

            treeSearch.childFuncList.Add(new childFunc(VatCstAndAdditional));//VAT, CST mit Zusatz

            treeSearch.childFuncList.Add(new childFunc(VatCst));//VAT, CST

            treeSearch.childFuncList.Add(new childFunc(ServiceTax1));//ED + CESS + SH in einer Zeile

            treeSearch.childFuncList.Add(new childFunc(TotalRoundedTotal));//letzte Zeilen der Hauptsumme: Summe, gerundet, nochmal Summe 

            treeSearch.childFuncList.Add(new childFunc(RoundedTotal));//2 letzte Zeilen der Hauptsumme: Summe, gerundet

            treeSearch.childFuncList.Add(new childFunc(ActSum));//Zeile mit Teilsumme

            treeSearch.childFuncList.Add(new childFunc(Position));//Zeile mit einer Position der Rechnung

            treeSearch.childFuncList.Add(new childFunc(AssessableFromPhrase));//Assessable aus dem Zeilentyp ableiten

            treeSearch.childFuncList.Add(new childFunc(DiscountFollowedByAssessable));//Nachlass gefolgt von Assessable

            treeSearch.childFuncList.Add(new childFunc(DiscountAfterAssessable));//Nachlass nach Assessable

            treeSearch.childFuncList.Add(new childFunc(DiscountWithoutAssessable));//Nachlass ohne Assessable

        }


        /// <summary>
        /// Ob zwei Dezimalwerte sich nur durch Rundung unterscheiden
        /// </summary>
        private bool isRounded(decimal dec1, decimal dec2)
        {
            // Two amounts count as equal when they differ by strictly less than one unit: 100.40
            // against 100 gives 0.40 and is true, 101 against 100 gives exactly 1 and is false.
            // This lets printed, rounded amounts match exact computed ones.
            if (Math.Abs(decimal.Subtract(dec1, dec2)) < 1)
            {
                trace.WriteFinest(string.Format("{0} isRounded {1} ?: true", dec1.ToString(CultureInfo.InvariantCulture), dec2.ToString(CultureInfo.InvariantCulture)));
                return true;
            }
            trace.WriteFinest(string.Format("{0} isRounded {1} ?: false", dec1.ToString(CultureInfo.InvariantCulture), dec2.ToString(CultureInfo.InvariantCulture)));
            return false;
        }

        /// <summary>
        /// Consumes one ordinary item row and adds its amount to the running sum. Like every step
        /// function, it assigns sonState before any check, so the out parameter is set on each
        /// return path.
        /// </summary>
        private bool Position(INodeState fatherState, out INodeState sonState)
        {
            // The parent is only read; all changes go to the clone, so sibling branches of the
            // search each start from the unchanged parent state.
            TaxSearchState parent = (TaxSearchState)fatherState;
            TaxSearchState child = (TaxSearchState)parent.Clone();
            sonState = child;

            // Item rows are accepted only while the search is still in the Positions phase.
            if (parent.globalState != TaxSearchState.state.Positions)
                return false;

            // Read before the bounds check; past the last row getAmount returns -1 instead of
            // throwing, and the check below then rejects the step.
            decimal nAmount = getAmount(parent.nextRow);
            trace.WriteFiner(string.Format("cf Position in: {0}, nAmount = {1}", parent.ToString(), nAmount));
            // Items may be collected only before any excise or net amount has been recorded.
            if (parent.nextRow < filteredItems.Rows.Count &&
                parent.excise.amount == -1 &&
				parent.net.amount == -1)
            {
                // actSum is -1 until the first item, so the first amount replaces the marker
                // instead of being added to it: -1 then 250 gives 250, and a further 100 gives
                // 350.
                if (child.actSum == -1)
                {
                    child.actSum = nAmount;
                }
                else
                {
                    child.actSum += nAmount;
                }

                child.nextRow = parent.nextRow + 1;
                trace.WriteFine("cf Position succeeded: " + child.ToString());
                return true;
            }

            return false;
        }

        /// <summary>
        /// Accepts the next row as the assessable value purely from its qualifier cell, without
        /// checking that it matches the items summed so far.
        /// </summary>
        private bool AssessableFromPhrase(INodeState fatherState, out INodeState sonState)
        {
            TaxSearchState parent = (TaxSearchState)fatherState;
            TaxSearchState child = (TaxSearchState)parent.Clone();
            sonState = child;

            decimal nAmount = getAmount(parent.nextRow);
            trace.WriteFiner(string.Format("cf AssessableFromPhrase in: {0}, nAmount = {1}", parent.ToString(), nAmount));
            if (parent.nextRow < filteredItems.Rows.Count)
            {
                if (parent.globalState == TaxSearchState.state.Positions)
                {
                    // The qualifier must be exactly one of these three strings; getCellValue
                    // returns an empty string for a missing cell, which never matches.
                    if (rowIsType(parent.nextRow, "Assessable") || rowIsType(parent.nextRow, "NetAmount") || rowIsType(parent.nextRow, "TotalAmount"))
                    {
                        // The running sum restarts from this row's amount, so later tax checks are
                        // computed on the assessable value and not on the items before it.
                        child.actSum = nAmount;
                        child.assessable.amount = nAmount;
                        child.assessable.poolField = getAmountCellCopy(parent.nextRow);
                        child.globalState = TaxSearchState.state.Assessable;
                        child.nextRow = parent.nextRow + 1;
                        trace.WriteFine("cf AssessableFromPhrase succeeded: " + child.ToString());
                        return true;
                    }
                }
            }

            return false;
        }

		/// <summary>
		/// Assessable + Nachlass in zwei Zeilen
		/// </summary>
		private bool DiscountFollowedByAssessable(INodeState fatherState, out INodeState sonState)
		{
			// Matches a discount row directly followed by the reduced assessable value, both
			// checked against the running sum.
			TaxSearchState parent = (TaxSearchState)fatherState;
			TaxSearchState child = (TaxSearchState)parent.Clone();
			sonState = child;

			int nRow = parent.nextRow;
			int nnRow = parent.nextRow + 1;

			decimal nAmount = getAmount(nRow);
			decimal nnAmount = getAmount(nnRow);
			// -1 means a row could not be read, including a row past the end of the table; such a
			// pair is rejected before any arithmetic.
			if (nAmount == -1 || nnAmount == -1)
			{
				return false;
			}

			trace.WriteFiner(string.Format("cf DiscountAssessable in: {0}, nAmount = {1}, nnAmount = {2}", parent.ToString(), nAmount, nnAmount));
			// The discount may be printed with either sign, so its absolute value is subtracted:
			// actSum 1000 and a discount row of -50 or 50 both give 950.
			decimal expected = Decimal.Subtract(child.actSum, Math.Abs(nAmount));

			if (nnRow < filteredItems.Rows.Count)
			{
				if (parent.globalState == TaxSearchState.state.Positions || parent.globalState == TaxSearchState.state.Assessable)
				{
					// The following row must equal the reduced sum exactly, not just within
					// rounding, and the result must stay positive; a running sum still at -1 can
					// never pass.
					if (nnAmount == expected && expected > 0)
					{
						child.actSum = nnAmount;

						child.discount.amount = nAmount;
						child.discount.poolField = getAmountCellCopy(nRow);

						// An assessable value found earlier is kept as subtotal before being
						// overwritten, so its row is still recorded and removed later by
						// deleteTableItems.
						if (child.assessable.amount != decimal.MinusOne)
						{
							child.subtotal = child.assessable;
						}

						child.assessable.amount = nnAmount;
						child.assessable.poolField = getAmountCellCopy(nnRow);

						child.globalState = TaxSearchState.state.Assessable;
						child.nextRow = nnRow + 1;
						trace.WriteFine("cf DiscountAssessable succeeded: " + child.ToString());
						return true;
					}
				}
			}

			return false;
		}
		
		/// <summary>
		/// Accepts a discount row that comes after an assessable value has been found, reducing the
		/// assessable value by the discount.
		/// </summary>
		private bool DiscountAfterAssessable(INodeState fatherState, out INodeState sonState)
        {
            TaxSearchState parent = (TaxSearchState)fatherState;
            TaxSearchState child = (TaxSearchState)parent.Clone();
            sonState = child;

            int nRow = parent.nextRow;

            decimal nAmount = getAmount(nRow);
            if (nAmount == -1)
            {
                return false;
            }

            trace.WriteFiner(string.Format("cf DiscountAfterAssessable in: {0}, nAmount = {1}, rowType = {2}", parent.ToString(), nAmount, getType(nRow)));
            // The reduced sum is computed from the clone's actSum, which at this point equals the
            // parent's: 1000 with a discount row of 100 or -100 gives 900.
            decimal expected = child.actSum = Decimal.Subtract(child.actSum, Math.Abs(nAmount));

            // Only valid in the Assessable phase, and only if the discount leaves a positive
            // amount.
            if (nRow < filteredItems.Rows.Count && (parent.globalState == TaxSearchState.state.Assessable) && expected > 0)
            {
                child.actSum = expected;
                child.assessable.amount = child.actSum;

                child.discount.amount = nAmount;
                child.discount.poolField = getAmountCellCopy(nRow);

                // Moving to Discount means neither this step nor AssessableFromPhrase (which needs
                // Positions) can run again on this branch.
                child.globalState = TaxSearchState.state.Discount;
                child.nextRow = nRow + 1;
                trace.WriteFine("cf DiscountAfterAssessable succeeded: " + child.ToString());
                return true;
            }

            return false;
        }

        /// <summary>
        /// Handles a discount row that follows the items directly, with no assessable row printed;
        /// the reduced sum becomes the assessable value.
        /// </summary>
        private bool DiscountWithoutAssessable(INodeState fatherState, out INodeState sonState)
        {
            TaxSearchState parent = (TaxSearchState)fatherState;
            TaxSearchState child = (TaxSearchState)parent.Clone();
            sonState = child;

            int nRow = parent.nextRow;

            decimal nAmount = getAmount(nRow);
            if (nAmount == -1)
            {
                return false;
            }

            trace.WriteFiner(string.Format("cf DiscountWithoutAssessable in: {0}, nAmount = {1}, rowType = {2}", parent.ToString(), nAmount, getType(nRow)));
            // Same subtraction as in DiscountAfterAssessable: items summing to 500 and a discount
            // row of 20 give 480.
            decimal expected = child.actSum = Decimal.Subtract(child.actSum, Math.Abs(nAmount));

            // Only allowed straight after item rows, and only when the discount leaves a positive
            // amount.
            if (nRow < filteredItems.Rows.Count && (parent.globalState == TaxSearchState.state.Positions) && expected > 0)
            {
                child.actSum = expected;
                child.assessable.amount = child.actSum;

                child.discount.amount = nAmount;
                child.discount.poolField = getAmountCellCopy(nRow);

                // Goes straight to Assessable, so the tax steps can follow on the reduced sum.
                child.globalState = TaxSearchState.state.Assessable;
                child.nextRow = nRow + 1;
                trace.WriteFine("cf DiscountWithoutAssessable succeeded: " + child.ToString());
                return true;
            }

            return false;
        }

		private bool ActSum(INodeState fatherState, out INodeState sonState)
        {
            //die Summe des Elternknotens und die Summe des Kindknotens sind mit einer Rundungsdifferenz identisch

            TaxSearchState parent = (TaxSearchState)fatherState;
            // Accepts a row that repeats the running sum (subtotal, net or total line); what the
            // row becomes depends on its position and the current phase.
            TaxSearchState child = (TaxSearchState)parent.Clone();
            sonState = child;

            decimal nAmount = getAmount(parent.nextRow);
            trace.WriteFiner(string.Format("cf ActSum in: {0}, nAmount = {1}", parent.ToString(), nAmount));
            if (parent.nextRow < filteredItems.Rows.Count)
            {
                // Matching is within rounding: running sum 1180.40 and a row of 1180 match, and
                // the row's printed value then becomes the running sum.
                if (isRounded(nAmount, child.actSum))
                {
                    child.actSum = nAmount;

                    // The last remaining row, or any matching row after VAT, is taken as the grand
                    // total; a total or net qualifier on that row marks the search as successful,
                    // otherwise the state is Total.
                    if (parent.nextRow == filteredItems.Rows.Count - 1 || parent.globalState == TaxSearchState.state.Vat)
                    {
                        child.total.amount = nAmount;
                        child.total.poolField = getAmountCellCopy(parent.nextRow);
                        if (rowIsType(parent.nextRow, "TotalAmount") || rowIsType(parent.nextRow, "NetAmount"))
                            child.globalState = TaxSearchState.state.Success;
                        else
                            child.globalState = TaxSearchState.state.Total;
                    }
                    else if (parent.globalState == TaxSearchState.state.Positions)
                    {
                        // A matching sum right after the items is the assessable value.
                        child.assessable.amount = nAmount;
                        child.assessable.poolField = getAmountCellCopy(parent.nextRow);
                        child.globalState = TaxSearchState.state.Assessable;
					}
                    else if (parent.globalState == TaxSearchState.state.Excise)
					{
						// A matching sum after the excise rows is the net amount, i.e. the
						// assessable value plus the excise rows.
						child.net.amount = nAmount;
						child.net.poolField = getAmountCellCopy(parent.nextRow);
						child.globalState = TaxSearchState.state.Net;
					}

                    // In any other phase the row is still consumed and only actSum is updated,
                    // with globalState left as it was.
                    child.nextRow = parent.nextRow + 1;
                    trace.WriteFine("cf ActSum succeeded: " + child.ToString());
                    return true;
                }
            }

            return false;
        }

        private bool RoundedTotal(INodeState fatherState, out INodeState sonState)
        {
            //eine Summenzeile, eine Rundungszeile

            TaxSearchState parent = (TaxSearchState)fatherState;
            // Matches a rounding-adjustment row followed by the rounded total.
            TaxSearchState child = (TaxSearchState)parent.Clone();
            sonState = child;
            // Needs a running sum; -1 means nothing has been summed yet.
            if (parent.actSum == -1)
            {
                return false;
            }

            int nRow = parent.nextRow;
            int nnRow = parent.nextRow + 1;

            decimal nAmount = getAmount(nRow);
            decimal nnAmount = getAmount(nnRow);
            if (nAmount == -1 || nnAmount == -1)
            {
                return false;
            }

            trace.WriteFiner(string.Format("cf RoundedTotal in: {0}, nAmount = {1}, nnAmount = {2}", parent.ToString(), nAmount, nnAmount));
            if (nnRow < filteredItems.Rows.Count)
            {
                // The adjustment must be smaller than one unit in absolute value.
                if (Math.Abs(nAmount) < 1.0m)
                {
                    // Both signs are accepted: with actSum 1180.40, an adjustment row of -0.40
                    // matches through the first test and one of 0.40 through the second, each
                    // giving a total of 1180.00. Equality here is exact.
                    if (nnAmount == parent.actSum + nAmount || nnAmount == parent.actSum - nAmount)
                    {
                        child.total.amount = nnAmount;
                        child.total.poolField = getAmountCellCopy(nnRow);

                        // The total's qualifier decides between Success and Total, as in ActSum.
                        if (rowIsType(nnRow, "TotalAmount") || rowIsType(nnRow, "NetAmount"))
                        {
                            child.globalState = TaxSearchState.state.Success;
                        }
                        else
                        {
                            child.globalState = TaxSearchState.state.Total;
                        }

                        child.nextRow = nnRow + 1;
                        child.actSum = nnAmount;

                        trace.WriteFine("cf RoundedTotal succeeded: " + child.ToString());
                        return true;
                    }
                }
            }

            return false;
        }

        private bool TotalRoundedTotal(INodeState fatherState, out INodeState sonState)
        {
            //eine Summenzeile, eine Rundungszeile und eine 2. Summenzeile

            TaxSearchState parent = (TaxSearchState)fatherState;
            // Matches a sum row equal to the running sum, a rounding row, then a rounded total; it
            // is RoundedTotal preceded by an exact repeat of the sum.
            TaxSearchState child = (TaxSearchState)parent.Clone();
            sonState = child;
            if (parent.actSum == -1)
            {
                return false;
            }

            int nRow = parent.nextRow;
            int nnRow = parent.nextRow + 1;
            int nnnRow = parent.nextRow + 2;

            decimal nAmount = getAmount(nRow);
            decimal nnAmount = getAmount(nnRow);
            decimal nnnAmount = getAmount(nnnRow);
            if (nAmount == -1 || nnAmount == -1 || nnnAmount == -1)
            {
                return false;
            }

            trace.WriteFiner(string.Format("cf TotalRoundedTotal in: {0}, nAmount = {1}, nnAmount = {2}, nnnAmount = {3}", parent.ToString(), nAmount, nnAmount, nnnAmount));
            // All three rows must exist in the filtered table.
            if (nnnRow < filteredItems.Rows.Count)
            {
                // The first row must repeat the running sum exactly, not within rounding.
                if (nAmount == parent.actSum)
                {
                    if (Math.Abs(nnAmount) < 1.0m)
                    {
                        // As in RoundedTotal: actSum 1180.40, rows 1180.40, -0.40 and 1180.00
                        // match; the middle row is not stored in any field.
                        if (nnnAmount == parent.actSum + nnAmount || nnnAmount == parent.actSum - nnAmount)
                        {
                            // Only the third row is recorded as total; the first two rows stay in
                            // the document's item table because their cells are not kept in any
                            // state field.
                            child.total.amount = nnnAmount;
                            child.total.poolField = getAmountCellCopy(nnnRow);

                            if (rowIsType(nnnRow, "TotalAmount") || rowIsType(nnnRow, "NetAmount"))
                            {
                                child.globalState = TaxSearchState.state.Success;
                            }
                            else
                            {
                                child.globalState = TaxSearchState.state.Total;
                            }

                            child.nextRow = nnnRow + 1;
                            child.actSum = nnnAmount;

                            trace.WriteFine("cf TotalRoundedTotal succeeded: " + child.ToString());
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private bool ServiceTax4(INodeState fatherState, out INodeState sonState)
        {
            //Steuerformat 4 Zeilen ED, CESS, SH, Summe der Steuer

            TaxSearchState parent = (TaxSearchState)fatherState;
            // Four rows: three tax amounts derived from the running sum and a row holding their
            // sum.
            TaxSearchState child = (TaxSearchState)parent.Clone();
            sonState = child;
            if (parent.actSum == -1)
            {
                return false;
            }

            int nRow = parent.nextRow;
            int nnRow = parent.nextRow + 1;
            int nnnRow = parent.nextRow + 2;
            int nnnnRow = parent.nextRow + 3;
            decimal nAmount = getAmount(nRow);
            decimal nnAmount = getAmount(nnRow);
            decimal nnnAmount = getAmount(nnnRow);
            decimal nnnnAmount = getAmount(nnnnRow);

            trace.WriteFiner(string.Format("cf ServiceTax4 in: {0}, nAmount = {1}, nnAmount = {2}, nnnAmount = {3}, nnnnAmount = {4}", parent.ToString(), nAmount, nnAmount, nnnAmount, nnnnAmount));
            foreach (decimal edRate in edRates)
            {
                // Each edRate is tried in turn and the first one whose expected values all match
                // is used. With actSum 1000, edRate 0.12, ecRates[0] 0.02 and shRates[0] 0.01:
                // 120, then 120 × 0.02 = 2.4 and 120 × 0.01 = 1.2.
                decimal expED = Decimal.Multiply(parent.actSum, edRate);
                decimal expCESS = Decimal.Multiply(expED, ecRates[0]);
                decimal expSH = Decimal.Multiply(expED, shRates[0]);
                // Rate of the fourth row, the three taxes combined: 0.12 + 0.12 × (0.02 + 0.01) =
                // 0.1236, giving 123.6 on a sum of 1000.
                decimal expectedRate = Decimal.Add(edRate, Decimal.Multiply(edRate, Decimal.Add(ecRates[0], shRates[0])));
                decimal expedAmount = Decimal.Multiply(parent.actSum, expectedRate);
                if (nnnRow < filteredItems.Rows.Count)
                {
                    // Every row is compared within rounding (difference below one unit), so small
                    // tax amounts like 2.4 also match any row between 1.41 and 3.39.
                    if (parent.actSum != -1 && isRounded(nAmount, expED) && isRounded(nnAmount, expCESS) && isRounded(nnnAmount, expSH) && isRounded(nnnnAmount, expedAmount))
                    {
                        child.excise.amount = getAmount(nRow);
                        child.excise.poolField = getAmountCellCopy(nRow);

                        child.cess.amount = getAmount(nnRow);
                        child.cess.poolField = getAmountCellCopy(nnRow);

                        child.she.amount = getAmount(nnnRow);
                        child.she.poolField = getAmountCellCopy(nnnRow);

                        // All four rows are consumed, though the fourth row's cell is not stored
                        // in any field.
                        child.nextRow = nnnnRow + 1;
                        // Only the three tax rows are added to the running sum; the fourth row
                        // repeats their total and is not added again. 1000 + 120 + 2.4 + 1.2 =
                        // 1123.6.
                        child.actSum = parent.actSum + nAmount + nnAmount + nnnAmount;
                        child.globalState = TaxSearchState.state.Excise;
                        trace.WriteFine("cf ServiceTax4 succeeded: " + child.ToString());
                        return true;
                    }
                }
            }

            return false;
        }

        private bool ServiceTax3(INodeState fatherState, out INodeState sonState)
        {
            //Steuerformat 3 Zeilen ED, CESS, SH

            TaxSearchState parent = (TaxSearchState)fatherState;
            // Same as ServiceTax4 without the row holding the sum of the three taxes.
            TaxSearchState child = (TaxSearchState)parent.Clone();
            sonState = child;
            if (parent.actSum == -1)
            {
                return false;
            }

            int nRow = parent.nextRow;
            int nnRow = parent.nextRow + 1;
            int nnnRow = parent.nextRow + 2;
            decimal nAmount = getAmount(nRow);
            decimal nnAmount = getAmount(nnRow);
            decimal nnnAmount = getAmount(nnnRow);

            trace.WriteFiner(string.Format("cf ServiceTax3 in: {0}, nAmount = {1}, nnAmount = {2}, nnnAmount = {3}", parent.ToString(), nAmount, nnAmount, nnnAmount));
            foreach (decimal edRate in edRates)
            {
                decimal expED = Decimal.Multiply(parent.actSum, edRate);
                decimal expCESS = Decimal.Multiply(expED, ecRates[0]);
                decimal expSH = Decimal.Multiply(expED, shRates[0]);
                if (nnnRow < filteredItems.Rows.Count)
                {
                    if (parent.actSum != -1 && isRounded(nAmount, expED) && isRounded(nnAmount, expCESS) && isRounded(nnnAmount, expSH))
                    {
                        child.excise.amount = getAmount(nRow);
                        child.excise.poolField = getAmountCellCopy(nRow);

                        child.cess.amount = getAmount(nnRow);
                        child.cess.poolField = getAmountCellCopy(nnRow);

                        child.she.amount = getAmount(nnnRow);
                        child.she.poolField = getAmountCellCopy(nnnRow);
                        child.nextRow = nnnRow + 1;
                        // The running sum grows by the three printed amounts, not the computed
                        // ones, so later sum checks follow the invoice's own figures.
                        child.actSum = parent.actSum + nAmount + nnAmount + nnnAmount;
                        child.globalState = TaxSearchState.state.Excise;
                        trace.WriteFine("cf ServiceTax3 succeeded: " + child.ToString());
                        return true;
                    }
                }
            }

            return false;
        }

        private bool ServiceTax2(INodeState fatherState, out INodeState sonState)
        {
            //Steuerformat 2 Zeilen ED, CESS + SH

            TaxSearchState parent = (TaxSearchState)fatherState;
            // Two rows: the first tax amount, then one row holding the other two taxes combined.
            TaxSearchState child = (TaxSearchState)parent.Clone();
            sonState = child;
            if (parent.actSum == -1)
            {
                return false;
            }

            int nRow = parent.nextRow;
            int nnRow = parent.nextRow + 1;
            decimal nAmount = getAmount(nRow);
            decimal nnAmount = getAmount(nnRow);
            trace.WriteFiner(string.Format("cf ServiceTax2 in: {0}, nAmount = {1}, nnAmount = {2}", parent.ToString(), nAmount, nnAmount));
            foreach (decimal edRate in edRates)
            {
                decimal expED = Decimal.Multiply(parent.actSum, edRate);
                // Combined rate of the second row as a fraction of the first tax: with 0.02 and
                // 0.01 this is 0.03, so 120 gives an expected 3.6.
                decimal expSurN = Decimal.Add(ecRates[0], shRates[0]);
                decimal expCESS_SH = Decimal.Multiply(expED, expSurN);
                if (nnRow < filteredItems.Rows.Count)
                {
                    if (parent.actSum != -1 && isRounded(nAmount, expED) && isRounded(nnAmount, expCESS_SH))
                    {
                        child.excise.amount = getAmount(nRow);
                        child.excise.poolField = getAmountCellCopy(nRow);

                        // The combined row is split in proportion to the two rates: 3.6 × 0.02 /
                        // 0.03 = 2.4 and 3.6 × 0.01 / 0.03 = 1.2. The sum of ecRates[0] and
                        // shRates[0] must not be zero here, or the division throws.
                        child.cess.amount = (ecRates[0] * getAmount(nnRow)) / expSurN;
                        child.cess.poolField = getAmountCellCopy(nnRow);

                        child.she.amount = (shRates[0] * getAmount(nnRow)) / expSurN;
                        // Both split amounts point to the same cell, so that cell's zone is listed
                        // twice for deletion, which removes the row once.
                        child.she.poolField = getAmountCellCopy(nnRow);

                        child.nextRow = nnRow + 1;
                        child.actSum = parent.actSum + nAmount + nnAmount;
                        child.globalState = TaxSearchState.state.Excise;
                        trace.WriteFine("cf ServiceTax2 succeeded: " + child.ToString());
                        return true;
                    }
                }
            }

            return false;
        }

        private bool ServiceTax1(INodeState fatherState, out INodeState sonState)
        {
            //Steuerformat 1 Zeile ED + CESS + SH

            TaxSearchState parent = (TaxSearchState)fatherState;
            // A single row holding all three taxes; the whole amount is stored as excise and the
            // cess fields stay unset.
            TaxSearchState child = (TaxSearchState)parent.Clone();
            sonState = child;
            if (parent.actSum == -1)
            {
                return false;
            }

            decimal nAmount = getAmount(parent.nextRow);
            trace.WriteFiner(string.Format("cf ServiceTax1 in: {0}, nAmount = {1}", parent.ToString(), nAmount));
            foreach (decimal edRate in edRates)
            {
                decimal expSurN = Decimal.Add(ecRates[0], shRates[0]);
                // Combined rate: edRate × (1 + ecRates[0] + shRates[0]); with 0.12, 0.02 and 0.01
                // this is 0.1236, so 1000 expects 123.6.
                decimal expectedRate = Decimal.Add(edRate, Decimal.Multiply(edRate, expSurN));
                decimal expectedAmount = Decimal.Multiply(parent.actSum, expectedRate);
                if (parent.nextRow < filteredItems.Rows.Count)
                {
                    if (parent.actSum != -1 && isRounded(nAmount, expectedAmount))
                    {
                        child.excise.amount = getAmount(parent.nextRow);
                        child.excise.poolField = getAmountCellCopy(parent.nextRow);

                        child.nextRow = parent.nextRow + 1;
                        child.actSum = parent.actSum + nAmount;
                        child.globalState = TaxSearchState.state.Excise;
                        trace.WriteFine("cf ServiceTax1 succeeded: " + child.ToString());
                        return true;
                    }
                }
            }

            return false;
        }

        private bool VatCst(INodeState fatherState, out INodeState sonState)
        {
            TaxSearchState parent = (TaxSearchState)fatherState;
            // One VAT row at a percentage taken from vatRates.
            TaxSearchState child = (TaxSearchState)parent.Clone();
            sonState = child;
            // A VAT row may not follow another VAT step directly, so a branch cannot stack two VAT
            // rows in a row.
            if (parent.actSum == -1 || parent.globalState == TaxSearchState.state.Vat)
            {
                return false;
            }

            decimal nAmount = getAmount(parent.nextRow);
            trace.WriteFiner(string.Format("cf VatCst in: {0}, nAmount = {1}", parent.ToString(), nAmount));
            foreach (decimal vatRate in vatRates)
            {
                // Rates of zero are skipped; their expected amount would be zero and zero-amount
                // rows are already removed from the filtered table.
                if (vatRate != 0.0m)
                {
                    // Percent to amount: actSum 1000 at rate 5 expects 50, so a row between 49.01
                    // and 50.99 matches. The first rate in list order that matches is taken.
                    decimal expectedAmount = Decimal.Multiply(parent.actSum, Decimal.Divide(vatRate, (new decimal(100))));
                    if (parent.nextRow < filteredItems.Rows.Count)
                    {
                        if (parent.actSum != -1 && isRounded(nAmount, expectedAmount))
                        {
                            child.vat.amount = nAmount;
                            child.vat.poolField = getAmountCellCopy(parent.nextRow);

                            // The rate is stored as a percentage, and its field copy is taken from
                            // the VAT amount cell, so the rate result is written from that cell's
                            // clone.
                            child.vatRate.amount = vatRate;
                            child.vatRate.poolField = getAmountCellCopy(parent.nextRow);

                            child.vat.poolField = getAmountCellCopy(parent.nextRow);

                            child.nextRow = parent.nextRow + 1;
                            // VAT is added to the running sum so a following total row can match
                            // it.
                            child.actSum = parent.actSum + nAmount;
                            child.globalState = TaxSearchState.state.Vat;
                            trace.WriteFine("cf VatCst succeeded: " + child.ToString());
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private bool VatCstAndAdditional(INodeState fatherState, out INodeState sonState)
        {
            TaxSearchState parent = (TaxSearchState)fatherState;
            // A VAT row followed by an additional VAT row; both are computed on the same base, not
            // one on top of the other.
            TaxSearchState child = (TaxSearchState)parent.Clone();
            sonState = child;
            if (parent.actSum == -1 || parent.globalState == TaxSearchState.state.Vat)
            {
                return false;
            }

            int nRow = parent.nextRow;
            int nnRow = parent.nextRow + 1;
            decimal nAmount = getAmount(nRow);
            decimal nnAmount = getAmount(nnRow);
            trace.WriteFiner(string.Format("cf VatCstAndAdditional in: {0}, nAmount = {1}, nnAmount = {2}", parent.ToString(), nAmount, nnAmount));
            foreach (decimal vatRate in vatRates)
            {
                if (vatRate != 0.0m)
                {
                    // Every combination of a non-zero VAT rate and a non-zero additional rate is
                    // tried, VAT rates in the outer loop; the first pair where both rows match is
                    // taken.
                    decimal expectedVAT = Decimal.Multiply(parent.actSum, Decimal.Divide(vatRate, (new decimal(100))));
                    foreach (decimal addVatRate in addVatRates)
                    {
                        if (addVatRate != 0.0m)
                        {
                            // The additional rate is already a fraction: actSum 1000 with VAT 5
                            // and an additional rate of 0.01 expects 50 and 10.
                            decimal expectedAddVAT = Decimal.Multiply(parent.actSum, addVatRate);
                            trace.WriteFiner(string.Format("cf VatCstAndAdditional nExpected = {0}, nnExpected = {1}", expectedVAT, expectedAddVAT));
                            if (nnRow < filteredItems.Rows.Count)
                            {
                                if (parent.actSum != -1 && isRounded(nAmount, expectedVAT) && isRounded(nnAmount, expectedAddVAT))
                                {
                                    child.vat.amount = nAmount;
                                    child.vat.poolField = getAmountCellCopy(parent.nextRow);

                                    child.vatRate.amount = vatRate;
                                    child.vatRate.poolField = getAmountCellCopy(parent.nextRow);

                                    child.vat.poolField = getAmountCellCopy(parent.nextRow);

                                    child.additionalVat.amount = nnAmount;
                                    child.additionalVat.poolField = getAmountCellCopy(nnRow);

                                    // The matched fraction is turned back into a percentage for
                                    // the result: 0.01 becomes 1.
                                    child.additionalVatRate.amount = Decimal.Multiply(addVatRate, 100);
                                    child.additionalVatRate.poolField = getAmountCellCopy(nnRow);

                                    child.additionalVat.poolField = getAmountCellCopy(nnRow);

                                    // Both rows are consumed and both amounts added to the running
                                    // sum: 1000 + 50 + 10 = 1060.
                                    child.nextRow = parent.nextRow + 2;
                                    child.actSum = parent.actSum + nAmount + nnAmount;
                                    child.globalState = TaxSearchState.state.Vat;
                                    trace.WriteFine("cf VatCstAndAdditional succeeded: " + child.ToString());
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Builds filteredItems as a copy of the given table without rows that cannot hold a usable
        /// amount, so the step functions see only rows with readable, non-zero amounts.
        /// </summary>
        private void createFilteredItems(Table tab)
        {
            filteredItems = (Table)tab.Clone();
            // Rows to drop are collected first and removed after the loop; removing inside the
            // index loop would shift later rows and skip some.
            List<TableRow> killRows = new List<TableRow>();
            int noAmountsFound = 0;

            for (int i = 0; i < filteredItems.Rows.Count; i++)
            {
                IField amountField = filteredItems.Rows[i].Fields["ItemAmount"];
				// Drops rows that have no amount cell or whose amount cell is not in the Ok state.
				if (amountField == null || amountField.State != DataState.Ok)
                {
                    killRows.Add((TableRow)filteredItems.Rows[i]);
                    trace.WriteFine(string.Format("deleting row {0} without correct amount", i));
                }
                else
                {
                    // Safe to read by index here because nothing has been removed from
                    // filteredItems yet.
                    decimal amount = getAmount(i);
                    string rowType = getType(i);
                    // A zero amount and an unparsable one (returned as -1) are both dropped; a row
                    // whose real amount is -1 is dropped with them, since -1 is also the
                    // unreadable marker.
                    if (amount == 0.0m || amount == -1)
                    {
                        killRows.Add((TableRow)filteredItems.Rows[i]);
                        trace.WriteFine(string.Format("deleting row {0} with amount {1}, type = {2}", i, amount.ToString(CultureInfo.InvariantCulture), rowType));
                    }
                    else
                    {
                        // This counter only feeds the trace output.
                        noAmountsFound++;
                        trace.WriteFine(string.Format("adding row {0} with amount {1}, type = {2} as nr {3}", i, amount.ToString(CultureInfo.InvariantCulture), rowType, noAmountsFound));
                    }
                }
            }

            foreach (TableRow row in killRows)
            {
                filteredItems.Rows.Remove(row);
            }
        }

        /// <summary>
        /// Reads a row's amount from the filtered table as a decimal in invariant culture; if
        /// reading or parsing throws for any reason, such as an index past the end or a value that
        /// is not a number, it returns -1. The step functions use this to probe rows ahead without
        /// checking bounds first.
        /// </summary>
        private decimal getAmount(int actRow)
        {
            decimal retAmount = -1;
            try
            {
                retAmount = decimal.Parse(filteredItems.Rows[actRow].Fields["ItemAmount"].Value, CultureInfo.InvariantCulture);
            }
            catch
            {
                trace.WriteFinest("no valid amount in row " + actRow);
			}

			return retAmount;
        }

        /// <summary>
        /// Returns the named cell's text, or an empty string when the row index is at or past the
        /// end or the cell is missing, so qualifier checks simply fail instead of throwing.
        /// </summary>
        private string getCellValue(int sonInd, string cellName)
        {
            if (sonInd >= filteredItems.Rows.Count)
            {
                return "";
            }

            IField fld = filteredItems.Rows[sonInd].Fields[cellName];
            if (fld == null)
            {
                return "";
            }

            return fld.Value;
        }

        private string getType(int sonInd)
        {
            // The qualifier cell name comes from TaxSearchKV; an empty string means no qualifier.
            string retVal = getCellValue(sonInd, TaxSearchKV.IndianTaxQualifierCell);
            return retVal;
        }

        /// <summary>
        /// Exact, case-sensitive string comparison of the row's qualifier.
        /// </summary>
        private bool rowIsType(int sonInd, string rowType)
        {
            return getCellValue(sonInd, TaxSearchKV.IndianTaxQualifierCell) == rowType;
        }

        /// <summary>
        /// Returns a clone of a row's amount cell, or null if that throws; the clone carries the
        /// cell's zone and value into the result fields and deleteTableItems.
        /// </summary>
        private IField getAmountCellCopy(int sonInd)
        {
            IField retField = null;
            try
            {
                retField = (IField)filteredItems.Rows[sonInd].Fields["ItemAmount"].Clone();
            }
            catch
            {
                trace.WriteWarning("no ItemAmount field for row " + sonInd);
            }

            return retField;
        }

        /// <summary>
        /// Runs the full search over the given table and returns the state that TreeSearch reports
        /// as successful, or null when none was found. fillResults should be given this result.
        /// </summary>
        public TaxSearchState find(Table invoiceItems)
        {
            // Must come first: the root state and every step function work on filteredItems.
            createFilteredItems(invoiceItems);
            TaxSearchState rootState = new TaxSearchState(filteredItems);

            // Resets the search engine so counts and the success state from an earlier call do not
            // carry over.
            treeSearch.init();
            bool foundIndianTax = treeSearch.depthFirstSearch(rootState, 0);

            trace.WriteInfo("depthFirstSearch line items: " + filteredItems.Rows.Count);
            trace.WriteInfo("line items, nodeCount: " + filteredItems.Rows.Count + ", " + treeSearch.getNodeCount());

            if (!foundIndianTax)
                return null;

            return (TaxSearchState)treeSearch.DFSsuccessState;
        }

		/// <summary>
		/// Writes the found amounts into document-level fields and then deletes the matched rows
		/// from the document's item table; successState must not be null.
		/// </summary>
		public void fillResults(Document doc, TaxSearchState successState)
        {
            fillResultField(doc, "InvoiceAssessable", successState.assessable);
            fillResultField(doc, "InvoiceExciseDuty", successState.excise);
            fillResultField(doc, "InvoiceEducationCess", successState.cess);
            fillResultField(doc, "InvoiceSAHECess", successState.she);
            fillResultField(doc, "InvoiceVatAmount", successState.vat);
            fillResultField(doc, "InvoiceVatRate", successState.vatRate);
            // The first VAT amount and rate are written twice, under the plain names and under the
            // names ending in 1.
            fillResultField(doc, "InvoiceVatAmount1", successState.vat);
            fillResultField(doc, "InvoiceVatRate1", successState.vatRate);
            fillResultField(doc, "InvoiceVatAmount2", successState.additionalVat);
            fillResultField(doc, "InvoiceVatRate2", successState.additionalVatRate);

            // With no net amount and no excise found, the assessable value also serves as net
            // amount.
            if (successState.net.amount == -1 && successState.excise.amount == -1)
            {
                fillResultField(doc, "InvoiceNetAmount", successState.assessable);
            }
            else
            {
                fillResultField(doc, "InvoiceNetAmount", successState.net);
            }

            fillResultField(doc, "InvoiceTotalAmount", successState.total);

            deleteTableItems(doc, successState);
        }

        /// <summary>
        /// Replaces any existing field of that name. A clone of the matched cell keeps that cell's
        /// properties under the new name; with no matched cell an empty new field is created.
        /// </summary>
        private void fillResultField(Document doc, string fieldName, TableAmount amountResult)
        {
            Field fld = null;
            Field oldField = (Field)doc.Fields[fieldName];

            if (oldField != null)
            {
                doc.Fields.Remove(oldField);
            }

            if (amountResult.poolField != null)
            {
                fld = (Field)amountResult.poolField.Clone();
                fld.Rename(fieldName);
            }
            else
            {
                fld = new Field(doc.OwnerDataPool, fieldName);
            }

            // -1 means no amount was found; the field is then added with whatever value and state
            // the clone or new field already had. Otherwise the value is written with two decimals
            // in invariant culture: 123.6 becomes "123.60".
            if (amountResult.amount != decimal.MinusOne)
            {
                fld.Value = amountResult.amount.ToString("F2", CultureInfo.InvariantCulture);
                fld.State = DataState.Ok;
                trace.WriteFine(string.Format("field {0} set to '{1}'", fld.Name, fld.Value));
            }

            doc.Fields.Add(fld);
        }

        /// <summary>
        /// Adds the zone of the amount cell behind a result, skipping results that were never
        /// matched (null cell).
        /// </summary>
        private void addZoneIf(List<Rectangle> deleteZones, TableAmount tableAmount)
        {
            if (tableAmount.poolField != null)
            {
                deleteZones.Add(tableAmount.poolField.Zone);
            }
        }

        /// <summary>
        /// Removes from the document every item row whose amount cell lies in a zone used by one of
        /// the results, so the matched summary rows do not remain as line items.
        /// </summary>
        private void deleteTableItems(Document doc, TaxSearchState successState)
        {
            // collect the zones of the fields to be deleted
            List<Rectangle> deleteZones = new List<Rectangle>();
            List<TableRow> killRows = new List<TableRow>();

            // subtotal and discount are listed too, so rows that were consumed but replaced in the
            // final state are still removed.
            addZoneIf(deleteZones, successState.subtotal);
            addZoneIf(deleteZones, successState.assessable);
            addZoneIf(deleteZones, successState.discount);

            addZoneIf(deleteZones, successState.excise);
            addZoneIf(deleteZones, successState.cess);
            addZoneIf(deleteZones, successState.she);

            addZoneIf(deleteZones, successState.net);

            addZoneIf(deleteZones, successState.vat);
            addZoneIf(deleteZones, successState.additionalVat);

            addZoneIf(deleteZones, successState.total);


            // gather the rows which have to be deleted from document
            Table invoiceItems = (Table)doc.Fields["InvoiceItems"];
            // Rows are matched by comparing zones: the stored cells are clones of cells from a
            // copy of this very table, so their zones equal those of the original rows. Any row
            // sharing such a zone is removed.
            foreach (TableRow docRow in invoiceItems.Rows)
            {
                if (docRow.Fields["ItemAmount"] != null && deleteZones.Contains(docRow.Fields["ItemAmount"].Zone))
                {
                    killRows.Add(docRow);
                    trace.WriteFiner(string.Format("deleteTableItems: deleting row with amount {0}", docRow.Fields["ItemAmount"].Value));
                }
            }

            // remove the marked rows
            foreach (TableRow tr in killRows)
            {
                // Removal happens after the loop because the rows collection is being enumerated
                // above.
                invoiceItems.Rows.Remove(tr);
            }
        }


    }
}
