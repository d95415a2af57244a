/*
 * Practice subtype: the parameterless constructor sets canART false; the named one passes false to
 * base.
 */
using DrabeTix;

namespace DalmeVia.Common
{
  public class SwissQRCodeReferencePractice : Practice
  {
    public SwissQRCodeReferencePractice() { canART = false; }
    public SwissQRCodeReferencePractice(string name, string id, string group) : base(name, id, group, false) { }
  }
}
