/*
 * Practice subtype: the parameterless constructor sets canART false, and the named constructor
 * passes false to base.
 */
using System;

using DrabeTix;

namespace DalmeVia.Common
{
  [Serializable]
  public class InvoiceVatIDRecipientPractice : Practice
  {
    public InvoiceVatIDRecipientPractice() { canART = false; }
    public InvoiceVatIDRecipientPractice(string name, string id, string group) : base(name, id, group, false) { }   
  }
}
