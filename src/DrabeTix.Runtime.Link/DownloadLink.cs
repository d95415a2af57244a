using System;
using System.Data;
using DrabeTix.Runtime.Link.Properties;

namespace DrabeTix.Runtime.Link {

    /// <summary>
    /// Wraps the configured ICustomLink for the package-based vendor and purchase-order downloads.
    /// Every call is traced, and a failure is rethrown with a resource message that keeps the inner
    /// exception.
    /// </summary>
    public class DownloadLink {

        private ICustomLink customLink;
        private LinkConfiguration config;
        private Tracer trace = new Tracer(typeof(DownloadLink));

        public DownloadLink(LinkConfiguration config) {
            if (config == null) {
                throw new ArgumentNullException("config");
            }
            // The concrete link is built once per instance from the custom link configuration; all
            // calls below go through it.
            customLink = LinkFactory.CreateNewLink(config.CustomLinkConfiguration);
            this.config = config;
        }

        /// <summary>
        /// Called before the first GetNextRows_DownloadVendors of a run.
        /// </summary>
        public void Start_DownloadVendors() {
            try {
                trace.Enter();
                customLink.Start_DownloadVendors();
                trace.Leave();
            }
            catch (Exception e) {
                throw trace.Write(new Exception(Resources.UnableToStartTheVendorsDownload + " " + e.Message, e));
            }
        }

        /// <summary>
        /// <p> 
        /// Should return <b>0</b> if the download is complete in retrospective.
        /// </p>
        /// <p> 
        /// This method should throw an exception if any unexpected error occures.
        /// </p>
        /// <p>
        /// Fetch the next <code>VendorTable</code> after <code>lastUpdate</code> in chronological order.
        /// The systemCompanyCodes parameter can be used to limit rows to one CompanyCode of one SAP-System.
        /// If an array of <code>length = 0</code> is given, all Vendors of all systems and companies
        /// must be returned. Returned rows should be ordered by <code>UpdateMarker</code> (ascending).
        /// </p>
        /// </summary>
        public decimal GetNextRows_DownloadVendors(decimal lastUpdate, SystemCompanyCode[] systemCompanyCodes, out Boolean isLastDownloadPackage, out DataTable vendorTable) {
            // A null filter becomes an empty array, which asks for every system and company code;
            // the custom link never receives null.
            try {
                if (systemCompanyCodes == null) {
                    systemCompanyCodes = new SystemCompanyCode[0];
                }
                trace.Enter("LastUpdate = " + lastUpdate, "Count CompanyCodes = " + systemCompanyCodes.Length);
                // The returned marker replaces lastUpdate and is passed into the next call, so
                // packages continue from where the previous one ended.
                lastUpdate = customLink.GetNextRows_DownloadVendors(lastUpdate, systemCompanyCodes, out isLastDownloadPackage, out vendorTable);
                return trace.Leave(lastUpdate, "LastUpdate=" + lastUpdate + " IsComplete=" + isLastDownloadPackage);
            }
            catch (Exception e) {
                throw trace.Write(new Exception(Resources.UnableToGetNextRowsForTheVendorsDownload + " " + e.Message, e));
            }
        }

        /// <summary>
        /// Each package received must be confirmed or rejected before the next one is fetched. The
        /// flag picks the final acknowledgement when this package was the last.
        /// </summary>
        public void ApproveRows_DownloadVendors(Boolean isLastRowsPackage) {
            try {
                trace.Enter();
                RowsAcknowledge ack = isLastRowsPackage ? RowsAcknowledge.LastRowsPackageOk : RowsAcknowledge.RowsPackageOk;
                customLink.AcknowledgeRows_DownloadVendors(ack);
                trace.Leave();
            }
            catch (Exception e) {
                throw trace.Write(new Exception(Resources.UnableToApproveRowsOfTheVendorsDownload + " " + e.Message, e));
            }
        }

        /// <summary>
        /// The exception is only traced through the caller; the custom link receives just
        /// RowsPackageError.
        /// </summary>
        public void RejectRows_DownloadVendors(Exception ex) {
            try {
                trace.Enter();
                customLink.AcknowledgeRows_DownloadVendors(RowsAcknowledge.RowsPackageError);
                trace.Leave();
            }
            catch (Exception e) {
                throw trace.Write(new Exception(Resources.UnableToRejectRowsOfTheVendorsDownload + " " + e.Message, e));
            }
        }

        /// <summary>
        /// Called before the first GetNextRows_DownloadPurchaseOrders of a run.
        /// </summary>
        public void Start_DownloadPurchaseOrders() {
            try {
                trace.Enter();
                customLink.Start_DownloadPurchaseOrders();
                trace.Leave();
            }
            catch (Exception e) {
                throw trace.Write(new Exception(Resources.UnableToStartThePurchaseOrdersDownload + " " + e.Message, e));
            }
        }

        /// <summary>
        /// <p> 
        /// Should return <b>0</b> if the download is complete in retrospective.
        /// </p>
        /// <p> 
        /// This method should throw an exception if any unexpected error occures.
        /// </p>
        /// <p>
        /// Fetch the next <code>POHeaderTable</code> & <code>POItemTable</code> after <code>lastUpdate</code> in chronological order.
        /// The <code>systemCompanyCodes</code> parameter can be used to limit rows to one CompanyCode of one SAP-System.
        /// If an empty array (i.e. of <code>length = 0</code>) is given, all POs of all systems and ompanies
        /// must be returned. The POItems should be returned separately if and only if <code>includePOItems = false</code>, 
        /// otherwise <code>poItemTable</code> should be <code>null</code>.
        /// Returned rows should be ordered by <code>UpdateMarker</code> (ascending).
        /// </p>
        /// </summary>
        public decimal GetNextRows_DownloadPurchaseOrders(decimal lastUpdate, SystemCompanyCode[] systemCompanyCodes, Boolean includeOrderItems, out Boolean isLastDownloadPackage, out DataTable poHeadTable, out DataTable poItemTable) {
            try {
                // As for vendors, a null filter is turned into an empty array that means all
                // systems and company codes.
                if (systemCompanyCodes == null) {
                    systemCompanyCodes = new SystemCompanyCode[0];
                }
                trace.Enter("LastUpdate = " + lastUpdate, "Count CompanyCodes = " + systemCompanyCodes.Length, "Include OrderItems = " + includeOrderItems);
                // Headers and items come back in separate tables; includeOrderItems is passed
                // through unchanged, so the custom link decides whether poItemTable is filled.
                lastUpdate = customLink.GetNextRows_DownloadPurchaseOrders(lastUpdate, systemCompanyCodes, includeOrderItems, out isLastDownloadPackage, out poHeadTable, out poItemTable);
                return trace.Leave(lastUpdate, "LastUpdate=" + lastUpdate + " IsComplete=" + isLastDownloadPackage);
            }
            catch (Exception e) {
                throw trace.Write(new Exception(Resources.UnableToGetNextRowsForThePurchaseOrdersDownload + " " + e.Message, e));
            }
        }

        /// <summary>
        /// Same confirm rule as for vendors, applied to the purchase-order package just received.
        /// </summary>
        public void ApproveRows_DownloadPurchaseOrders(Boolean isLastRowsPackage) {
            try {
                trace.Enter();
                RowsAcknowledge ack = isLastRowsPackage ? RowsAcknowledge.LastRowsPackageOk : RowsAcknowledge.RowsPackageOk;
                customLink.AcknowledgeRows_DownloadPurchaseOrders(ack);
                trace.Leave();
            }
            catch (Exception e) {
                throw trace.Write(new Exception(Resources.UnableToApproveRowsOfThePurchaseOrdersDownload + " " + e.Message, e));
            }
        }

        /// <summary>
        /// Rejects the current purchase-order package; the exception argument is not forwarded.
        /// </summary>
        public void RejectRows_DownloadPurchaseOrders(Exception ex) {
            try {
                trace.Enter();
                customLink.AcknowledgeRows_DownloadPurchaseOrders(RowsAcknowledge.RowsPackageError);
                trace.Leave();
            }
            catch (Exception e) {
                throw trace.Write(new Exception(Resources.UnableToRejectRowsOfThePurchaseOrdersDownload + " " + e.Message, e));
            }
        }
    }
}
