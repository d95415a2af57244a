/*
 * Practice subtype; the parameterless constructor sets canART false, while the named one only
 * forwards its arguments and false to base.
 */
using System;

namespace DalmeVia.Common
{
  [Serializable]
  public class CompanyCodePractice : Practice
  {
    public CompanyCodePractice() : base() {
       canART = false;
    }
    public CompanyCodePractice(string name, string id, string group) : base(name, id, group, false) 
    {
    }
  }
}
