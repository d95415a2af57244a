/*
 * Practice subtype: the default constructor clears canART; the named one passes false to base.
 */
using System;

using DrabeTix;

namespace DalmeVia.Common
{
  [Serializable]
  public class RemitRegionPractice : Practice
  {
    public RemitRegionPractice() { canART = false; }
    public RemitRegionPractice(string name, string id, string group) : base(name, id, group, false) { }
  }
}
