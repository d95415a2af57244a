/*
 * Practice subtype adding a settable NoPOCheck flag; the parameterless constructor sets canART
 * false, and the named one only calls base.
 */
using System;

namespace DalmeVia.Common
{
  [Serializable]
  public class ListDNPractice : Practice
  {
    public bool NoPOCheck { get; set; }

    public ListDNPractice() : base() 
    {
      canART = false;
    }

    public ListDNPractice(string name, string id, string group)
      : base(name, id, group, false)
    {
    }
  }
}
