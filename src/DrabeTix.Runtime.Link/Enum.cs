using System.Collections.Generic;
using DrabeTix.Data.Xml;

namespace DrabeTix.Runtime.Link
{
  /// <summary>
  /// Tells extraction work items apart from validation ones when fetching activities.
  /// </summary>
  public enum ActivityName
  {
    Extraction,
    Validation,
    // Documents that the SAP link's cloud activity puts into the archive.
    ARCHIVE_PUT
  }

  public enum DocumentPart
  {
    Global,
    Header,
    Item,
    Annotation, 
    Alternative,
    List,
    // The line item arrays and their items, as the SAP link's results name them.
    LineItemArray,
    LineItemArrayItem
  }

  public enum GlobalFieldName
  {
    Status,
    ErrorCode,
    ErrorDetails
  }

  public enum GlobalStatusFieldValue
  {
    Ok, Cancel, Error
  };

  /// <summary>
  /// The numbers start at 1, so zero is not a member. Keep existing values fixed when adding new
  /// ones.
  /// </summary>
  public enum GlobalErrorCodeFieldValue
  {
    RecognitionServiceBroken = 1,
    EmptyImage = 2,
    UnknownImageFormat = 3,
    LicenseError = 4,
    ArchiveNotAccessible = 5,
    OtherError = 6
  };

  public enum RowsAcknowledge
  {
    RowsPackageOk,
    LastRowsPackageOk,
    RowsPackageError
  }

}
