/*
 * Practice subtype whose default constructor sets canART false; the named one passes false to
 * base.
 */
using System;

using DrabeTix;

namespace DalmeVia.Common
{
  [Serializable]
  public class SwissQRCodePractice : Practice
  {
    public SwissQRCodePractice() { canART = false; }
    public SwissQRCodePractice(string name, string id, string group) : base(name, id, group, false) { }
  }
}
