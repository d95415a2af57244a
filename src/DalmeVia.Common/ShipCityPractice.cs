/*
 * Practice subtype: the default constructor sets canART false; the named one passes false to base.
 */
using System;

using DrabeTix;

namespace DalmeVia.Common
{
  [Serializable]
  public class ShipCityPractice : Practice
  {
    public ShipCityPractice() { canART = false; }
    public ShipCityPractice(string name, string id, string group) : base(name, id, group, false) { }
  }
}
