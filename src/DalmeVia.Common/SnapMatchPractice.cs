/*
 * A serializable Practice subtype with canART off that stores an integer ColumnConfidence. Its
 * named constructor calls the three-argument base constructor.
 */
using System;

namespace DalmeVia.Common;

[Serializable]
public class SnapMatchPractice : Practice
{
  public SnapMatchPractice() => canART = false;

  public SnapMatchPractice(string name, string id, string @group, int columnConfidence)
    : base(name, id, group)
  {
    ColumnConfidence = columnConfidence;
    canART = false;
  }

  public int ColumnConfidence { get; set; }
}
