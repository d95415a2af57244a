/*
 * Practice subtype: the parameterless constructor sets canART false, and the named one passes
 * false to base.
 */
using System;

using DrabeTix;

namespace DalmeVia.Common
{
  [Serializable]
  public class RemitHouseNumberPractice : Practice
  {
    public RemitHouseNumberPractice() { canART = false; }
    public RemitHouseNumberPractice(string name, string id, string group) : base(name, id, group, false) { }
  }
}
