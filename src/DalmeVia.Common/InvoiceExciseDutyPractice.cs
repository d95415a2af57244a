/*
 * Practice subtype: the default constructor sets canART false; the named one passes false to base.
 */
using DrabeTix;

namespace DalmeVia.Common
{
  public class InvoiceExciseDutyPractice : Practice
  {
    public InvoiceExciseDutyPractice() { canART = false; }
    public InvoiceExciseDutyPractice(string name, string id, string group) : base(name, id, group, false) { }  
  }
}
