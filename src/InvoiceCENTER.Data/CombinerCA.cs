/*
 * Chooses an invoice's net, HST, GST, PST/QST and total amounts by trying every mix of candidate
 * values and keeping one that passes the tax checks. CombineResults seeds VOTdoc from DSdoc and
 * builds one candidate list per slot. Recurse then picks one entry per slot, keeping only
 * combinations with an allowed Modified pattern and no repeated annotated field. FormulaCA tests
 * each survivor against rates read from the shared IcWorkbench slots, and the chosen combination
 * is written to both VOTdoc and Export.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml;
using System.Data;
using System.Collections;
namespace InvoiceCENTER.Data
{
  public class CombinerCA : Combiner
  {
    static readonly ITrace trace = TraceManager.GetTracer(typeof(CombinerCA));

    #region CA

    public CombinerCA(IcAmount icAmount) 
      : base(icAmount)
    {
    }

    /// <summary>
    /// When no combination passes, VOTdoc keeps the DSdoc copy made by SetVOTdocFrom and Export is
    /// not written.
    /// </summary>
    public void CombineResults(IcTable IcVatGroups, string BaseCulture, Field Export)
    {
      // Every slot's list ends with these five ARTdoc amounts, so any of them may fill any slot.
      var _aa = new List<IcDec> {
                    new IcDec(this.ARTdoc, "InvoiceNetAmount"),
                    new IcDec(this.ARTdoc, "InvoiceVatAmountHST"),
                    new IcDec(this.ARTdoc, "InvoiceVatAmountGST"),
                    new IcDec(this.ARTdoc, "InvoiceVatAmountPSTQST"),
                    new IcDec(this.ARTdoc, "InvoiceTotalAmount"),
            };
      #region CA_A
      var _a = new List<IcDec> {
                        new IcDec(this.DSdoc, "InvoiceNetAmount"),
            };
      _a.AddRange(_aa);
      #endregion
      #region CA_H
      // Each tax slot also offers a new pool field besides the DSdoc value, giving the search a
      // choice other than a document amount for that slot.
      var _h = new List<IcDec> {
                        new IcDec(new Field(this.pool, "VH_", "")),
                        new IcDec(this.DSdoc, "InvoiceVatAmountHST"),
            };
      _h.AddRange(_aa);
      #endregion
      #region CA_G
      var _g = new List<IcDec> {
                        new IcDec(new Field(this.pool, "VG_", "")),
                        new IcDec(this.DSdoc, "InvoiceVatAmountGST"),
            };
      _g.AddRange(_aa);
      #endregion
      #region CA_P
      var _p = new List<IcDec> {
                        new IcDec(new Field(this.pool, "VP_", "")),
                        new IcDec(this.DSdoc, "InvoiceVatAmountPSTQST"),
            };
      _p.AddRange(_aa);
      #endregion
      #region CA_T
      var _t = new List<IcDec> {
                        new IcDec(this.DSdoc, "InvoiceTotalAmount"),
            };
      _t.AddRange(_aa);
      #endregion
      // Seeded before the search so VOTdoc holds the DSdoc amounts even when nothing below is
      // saved.
      this.SetVOTdocFrom(this.DSdoc);
      var _xx = new List<IcDec[]>
      {
        _a.ToArray(), _h.ToArray(), _g.ToArray(),
        _p.ToArray(), _t.ToArray()
      };
      var _selected = new IcDec[_xx.Count];
      var Combinations = new List<List<IcDec>>();
      // With 6 net, 7 per tax slot and 6 total candidates, this visits 6*7*7*7*6 = 12348 full
      // combinations before the formula checks.
      Recurse<IcDec[]>(_selected, 0, _xx, Combinations);
      decimal Tolerance = 0.01M;
      var Valid = new List<List<IcDec>>();
      foreach (var c in Combinations)
      {
        if (this.FormulaCA(c, Tolerance))
        {
          Valid.Add(c);
        }
      }
      // Sorts with the most IcART-annotated entries first. The sort is stable, so Last() below
      // takes the last-generated combination among those with the fewest annotated entries.
      var _Valid =
            from c in Valid
            orderby c.Where(a => ((Field)a).Annotations["IcART"] != null).Count() descending
            select c;
      if (_Valid.Count() > 0)
      {
        var Select = _Valid.Last().ToArray();
        Select[0].saveData(this.VOTdoc, "InvoiceNetAmount");
        Select[0].saveData(Export, "InvoiceNetAmount");
        Select[1].saveData(this.VOTdoc, "InvoiceVatAmountHST");
        Select[1].saveData(Export, "InvoiceVatAmountHST");
        Select[2].saveData(this.VOTdoc, "InvoiceVatAmountGST");
        Select[2].saveData(Export, "InvoiceVatAmountGST");
        Select[3].saveData(this.VOTdoc, "InvoiceVatAmountPSTQST");
        Select[3].saveData(Export, "InvoiceVatAmountPSTQST");
        Select[4].saveData(this.VOTdoc, "InvoiceTotalAmount");
        Select[4].saveData(Export, "InvoiceTotalAmount");
      }
    }

    protected void SetVOTdocFrom(Field doc)
    {
      this.VOTdoc.Fields["InvoiceNetAmount"] = (Field)((IDataNode)doc.Fields["InvoiceNetAmount"]).Clone();
      this.VOTdoc.Fields["InvoiceVatAmountHST"] = (Field)((IDataNode)doc.Fields["InvoiceVatAmountHST"]).Clone();
      this.VOTdoc.Fields["InvoiceVatAmountGST"] = (Field)((IDataNode)doc.Fields["InvoiceVatAmountGST"]).Clone();
      this.VOTdoc.Fields["InvoiceVatAmountPSTQST"] = (Field)((IDataNode)doc.Fields["InvoiceVatAmountPSTQST"]).Clone();
      this.VOTdoc.Fields["InvoiceTotalAmount"] = (Field)((IDataNode)doc.Fields["InvoiceTotalAmount"]).Clone();
    }

    /// <summary>
    /// Matches the combination against three tax patterns and runs the base-class checks for the
    /// matching pattern; rates are re-read from the workbench on every call.
    /// </summary>
    private bool FormulaCA(List<IcDec> c, decimal Tolerance)
    {
      #region Rates
      // A name's position in VatRatesNames picks its row of percent rates in VatRatesRegional; an
      // absent name makes IndexOf return -1 and the row lookup throw.
      var _VatFields = (List<List<decimal>>)IcWorkbench.GetSlot("VatRatesRegional").Contents;
      var _VatRates = (List<string>)IcWorkbench.GetSlot("VatRatesNames").Contents;
      var _GSTRate =
            from r in _VatFields[_VatRates.IndexOf("GST")]
            where r > 0.00M
            select r;
      // Only the first positive GST rate is used, as a fraction: a row [0, 5, 5] gives 0.05, and a
      // row with no positive rate gives 0.
      var GSTRate = _GSTRate.Count() > 0 ? _GSTRate.First() / 100.00M : (decimal)0.00M;
      var GSTRates = new List<decimal> { GSTRate };
      // PST and QST rows are merged, zeros dropped and duplicates grouped away, giving sorted
      // fractions: PST [7, 0] with QST [7, 9.975] gives [0.07, 0.09975]. HST rates below are built
      // the same way from one row.
      var _PSTQSTRate =
            (from r in _VatFields[_VatRates.IndexOf("PST")].Concat(_VatFields[_VatRates.IndexOf("QST")])
             where r != 0.00M
             orderby r
             group r by r into g
             let r = g.Key / 100.00M
             select r);
      var PSTQSTRate = _PSTQSTRate.ToList();
      var _HSTRate =
            from r in _VatFields[_VatRates.IndexOf("HST")]
            where r != 0.00M
            orderby r
            group r by r into g
            let r = g.Key / 100.00M
            select r;
      var HSTRate = _HSTRate.ToList();
      #endregion
      // The branches mirror the patterns Recurse admits: HST alone, GST alone, or GST with
      // PST/QST. In the last case FormulaAi gets an empty IcDec as the tax and both taxes in an
      // array, and then each tax is checked by FormulaB against its own rates.
      if (c[1].State == DataState.Modified &&
                        c[2].State != DataState.Modified &&
                        c[3].State != DataState.Modified &&
        this.FormulaA(new AmountSet(c[0], c[1], c[4]), null, Tolerance) &&
        this.FormulaB(new AmountSet(c[0], c[1], c[4]), 
                                      HSTRate, Tolerance))
      {
        return true;
      }
      else if (c[1].State != DataState.Modified &&
                        c[2].State == DataState.Modified &&
                        c[3].State != DataState.Modified &&
        this.FormulaA(new AmountSet(c[0], c[2], c[4]), null, Tolerance) &&
        this.FormulaB(new AmountSet(c[0], c[2], c[4]), 
                                      GSTRates, Tolerance))
      {
        return true;
      }
      else if (c[1].State != DataState.Modified &&
                        c[2].State == DataState.Modified &&
                        c[3].State == DataState.Modified &&
        this.FormulaAi(new AmountSet(c[0], new IcDec(), c[4]), 
                                      new[] { c[2],c[3] }, null,
                                      Tolerance) &&
        this.FormulaB(new AmountSet(c[0], c[2], c[4]), 
                                      GSTRates, Tolerance) &&
        this.FormulaB(new AmountSet(c[0], c[3], c[4]), 
                                      PSTQSTRate, Tolerance))
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Walks the lists depth-first, writing each pick into selected[index] and recursing on the
    /// rest via Skip(1); FirstOrDefault returning null marks a complete combination.
    /// </summary>
    private static void Recurse<TList>(
        IcDec[] selected,
        int index,
        IEnumerable<TList> remaining,
        List<List<IcDec>> Combinations1)
        where TList : IEnumerable<IcDec>
    {
      var head = remaining.FirstOrDefault();
      if (head == null)
      {
        // Net and total must be Modified, with exactly one tax pattern: HST only, GST only, or GST
        // and PST/QST together.
        if (selected[0].State == DataState.Modified &&
            selected[4].State == DataState.Modified &&
            ((selected[1].State == DataState.Modified &&
            selected[2].State != DataState.Modified &&
            selected[3].State != DataState.Modified) ||
            (selected[1].State != DataState.Modified &&
            selected[2].State == DataState.Modified &&
            selected[3].State != DataState.Modified) ||
            (selected[1].State != DataState.Modified &&
            selected[2].State == DataState.Modified &&
            selected[3].State == DataState.Modified)))
        {
          // Among Modified, IcART-annotated entries, names must be unique, so the ARTdoc net
          // amount cannot fill both the net and the total slot.
          var _Selected =
            from a in selected
            where a.State == DataState.Modified &&
                  ((Field)a).Annotations["IcART"] != null
            select a;
          var _SelCount = _Selected.Count();
          var _SelDistinct = _Selected.Select(a => a.Name).Distinct().Count();
          if (_SelCount == _SelDistinct)
          {
            // Copied because selected is overwritten by later iterations.
            var temp = new List<IcDec>();
            foreach (var s in selected)
            {
              temp.Add(s);
            }
            Combinations1.Add(temp);
          }
        }
      }
      else
      {
        foreach (var item in head)
        {
          selected[index] = item;
          Recurse(
              selected,
              index + 1,
              remaining.Skip(1),
              Combinations1);
        }
      }
    }

    #endregion
  }
}
