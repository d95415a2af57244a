/*
 * Practice subtype: the default constructor sets canART false, and the named one passes false to
 * base.
 */
using System;

namespace DalmeVia.Common
{
  [Serializable]
  public class SystemPractice : Practice
  {
    public SystemPractice()
    {
      this.canART = false;
    }

    public SystemPractice(string name, string id, string group) : base(name, id, group, false)
    {
    }
  }
}
