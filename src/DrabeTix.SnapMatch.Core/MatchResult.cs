/*
 * Holds one match hit (the record found by name or index, its confidence, zone, per-cell results
 * and features collection index) and defines how hits sort. CompareTo puts higher confidence first
 * and breaks ties by lower record index, so a sorted list starts with the best hit. CopyFrom moves
 * every field of an ExtendedMatchResult into this plain result, and the matching constructor uses
 * it.
 */
using System;
using System.Collections.Generic;

namespace DrabeTix.SnapMatch.Core
{
  /// <summary>
  /// one match result
  /// </summary>
  public class MatchResult : IComparable<MatchResult>
  {
    #region constructor
    /// <summary>
    /// default constructor
    /// </summary>
    public MatchResult()
    {
      // nothing to do
    }

    /// <summary>
    /// constructor with parameters
    /// </summary>
    public MatchResult(string recordName, double confidence)
    {
      // Only the name is set here. RecordIndex stays 0, and the zone, cell results and parts sum
      // keep their defaults.
      this.recordName = recordName;
      this.confidence = confidence;
    }



    /// <summary>
    /// constructor with parameters
    /// </summary>
    public MatchResult(int recordIndex, double confidence)
    {
      // Only the index is set here. recordName stays null, so ToString shows an empty name.
      this.recordIndex = recordIndex;
      this.confidence = confidence;
    }



    /// <summary>
    /// Matchresult by extendedMatchres
    /// </summary>
    public MatchResult(ExtendedMatchResult extendedMatchRes)
    {
      // A null argument throws NullReferenceException inside CopyFrom, because CopyFrom reads the
      // argument's properties without a check.
      this.CopyFrom(extendedMatchRes);
    }
    #endregion constructor

    /// <summary>
    /// record Name Property
    /// </summary>
    public string RecordName
    {
      get
      {
        return recordName;
      }
      set
      {
        recordName = value;
      }
    }

    /// <summary>
    /// record Index Property
    /// </summary>
    public int RecordIndex
    {
      get
      {
        return recordIndex;
      }
      set
      {
        recordIndex = value;
      }
    }


    /// <summary>
    /// confidence Property
    /// </summary>
    public double Confidence
    {
      get
      {
        return confidence;
      }
      set
      {
        confidence = value;
      }
    }

    public double ConfidencePartsSum
    {
      get
      {
        return confidencePartsSum;
      }
      set
      {
        confidencePartsSum = value;
      }
    }

    /// <summary>
    /// zone Property
    /// </summary>
    public Zone Zone
    {
      get
      {
        return zone;
      }
      set
      {
        zone = value;
      }

    }

    /// <summary>
    /// property
    /// </summary>
    public List<MatchCellResult> MatchCellResults
    {
      get
      {
        return matchCellResults;
      }
      set
      {
        matchCellResults = value;
      }

    }

    /// <summary>
    /// property
    /// </summary>
    public int FeaturesCollectionIndex
    {
      get
      {
        return featuresCollectionIndex;
      }
      set
      {
        featuresCollectionIndex = value;
      }
    }

    #region IComparable<MatchResult> Member
    /// <summary>
    /// implementing the compare to function
    /// </summary>
    public int CompareTo(MatchResult other)
    {
      if (other == null)
        throw new ArgumentNullException("other");

      // Negating the comparison sorts by descending confidence. For example, 0.9 against 0.7 gives
      // -(1) = -1, so the 0.9 result comes first. double.CompareTo ranks NaN below every number,
      // so after negation a NaN confidence sorts last.
      int c = -this.confidence.CompareTo(other.Confidence);
      if (c != 0)
        return c;

      // Equal confidences fall back to ascending record index, so record 3 comes before record 5.
      // This gives a fixed order between results with the same confidence.
      return this.recordIndex.CompareTo(other.recordIndex);
    }
    #endregion IComparable<MatchResult> Member

    #region further methods
    /// <summary>
    /// representation string
    /// </summary>
    public override string ToString()
    {
      // Only the name and confidence appear here. ExtendedMatchResult adds its feature
      // constellation to this text.
      return String.Format("name {0} conf {1}", recordName, confidence);
    }
    /// <summary>
    /// Copy from EMR to Matchresult
    /// </summary>
    public void CopyFrom(ExtendedMatchResult extendedMatchRes)
    {
      this.RecordName              = extendedMatchRes.RecordName;
      this.RecordIndex             = extendedMatchRes.RecordIndex;
      this.Confidence              = extendedMatchRes.Confidence;
      this.ConfidencePartsSum      = extendedMatchRes.ConfidencePartsSum;
			this.Zone                    = extendedMatchRes.Zone;
      // Only the list reference is assigned, so both results share the same List object, and
      // changes made through one are seen through the other.
      this.MatchCellResults        = extendedMatchRes.MatchCellResults;
      this.FeaturesCollectionIndex = extendedMatchRes.FeaturesCollectionIndex;
    }
    #endregion further methods

    #region privates
    private string recordName;
    private int recordIndex;
    private double confidence;
    private double confidencePartsSum;
    private Zone zone;
    private List<MatchCellResult> matchCellResults;
    private int featuresCollectionIndex;
    #endregion
  }
}
