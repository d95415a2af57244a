/*
 * Holds recognition flags and a count of index fields; every constructor funnels through Init, so
 * all five fields are set in one place.
 */
namespace DrabeTix.Modules.Recognition
{
   public class RecognizedLicenseFeatures
   {
      /// <summary>
      /// Fields are public and writable, so callers can change them directly after construction.
      /// </summary>
      public bool usedAsian;
      public bool hasClassified;
      public int numIndexFields;
      public bool hasHandPrinted;
      public bool hasBarcode2D;

      /// <summary>
      /// Starts with every flag false and numIndexFields at zero.
      /// </summary>
      public RecognizedLicenseFeatures()
      {
         Init( false, false, 0, false, false );
      }

      public RecognizedLicenseFeatures( bool usedAsian )
      {
         Init( usedAsian, false, 0, false, false );
      }

      /// <summary>
      /// Omits usedAsian, which Init therefore sets to false.
      /// </summary>
      public RecognizedLicenseFeatures( bool hasClassified, int numIndexFields, bool hasHandPrinted, bool hasBarcode2D )
      {
         Init( false, hasClassified, numIndexFields, hasHandPrinted, hasBarcode2D );
      }

      public RecognizedLicenseFeatures( bool usedAsian, bool hasClassified, int numIndexFields, bool hasHandPrinted, bool hasBarcode2D )
      {
         Init( usedAsian,
               hasClassified,
               numIndexFields,
               hasHandPrinted,
               hasBarcode2D );
      }

      /// <summary>
      /// Overwrites all five fields, so a later call replaces earlier values; numIndexFields is
      /// stored unchecked, negatives included.
      /// </summary>
      public void Init( bool usedAsian, bool hasClassified, int numIndexFields, bool hasHandPrinted, bool hasBarcode2D )
      {
         this.usedAsian = usedAsian;
         this.hasClassified = hasClassified;
         this.numIndexFields = numIndexFields;
         this.hasHandPrinted = hasHandPrinted;
         this.hasBarcode2D = hasBarcode2D;
      }
   }
}
