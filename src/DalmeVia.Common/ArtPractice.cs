/*
 * Practice subtype with canART false and canFixART true; the parameterless constructor reaches the
 * base constructor implicitly, the other passes name, id and group on.
 */
using System;

namespace DalmeVia.Common
{

  [Serializable]
  public class ArtPractice : Practice
  {
    public ArtPractice()
    {
      canART = false;
      canFixART = true;
    }

    public ArtPractice(string name, string id, string group)
      : base(name, id, group)
    {
      canART = false;
      canFixART = true;
    }

  }
}
