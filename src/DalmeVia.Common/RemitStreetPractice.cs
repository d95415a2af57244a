/*
 * Practice subtype: the default constructor sets canART false; the named one passes false to base.
 */
using System;

using DrabeTix;

namespace DalmeVia.Common
{
  [Serializable]
  public class RemitStreetPractice : Practice
  {
    public RemitStreetPractice() { canART = false; }
    public RemitStreetPractice(string name, string id, string group) : base(name, id, group, false) { }
  }
}
