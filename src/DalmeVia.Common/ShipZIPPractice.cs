/*
 * Practice subtype: the parameterless constructor clears canART; the named one passes false to
 * base.
 */
using System;

using DrabeTix;

namespace DalmeVia.Common
{
  [Serializable]
  public class ShipZIPPractice : Practice
  {
    public ShipZIPPractice() { canART = false; }
    public ShipZIPPractice(string name, string id, string group) : base(name, id, group, false) { }
  }
}
