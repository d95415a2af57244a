/*
 * Practice subtype whose two constructors both set canART and canFixART to false, the named one
 * after running the base constructor.
 */
using System;

namespace DalmeVia.Common
{

  [Serializable]
  public class KeyInPractice : Practice
  {
    public KeyInPractice()
    {
      canART = false;
      canFixART = false;
    }

    public KeyInPractice(string name, string id, string group)
      : base(name, id, group)
    {
      canART = false;
      canFixART = false;
    }

  }
}
