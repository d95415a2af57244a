using DrabeTix.Data.Xml;
using System;
using System.Collections;
namespace InvoiceCENTER.Data
{
	// Composites several amount fields, i.e. things like pre-VAT subtotal, VAT amounts and final price.
	public class IcAmountBlk : IcFld
	{
		// the fields which compose the amount block 
		private IcAmount Subtotal;
		/// <summary>
		/// Each partial carries its rate as Percentage, attached by addPercentages in the
		/// path-based constructors; checkRuleStates reads it.
		/// </summary>
		private IcAmount[] Partials;
		private IcAmount[] ExtraCharges;
		/// <summary>
		/// Kept separately because ExtraCharges stays null in the constructors without charges;
		/// every loop over charges is bounded by this count, never by ExtraCharges.Length.
		/// </summary>
		private int ExtraChargesLength;
		private IcAmount Total;
		
		string okTotal;
		string okPart;

		public IcAmountBlk(IcAmount Subtotal, IcAmount[] Partials, IcAmount Total)
		{
			// Subtotal is cloned but Partials and Total are shared with the caller, so later
			// changes by the caller show up in this block.
			this.Subtotal = Subtotal.Clone();
			this.Partials = Partials;
			this.Total = Total;
			ExtraChargesLength = 0;
			// okPart is never assigned elsewhere, so okVatAmount returns null.
			okPart = null;
		}

		public IcAmountBlk(IcAmount Subtotal, IcAmount[] Partials, IcAmount Total, IcAmount[] ExtraCharges)
		{
			this.Subtotal = Subtotal.Clone();
			this.Partials = Partials;
			this.ExtraCharges = ExtraCharges;
			this.Total = Total;
			ExtraChargesLength = ExtraCharges.Length;
		}

		public IcAmountBlk(Field root, string SubTotPath, string PartPath, string RatePath, string TotalPath)
		{
			Subtotal = new IcAmount(root, SubTotPath);
			Partials = IcAmount.Create(root, PartPath);
			IcDec[] Vats = IcDec.Create(root, RatePath);
			// Rates are matched to partials by addPercentages; Partials must be created before
			// this call.
			IcAmount.addPercentages(Partials, Vats);
			Total = new IcAmount(root, TotalPath);
			ExtraChargesLength = 0;
		}

		public IcAmountBlk(Field root, string SubTotPath, string PartPath, string RatePath, string TotalPath, string ExtraPath)
		{
			Subtotal = new IcAmount(root, SubTotPath);
			Partials = IcAmount.Create(root, PartPath);
			ExtraCharges = IcAmount.Create(root, ExtraPath);
			IcDec[] Vats = IcDec.Create(root, RatePath);
			IcAmount.addPercentages(Partials, Vats);
			Total = new IcAmount(root, TotalPath);
			ExtraChargesLength = ExtraCharges.Length;
		}


		/// <summary>
		/// Checks whether all the constituent fields of this block are OK (in the sense that
		/// all contained IcFlds have state = data.NormOK).
		/// </summary>
		public bool checkStatesAndCurrencies()
		{
			// Layout: [0] subtotal, [1] total, then partials, then extra charges; e.g. 2 partials
			// and 1 charge give 5 slots.
			IcAmount[] ia = new IcAmount[2 + Partials.Length + ExtraChargesLength];
			ia[0] = Subtotal.Clone();
			ia[1] = Total.Clone();
			Partials.CopyTo(ia, 2);
			if (ExtraChargesLength > 0)
				ExtraCharges.CopyTo(ia, Partials.Length + 2);
			return IcAmount.allOk(ia);
		}

		/// <summary>
		/// Checks whether the constituent fields of this block conform to all defined rules
		/// (in the sense that they have the correct currency and amounts and percentages are not to be repaired)
		/// </summary>
		public bool checkRuleStates()
		{
			IcAmount[] ia = new IcAmount[2 + Partials.Length + ExtraChargesLength];
			ia[0] = Subtotal.Clone();
			ia[1] = Total.Clone();
			Partials.CopyTo(ia, 2);
			bool noPercentageRepair = true;
			foreach (IcAmount icPart in Partials)
			{
				// A partial whose rate is in NormERR fails the group even when every amount is
				// fine.
				if (icPart.Percentage.State == DataState.NormERR)
					noPercentageRepair = false;
			}
			if (ExtraChargesLength > 0)
				ExtraCharges.CopyTo(ia, Partials.Length + 2);
			return IcAmount.allOkForGroup(ia) && noPercentageRepair;
		}

		/// <summary>
		/// Checks whether the constituent amounts of this block sum up to the total amount within a given tolerance.
		/// Automatically checks multiple combination of extra charges to accomodate for "post-VAT" charges.
		/// </summary>
		public bool checkSum(decimal Tolerance)
		{
			// Despite its name, this ends true when some charge combination matches the total.
			bool failed = true;
			// first, try to check the totals without adding extra charges
			IcAmount[] ia = new IcAmount[2 + Partials.Length];
			ia[0] = Subtotal.Clone();
			Partials.CopyTo(ia, 1);
			// The first entry is always the empty combination (0), so the loop runs at least once
			// and ExtraSums[0] exists.
			IcAmount[] ExtraSums = collectChargesSums();
			foreach (IcAmount icSum in ExtraSums)
			{
				ia[ia.Length - 1] = icSum.Clone();
				failed = Total.circa(IcDec.Sum(ia), Tolerance);
				if (failed)
					break;
			}
			// okTotal is built from subtotal + partials + 0 whatever combination matched, i.e.
			// with no post-VAT charges.
			ia[ia.Length - 1] = ExtraSums[0].Clone(); // means: taking the raw maths!
			okTotal = IcDec.Sum(ia).ToString(NormInfo.FormatCulture);
			return failed;
		}

		/// <summary>
		/// Determines all possible sums of the extra charges. Returns all possible sums as an IcAmount[].
		/// For two extra charges there can be up to 4 sums: 0, ex1, ex2, ex1+ex2
		/// </summary>
		private IcAmount[] collectChargesSums()
		{
			bool finito = false;
			bool doublette = false;

			// Size is at least 1 so the end marker in the last slot can be written when there are
			// no charges.
			int[] idx = new int[Math.Max(ExtraChargesLength,1)];
			idx.Initialize();
			ArrayList ExtraSums = new ArrayList();
			IcAmount newSum;
			IcAmount[] ia;
			int j;

			while (!finito)
			{
				newSum = nextChargesSum(idx);
				// nextChargesSum sets the last digit to Length+1 once every digit has wrapped;
				// that value ends the loop after this call's sum is kept.
				if (idx[Math.Max(ExtraChargesLength, 1) - 1] > ExtraChargesLength)
					finito = true;
				if (newSum != null)
				{
					foreach (IcAmount compareTo in ExtraSums)
					{
						// Sums are compared by formatted text, so two combinations giving the same
						// amount are kept only once.
						if (newSum.String == compareTo.String)
							doublette = true;
					}
					if (doublette)
						doublette = false;
					else
						ExtraSums.Add(newSum);
				}
			}
			ia = new IcAmount[ExtraSums.Count];
			j = 0;
			foreach (IcAmount icSum in ExtraSums)
			{
				ia[j++] = icSum;
			}
			return ia;
		}

		/// <summary>
		/// Determines a single sum of extra charges.
		/// </summary>
		/// <param name="idx">An array of `digits'</param>
		/// <returns>A sum of extra charges resulting from the given digits </returns>
		/// <example>
		/// With two extra charges, idx should be [0,0], thus returning 0 as a first sum of charges.
		/// Subsequent calls should result in idx being [1,0] == ex1, [0,1] == ex2, [1,1] == ex1+ex2
		/// Other combinations (e.g. [1,1] for computing ex2 * 2) should result in null being returned.
		/// </example>
		private IcAmount nextChargesSum(int[] idx)
		{
			// A scratch field in the subtotal's pool, only used to carry the formatted sum.
			IcAmount icIterVal = new IcAmount(new Field(((Field)Subtotal).OwnerDataPool, "tmp"));
			decimal S;
			bool carry;
			S = 0;
			// Each digit is 0 (unused) or a 1-based charge index; repeated indices would count a
			// charge twice and are skipped.
			if (allDiffrentIndices(idx)) {
				for (int i = 0; i < ExtraChargesLength; i++)
				{
					if (idx[i] != 0)
						S += (decimal)(IcDec)ExtraCharges[idx[i] - 1];
				}
				// With charges 5 and 7.5 and idx [1,2], S = 12.5, formatted with the "N" pattern
				// of the format culture.
				icIterVal.String = string.Format(NormInfo.FormatCulture, "{0:N}", S);
			}
			else
				icIterVal = null;
			carry = true;
			// Counts idx up like a number in base Length+1, lowest digit first: with 2 charges
			// [0,0],[1,0],[2,0],[0,1],… giving 9 states.
			for (int i = 0; i < ExtraChargesLength && carry; i++)
			{
				idx[i]++;
				if (idx[i] > ExtraChargesLength)
					idx[i] = 0;
				else
					carry = false;
			}
			if (carry == true)
				idx[Math.Max(ExtraChargesLength, 1) - 1] = ExtraChargesLength + 1;
			return icIterVal;
		}

		/// <summary>
		/// Returns false when any nonzero digit appears twice; zeros may repeat.
		/// </summary>
		private bool allDiffrentIndices(int[] idx)
		{
			bool ret = true;
			int i, j;
			for (i = 0; i < ExtraChargesLength; i++)
			{
				if (idx[i] != 0)
				{
					for (j = i + 1; j < ExtraChargesLength; j++)
					{
						if (idx[i] == idx[j])
							break;
					}
					if (j < ExtraChargesLength)
						break;
				}
			}
			if (i < ExtraChargesLength)
				ret = false;
			return ret;
		}

		public string okTotalAmount
		{
			get
			{
				return okTotal;
			}
		}

		public string okVatAmount
		{
			get
			{
				return okPart;
			}
		}


		public IcAmount icTotal
		{
			get
			{
				return Total;
			}
		}

		public IcAmount[] icVat
		{
			get
			{
				return Partials;
			}
		}

		/// <summary>
		/// Returns zero if the total amount has different signs than its components, else returns the sign of the total.
		/// This is used to evaluate credit memos.
		/// </summary>
		public int signs()
		{
			// Only subtotal and partials are compared with the total; extra charges do not affect
			// the sign.
			IcAmount[] ia = new IcAmount[1 + Partials.Length];
			ia[0] = Subtotal.Clone();
			Partials.CopyTo(ia, 1);
			int s = Math.Sign((decimal)Total);
			foreach (IcAmount icAm in ia)
			{
				if (Math.Sign((decimal)icAm) != s)
					return 0;
			}
			return s;
		}

		/// <summary>
		/// computes a single vat rate from a single vat amount and its respective subtotal.
		/// As this is a very crude method, causing false rates with discounts, the rate should first be retrieved from the field.
		/// </summary>
		/// <exception cref="DivideByZeroException">In case of an invalid subtotal being specified.</exception>
		public decimal computeRate()
		{
			// Needs exactly one partial; e.g. VAT 19 on subtotal 100 gives 19. Returns 0 when a
			// field fails the IcAmount truth test.
			if (Subtotal && Partials.Length == 1 && Partials[0])
				return (decimal)Partials[0] * 100 / (decimal)Subtotal;
			return decimal.Zero;
		}
	}
}
