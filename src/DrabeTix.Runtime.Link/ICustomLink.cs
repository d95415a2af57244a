/*
 * Declares the operations a custom link offers. It hands out activities by activity name and
 * document types, or by profile id, and rebuilds an activity from a serialized string. It also
 * exchanges learning data, stores and fetches applications, downloads vendors and purchase orders
 * in packages, and runs lookups.
 */
using System.Collections.Generic;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime.Base;
using DrabeTix.Diagnostics.Tracing;
using System.IO;
using System.Data;

namespace DrabeTix.Runtime.Link
{
  public interface ICustomLink
  {
    /// <summary>
    /// maxCount caps how many activities one call returns; the overload below adds a bool flag.
    /// </summary>
    ICustomActivity[] GetActivities(ActivityName activtyName, string[] documentTypes, int maxCount);
    ICustomActivity[] GetActivities(ActivityName activtyName, string[] documentTypes, int maxCount, bool idf);
    ICustomActivity GetActivities(string profileId);
    ICustomActivity DeserializeActivity(string serialized);
    ICustomResultDocument[] GetResultDocumentsForLearning(string[] documentTypes, int maxDocuments);
    ICustomActivity[] GetLActivities(string[] documentTypes, int maxDocuments);
    void ReturnTrainingData(string documentId, ResultField[] resultFields);
    ApplicationInfo[] GetApplicationVersions();
    void StoreApplication(string applicationName, string applicationLabel, string[] doctypes, Stream applicationData);
    Stream FetchApplication(string applicationName, ApplicationType type);
    CloudProfileData FetchApplication(string profileID);
    //Downloads
    void Start_DownloadVendors();
    /// <summary>
    /// Vendor download is split into packages: Start_DownloadVendors, then
    /// GetNextRows_DownloadVendors, then AcknowledgeRows_DownloadVendors with a RowsAcknowledge
    /// value. The out flag marks the final package, and the returned decimal sits alongside the
    /// lastUpdate input.
    /// </summary>
    decimal GetNextRows_DownloadVendors(decimal lastUpdate, SystemCompanyCode[] systemCompanyCodes, out bool isLastDownloadPackage, out DataTable vendorTable);
    void AcknowledgeRows_DownloadVendors(RowsAcknowledge ack);
    /// <summary>
    /// The query and vendors tables pass by ref, so the call can replace either one. The out
    /// parameters report the hit count and whether the search finished within maxhits.
    /// </summary>
    bool VendorSearch(int maxhits, bool caseSensitive, out int count, out bool complete, ref DataTable query, ref DataTable vendors);
    bool GetLookupTable(string lookupId, int maxhits, bool caseSensitive, out int count, out bool complete, ref DataTable query, ref DataTable hitparade, int regid, string lookupfield, Dictionary<string, string> valfields);
    int GetActivitiesCount(string[] documentTypes);
    int GetActivitiesCount(string profileId);
    void Start_DownloadPurchaseOrders();
    decimal GetNextRows_DownloadPurchaseOrders(decimal lastUpdate, SystemCompanyCode[] systemCompanyCodes, bool includeOrderItems, out bool isLastDownloadPackage, out DataTable poHeadTable, out DataTable poItemTable);
    void AcknowledgeRows_DownloadPurchaseOrders(RowsAcknowledge ack);
    bool AdHocInstalled { get; }
    DataSet GetImagesOrFullText(string regId, bool getImage, bool getFulltext, int piPage, int piOffset);
    void KeepDocumetAlive(string regId, string timeout);
    bool CheckDocumentAliveApi();
  }
}
