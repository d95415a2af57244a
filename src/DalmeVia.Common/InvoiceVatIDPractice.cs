/*
 * Practice subtype: the default constructor sets canART false; the named one passes false to base.
 */
using System;

using DrabeTix;

namespace DalmeVia.Common
{
  [Serializable]
  public class InvoiceVatIDPractice : Practice
  {
    public InvoiceVatIDPractice() { canART = false; }
    public InvoiceVatIDPractice(string name, string id, string group) : base(name, id, group, false) { }   
  }
}
