/*
 * Practice subtype whose default constructor sets canART false; the named one passes false to
 * base.
 */
using System;

using DrabeTix;

namespace DalmeVia.Common
{
  [Serializable]
  public class ShipRegionPractice : Practice
  {
    public ShipRegionPractice() { canART = false; }
    public ShipRegionPractice(string name, string id, string group) : base(name, id, group, false) { }
  }
}
