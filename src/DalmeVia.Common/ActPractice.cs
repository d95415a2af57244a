/*
 * Practice subtype whose two constructors both leave canART set to false after the base
 * constructor has run.
 */
using System;

namespace DalmeVia.Common
{
  [Serializable]
  public class ActPractice : Practice
  {
    public ActPractice() : base()
    {
      this.canART = false;
    }

    public ActPractice(string name, string id, string group) : base(name, id, group)
    {
      this.canART = false;
    }
  }
}
