/*
 * Practice subtype: the default constructor sets canART false; the named one passes false to base.
 */
using DrabeTix;

namespace DalmeVia.Common
{
  public class PortugueseQRCodeATCUDPractice : Practice
  {
    public PortugueseQRCodeATCUDPractice() { canART = false; }
    public PortugueseQRCodeATCUDPractice(string name, string id, string group) : base(name, id, group, false) { }
  }
}
