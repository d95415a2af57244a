/*
 * Practice subtype: the default constructor sets canART false, and the named constructor passes
 * false to base.
 */
using DrabeTix;

namespace DalmeVia.Common
{
  public class SwissQRCodeBillInformationPractice : Practice
  {
    public SwissQRCodeBillInformationPractice() { canART = false; }
    public SwissQRCodeBillInformationPractice(string name, string id, string group) : base(name, id, group, false) { }
  }
}
