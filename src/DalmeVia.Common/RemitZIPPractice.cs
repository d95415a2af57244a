/*
 * Practice subtype whose default constructor sets canART false; the named one passes false to
 * base.
 */
using System;

using DrabeTix;

namespace DalmeVia.Common
{
  [Serializable]
  public class RemitZIPPractice : Practice
  {
    public RemitZIPPractice() { canART = false; }
    public RemitZIPPractice(string name, string id, string group) : base(name, id, group, false) { }
  }
}
