/*
 * Practice subtype whose parameterless constructor sets canART true; the three-argument
 * constructor leaves canART alone and passes its arguments and false to base.
 */
using System;

namespace DalmeVia.Common
{
  [Serializable]
  public class InvoiceDateOriginalInvoicePractice : Practice
  {
    public InvoiceDateOriginalInvoicePractice(): base() 
    { 
       canART = true;
     
    }
    public InvoiceDateOriginalInvoicePractice(string name, string id, string group) : base(name, id, group, false) 
    {
    }
  }
}
