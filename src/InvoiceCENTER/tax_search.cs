/*
 * Derives invoice header tax amounts from the qualified amounts in the InvoiceItems table. find
 * collects one candidate per qualified row. For every combination of the configured excise,
 * education cess, SHE cess, VAT and additional VAT rates, it turns each amount into the range of
 * assessable base it implies. Candidates are then sorted by that range, and the chain of
 * overlapping ranges with the most distinct qualifiers is kept; if at least two qualifiers agree,
 * their fields are copied into the header fields. fillHeaderFieldsFromQualifiers is a separate
 * path that fills still-empty header fields from the first row of each qualifier.
 */
namespace InvoiceCENTER {
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;

///<summary>
/// TaxItem enthält die Tax-Pools.
///</summary>
public class TaxItem : ICloneable
{
  /// <summary>
  /// The row's amount field, cloned into the header when this candidate is chosen.
  /// </summary>
  public IField poolField;
  public string qualifier;
  /// <summary>
  /// decimal.MaxValue marks an amount that did not parse, or a range not yet computed.
  /// </summary>
  public decimal amount = decimal.MaxValue;
  public decimal rate = decimal.MaxValue;
  /// <summary>
  /// Range of assessable base implied by amount under the current rates; it is recalculated for
  /// every rate combination.
  /// </summary>
  public decimal assessableMin;
  public decimal assessableMax;


  public TaxItem(Field actAmountField, string qual)
  {
    poolField = actAmountField;
    // CST amounts are matched and filled as VAT amounts by find.
    if (qual == "CST") qualifier = "VATAmount";
    else qualifier = qual;
    amount = getAmount(actAmountField);
  }

  private decimal getAmount(Field actAmountField)
  {
    decimal amt = decimal.MaxValue;
    try
    {
      // Parsed with the invariant culture, so '.' is the decimal separator. A failed parse is
      // traced and leaves the MaxValue marker.
      amt = decimal.Parse(actAmountField.Value, CultureInfo.InvariantCulture);
    }
    catch
    {
      trace.WriteFinest("no valid amount, value: " + actAmountField.Value);
    }
    return amt;


  }

  public virtual object Clone()
  {
    // This is a shallow copy.
    return this.MemberwiseClone();
  }

  static ITrace trace = TraceManager.GetTracer(typeof(TaxSearch));

} // class TaxItem

///<summary>
/// TaxSearchKV sucht die Pools, die zueinander passen.
///</summary>
public class TaxSearchKV
{

  private List<decimal> vatRates = new List<decimal>();
  private List<decimal> edRates = new List<decimal>();
  private List<decimal> ecRates = new List<decimal>();
  private List<decimal> shRates = new List<decimal>();
  private List<decimal> addVatRates = new List<decimal>();


  /// <summary>
  /// VatRates must hold at least five lists, in the order VAT, excise, education cess, SHE cess and
  /// additional VAT, given as percentages: 12.5 becomes 0.125. An empty list other than excise
  /// means find tries no combination at all.
  /// </summary>
  public TaxSearchKV(List<List<decimal>> VatRates)
  {

    for (int i = 0; i < VatRates[0].Count; i++)
    {
      vatRates.Add(VatRates[0][i] / 100);
    }

    for (int i = 0; i < VatRates[1].Count; i++)
    {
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

    // A zero excise rate is always added, so combinations without excise are tested as well.
    edRates.Add(0.0m);


  }

  private void printCandList(List<TaxItem> candList)
  {
    // Returns early unless finest tracing is on, so the formatting costs nothing otherwise.
    if (!trace.IsFinestEnabled) return;
    foreach (var item in candList)
    {
      trace.WriteFinest(string.Format("assessableMin={0}, assessableMax={1}, qualifier={2}, amount={3}", item.assessableMin, item.assessableMax, item.qualifier, item.amount));
    }
  }

  /// <summary>
  /// Find the assessable pool from the given rates on the invoice.
  /// </summary>
  /// <param name="doc">document with the values</param>
  public void find(Document doc)
  {
    List<TaxItem> candList = getTaxCands(doc);
    List<TaxItem> bestCandSet = new List<TaxItem>(); // Set of amounts which can match well
    // Every combination is tried, so the work is the product of the five list sizes, with a
    // candidate sort each time.
    foreach (decimal e in edRates)
    {
      foreach (decimal c in ecRates)
      {
        foreach (decimal s in shRates)
        {
          foreach (decimal v in vatRates)
          {
            foreach (decimal w in addVatRates)
            {
              trace.WriteFinest(string.Format("e={0}, c={1}, s={2}, v={3}, w={4}", e, c, s, v, w));
              foreach (TaxItem cand in candList)
              {
                // Ranges are overwritten in place for each combination, so items kept in
                // bestCandSet later carry the ranges of the last combination. Only their qualifier
                // and pool field are used afterwards.
                calcAssessableRange(cand, e, c, s, v, w);
              }
              candList.Sort(new TaxItemComparer());
              printCandList(candList);
              List<TaxItem> actBestCandSet = getBestCandSet(candList);
              // Compare given values with calculated, bestCandSet contains comparable values
              if (actBestCandSet.Count > bestCandSet.Count)
              {
                // Only a strictly larger set replaces the current one, so on a tie the earliest
                // combination wins.
                bestCandSet = actBestCandSet;
                trace.WriteFinest("bestCandSet so far:");
                printCandList(bestCandSet);
              }

            } // w
          } // v
        } // s
      } // c
    } // e
    // A single candidate confirms nothing. Each header takes the first item with its qualifier in
    // the set's order, and both VAT headers get the same VATAmount item. Headers without a
    // matching item keep their old value.
    if (bestCandSet.Count > 1)
    {
      fillResultFieldFromCandidates(doc, bestCandSet, "InvoiceAssessable", "Assessable");
      fillResultFieldFromCandidates(doc, bestCandSet, "InvoiceExciseDuty", "ExciseDuty");
      fillResultFieldFromCandidates(doc, bestCandSet, "InvoiceEducationCess", "Cess");
      fillResultFieldFromCandidates(doc, bestCandSet, "InvoiceSAHECess", "SHECess");
      fillResultFieldFromCandidates(doc, bestCandSet, "InvoiceVatAmount", "VATAmount");
      fillResultFieldFromCandidates(doc, bestCandSet, "InvoiceVatAmount1", "VATAmount");
      fillResultFieldFromCandidates(doc, bestCandSet, "InvoiceVatAmount2", "AddVAT");
      fillResultFieldFromCandidates(doc, bestCandSet, "InvoiceNetAmount", "NetAmount");
      fillResultFieldFromCandidates(doc, bestCandSet, "InvoiceTotalAmount", "TotalAmount");
    }
  }


  /// <summary>
  /// Collect the possible VAT values from the invoice items.
  /// </summary>
  /// <param name="doc">document with the values</param>
  /// <returns>list with the possible values</returns>
  public List<TaxItem> getTaxCands(Document doc)
  {
    // The order of the calls below does not affect matching, because find sorts the candidates by
    // range.
    List<TaxItem> taxCands = new List<TaxItem>();

    addTaxCandidates(doc, "Assessable", taxCands);
    addTaxCandidates(doc, "ExciseDuty", taxCands);
    addTaxCandidates(doc, "Cess", taxCands);
    addTaxCandidates(doc, "SHECess", taxCands);
    addTaxCandidates(doc, "NetAmount", taxCands);
    addTaxCandidates(doc, "VATAmount", taxCands);
    addTaxCandidates(doc, "CST", taxCands);
    addTaxCandidates(doc, "AddVAT", taxCands);
    addTaxCandidates(doc, "TotalAmount", taxCands);
    return taxCands;
  }

  private void addTaxCandidates(Document doc, string qualifier, List<TaxItem> taxCands)
  {
    // Header rows are skipped case-insensitively. Each other row whose qualifier cell equals
    // qualifier and that has an ItemAmount gives one candidate.
    foreach (TableRow actRow in (DataNodeCollection)((Table)doc.Fields["InvoiceItems"]).Rows)
    {
      var itemType = actRow.Fields["ItemType"];
      // Skip header rows
      if (itemType != null && itemType.Value.ToLower() == "header") continue;

      if (rowIsQualified(actRow, qualifier))
      {
        Field actAmountField = (Field)actRow.Fields["ItemAmount"];
        if (actAmountField != null)
        {
          TaxItem actItem = new TaxItem(actAmountField, qualifier);
          taxCands.Add(actItem);
        }
      }
    }
  }


  /// <summary>
  /// Name of the row cell holding the qualifier that rowIsQualified compares.
  /// </summary>
  public static string IndianTaxQualifierCell = "ItemInTaxQual";

  /// <summary>
  /// Calculate possible values from candidates.
  /// </summary>
  /// <param name="cand">candidates</param>
  /// <param name="e">exciseDuty</param>
  /// <param name="c">education cess</param>
  /// <param name="s">SAH cess</param>
  /// <param name="v">vat amount</param>
  /// <param name="w">vat amount for second category</param>
  public void calcAssessableRange(TaxItem cand, decimal e, decimal c, decimal s, decimal v, decimal w)
  {
    // Resetting to MaxValue first means a candidate whose rate is zero, or whose amount did not
    // parse, gets no range in this combination and sorts to the end.
    cand.assessableMin = cand.assessableMax = decimal.MaxValue;
    if (cand.amount == decimal.MaxValue) return;
    // assessable is the factor from base to net amount, 1 + e + e*c + e*s; for example, e=0.1,
    // c=0.02 and s=0.01 give 1.103. vat is 1 + v + w.
    decimal assessable = 1.0m + e + c * e + s * e;
    decimal vat = 1.0m + w + v;

    // Each amount is divided by its share of the base. Excise uses e, cess uses c*e, SHE cess uses
    // s*e, and net uses the assessable factor. VAT uses v times that factor, additional VAT uses w
    // times it, and total uses both factors multiplied. Zero factors are skipped to avoid division
    // by zero.
    switch (cand.qualifier)
    {
      case "Assessable":
        cand.assessableMin = cand.assessableMax = cand.amount;
        break;
      case "ExciseDuty":
        if (!e.Equals(0))
        {
          setAssMinMax(cand, e);
        }
        break;
      case "Cess":
        if (!e.Equals(0) && !c.Equals(0))
        {
          decimal facC = c * e;
          setAssMinMax(cand, facC);
        }
        break;
      case "SHECess":
        if (!e.Equals(0) && !s.Equals(0))
        {
          decimal facS = s * e;
          setAssMinMax(cand, facS);
        }
        break;
      case "NetAmount":
        if (!assessable.Equals(0))
        {
          setAssMinMax(cand, assessable);
        }
        break;
      case "VATAmount":
        if (!assessable.Equals(0) && !v.Equals(0))
        {
          decimal facV = v * assessable;
          setAssMinMax(cand, facV);
        }
        break;
      case "AddVAT":
        if (!assessable.Equals(0) && !w.Equals(0))
        {
          decimal facW = w * assessable;
          setAssMinMax(cand, facW);
        }
        break;
      case "TotalAmount":
        if (!assessable.Equals(0) & !vat.Equals(0))
        {
          decimal facT = vat * assessable;
          setAssMinMax(cand, facT);
        }
        break;
      default:
        break;
    }

  }

  private void setAssMinMax(TaxItem cand, decimal fac)
  {
    // The tolerance is 1 for whole amounts and 0.02 otherwise, applied on both sides and divided
    // by fac. For example, ExciseDuty 100 at e=0.1 gives 990 to 1010, and 100.50 gives 1004.8 to
    // 1005.2.
    decimal round_error_1 = 0.0m;
    decimal round_error_2 = 1.0m;
    // If a candidate has no decimal places it's assumed that it was rounded,
    // so a greater rounding error can occur.
    if (Math.Floor(cand.amount) == cand.amount)
    {
      round_error_1 = 1.0m;
      round_error_2 = 1.0m;
    }
    else
    {
      round_error_1 = 0.02m;
      round_error_2 = 0.02m;
    }

    cand.assessableMin = (cand.amount - round_error_1) / fac;
    cand.assessableMax = (cand.amount + round_error_2) / fac;
  }

  /// <summary>
  /// Expects candList sorted by assessableMin. From each start it extends while the next minimum
  /// lies within the running maximum, so the chain can link ranges that overlap only in sequence.
  /// The whole chain of the winning start is returned, duplicates included; fewer than two distinct
  /// qualifiers give an empty list. For example, ExciseDuty [990,1010], NetAmount [999.09,1000.91]
  /// and Assessable [1000,1000] chain to three qualifiers.
  /// </summary>
  private List<TaxItem> getBestCandSet(List<TaxItem> candList)
  {
    // Search for the longest match-list with equal ranges of assessable.
    int iOfLongest = -1;
    int lenLongest = 1;
    int maxCandSet = 1; // at least two are needed, so bestCandSet.Count < 2 is not taken
    List<TaxItem> bestCandSet = new List<TaxItem>(); // container for the biggest list which'll be returned
    // The loop stops at the first MaxValue minimum, since sorting puts every unranged candidate
    // last.
    for
      (
      int i = 0;
      (i < candList.Count) && (candList[i].assessableMin < decimal.MaxValue);
      i = i + 1 // each <i> is the start index of a match-list
      )
    {
      int candLen = 1; // at least one
      // create list with all <qualifier>s, first one is the start value
      List<string> qualList = new List<string>();
      qualList.Add(candList[i].qualifier);
      int j = i + 1;
      decimal assMax = candList[i].assessableMax;
      while
        (
        (j < candList.Count) &&
        (candList[j].assessableMin < decimal.MaxValue) &&
        (candList[j].assessableMin <= assMax)
        )
      {
        if (candList[j].assessableMax > assMax) { assMax = candList[j].assessableMax; }
        if (!qualList.Contains(candList[j].qualifier)) { qualList.Add(candList[j].qualifier); }
        j = j + 1; // next <j>
        candLen = candLen + 1; // one more element
      }

      // Only strictly more distinct qualifiers replace the best, so the earliest such start wins
      // ties.
      if (qualList.Count > maxCandSet)
      {
        iOfLongest = i;
        lenLongest = candLen;
        maxCandSet = qualList.Count;
      }

    }
    if (maxCandSet > 1)
    {
      bestCandSet = candList.GetRange(iOfLongest, lenLongest);
    }
    return bestCandSet;
  }

  private bool assessableRangeOverlap(TaxItem item1, TaxItem item2)
  {
    decimal delta = 0.02m;
    if (intervalOverlap(item1.assessableMin - delta, item1.assessableMax + delta, item2.assessableMin - delta, item2.assessableMax + delta))
    {
      return true;
    }
    else
    {
      return false;
    }
  }

  private bool intervalOverlap(decimal x1min, decimal x1max, decimal x2min, decimal x2max)
  {
    if (x1min <= x2min && x2min >= x1min && x2min <= x1max)
    {
      return true;
    }
    if (x1min >= x2min && x1min <= x2max)
    {
      return true;
    }
    return false;
  }

  private void fillResultFieldFromCandidates(Document doc, List<TaxItem> candList, string fldName, string qualifier)
  {
    // Uses the first item with the qualifier; its field is cloned and renamed, replacing any
    // existing field of that name. Without a match the document is left unchanged.
    foreach (var item in candList)
    {
      if (item.qualifier == qualifier)
      {
        Field actAmountField = (Field)item.poolField.Clone();
        actAmountField.Rename(fldName);
        IField pooledPath = doc.Fields[fldName];
        if (pooledPath != null)
        {
          doc.Fields.Remove(pooledPath);
        }
        doc.Fields.Add(actAmountField);
        return;
      }
    }
  }

  /// <summary>
  /// Traverse the qualifiers in the invoice items and store them to header fields.
  /// </summary>
  /// <param name="doc">document to be worked on</param>
  public void fillHeaderFieldsFromQualifiers(Document doc)
  {
    fillResultFieldFromQualifiers(doc, "InvoiceAssessable", "Assessable");
    fillResultFieldFromQualifiers(doc, "InvoiceExciseDuty", "ExciseDuty");
    fillResultFieldFromQualifiers(doc, "InvoiceEducationCess", "Cess");
    fillResultFieldFromQualifiers(doc, "InvoiceSAHECess", "SHECess");
    fillResultFieldFromQualifiers(doc, "InvoiceVatAmount", "VATAmount");
    fillResultFieldFromQualifiers(doc, "InvoiceVatAmount1", "VATAmount");
    // These run after the VATAmount calls, so a CST row fills a VAT header only when no VATAmount
    // row filled it.
    fillResultFieldFromQualifiers(doc, "InvoiceVatAmount", "CST");
    fillResultFieldFromQualifiers(doc, "InvoiceVatAmount1", "CST");
    fillResultFieldFromQualifiers(doc, "InvoiceNetAmount", "NetAmount");
    fillResultFieldFromQualifiers(doc, "InvoiceTotalAmount", "TotalAmount");
  }




  private bool rowIsQualified(TableRow actRow, string qualifier)
  {
    // A row without the qualifier cell never matches; the comparison is exact and case-sensitive.
    var qualifierField = actRow.Fields[IndianTaxQualifierCell];
    if (qualifierField == null) return false;
    return (qualifierField.Value == qualifier);
  }


  public class TaxItemComparer : IComparer<TaxItem>
  {
    /// <summary>
    /// Orders by assessableMin only. Equal minimums compare as equal, and List.Sort is unstable, so
    /// their relative order is not fixed.
    /// </summary>
    public int Compare(TaxItem a, TaxItem b)
    {
      if (a.assessableMin < b.assessableMin) return -1;
      if (a.assessableMin > b.assessableMin) return 1;
      return 0;
    }
  }


  private void fillResultFieldFromQualifiers(Document doc, string fldName, string qualifier)
  {
    // A header counts as empty when it is missing or its value is null or empty; a filled header
    // is left alone.
    IField pooledPath = doc.Fields[fldName];
    bool fieldEmpty = false;
    if (pooledPath == null || string.IsNullOrEmpty(pooledPath.Value))
    {
      fieldEmpty = true;
    }
    // Value already in pool? Then skip over.
    if (!fieldEmpty)
    {
      return;
    }

    // Takes the first non-header row with the qualifier and an ItemAmount; if there is none, the
    // header stays as it was.
    foreach (TableRow actRow in (DataNodeCollection)((Table)doc.Fields["InvoiceItems"]).Rows)
    {
      var itemType = actRow.Fields["ItemType"];
      // Skip Header rows
      if (itemType != null && itemType.Value.ToLower() == "header") continue;

      if (rowIsQualified(actRow, qualifier))
      {
        Field actAmountField = (Field)actRow.Fields["ItemAmount"];
        if (actAmountField != null)
        {
          Field actHdrField = (Field)actAmountField.Clone();
          actHdrField.Rename(fldName);
          if (pooledPath != null)
          {
            doc.Fields.Remove(pooledPath);
          }
          doc.Fields.Add(actHdrField);
          // take only first item from table, might have to change in detail handling
          return;
        }
      }
    }
  }

  static ITrace trace = TraceManager.GetTracer(typeof(TaxSearchKV));

} // class TaxSearchKV

} // namespace InvoiceCENTER
