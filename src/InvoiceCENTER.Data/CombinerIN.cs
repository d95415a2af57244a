/*
 * Selects an invoice's net amount, four tax amounts and total, with the tax amounts checked
 * against CGST, IGST, SGST and TCS rates. CombineResults seeds VOTdoc from DSdoc and builds one
 * candidate list per slot. Recurse then picks one entry per slot, keeping only combinations with
 * one of four Modified patterns and no repeated annotated field. FormulaIN tests each survivor
 * against rates read from the shared IcWorkbench slots, and the top-ranked passing combination is
 * written to VOTdoc and Export.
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
  public class CombinerIN : Combiner
  {
    static readonly ITrace trace = TraceManager.GetTracer(typeof(CombinerCA));

    #region IN

    public CombinerIN(IcAmount icAmount) 
      : base(icAmount)
    {
    }

    /// <summary>
    /// When no combination passes, VOTdoc keeps the DSdoc copy made by SetVOTdocFrom and Export is
    /// not written.
    /// </summary>
    public void CombineResults(IcTable IcVatGroups, string BaseCulture, Field Export)
    {
      // Every slot's list ends with these six ARTdoc amounts, so any of them may fill any slot.
      var _aa = new List<IcDec> {
                    new IcDec(this.ARTdoc, "InvoiceNetAmount"),
                    new IcDec(this.ARTdoc, "InvoiceVatAmount1"),
                    new IcDec(this.ARTdoc, "InvoiceVatAmount2"),
                    new IcDec(this.ARTdoc, "InvoiceVatAmount3"),
                    new IcDec(this.ARTdoc, "InvoiceVatAmount4"),
                    new IcDec(this.ARTdoc, "InvoiceTotalAmount"),
            };
      #region IN_A
      var _a = new List<IcDec> {
                    new IcDec(this.DSdoc, "InvoiceNetAmount"),
            };
      _a.AddRange(_aa);
      #endregion
      #region IN_S
      // Each of the four tax slots also offers a new pool field besides its DSdoc amount.
      var _s = new List<IcDec> {
                    new IcDec(new Field(this.pool, "VC_", "")),
                    new IcDec(this.DSdoc, "InvoiceVatAmount1"),
            };
      _s.AddRange(_aa);
      #endregion
      #region IN_V
      var _v = new List<IcDec> {
                    new IcDec(new Field(this.pool, "VI_", "")),
                    new IcDec(this.DSdoc, "InvoiceVatAmount2"),
            };
      _v.AddRange(_aa);
      #endregion
      #region IN_I
      var _i = new List<IcDec> {
                    new IcDec(new Field(this.pool, "VS_", "")),
                    new IcDec(this.DSdoc, "InvoiceVatAmount3"),
            };
      _i.AddRange(_aa);
      #endregion
      #region IN_T
      var _t = new List<IcDec> {
                    new IcDec(new Field(this.pool, "VT_", "")),
                    new IcDec(this.DSdoc, "InvoiceVatAmount4"),
            };
      _t.AddRange(_aa);
      #endregion
      #region IN_TA
      var _ta = new List<IcDec> {
                    new IcDec(this.DSdoc, "InvoiceTotalAmount"),
            };
      _ta.AddRange(_aa);
      #endregion
      // Seeded before the search so VOTdoc holds the DSdoc amounts even when nothing is saved
      // below.
      this.SetVOTdocFrom(this.DSdoc);
      var _xx = new List<IcDec[]>
      {
        _a.ToArray(), _s.ToArray(), _v.ToArray(),
        _i.ToArray(), _t.ToArray(), _ta.ToArray()
      };
      var _selected = new IcDec[_xx.Count];
      var Combinations = new List<List<IcDec>>();
      // With 7 net, 8 per tax slot and 7 total candidates, this gives 7*8*8*8*8*7 = 200704 full
      // combinations to filter.
      Recurse<IcDec[]>(_selected, 0, _xx, Combinations);
      decimal Tolerance = 0.01M;
      var Valid = new List<List<IcDec>>();
      foreach (var c in Combinations)
      {
        if (this.FormulaIN(c, Tolerance))
        {
          Valid.Add(c);
        }
      }
      // In query syntax each orderby starts a new stable sort, so the second key is primary: most
      // Modified IcART-annotated entries first. Ties are broken by the most Modified entries
      // overall, and then by generation order.
      var _Valid =
            from c in Valid
            orderby c.Where(a => ((Field)a).State == DataState.Modified).Count() descending
            orderby c.Where(a => ((Field)a).Annotations["IcART"] != null &&
                                    ((Field)a).State == DataState.Modified).Count() descending
            select c;
      if (_Valid.Count() > 0)
      {
        // First() takes the top-ranked combination; slots 0 to 5 hold net, amounts 1 to 4 and
        // total, in the order of _xx.
        var Select = _Valid.First().ToArray();
        Select[0].saveData(this.VOTdoc, "InvoiceNetAmount");
        Select[0].saveData(Export, "InvoiceNetAmount");
        Select[1].saveData(this.VOTdoc, "InvoiceVatAmount1");
        Select[1].saveData(Export, "InvoiceVatAmount1");
        Select[2].saveData(this.VOTdoc, "InvoiceVatAmount2");
        Select[2].saveData(Export, "InvoiceVatAmount2");
        Select[3].saveData(this.VOTdoc, "InvoiceVatAmount3");
        Select[3].saveData(Export, "InvoiceVatAmount3");
        Select[4].saveData(this.VOTdoc, "InvoiceVatAmount4");
        Select[4].saveData(Export, "InvoiceVatAmount4");
        Select[5].saveData(this.VOTdoc, "InvoiceTotalAmount");
        Select[5].saveData(Export, "InvoiceTotalAmount");
      }
    }

    protected void SetVOTdocFrom(Field doc)
    {
      this.VOTdoc.Fields["InvoiceNetAmount"] = (Field)((IDataNode)doc.Fields["InvoiceNetAmount"]).Clone();
      this.VOTdoc.Fields["InvoiceVatAmount1"] = (Field)((IDataNode)doc.Fields["InvoiceVatAmount1"]).Clone();
      this.VOTdoc.Fields["InvoiceVatAmount2"] = (Field)((IDataNode)doc.Fields["InvoiceVatAmount2"]).Clone();
      this.VOTdoc.Fields["InvoiceVatAmount3"] = (Field)((IDataNode)doc.Fields["InvoiceVatAmount3"]).Clone();
      this.VOTdoc.Fields["InvoiceVatAmount4"] = (Field)((IDataNode)doc.Fields["InvoiceVatAmount4"]).Clone();
      this.VOTdoc.Fields["InvoiceTotalAmount"] = (Field)((IDataNode)doc.Fields["InvoiceTotalAmount"]).Clone();
    }

    /// <summary>
    /// Matches the combination against four tax patterns and runs every base-class check for the
    /// matching pattern; rates are re-read from the workbench on each call.
    /// </summary>
    private bool FormulaIN(List<IcDec> c, decimal Tolerance)
    {
      #region Rates
      // A name's position in VatRatesNames picks its row of percent rates in VatRatesRegional; an
      // absent name makes IndexOf return -1 and the row lookup throw.
      var _VatFields = (List<List<decimal>>)IcWorkbench.GetSlot("VatRatesRegional").Contents;
      var _VatRates = (List<string>)IcWorkbench.GetSlot("VatRatesNames").Contents;
      // Keeps nonzero entries, sorted and deduplicated by grouping, as fractions: a row [9, 0, 9,
      // 2.5] gives [0.025, 0.09]. The IGST, SGST and TCS lists below are built alike.
      var _CGSTRate =
            from r in _VatFields[_VatRates.IndexOf("CGST")]
            where r != 0.00M
            orderby r
            group r by r into g
            let r = g.Key / 100.00M
            select r;
      var CGSTRate = _CGSTRate.ToList();
      var _IGSTRate =
            from r in _VatFields[_VatRates.IndexOf("IGST")]
            where r != 0.00M
            orderby r
            group r by r into g
            let r = g.Key / 100.00M
            select r;
      var IGSTRate = _IGSTRate.ToList();
      var _SGSTRate =
            from r in _VatFields[_VatRates.IndexOf("SGST")]
            where r != 0.00M
            orderby r
            group r by r into g
            let r = g.Key / 100.00M
            select r;
      var SGSTRate = _SGSTRate.ToList();
      var _TCSRate =
            from r in _VatFields[_VatRates.IndexOf("TCS")]
            where r != 0.00M
            orderby r
            group r by r into g
            let r = g.Key / 100.00M
            select r;
      var TCSRate = _TCSRate.ToList();
      #endregion
      // Amount 1 is checked against CGST, 2 against IGST, 3 against SGST and 4 against TCS rates.
      // This branch covers amounts 1 and 3 together: FormulaAi gets an empty IcDec as the tax and
      // both amounts in an array, and then each amount meets FormulaB with its own rates.
      if (c[1].State == DataState.Modified &&
                  c[2].State != DataState.Modified &&
                  c[3].State == DataState.Modified &&
                  c[4].State != DataState.Modified &&
        this.FormulaAi(new AmountSet(c[0], new IcDec(), c[5]), 
                                      new[] { c[1],c[3] }, null,
                                      Tolerance) &&
        this.FormulaB(new AmountSet(c[0], c[1], c[5]), 
                                      CGSTRate, Tolerance) &&
        this.FormulaB(new AmountSet(c[0], c[3], c[5]), 
                                      SGSTRate, Tolerance))
      {
        return true;
      }
      else if (c[1].State == DataState.Modified && 
                       c[2].State != DataState.Modified &&
                       c[3].State == DataState.Modified &&
                       c[4].State == DataState.Modified &&
        this.FormulaAi(new AmountSet(c[0], new IcDec(), c[5]), 
                                      new[] { c[1],c[3],c[4] }, null,
                                      Tolerance) &&
        this.FormulaB(new AmountSet(c[0], c[1], c[5]),
                                      CGSTRate, Tolerance) &&
        this.FormulaB(new AmountSet(c[0], c[3], c[5]),
                                      SGSTRate, Tolerance) &&
        this.FormulaBi(new AmountSet(c[0], c[4], c[5]), 
                                      new[] { c[1],c[3] },
                                      TCSRate, Tolerance))
      {
        // Reached when amounts 1, 3 and 4 are set: besides the CGST and SGST checks, the TCS
        // amount goes to FormulaBi with amounts 1 and 3 as its extra inputs.
        return true;
      }
      else if (c[1].State != DataState.Modified &&
                       c[2].State == DataState.Modified &&
                       c[3].State != DataState.Modified &&
                       c[4].State != DataState.Modified &&
        this.FormulaA(new AmountSet(c[0], c[2], c[5]), null, Tolerance) &&
        this.FormulaB(new AmountSet(c[0], c[2], c[5]), 
                                      IGSTRate, Tolerance))
      {
        // Reached when amount 2 stands alone; it is checked with FormulaA and the IGST rates.
        return true;
      }
      else if (c[1].State != DataState.Modified &&
                       c[2].State == DataState.Modified &&
                       c[3].State != DataState.Modified &&
                       c[4].State == DataState.Modified &&
        this.FormulaAi(new AmountSet(c[0], new IcDec(), c[5]), 
                                      new[] { c[2],c[4] }, null,
                                      Tolerance) &&
        this.FormulaB(new AmountSet(c[0], c[2], c[5]), 
                                      IGSTRate, Tolerance) &&
        this.FormulaBi(new AmountSet(c[0], c[4], c[5]),
                                      new[] { c[2] },
                                      TCSRate, Tolerance))
      {
        // Reached for amounts 2 and 4: the IGST check, plus FormulaBi for the TCS amount with
        // amount 2 as its extra input.
        return true;
      }
      // Any other pattern, or any failed check, rejects the combination.
      return false;
    }

    /// <summary>
    /// Walks the lists depth-first, writing each pick into selected[index] and recursing on the
    /// rest. FirstOrDefault returns null once every list is consumed, which marks a complete
    /// combination to test.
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
        // Net and total must be Modified, and the tax slots must show one of the four patterns
        // FormulaIN accepts: 1 and 3, 1, 3 and 4, 2 alone, or 2 and 4.
        if (selected[0].State == DataState.Modified &&
            selected[5].State == DataState.Modified &&
            ((selected[1].State == DataState.Modified &&
            selected[2].State != DataState.Modified &&
            selected[3].State == DataState.Modified &&
            selected[4].State != DataState.Modified) ||
            (selected[1].State == DataState.Modified &&
            selected[2].State != DataState.Modified &&
            selected[3].State == DataState.Modified &&
            selected[4].State == DataState.Modified) ||
            (selected[1].State != DataState.Modified &&
            selected[2].State == DataState.Modified &&
            selected[3].State != DataState.Modified &&
            selected[4].State != DataState.Modified) ||
            (selected[1].State != DataState.Modified &&
            selected[2].State == DataState.Modified &&
            selected[3].State != DataState.Modified &&
            selected[4].State == DataState.Modified)))
        {
          // Among Modified, IcART-annotated entries, names must be unique, so one ARTdoc field,
          // such as the net amount, cannot fill two slots at once.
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
        // Each level adds one more Skip(1), so at depth k remaining starts at list k of _xx
        // (counting from 0), the slot that index k fills.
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
