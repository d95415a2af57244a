using System;
using System.Collections.Generic;

namespace DrabeTix.Act.Engine
{
  /// <summary>
  /// Carries the ids of inserted, updated and deleted documents; callers fill the lists through the
  /// getters.
  /// </summary>
  public class DataChangedEventArgs: EventArgs
  {
    private List<int> insertedDocumentIDs = new List<int>();
    private List<int> updatedDocumentIDs = new List<int>();
    private List<int> deletedDocumentIDs = new List<int>();

    /// <summary>
    /// Initializes a new instance of the <see cref="DataChangedEventArgs"/> class
    /// indicating that up to now there was no data read.
    /// The Count of the recordsChangedItems parameters is zero.
    /// </summary>
    public DataChangedEventArgs() {
    }

    public List<int> InsertedDocumentIDs {
      get { return insertedDocumentIDs; }
    }

    public List<int> UpdatedDocumentIDs {
      get { return updatedDocumentIDs; }
    }

    public List<int> DeletedDocumentIDs {
      get { return deletedDocumentIDs; }
    }
  }
}
