/*
 * Practice subtype: the parameterless constructor clears canART, and the named one passes false to
 * base.
 */
using System;

using DrabeTix;

namespace DalmeVia.Common
{
  [Serializable]
  public class PortugueseQRCodePractice : Practice
  {
    public PortugueseQRCodePractice() { canART = false; }
    public PortugueseQRCodePractice(string name, string id, string group) : base(name, id, group, false) { }
  }
}
