/*
 * Practice subtype: the default constructor clears canART; the named one passes false to base.
 */
using DrabeTix;

namespace DalmeVia.Common
{
  public class SwissQRCodeIBANPractice : Practice
  {
    public SwissQRCodeIBANPractice() { canART = false; }
    public SwissQRCodeIBANPractice(string name, string id, string group) : base(name, id, group, false) { }
  }
}
