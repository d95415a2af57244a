/*
 * Practice subtype whose default constructor sets canART false; the named constructor passes false
 * to base.
 */
using System;

using DrabeTix;

namespace DalmeVia.Common
{
  [Serializable]
  public class RemitCountryPractice : Practice
  {
    public RemitCountryPractice() { canART = false; }
    public RemitCountryPractice(string name, string id, string group) : base(name, id, group, false) { }
  }
}
