/*
 * Specialises InvoiceDatePractice: both constructors run the base constructor first and then set
 * canART false, UseART true and canFixART true, replacing whatever the base set.
 */
using System;

namespace DalmeVia.Common
{
  [Serializable]
  public class ArtDatePractice : InvoiceDatePractice
  {
    public ArtDatePractice() : base()
    {
      this.canART = false;
      this.UseART = true;
      this.canFixART = true;
    }

    public ArtDatePractice(string name, string id, string group) : base(name, id, group)
    {
      this.canART = false;
      this.UseART = true;
      this.canFixART = true;
    }
  }
}
