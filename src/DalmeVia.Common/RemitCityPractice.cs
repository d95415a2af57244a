/*
 * Practice subtype: the default constructor sets canART false; the named one passes false to base.
 */
using System;

using DrabeTix;

namespace DalmeVia.Common
{
  [Serializable]
  public class RemitCityPractice : Practice
  {
    public RemitCityPractice() { canART = false; }
    public RemitCityPractice(string name, string id, string group) : base(name, id, group, false) { }
  }
}
