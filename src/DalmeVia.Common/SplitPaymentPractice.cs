/*
 * Practice subtype: the default constructor sets canART false; the named one passes false to base.
 */
using System;

using DrabeTix;

namespace DalmeVia.Common
{
  [Serializable]
  public class SplitPaymentPractice : Practice
  {
    public SplitPaymentPractice() { canART = false; }
    public SplitPaymentPractice(string name, string id, string group) : base(name, id, group, false) { }
  }
}
