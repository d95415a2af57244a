/*
 * Practice subtype: the default constructor sets canART false, and the named one passes false to
 * base.
 */
using System;
using DrabeTix;

namespace DalmeVia.Common
{
  [Serializable]
  public class ESRReferenceNumberPractice : Practice
  {
    public ESRReferenceNumberPractice() { canART = false; }
    public ESRReferenceNumberPractice(string name, string id, string group) : base(name, id, group, false) { }
  }
}
