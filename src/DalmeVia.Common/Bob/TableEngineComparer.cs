/*
 * Orders engines for voting: higher Quality first; on a tie, the engine with at least twice the
 * other's normalizable lines, then lower DefaultPreference, then Name.
 */
namespace Bob
{
  using System;
  using System.Collections.Generic;

  public class TableEngineComparer : IComparer<TableEngine>
  {
    public int Compare(TableEngine a, TableEngine b)
    {
      int compare = b.Quality.CompareTo(a.Quality);

      if (compare == 0)
      {
        // Without this guard two zero counts would satisfy 0 >= 0 and always return -1; with 3
        // against 2 neither doubles, so the tie falls through.
        if (a.NumNormalizableLines > 0 || b.NumNormalizableLines > 0)
        {
          if (a.NumNormalizableLines >= 2 * b.NumNormalizableLines)
            compare = -1;
          else if (b.NumNormalizableLines >= 2 * a.NumNormalizableLines)
            compare = 1;
        }

        if (compare == 0)
        {
          compare = a.DefaultPreference.CompareTo(b.DefaultPreference);

          if (compare == 0)
          {
            compare = a.Name.CompareTo(b.Name);
          }
        }
      }

      return compare;
    }
  }
}
