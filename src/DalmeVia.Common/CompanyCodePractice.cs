/*
 * Practice subtype with canART false, set directly by the parameterless constructor and passed as
 * false to the base by the named one.
 */
using System;

namespace DalmeVia.Common
{

  [Serializable]
  public class CompanyCodePractice : Practice, ICloneable
  {
    public CompanyCodePractice()
    {
      canART = false;
    }

    public CompanyCodePractice(string name, string id, string group)
      : base(name, id, group, false)
    {
    }

	}
}
