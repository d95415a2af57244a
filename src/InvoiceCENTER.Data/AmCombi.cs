/*
 * Chooses the net, VAT and total amounts written into VOTdoc by testing candidates from two
 * recognition results, the DS and ART amount sets, against VAT arithmetic. CombineResults first
 * copies the DS amounts into VOTdoc, along with the VAT amounts and rates of up to four tax
 * groups. It may then empty ART amounts that lie inside the confirmed item table, and with several
 * tax groups it may keep the DS amounts as they are. After that it walks the rules of
 * AmountsCheckTable in order. Each rule names the source of each amount and the Formula check the
 * combination must pass, and the first rule with a passing combination writes it to VOTdoc.
 */
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using CymeVio;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace InvoiceCENTER.Data
{
	public class Combiner : IcDec
	{
		protected DataPool pool;
		protected Field VOTdoc;
		protected Field DSdoc;
		protected Field ARTdoc;

		public Combiner(IcAmount icAmount)
		{
			pool = icAmount.Pool;
			ARTdoc = icAmount.DocART;
			DSdoc = icAmount.DocDS;
			VOTdoc = icAmount.DocVOT;
		}

		private static readonly ITrace trace = TraceManager.GetTracer(typeof(Combiner));
		public void CombineResults(IcTable IcVatGroups, string BaseCulture, Field Export)
		{
			// Returns without touching any document when the workbench slot HasRegionalVatRates is
			// set.
			if ((bool) IcWorkbench.GetSlot("HasRegionalVatRates").Contents == true)
			{
				return;
			}

			// Rates arrive as percentages, so 19 becomes 0.19 and is later used as the factor r in
			// the formulas.
			List<decimal> VatRates = ((List<decimal>)IcWorkbench.GetSlot("VatRates").Contents).Select(r => r/100M).ToList();		// convert percent to factor
			// Adding 0 means the list is never empty, so the Count check below always holds.
			if (! VatRates.Contains(0M)){
				VatRates.Add(0M);					// 0% is always a valid rate
			}
			if (VatRates.Count > 0)
			{
				// get VAT Amounts to VOTdoc and set the DS Amounts...
				SetVOTdocFrom(DSdoc);  

				// Only rows named taxgroup count, and at most four are copied, into
				// InvoiceVatAmount1..4 and InvoiceVatRate1..4 of VOTdoc.
				Field[] taxGroups = ((Field)IcVatGroups as Table).Rows.Cast<Field>().Where(r => r.Name == "taxgroup").ToArray();
				const int MaxTaxgroups = 4;  // this is the maximum in the model
				for (int g = 0; g < taxGroups.Length && g < MaxTaxgroups; g++)
				{
					// VAT-Group has VatAmount and VatRate
					// Copy both to the VOTdoc
					new IcFld((Field)taxGroups[g].Fields["VatAmount"]).saveData(VOTdoc, "InvoiceVatAmount" + (g + 1));
					new IcFld((Field)taxGroups[g].Fields["VatRate"]).saveData(VOTdoc, "InvoiceVatRate" + ( g + 1));
				}

				// This copy leaves VOTdoc holding the DS net, VAT and total, which stay in place
				// if one of the early returns below happens before any rule outputs.
				SetVOTdocFrom(DSdoc);  // DSfields can be copied now

				var DS = new AmountSet(DSdoc);           // Document Set
				var ART = new AmountSet(ARTdoc);		 // Amount Recognition Set

				trace.WriteFine("DS  " + DS.ToString());
				trace.WriteFine("ART " + ART.ToString());

				// With several tax groups and nothing recognized in ART, VOTdoc keeps the DS
				// amounts.
				if (taxGroups.Length > 1)
				{
					if (ART.ToArray().All(a => a.State == DataState.Empty))
						return;    // nothing found...  nothing to combine..
				}
				// When fewer than two ART amounts are checked, those lying above the bottom of the
				// confirmed item rows on their page count as item-table values and are emptied.
				if (ART.ToArray().Where(a => a.State == DataState.Checked).Count() < 2)
					SortOutAmountsInTable(ART);				// set amounts inside the item table empty

				// The tolerance is relative: a check passes when the deviation is under 5% of the
				// total or VAT being tested, e.g. under 5.95 for a total of 119.
				const decimal Tolerance = 0.05M;
								
				// This placeholder, named __Empty, fills rule positions that have no source, and
				// AmountSet.SetDocField writes it as an empty field.
				IcDec EmptyAmount = GetEmptyAmountField(DSdoc.OwnerDataPool);
								
				// With several tax groups, a DS VAT and total that fit one rate are accepted as
				// they already stand in VOTdoc.
				if (taxGroups.Length > 1 && FormulaD(DS, VatRates, Tolerance))
				{
					return;
				}


				var checksTable = new AmountsCheckTable(ART, DS, EmptyAmount);   // Rule
				int start = 0;
				// Rule 17 always passes with three empty placeholders, so the loop returns at that
				// rule at the latest and clears the three amounts in VOTdoc; start never reaches
				// -1 here.
				while (start >= 0)
				{
					IcDec[] netSet, vatSet, totSet;
					int FormulaType;
					start = checksTable.GetNextSet(start, out netSet, out vatSet, out totSet, out FormulaType);
					// Every net, vat and total candidate is combined, with net outermost and total
					// innermost, so an ART+DS rule yields up to eight sets. The last passing set
					// is written, which means that when two passing sets differ in one position,
					// the DS candidate wins.
					var r = (from hn in netSet from hv in vatSet from ht in totSet select new { hn, hv, ht })
						.Select(a => new AmountSet(a.hn, a.hv, a.ht))
						.Where(c => Formula(FormulaType, c, VatRates, Tolerance))
						.ToArray();         // to be shure that all entries are calculated right away...
					if (r.Length > 0)
					{
						r[r.Length - 1].Output(VOTdoc);
						trace.WriteFine("ValidCombination " + r[r.Length - 1]);
						// start has already been advanced, so start-1 is the rule that matched.
						trace.WriteFine("Rule: " + checksTable.GetEntry(start-1) );
						return;
					}
				}
			}
		}

		/// <summary>
		/// Unions the zones of confirmed item rows that share the first-source page of some checked
		/// amount in Set. It then empties each checked amount whose bottom edge lies above the
		/// bottom of that union and returns how many it emptied. With no matching row the union
		/// stays empty, with bottom 0.
		/// </summary>
		protected int SortOutAmountsInTable(AmountSet Set)
		{
			IcDec[] all = Set.ToArray().Where(n => n.State == DataState.Checked).ToArray();
		
			Rectangle Pos = Rectangle.Empty;
			foreach (TableRow Row in (VOTdoc.Fields["InvoiceItems"] as Table).Rows as IEnumerable)
			{
				if (Row.Sources.Count > 0 && Row.Fields["ItemState"] != null && (Row.Fields["ItemState"] as IDataNode).Value == "confirmed"
					&& (from n in all where Row.Sources[0].PageNumber == ((Field)n).Sources[0].PageNumber select n).Any())
				{
					// Rectangle.Empty means no row has been found yet, so the first matching row's
					// zone seeds the union.
					if (Pos == Rectangle.Empty)
					{
						Pos = Row.Zone;
					}
					else
					{
						Pos = Rectangle.Union(Pos, Row.Zone);
					}
				}
			}
			var Count = 0;
			foreach (IcDec a in all)
			{
				if (a.Zone.Bottom < Pos.Bottom)
				{
					trace.WriteFine(a.Name + " Amount in table. Set empty.");
					a.SetEmpty();
					Count++;
				}
			}
			return Count;
		}

		/// <summary>
		/// Each call makes a new field in the given pool.
		/// </summary>
		protected IcDec GetEmptyAmountField(DataPool dataPool)
		{
			return new IcDec(new Field(dataPool, "__Empty", "", DataState.Empty));
		}

		/// <summary>
		/// Maps a rule's formula code to a check. -1 accepts anything, 0 to 4 are FormulaA to
		/// FormulaE, 5 to 7 pair B, C or D with A, 8 is FormulaF and 9 is Formula_OnlyOneA; any
		/// other code yields false.
		/// </summary>
		protected bool Formula(int FormulaType, AmountSet Amounts, List<decimal> VatRates, decimal Tolerance)
		{
			bool rio = false;
			switch (FormulaType)
			{
				case -1: return true;
				case 0: return FormulaA(Amounts, VatRates, Tolerance);
				case 1: return FormulaB(Amounts, VatRates, Tolerance);
				case 2: return FormulaC(Amounts, VatRates, Tolerance);
				case 3: return FormulaD(Amounts, VatRates, Tolerance);
				case 4: return FormulaE(Amounts, VatRates, Tolerance);
				case 5: return FormulaB(Amounts, VatRates, Tolerance) && FormulaA(Amounts, VatRates, Tolerance);
				case 6: return FormulaC(Amounts, VatRates, Tolerance) && FormulaA(Amounts, VatRates, Tolerance);
				case 7: return FormulaD(Amounts, VatRates, Tolerance) && FormulaA(Amounts, VatRates, Tolerance);
				case 8: return FormulaF(Amounts, VatRates, Tolerance);
				case 9: return Formula_OnlyOneA(Amounts, VatRates, Tolerance);
			}
			return rio;
		}

		/// <summary>
		/// True only when exactly one amount is Checked and both others are Empty; a state other
		/// than these two makes it false.
		/// </summary>
		protected bool Formula_OnlyOneA(AmountSet Amounts, List<decimal> VatRates, decimal Tolerance)
		{
			var A = new List<DataState>() { Amounts.net.State, Amounts.vat.State, Amounts.tot.State };
			if (A.Where(s => s == DataState.Checked).Count() == 1)
			{
				return A.Where(s => s == DataState.Empty).Count() == 2;
			}
			return false;
		}

		protected bool FormulaF(AmountSet Amounts, List<decimal> VatRates, decimal Tolerance)
		{
			// Accepts a set in which only the total is checked, as in rule 15, where net, vat and
			// total all come from DS.
			return Amounts.net.State != DataState.Checked && Amounts.vat.State != DataState.Checked && Amounts.tot.State == DataState.Checked;
		}

		// any amount recognized
		protected bool FormulaE(AmountSet S, List<decimal> VatRates, decimal Tolerance)
		{
			return S.ToArray().Any(a => a.State == DataState.Checked);
		}

		// vat -> total
		protected bool FormulaD(AmountSet S, List<decimal> VatRates, decimal Tolerance)
		{
			// Because tot = vat·(1+1/r), a VAT of 19 at r 0.19 needs a total within 5% of 119. The
			// zero rate accepts any total when vat is 0.
			if (S.vat.State != DataState.Checked || S.tot.State != DataState.Checked)
				return false;
			return VatRates.Any(r => 
				   r > 0
				   ? Math.Abs(S.tot - S.vat * (1 + 1 / r)) < Math.Abs(Tolerance * S.tot)
				   : S.vat == 0m);
		}

		// net -> total
		protected bool FormulaC(AmountSet S, List<decimal> VatRates, decimal Tolerance)
		{
			// At r 0.2 a net of 100 needs a total within 5% of 120, while the zero rate needs net
			// and total to be exactly equal.
			if (S.net.State != DataState.Checked || S.tot.State != DataState.Checked)
				return false;
			return VatRates.Any(r =>
				   r > 0
				   ? Math.Abs(S.tot - S.net * (1 + r)) < Math.Abs(Tolerance * S.tot)
				   : S.net == S.tot);
		}

		// net -> vat
		protected bool FormulaB(AmountSet S, List<decimal> VatRates, decimal Tolerance)
		{
			// vat must lie within 5% of net·r, e.g. near 19 for a net of 100 at 0.19, and the zero
			// rate needs vat to be exactly 0.
			if (S.net.State != DataState.Checked || S.vat.State != DataState.Checked)
				return false;
			return VatRates.Any(r =>
				   r > 0
				   ? Math.Abs(S.vat - S.net * r) < Math.Abs(Tolerance * S.vat)
				   : S.vat == 0m);
		}

		// net -> vat
		// (net + Sum(Ovats)) * rate = vat
		protected bool FormulaBi(AmountSet S, IcDec[] OVats, List<decimal> VatRates, decimal Tolerance)
		{
			// Works like FormulaB, but the base is net plus the sum of OVats.
			if (S.net.State != DataState.Checked || S.vat.State != DataState.Checked)
				return false;
			return VatRates.Any(r =>
				   r > 0
				   ? Math.Abs(S.vat - (S.net + OVats.Sum(v => (decimal)v)) * r) < Math.Abs(Tolerance * S.vat)
				   : S.vat == 0m);
		}

		// net + vat = total
		protected bool FormulaA(AmountSet S, List<decimal> VatRates, decimal Tolerance)
		{
			// Needs a checked net and total. An unchecked vat is overwritten with 0.00 on the
			// IcDec passed in, so later checks on the same set see that value. Besides net+vat
			// lying within tolerance of tot, any total larger than net also passes.
			if (S.tot.State != DataState.Checked || S.net.State != DataState.Checked)
				return false;
			if (S.vat.State != DataState.Checked)
				S.vat.String = "0.00";   // set text of data
			return (Math.Abs(S.tot - ((decimal)S.net + S.vat)) < Math.Abs(Tolerance * S.tot))
				|| S.tot > S.net;
		}

		// net + Sum(Ovats)= total
		protected bool FormulaAi(AmountSet S, IcDec[] Vi, List<decimal> VatRates, decimal Tolerance)
		{
			// Rejects only when net and total are checked and some Vi is not; otherwise it
			// compares tot with net plus all Vi within 5% of tot.
			if (S.net.State == DataState.Checked && S.tot.State == DataState.Checked)
				if (Vi.Any(a => !( a.State == DataState.Checked)))
					return false;
			return (Math.Abs(S.tot - (S.net + Vi.Sum(v => (decimal)v))) < Math.Abs(Tolerance * S.tot)); 
		}


		// setVOTfields from DSdoc to make further calculations
		protected void SetVOTdocFrom(Field doc)
		{
			// Replaces the three main amount fields of VOTdoc with clones of the fields in doc.
			VOTdoc.Fields["InvoiceNetAmount"] = (doc.Fields["InvoiceNetAmount"] as IDataNode).Clone() as Field;
			VOTdoc.Fields["InvoiceVatAmount"] = (doc.Fields["InvoiceVatAmount"] as IDataNode).Clone() as Field;
			VOTdoc.Fields["InvoiceTotalAmount"] = (doc.Fields["InvoiceTotalAmount"] as IDataNode).Clone() as Field;
		}


		/// <summary>
		/// Reads the three amounts from doc and tests them with isValid at a fixed 5% tolerance.
		/// </summary>
		private bool AmSetValid(Field doc, List<decimal> VatRates)
		{
			decimal Tolerance = 0.05M;
			IcDec net = new IcDec(doc, "InvoiceNetAmount");
			IcDec vat = new IcDec(doc, "InvoiceVatAmount");
			IcDec tot = new IcDec(doc, "InvoiceTotalAmount");

			return isValid(VatRates, Tolerance, net, vat, tot);
		}

		private bool isValid(List<decimal> VatRates, decimal Tolerance, IcDec net, IcDec vat, IcDec tot)
		{
			IcDec[] all = new IcDec[] { net, vat, tot };
			// This runs first, so any amount it empties then fails the all-Checked test below.
			SortOutTableAmounts(all);

			if (! (all.All(a => a.State == DataState.Checked) &&
					VatRates.Any(r =>
						r > 0
						? Math.Abs(vat - net * r) < Tolerance * vat
						: vat == new decimal(0))))
			{
				// Net * Vatrate should be vat
				return false;
			}	
			// Reached only when vat fits net·r for some rate; the total must then equal net+vat
			// within tolerance·tot.
			return Math.Abs(tot - ((decimal)net + vat)) < Tolerance * tot;
		}

		/// <summary>
		/// Sets amounts lying above the bottom of the confirmed items empty.
		/// </summary>
		/// <param name="all">amounts to be checked</param>
		/// <returns>region covering confirmed items on the pages of the checked amounts</returns>
		private Rectangle SortOutTableAmounts(IcDec[] all)
		{
								
			Rectangle TablePos = Rectangle.Empty;
			foreach (TableRow Row in (VOTdoc.Fields["InvoiceItems"] as Table).Rows as IEnumerable)
			{
				// "confirmed"
				if (Row.Sources.Count > 0 &&
					(Row.Fields["ItemState"] as IDataNode).Value == "confirmed")
				{
					if ((from n in all where n.State == DataState.Checked
						 where Row.Sources[0].PageNumber == ((Field)n).Sources[0].PageNumber select n).Any())
					{
						if (TablePos == Rectangle.Empty)
						{
							TablePos = Row.Zone;
						}
						else
						{
							TablePos = Rectangle.Union(TablePos, Row.Zone);
						}
					}
				}
			}

			// Unlike SortOutAmountsInTable, this tests every amount passed in for emptying, not
			// only the checked ones.
			foreach (IcDec a in all)
			{
				if (a.Zone.Bottom < TablePos.Bottom)
					a.SetEmpty();
			}
			return TablePos;        // not used...
		}


	}
	/// <summary>
	/// Turns the ART and DS amounts into candidate sets one rule at a time. The caller tries the
	/// rows of Checks in index order, so earlier rules, mostly pure-ART ones, take precedence.
	/// </summary>
	public class AmountsCheckTable
	{
		/// <summary>
		/// These are named forms of the source and formula codes; Checks writes its rows as literal
		/// numbers, except for _.
		/// </summary>
		private const int @_ = -1;		//   '%'
		private const int A = 0;
		private const int D = 1;
		private const int AorD = 2;
		private const int AandD = 3;
		private const int alwaysOk = -1;

		private const int formulaA = 0;
		private const int formulaB = 1;
		private const int formulaC = 2;
		private const int formulaD = 3;
		private const int formulaE = 4;
		private const int bANDa = 5;
		private const int cANDa = 6;
		private const int dANDa = 7;
		private const int formulaF = 8;
		private const int onlyOneA = 9;

		private IcDec[] ARTar;
		private IcDec[] DSar;
		private IcDec EmptyAmount;

		// Recognition rules: net, vat, tot source and the formula type
		// coding of the sources:
		//   -1     '%' no amount (DS with formula type 8)
		//   0 = ART
		//   1 = DS
		//   2 = ART+DS
		//   3 = ART==DS


		public string GetEntry(int i)
		{
			// Gives the four codes of rule i as text for tracing, e.g. "0 0 1 5" for rule 1.
			return Checks[i][0] + " " + Checks[i][1] + " " + Checks[i][2] + " " + Checks[i][3];
		}

		/// <summary>
		/// Row 1, for example, reads: ART net, ART vat, DS total, which must pass both FormulaB and
		/// FormulaA. Rule 15 uses _ with formula 8, which GetNextSet turns into DS amounts.
		/// </summary>
		private static int[][] Checks = new int[][]		// net, vat, tot source and formula type
		{
			/*0*/new int[] {0,0,0, 0},
			/*1*/new int[] {0,0,1, 5},				
			/*2*/new int[] {0,0,_, 1},						
			/*3*/new int[] {0,1,0, 6},						
			/*4*/new int[] {0,_,0, 2},						
			/*5*/new int[] {1,0,0, 7},						
			/*6*/new int[] {_,0,0, 3},

			/*7*/new int[] {2,2,2, 0},
			/*8*/new int[] {2,2,_, 1},
			/*9*/new int[] {2,_,2, 2},
			/*10*/new int[] {_,2,2, 3},

			/*11*/new int[] {3,_,_, 4},
			/*12*/new int[] {_,3,_, 4},
			/*13*/new int[] {_,_,3, 4},
			/*14*/new int[] {0,0,0, 9},
			/*15*/new int[] {_,_,1, 8},
			/*16*/new int[] {1,1,1, 0},
			
			/*17*/new int[] {_,_,_, _}							// falls through  
		};

		public AmountsCheckTable(AmountSet ART, AmountSet DS, IcDec EmptyAmount)
		{
			// The net, vat, total order of ToArray matches the column index i used by GetNextSet.
			ARTar = ART.ToArray();
			DSar = DS.ToArray();
			this.EmptyAmount = EmptyAmount;
		}


		/// <summary>
		/// Builds the candidate net, vat and total sets for the given rule.
		/// </summary>
		/// <param name="TabIndex">index of the rule</param>
		/// <param name="netSet">candidate net amounts</param>
		/// <param name="vatSet">candidate vat amounts</param>
		/// <param name="totSet">candidate total amounts</param>
		/// <param name="Formula">formula type of the rule</param>
		/// <returns>index of the next rule, -1 when done</returns>
		internal int GetNextSet(int TabIndex, out IcDec[] netSet, out IcDec[] vatSet, out IcDec[] totSet, out int Formula)
		{
			IcDec[] n = null;
			totSet = null;
			netSet = vatSet = n;
			// Past the end, all sets stay null and Formula is 95, which Formula rejects.
			Formula = 95;
			if (TabIndex < Checks.Length)
			{
				n = new IcDec[] { };
				var Set = Checks[TabIndex];
				Formula = Set[3];
				for (int i = 0; i < 3; i++)
				{
					switch (Set[i])
					{
						case 0:	 n = new IcDec[] { ARTar[i] };	break;
						case 1:  n = new IcDec[] { DSar[i] };  break;
						case 2:  n = new IcDec[] { ARTar[i], DSar[i] }; break;
						// An ART==DS position takes the ART amount only when both are checked,
						// equal in value and their zones overlap; otherwise it becomes the empty
						// placeholder.
						case 3:  if (ARTar[i].State == DataState.Checked && DSar[i].State == DataState.Checked && (decimal)ARTar[i] == (decimal)DSar[i])
								 {
									if (ARTar[i].Zone.IntersectsWith(DSar[i].Zone))
										n = new IcDec[] { ARTar[i] };  
									else
										n = new IcDec[] { EmptyAmount };
								 }
								 else
									n = new IcDec[] { EmptyAmount }; break;
						// With formula 8, a _ position takes the DS amount so that FormulaF can
						// see whether DS net and vat are unchecked.
						case -1: if (Formula == 8)
									 n = new IcDec[] { DSar[i] };
								else
								   n = new IcDec[] { EmptyAmount }; break;
					}
					switch (i)
					{
						case 0: netSet = n; break;
						case 1: vatSet = n; break;
						case 2: totSet = n; break;
					}
				}
			}
			// Returns the next index even after the last rule, so a caller passing Checks.Length
			// gets -1.
			return (TabIndex >= Checks.Length) ? -1 : TabIndex+1;			
		}
	}
}
