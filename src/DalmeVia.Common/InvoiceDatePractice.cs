/*
 * A serializable Practice subtype that holds a date window twice: as day offsets (default -363 to
 * 0) and as absolute dates, each bound with a relative flag.
 */
using System;

namespace DalmeVia.Common;

[Serializable]
public class InvoiceDatePractice : Practice
{
  public int DaysUpperLimit { get; set; }

  public bool LowerRelative { get; set; } = true;

  public bool UpperRelative { get; set; } = true;

  public int DaysLowerLimit { get; set; } = -363;

  /// <summary>
  /// Evaluated once per instance when it is built, so the default window ends 363 days before the
  /// object's creation time.
  /// </summary>
  public DateTime DateLowerLimit { get; set; } =
    DateTime.Now.Subtract(TimeSpan.FromDays(363.0));

  public DateTime DateUpperLimit { get; set; } = DateTime.Now;

  public InvoiceDatePractice() => canART = true;

  public InvoiceDatePractice(string name, string id, string @group)
    : base(name, id, group, true)
  {
  }
}
