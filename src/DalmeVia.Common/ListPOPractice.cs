/*
 * Practice subtype; the parameterless constructor sets canART false, the named one passes its
 * arguments and false to base.
 */
using System;

namespace DalmeVia.Common
{
  [Serializable]
  public class ListPOPractice : Practice
  {
    public ListPOPractice() : base() 
    {
      canART = false;
    }

    public ListPOPractice(string name, string id, string group)
      : base(name, id, group, false) {}  
    }
  }
