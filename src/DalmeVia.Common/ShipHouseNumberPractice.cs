/*
 * Practice subtype: the default constructor sets canART false, and the named constructor passes
 * false to base.
 */
using System;

using DrabeTix;

namespace DalmeVia.Common
{
  [Serializable]
  public class ShipHouseNumberPractice : Practice
  {
    public ShipHouseNumberPractice() { canART = false; }
    public ShipHouseNumberPractice(string name, string id, string group) : base(name, id, group, false) { }
  }
}
