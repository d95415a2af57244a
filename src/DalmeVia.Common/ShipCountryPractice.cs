/*
 * Practice subtype: the parameterless constructor clears canART, and the named one passes false to
 * base.
 */
using System;

using DrabeTix;

namespace DalmeVia.Common
{
  [Serializable]
  public class ShipCountryPractice : Practice
  {
    public ShipCountryPractice() { canART = false; }
    public ShipCountryPractice(string name, string id, string group) : base(name, id, group, false) { }
  }
}
