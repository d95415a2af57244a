/*
 * Holds the serializable header attributes of an ACT behind plain get/set properties, including
 * document and modification counts, the connection string, the classifier mode and a hash of text
 * transformations. Equals compares these field by field and writes the first mismatch to the class
 * tracer. A negative count on the other header matches any value. DBName and WarningText take no
 * part in the comparison.
 */
using System;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Act.Engine {

  [Serializable]
  public class ActHeader
  {
    /// <summary>
    /// Shared by all instances; Equals uses it to log at fine level which attribute made two
    /// headers differ.
    /// </summary>
    private static readonly ITrace trace = TraceManager.GetTracer(typeof(ActHeader));

    // ACT header attributes
    private int noOfDocuments;
    private int modificationCount;
    private int stopReadingAfterPage = 1;
    private string DBName_;
    private string connectionString;
    /// <summary>
    /// Starts as an empty string rather than null.
    /// </summary>
    private string warningText = "";
    private ClassifierMode classifierMode;
    private bool tuned;
    private int textTransformationsHash;

    public ActHeader() { }

    public int NoOfDocuments {
      get { return noOfDocuments; }
      set { noOfDocuments = value; }
    }

    public int ModificationCount {
      get { return modificationCount; }
      set { modificationCount = value; }
    }

    public int StopReadingAfterPage {
      get { return stopReadingAfterPage; }
      set { stopReadingAfterPage = value; }
    }

    public string DBName {
      get { return DBName_; }
      set { DBName_ = value; }
    }

    public string ConnectionString {
      get { return connectionString; }
      set { connectionString = value; }
    }

    public ClassifierMode ClassifierMode {
      get { return classifierMode; }
      set { classifierMode = value; }
    }

    public bool Tuned {
      get { return tuned; }
      set { tuned = value; }
    }

    public string WarningText {
      get { return warningText; }
      set { warningText = value; }
    }

    public int TextTransformationsHash {
      get { return textTransformationsHash; }
      set { textTransformationsHash = value; }
    }

    // Equality - depends on database
    public override bool Equals(object obj) {
      // Any object that is not an ActHeader, including null, is unequal.
      ActHeader otherHeaderSet = obj as ActHeader;
      if (otherHeaderSet == null) {
        return false;
      }
      // A negative count on the other header is overwritten with this header's value before
      // comparing, so it always passes the check below; other -1 against this 5 sets other to 5
      // and matches. The argument object itself is changed by this.
      if (otherHeaderSet.ModificationCount < 0) {
        otherHeaderSet.ModificationCount = this.ModificationCount;
      }
      if (otherHeaderSet.NoOfDocuments < 0) {
        otherHeaderSet.NoOfDocuments = this.NoOfDocuments;
      }

      if (otherHeaderSet.ModificationCount != ModificationCount) {
        trace.WriteFine("ModificationCount " + otherHeaderSet.ModificationCount.ToString() +
                        " != " + ModificationCount.ToString());
        return false;
      }
      if (otherHeaderSet.NoOfDocuments != NoOfDocuments) {
        trace.WriteFine("NoOfDocuments " + otherHeaderSet.NoOfDocuments.ToString() +
                        " != " + NoOfDocuments.ToString());
        return false;
      }
      // String != compares by value, so two null connection strings count as equal.
      if (otherHeaderSet.ConnectionString != ConnectionString) {
        trace.WriteFine("ConnectionString " + otherHeaderSet.ConnectionString +
                        " != " + ConnectionString);
        return false;
      }
      if (otherHeaderSet.StopReadingAfterPage != StopReadingAfterPage) {
        trace.WriteFine("StopReadingAfterPage " + otherHeaderSet.StopReadingAfterPage.ToString() +
                        " != " + StopReadingAfterPage.ToString());
        return false;
      }
      if (otherHeaderSet.ClassifierMode != this.ClassifierMode) {
        trace.WriteFine("ClassifierMode " + otherHeaderSet.ClassifierMode.ToString() +
                        " != " + ClassifierMode.ToString());
        return false;
      }
      if (otherHeaderSet.Tuned != Tuned) {
        trace.WriteFine("Tuned " + otherHeaderSet.Tuned.ToString() + " != " +
                        Tuned.ToString());
        return false;
      }
      if (otherHeaderSet.TextTransformationsHash != TextTransformationsHash) {
        trace.WriteFine("TextTransformationsHash " + otherHeaderSet.TextTransformationsHash.ToString() +
                        " != " + TextTransformationsHash.ToString());
        return false;
      }
      return true;
    }

    /// <summary>
    /// Returns the object's reference-based hash and does not use the fields Equals compares.
    /// </summary>
    public override int GetHashCode() {
      return base.GetHashCode();
    }
  }
}
