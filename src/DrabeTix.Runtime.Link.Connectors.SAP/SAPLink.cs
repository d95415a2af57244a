using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using SAP.Middleware.Connector;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime.Base;
using DrabeTix.Runtime.Link;
using DrabeTix.Runtime.Link.Connectors.SAP.Properties;
using System.Security.Cryptography;
using System.Globalization;
using SAPConnectStringHelper = DrabeTix.Runtime.Link.Connectors.SAP.SAPConnectionStringHelper;

namespace DrabeTix.Runtime.Link.Connectors.SAP {

    /// <summary>
    /// Integrates the SAP Link implementation.
    /// </summary>
    public class SAPLink : ICustomLink {

        #region variables

        /// <summary>
        /// Field name in application config tables.
        /// </summary>
        private const string column_appname = "appl_name";

        /// <summary>
        /// Field name in application config tables.
        /// </summary>
        private const string column_appversion = "version";

        /// <summary>
        /// Field name in application config tables.
        /// </summary>
        private const string column_appdescription = "description";
        
        /// <summary>
        /// Field name in application config tables.
        /// </summary>
        private const string column_appconfiglineno = "appl_line_num";
        
        /// <summary>
        /// Field name in application config tables.
        /// </summary>
        private const string column_appconfiglinelength = "config_llen";

        /// <summary>
        /// Field name in application config tables.
        /// </summary>
        private const string column_appconfigline = "config_line";

        /// <summary>
        /// Field name in activity tables.
        /// </summary>
        private const string column_docid = "docid";

        /// <summary>
        /// Field name in activity tables.
        /// </summary>
        private const string column_docpart = "docpart";

        /// <summary>
        /// Field name in activity tables.
        /// </summary>
        private const string column_retrynr = "retry_no";

        /// <summary>
        /// Field name in activity tables.
        /// </summary>
        private const string column_fieldpath = "fieldinfo";

        /// <summary>
        /// Field name in activity tables.
        /// </summary>
        private const string column_fieldname = "extfield";

        /// <summary>
        /// Field name in activity tables.
        /// </summary>
        private const string column_fieldindex = "extindex";

        /// <summary>
        /// Field name in activity tables.
        /// </summary>
        private const string column_fieldvalue = "extvalue";

        /// <summary>
        /// Field name in activity tables.
        /// </summary>
        private const string column_fieldzone = "fieldzone";

        /// <summary>
        /// Field name in activity tables.
        /// </summary>
        private const string column_fieldstate = "fieldstate";

        /// <summary>
        /// Field name in activity tables.
        /// </summary>
        private const string column_image_url = "image_url";

        /// <summary>
        /// Field name in activity tables.
        /// </summary>
        private const string column_image_doctype = "image_doctype";

        /// <summary>
        /// Field name in activity tables.
        /// </summary>
        private const string column_ocrdoc_url = "doc_url";

        /// <summary>
        /// Field name in activity tables.
        /// </summary>
        private const string column_ocrdoc_doctype = "doc_doctype";

        /// <summary>
        /// Field name in download Ly tables.
        /// </summary>
        private const string column_download_logicalsystem = "logsys";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_download_companycode = "bukrs";

        /// <summary>
        /// Field name in download Ly tables.
        /// </summary>
        private const string column_vendor_system = "system";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_vendor_companycode = "companycode";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_vendor_vendorid = "vendorid";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_vendor_company = "company";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_vendor_company1 = "company1";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_vendor_street = "street";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_vendor_state = "state";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_vendor_zip = "zip";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_vendor_cityname = "cityname";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_vendor_pobox = "pobox";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_vendor_zip1 = "zip1";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_vendor_country = "country";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_vendor_phone = "phone";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_vendor_fax = "fax";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_vendor_bankcountry = "bankcountry";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_vendor_banknr = "banknumber";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_vendor_bankaccount = "bankaccount";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_vendor_bankname = "bankname";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_vendor_esrnr = "esrnr";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_vendor_vatid = "vatid";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_vendor_vatid1 = "vatid1";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_vendor_vatid2 = "vatid2";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_vendor_vatid3 = "vatid3";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_vendor_vatid4 = "vatid4";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_vendor_vatid5 = "vatid5";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_vendor_email = "email";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_vendor_www = "www";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_vendor_iban = "iban";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_vendor_swift = "swift";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_vendor_blacklist = "blacklist";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_vendor_reserve1 = "reserve1";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_vendor_reserve2 = "reserve2";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_vendor_custom1 = "custom1";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_vendor_custom2 = "custom2";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_pohead_system = "system";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_pohead_orderid = "orderid";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_pohead_vendorid = "vendorid";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_pohead_companycode = "companycode";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_pohead_deliverynote = "delivery";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_pohead_deliverydate = "deliverydate";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_pohead_currency = "currency";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_pohead_reserve1 = "reserve1";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_pohead_reserve2 = "reserve2";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_pohead_custom1 = "custom1";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_pohead_custom2 = "custom2";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_poitem_system = "system";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_poitem_orderid = "orderid";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_poitem_position = "position";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_poitem_itemtype = "itemtype";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_poitem_delivery = "delivery";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_poitem_amount = "amount";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_poitem_condition = "condition";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_poitem_description = "description";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_poitem_quantity = "quantity";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_poitem_unitprice = "unitprice";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_poitem_unit = "unit";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_poitem_reserve1 = "reserve1";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_poitem_reserve2 = "reserve2";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_poitem_custom1 = "custom1";

        /// <summary>
        /// Field name in download Ly  tables.
        /// </summary>
        private const string column_poitem_custom2 = "custom2";

        /// <summary>
        /// Field value when is_LastDownloadPackage (downloadMode IsFinished).
        /// </summary>
        private const string is_LastDownloadPackage = "X";

        /// <summary>
        /// Field value when ack_DownloadPackageComplete (rowsAcknowledge Complete).
        /// </summary>
        private const string ack_DownloadPackageComplete = "";

        /// <summary>
        /// Field value when ack_LastDownloadPackageComplete (rowsAcknowledge CompleteAndLastRows).
        /// </summary>
        private const string ack_LastDownloadPackageComplete = "C";

        /// <summary>
        /// Field value when ack_DownloadPackageError (rowsAcknowledge Error).
        /// </summary>
        private const string ack_DownloadPackageError = "E";

        /// <summary>
        /// Configuration object.
        /// </summary>
        public SAPLinkConfiguration config;

        /// <summary>
        /// Archive client used by CreateInArchive, ReadFromArchive and GetDocumentLenght to read,
        /// create and measure documents by URI. The constructor builds it from
        /// config.SecurityProtocolType, and the SecurityProtocolType setter either rebuilds it or
        /// pushes the new protocol into it, so the protocol must be set through that property for
        /// archive calls to see it.
        /// </summary>
        private SAPArchive archive;

        /// <summary>
        /// SAP function object.
        /// </summary>
        private IRfcFunction f_vendor_Search;

        /// <summary>
        /// SAP function object.
        /// </summary>
        private IRfcFunction f_val_doc_cnt;

        /// <summary>
        /// SAP function object.
        /// </summary>
        private IRfcFunction f_val_doc_list;

        /// <summary>
        /// SAP function object.
        /// </summary>
        private IRfcFunction f_new_doc_list;

        /// <summary>
        /// SAP function object.
        /// </summary>
        private IRfcFunction f_get_tr_data;

        /// <summary>
        /// SAP function object.
        /// </summary>
        private IRfcFunction f_get_all_list;

        /// <summary>
        /// SAP function object.
        /// </summary>
        private IRfcFunction f_get_cloud_list;

        /// <summary>
        /// SAP function object.
        /// </summary>
        private IRfcFunction f_get_url_for_xml;

        /// <summary>
        /// SAP function object.
        /// </summary>
        private IRfcFunction f_store_config_blob;

        /// <summary>
        /// SAP function object.
        /// </summary>
        private IRfcFunction f_update_config_blob;

        /// <summary>
        /// SAP function object.
        /// </summary>
        private IRfcFunction f_get_appl_config;

        /// <summary>
        /// SAP function object.
        /// </summary>
        private IRfcFunction f_get_cloud_config;

        /// <summary>
        /// SAP function object.
        /// </summary>
        private IRfcFunction f_get_cloud_data;

        /// <summary>
        /// SAP function object.
        /// </summary>
        private IRfcFunction f_get_cloud_adhoc;

        /// <summary>
        /// SAP function object.
        /// </summary>
        private IRfcFunction f_set_cloud_data;

        /// <summary>
        /// SAP function object.
        /// </summary>
        private IRfcFunction f_ly_sync_init;

        /// <summary>
        /// SAP function object.
        /// </summary>
        private IRfcFunction f_download_vendor_data;

        /// <summary>
        /// SAP function object.
        /// </summary>
        private IRfcFunction f_ly_sync_init_complete;

        /// <summary>
        /// SAP function object.
        /// </summary>
        private IRfcFunction f_po_sync_init;

        /// <summary>
        /// SAP function object.
        /// </summary>
        private IRfcFunction f_download_po_data;

        /// <summary>
        /// SAP function object.
        /// </summary>
        private IRfcFunction f_po_sync_init_complete;

        /// <summary>
        /// SAP function object.
        /// </summary>
        private IRfcFunction f_ocr_data_update;

        /// <summary>
        /// SAP function object.
        /// </summary>
        private IRfcFunction f_get_fb_data;

        /// <summary>
        /// SAP function object.
        /// </summary>
        private IRfcFunction f_get_fb_list;

        /// <summary>
        /// SAP function object.
        /// </summary>
        private IRfcFunction f_ack_fb_doc;
        
        /// <summary>
        /// SAP function object.
        /// </summary>
        private IRfcFunction f_get_lookup_table;

        /// <summary>
        /// SAP function object.
        /// </summary>
        private IRfcFunction f_get_imageorfulltext_table;

        /// <summary>
        /// SAP function object.
        /// </summary>
        private IRfcFunction f_document_alive;

        /// <summary>
        /// Operator indicator for KW/BOB system.
        /// </summary>
        private bool bobApplication;

        /// <summary>
        /// Indicator state for KW system.
        /// </summary>
        private InstallState installStateVIM;
        
        /// <summary>
        /// Indicator state for KW/BOB system.
        /// </summary>
        private InstallState installStateCLOUD;

        /// <summary>
        /// Indicator state for KW/BOB system.
        /// </summary>
        private InstallState installStateBCC;

        /// <summary>
        /// Indicator state for cloud system.
        /// </summary>
        private InstallState installStateAdHoc;

        /// <summary>
        /// Backing field of the SecurityProtocolType property. The constructor hands
        /// config.SecurityProtocolType straight to the archive and does not write this field, so
        /// the getter returns the enum's default value until the setter has run once.
        /// </summary>
        private SecurityProtocolType securityProtocolType;

        /// <summary>
        /// Set to true by GetActivitiesCount(string[]) when the count function cannot be created.
        /// Once true, later count calls skip the repository lookup and return -1 at once.
        /// ClearFunctionPointers does not reset it, so it stays true for the lifetime of this
        /// object even after a configuration change.
        /// </summary>
        private bool oldversion;

        /// <summary>
        /// Holds the last exception caught by GetFunctionVersioned(string, string) when a remote
        /// function could not be created or found. ReturnResults rethrows it when the result-update
        /// function is missing, so the caller sees the connector's own error rather than a generic
        /// message. It is never cleared, so it may describe the lookup of a different function than
        /// the one that just failed.
        /// </summary>
        private Exception pex;

        #endregion

        #region consts

        // tracing
        private Tracer trace = new Tracer(typeof(SAPLink));

        #endregion

        #region functionnames

        /// <summary>
        /// SAP link level.
        /// </summary>
        private String[] s_val_doc_cnt =
            new string[] { "/OTX/PF01_IF_GET_VAL_DOC_CNT",
                           "/OPT/VIM_IF_GET_VAL_DOC_CNT",
                           ""};

        /// <summary>
        /// SAP link level.
        /// </summary>
        private String[] s_val_doc_list =
            new string[] { "/OTX/PF01_IF_GET_VAL_DOC_LIST",
                           "/OPT/VIM_IF_GET_VAL_DOC_LIST",
                           ""};

        /// <summary>
        /// SAP link level.
        /// </summary>
        private String[] s_new_doc_list =
            new string[] { "/OTX/PF01_IF_GET_NEW_DOC_LIST",
                           "/OPT/VIM_IF_GET_NEW_DOC_LIST",
                           ""};

        /// <summary>
        /// SAP link level.
        /// </summary>
        private String[] s_get_tr_data =
            new string[] { "/OTX/PF01_IF_GET_TR_DATA_N",
                           "/OPT/VIM_IF_GET_TR_DATA_N",
                           ""};

        /// <summary>
        /// SAP link level.
        /// </summary>
        private String[] s_get_all_list =
            new string[] { "/OTX/PF01_IF_GET_ALL_WITH_CNT",
                           "/OPT/VIM_IF_GET_ALL_WITH_CNT",
                           "/OTX/PF11_VAL_GET_PROFILES"};

        /// <summary>
        /// SAP link level.
        /// </summary>
        private String[] s_store_config_blob =
            new string[] { "/OTX/PF01_IF_STORE_CONFIG_BLOB",
                           "/OPT/VIM_IF_STORE_CONFIG_BLOB",
                           ""};

        /// <summary>
        /// SAP link level.
        /// </summary>
        private String[] s_update_config_blob =
            new string[] { "/OTX/PF01_IF_STORE_APPL_OBJECT",
                           "/OPT/VIM_IF_STORE_APPL_OBJECTS",
                           ""};

        /// <summary>
        /// SAP link level.
        /// </summary>
        private String[] s_get_appl_config =
            new string[] { "/OTX/PF01_IF_GET_APPL_CONFIG",
                           "/OPT/VIM_IF_GET_APPL_CONFIG",
                           ""};

        /// <summary>
        /// Every name array here keeps three slots: GetFunctionVersioned(String[]) uses slot 0 when
        /// installStateBCC is installed, and slot 1 with slot 2 as fallback when only
        /// installStateVIM is installed. This array is only read at index 0 by
        /// FetchApplication(string), through the two-argument lookup that never touches the empty
        /// slots.
        /// </summary>
        private String[] s_get_cloud_config =
            new string[] { "/OTX/PF11_VAL_GET_SETTINGS",
                           "",
                           ""};

        /// <summary>
        /// Index 0 is the profile-based cloud fetch and index 1 the ad hoc fetch. The constructor
        /// probes index 1 to set installStateAdHoc, and GetActivities(string) picks the index by
        /// whether its profileId argument is null.
        /// </summary>
        private String[] s_get_cloud_data =
            new string[] { "/OTX/PF11_VAL_GET_DATA",
                           "/OTX/PF11_VAL_GET_ADHOC",
                           ""};

        /// <summary>
        /// Only index 0 is read, by the cloud overload of ReturnResults, through the two-argument
        /// lookup without fallback.
        /// </summary>
        private String[] s_set_cloud_data =
            new string[] { "/OTX/PF11_VAL_SET_DATA",
                           "",
                           ""};

        /// <summary>
        /// SAP link level.
        /// </summary>
        private String[] s_ocr_data_update =
            new string[] { "/OTX/PF01_IF_OCR_DATA_UPDATE_N",
                           "/OPT/VIM_IF_OCR_DATA_UPDATE_N",
                           ""};

        /// <summary>
        /// SAP link level.
        /// </summary>
        private String[] s_get_url_for_xml =
            new string[] { "/OTX/PF01_IF_GET_URL_FOR_XML",
                           "/OPT/VIM_IF_GET_URL_FOR_XML",
                           ""};

        /// <summary>
        /// SAP link level.
        /// </summary>
        private String[] s_get_url_for_img =
            new string[] { "/OTX/PF01_IF_GET_URL_FOR_IMG",
                           "/OPT/VIM_IF_GET_URL_FOR_IMG",
                           ""};

        /// <summary>
        /// SAP link level.
        /// </summary>
        private String[] s_get_fb_data =
            new string[] { "/OTX/PF01_IF_GET_FB_DATA",
                           "/OPT/VIM_IF_GET_FB_DATA",
                           ""};

        /// <summary>
        /// SAP link level.
        /// </summary>
        private String[] s_get_fb_list =
            new string[] { "/OTX/PF01_IF_GET_FB_LIST",
                           "/OPT/VIM_IF_GET_FB_LIST",
                           ""};

        /// <summary>
        /// SAP link level.
        /// </summary>
        private String[] s_ack_fb_doc =
            new string[] { "/OTX/PF01_IF_ACK_FB_DOC",
                           "/OPT/VIM_IF_ACK_FB_DOC",
                           ""};

        /// <summary>
        /// SAP link level.
        /// </summary>
        private String[] s_vendor_Search =
            new string[] { "/OPT/VIM_ICC_SEARCH_VENDOR_N",
                           "/OPT/VIM_ICC_SEARCH_VENDOR_N",
                           "/OPT/VIM_ICC_SEARCH_VENDOR"};

        /// <summary>
        /// SAP link level.
        /// </summary>
        private String[] s_ly_sync_init =
            new string[] { "/OPT/LY_SYNC_INIT",
                           "/OPT/LY_SYNC_INIT",
                           ""};
        /// <summary>
        /// SAP link level.
        /// </summary>
        private String[] s_download_vendor_data =
            new string[] { "/OPT/DOWNLOAD_VENDOR_DATA_N",
                           "/OPT/DOWNLOAD_VENDOR_DATA_N",
                           "/OPT/DOWNLOAD_VENDOR_DATA"};
        /// <summary>
        /// SAP link level.
        /// </summary>
        private String[] s_ly_sync_init_complete =
            new string[] { "/OPT/LY_SYNC_INIT_COMPLETE",
                           "/OPT/LY_SYNC_INIT_COMPLETE",
                           ""};
        /// <summary>
        /// SAP link level.
        /// </summary>
        private String[] s_po_sync_init =
            new string[] { "/OPT/PO_SYNC_INIT",
                           "/OPT/PO_SYNC_INIT",
                           ""};
        /// <summary>
        /// SAP link level.
        /// </summary>
        private String[] s_download_po_data =
            new string[] { "/OPT/DOWNLOAD_PURCHASE_DATA",
                           "/OPT/DOWNLOAD_PURCHASE_DATA",
                           ""};
        /// <summary>
        /// SAP link level.
        /// </summary>
        private String[] s_po_sync_init_complete =
            new string[] { "/OPT/PO_SYNC_INIT_COMPLETE",
                           "/OPT/PO_SYNC_INIT_COMPLETE",
                           ""};

        /// <summary>
        /// GetLookupTable reads index 0 through the two-argument lookup; when that function cannot
        /// be created it falls back to VendorSearch instead.
        /// </summary>
        private String[] s_get_lookup_table =
            new string[] { "/OTX/PF01_IF_LOOKUP_VAL",
                           "",
                           "/OTX/PF01_IF_LOOKUP_VAL"};

        /// <summary>
        /// GetImagesOrFullText reads index 0; when it cannot be created that method returns an
        /// empty DataSet.
        /// </summary>
        private String[] s_get_imageorfulltext_table =
            new string[] { "/OTX/PF11_VAL_GET_PAGES",
                           "",
                           "/OTX/PF11_VAL_GET_PAGES"};

        /// <summary>
        /// CheckDocumentAliveApi and KeepDocumetAlive both look up index 0 and store the result in
        /// f_document_alive, so the check also primes the object the keep-alive call reuses.
        /// </summary>
        private String[] s_update_doc_timeout =
            new string[] { "/OTX/PF11_VAL_SET_TIMEOUT",
                           "",
                           "/OTX/PF11_VAL_SET_TIMEOUT"};

        /// <summary>
        /// Name of an optional table parameter. The cloud fetches add it only when TryNameToIndex
        /// finds it in the function metadata, and the cloud ReturnResults reads it back as the
        /// check-result table when the set function declares PI_MODE.
        /// </summary>
        private string checkavailableproperty = "PET_CHECK_RESULT";

        /// <summary>
        /// Optional table name probed with TryNameToIndex in both cloud fetch branches; when absent
        /// the thumbnails table stays null and is converted to an empty DataTable.
        /// </summary>
        private string renderedThumbnailProp = "PET_THUMB_RENDERED";

        /// <summary>
        /// Optional table name for rendered page images, probed the same way as the thumbnail
        /// table; GetImagesOrFullText reads the same name directly without probing.
        /// </summary>
        private string renderedImagePro = "PET_IMAGE_RENDERED";

        #endregion

        #region properties

        /// <summary>
        /// Gets the destination object for the used SAP system.
        /// </summary>
        /// <returns>The destination object.</returns>
        private RfcDestination destination {
            get {
                // The destination is resolved by key on every access rather than stored, so it
                // depends on the parameters the constructor registered under
                // config.DestinationKey; every Invoke and repository lookup in this class goes
                // through here.
                return RfcDestinationManager.GetDestination(config.DestinationKey);
            }
        }
        #endregion

        #region construction

        /// <summary>
        /// Initializes a new instance of the <see cref="SAPLink" /> class.
        /// </summary>
        /// <param name="config">The configuration object. Must not be null.</param>
        public SAPLink(SAPLinkConfiguration config) {
            // Checked first because the very next step calls config.RfcConfig(), which would
            // otherwise fail with a null reference instead of this message.
            if (config == null) {
                throw new Exception(Resources.ArgumentConfigMustNotBeNull);
            }
            // A parameter set with zero or one entry is treated as an empty connection string and
            // rejected before anything is registered or pinged.
            RfcConfigParameters connectionparameters = config.RfcConfig();
            if (connectionparameters.Count < 2) {
                throw new Exception(Resources.ElementConfigConnectionStringMustNotBeNullOrEmpty);
            }
            this.config = config;
            // The archive is built here with the configuration's protocol; later protocol changes
            // must go through the SecurityProtocolType property to reach it.
            archive = new SAPArchive(config.SecurityProtocolType);

            // These settings are written onto SAPLink30.Instance, a static member reached through
            // the type, not onto this object, so constructing another SAPLink overwrites TryCatch,
            // the registered parameters and CurrentCustomLink seen through that member.
            SAPLink30.Instance.TryCatch = config.TryCatch;

            // Parameters must be registered under the destination key before Ping and before any
            // use of the destination property, which resolves the destination by this same key.
            SAPLink30.Instance.SapConfig.SetParameters(config.DestinationKey, connectionparameters);
            SAPLink30.Instance.Ping(config.DestinationKey);
            SAPLink30.Instance.CurrentCustomLink = this;

            // The connection string is traced through HidePassword so the trace output carries the
            // parameters without the password value.
            trace.Write("SAPLinkProxy created. Connection string = " + SAPConnectStringHelper.HidePassword(connectionparameters));
            // Initial value for CheckSetPI_IDF; Instance_ApplicationChanged can later replace it
            // through ReloadSAPConnection.
            bobApplication = config.BobApplication;

            // Both handlers end in ClearFunctionPointers, so after either event the cached
            // function objects listed there are recreated on their next use.
            SAPLink30.Instance.SapConfig.SapConfigurationChanged += new EventHandler(SapConfig_SapConfigurationChanged);
            SAPLink30.Instance.ApplicationChanged += new EventHandler(Instance_ApplicationChanged);

            // Each probe uses the two-argument lookup with no fallback, which returns null when
            // creation throws. Only f_get_all_list and f_get_cloud_list keep the probed objects;
            // the other probes serve only to set the install states below.
            IRfcFunction f_get_all_listV2 = GetFunctionVersioned(s_get_all_list[0], null);
            IRfcFunction f_vendor_SearchV2 = GetFunctionVersioned(s_vendor_Search[0], null);
            IRfcFunction f_get_cloud_listV2 = GetFunctionVersioned(s_get_all_list[2], null);
            // This local has the same name as the f_get_cloud_adhoc field and hides it, so the
            // field stays null here and GetActivities(string) creates its own object on the first
            // ad hoc fetch.
            IRfcFunction f_get_cloud_adhoc = GetFunctionVersioned(s_get_cloud_data[1], null);

            // installStateVIM is derived from whether slot 0 of the vendor search names exists; it
            // later decides the fallback path in GetFunctionVersioned(String[]) and forces PI_IDF
            // to "X" in CheckSetPI_IDF when not installed.
            if(f_vendor_SearchV2 == null) {
                installStateVIM = InstallState.notinstalled;
            }
            else {
                installStateVIM = InstallState.installed;
            }
            // installStateBCC follows slot 0 of the application list names. When installed, every
            // GetFunctionVersioned(String[]) call uses slot 0 only; when not, slot 1 and slot 2
            // are tried, but only if VIM is installed.
            if(f_get_all_listV2 == null) {
                installStateBCC = InstallState.notinstalled;
            }
            else {
                installStateBCC = InstallState.installed;
                f_get_all_list = f_get_all_listV2;
            }
            // Cloud profiles are listed by slot 2 of the application list names;
            // GetApplicationVersions only asks for them when this state is installed.
            if(f_get_cloud_listV2 == null) {
                installStateCLOUD = InstallState.notinstalled;
            }
            else {
                installStateCLOUD = InstallState.installed;
                f_get_cloud_list = f_get_cloud_listV2;
            }
            // Reported through AdHocInstalled; the ad hoc fetch itself does not check it.
            if(f_get_cloud_adhoc == null) {
                installStateAdHoc = InstallState.notinstalled;
            }
            else {
                installStateAdHoc = InstallState.installed;
            }
        }

        /// <summary>
        /// The event carries the new application mode as its sender, boxed as a bool; a sender of
        /// any other type throws here when unboxed.
        /// </summary>
        private void Instance_ApplicationChanged(object sender, EventArgs e) {
            // true selects the mode that sends PI_IDF "X" in CheckSetPI_IDF.
            bool bobDestination = (bool)sender;
            ReloadSAPConnection(bobDestination);
        }

        /// <summary>
        /// The configuration change only drops cached function objects; bobApplication and the
        /// install states stay as they were.
        /// </summary>
        void SapConfig_SapConfigurationChanged(object sender, EventArgs e) {
            // This reset the pointers after consol changes.
            ClearFunctionPointers();
        }

        /// <summary>
        /// Sets the mode used by CheckSetPI_IDF and drops cached functions so each is recreated and
        /// given its PI_IDF value on next use. The cloud, FB, lookup-free image, keep-alive, cloud
        /// config and ad hoc function fields are not in ClearFunctionPointers and keep their cached
        /// objects.
        /// </summary>
        public void ReloadSAPConnection(bool bobapplication) {
            bobApplication = bobapplication;
            // This reset the pointers after consol changes.
            ClearFunctionPointers();
        }

        /// <summary>
        /// True only when the constructor found the ad hoc cloud function; the state is not
        /// re-probed after configuration changes.
        /// </summary>
        public bool AdHocInstalled {
            get {
                if(installStateAdHoc != InstallState.installed) {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Sends query rows to the remote vendor search and returns the hit table. Each query row
        /// must have EXTFIELD and EXTVALUE columns; the value is sent wrapped in single quotes. The
        /// result count and completeness come from output parameters, and vendors is replaced by a
        /// new DataTable built from T_VENDOR. It returns true whenever it finishes; any connector
        /// failure propagates as an exception.
        /// </summary>
        public bool VendorSearch(int maxhits, bool caseSensitive, out int count, out bool complete, ref DataTable query, ref DataTable vendors) {
            RfcRepository rfcRepository;
            rfcRepository = destination.Repository;

            // Created on first use and cached; later calls reuse the same object, which is why
            // every table is cleared below before being filled.
            if(f_vendor_Search == null) {
                f_vendor_Search = GetFunctionVersioned(s_vendor_Search);
            }

            // Re-applied on each call because bobApplication may have changed since the function
            // object was created.
            CheckSetPI_IDF(f_vendor_Search);

            f_vendor_Search.SetValue("MAXHITS", maxhits);
            // Maps caseSensitive true to "" and false to "X" for CASE_INV.
            f_vendor_Search.SetValue("CASE_INV", (caseSensitive ? "" : "X"));

            // Inserting elements in table T_QUERY.          
            IRfcTable T_QUERY = f_vendor_Search.GetTable(GetFuncParam(f_vendor_Search, "T_QUERY"));
            // The cached function still holds the rows of the previous call, so without this Clear
            // the old query rows would be sent again together with the new ones.
            T_QUERY.Clear();
            foreach(DataRow queryRow in query.Rows) {
                IRfcStructure T_QUERYRow = T_QUERY.Metadata.LineType.CreateStructure();
                T_QUERYRow.SetValue("EXTFIELD", queryRow["EXTFIELD"].ToString());
                // Example: an EXTVALUE of ABC is sent as 'ABC'; GetLookupTable quotes its query
                // values the same way.
                T_QUERYRow.SetValue("EXTVALUE", "'" + queryRow["EXTVALUE"].ToString() + "'");
                T_QUERY.Append(T_QUERYRow);
            }

            // Cleared before the call so the output holds only the hits of this search.
            IRfcTable T_VENDOR = f_vendor_Search.GetTable(GetFuncParam(f_vendor_Search, "T_VENDOR"));
            T_VENDOR.Clear();

            // invoke the RFC
            TraceFunctionName(f_vendor_Search);
            f_vendor_Search.Invoke(destination);

            //Get output parameter.
            count = f_vendor_Search.GetInt(GetFuncParam(f_vendor_Search, "COUNTHITS"));
            // COMPLETE is a one-character flag; only 'X' counts as complete, any other character
            // including a blank gives false.
            complete = (f_vendor_Search.GetChar(GetFuncParam(f_vendor_Search, "COMPLETE")) == 'X');
            // The returned table replaces whatever DataTable the caller passed in through the ref
            // argument.
            vendors = SAPLink30.Instance.ToADOTable(T_VENDOR);
            // Always true at this point; failures surface only as exceptions from the connector.
            return true;
        }

        #endregion
        #region interface DrabeTix.VIM.Runtime.Link.ICustomLink

        /// <summary>
        /// Fetches ready activities from archive.
        /// </summary>
        /// <param name="activityName">The name of the activity for which the activities shall be fetched.</param>
        /// <param name="documentTypes">An array containing filter doc type names for the documents to fetch. When empty no work is performed.</param>
        /// <param name="maxCount">The maximum count of activities to fetch. When zero no work is performed. When less than zero fetch all.</param>
        /// <returns>An array of activities with document data or empty array. Is never null.</returns>
        public ICustomActivity[] GetActivities(ActivityName activityName, string[] documentTypes, int maxCount) {
            // Uses the current bobApplication value as the profile selection flag, so the result
            // depends on the last ReloadSAPConnection call.
            return GetActivities(activityName, documentTypes, maxCount, bobApplication);
        }

        /// <summary>
        /// Fetches the next cloud validation activity of a profile; an ad hoc activity when no profile is given.
        /// </summary>
        /// <param name="profileId">The profile ID or null for ad hoc validation.</param>
        /// <returns>The activity with document data.</returns>
        public ICustomActivity GetActivities(string profileId) {
            // Fetches one cloud validation document. A null profileId selects the ad hoc function,
            // which also returns the profile settings, field configuration, operator sets, reject
            // reasons and user formats; a non-null id selects the profile function, which returns
            // document data only. Both paths build a CloudLinkActivity from the extraction result,
            // full text, image, registration id, optional rendered tables and optional check
            // results, then check the return structure.
            CloudLinkActivity activity;
            // The user name comes from the registered connection parameters and is upper-cased
            // before being sent; a missing user name stays null.
            string p_username = SAPConnectStringHelper.GetUserName(SAPLink30.Instance.GetConfigParms(config.DestinationKey));
            p_username = (p_username == null ? null : p_username.ToUpper());

            IRfcStructure p_return = null;
            IRfcTable checkResults = null;
            IRfcTable thumbnails = null;
            IRfcTable renderedImages = null;

            // null is the only value that selects the ad hoc path; an empty string goes to the
            // profile path as an empty profile id.
            if(profileId == null) {
                trace.Enter("AdHoc");

                if(f_get_cloud_adhoc == null) {
                    f_get_cloud_adhoc = GetFunctionVersioned(s_get_cloud_data[1], null);
                }
                // The check-result table is only requested when the function declares it, so older
                // remote versions without it still work.
                if(f_get_cloud_adhoc.Metadata.TryNameToIndex(checkavailableproperty) >= 0 && f_get_cloud_adhoc != null) {
                    checkResults = f_get_cloud_adhoc.GetTable(checkavailableproperty);
                }
                f_get_cloud_adhoc.SetValue("PI_USERID", p_username);

                // Table handles are taken before Invoke and read after it; the same objects
                // receive the output.
                IRfcTable fulltext = f_get_cloud_adhoc.GetTable("PET_FULLTEXT");
                IRfcTable extractionResult = f_get_cloud_adhoc.GetTable("PET_EXTRACTION_RESULT");
                f_get_cloud_adhoc.GetStructure("PES_RETURN");
                IRfcTable cloudSettings = f_get_cloud_adhoc.GetTable("PET_SETTINGS");
                IRfcTable cloudFields = f_get_cloud_adhoc.GetTable("PET_FIELD_CONFIG");
                IRfcTable cloudRejects = f_get_cloud_adhoc.GetTable("PET_REJECT_REASONS");
                IRfcTable cloudOperatorSets = f_get_cloud_adhoc.GetTable("PET_CUST_OPERATOR_SET");
                IRfcTable cloudProfiles = f_get_cloud_adhoc.GetTable("PET_PROFILES");

                // Rendered thumbnails and images are optional outputs; when absent the handles
                // stay null.
                if(f_get_cloud_adhoc.Metadata.TryNameToIndex(renderedThumbnailProp) >= 0) {
                    thumbnails = f_get_cloud_adhoc.GetTable(renderedThumbnailProp);
                }
                if(f_get_cloud_adhoc.Metadata.TryNameToIndex(renderedImagePro) >= 0) {
                    renderedImages = f_get_cloud_adhoc.GetTable(renderedImagePro);
                }

                // The function object is cached between calls, so these tables are emptied to
                // avoid mixing rows from the previous document into this one.
                cloudSettings.Clear();
                cloudOperatorSets.Clear();
                cloudRejects.Clear();
                fulltext.Clear();
                extractionResult.Clear();
                cloudProfiles.Clear();

                TraceFunctionName(f_get_cloud_adhoc);
                f_get_cloud_adhoc.Invoke(destination);

                // Outputs read after Invoke: the document image as bytes, the registration id that
                // later identifies the document in ReturnResults and keep-alive calls, and the
                // return structure checked at the end.
                byte[] image = f_get_cloud_adhoc.GetByteArray("PE_IMAGE");
                string regid = f_get_cloud_adhoc.GetString("PE_REGID");
                p_return = f_get_cloud_adhoc.GetStructure("PES_RETURN");

                // ConvertRfcTable with a null table yields an empty DataTable with no columns, so
                // missing thumbnails or images arrive as empty tables, while missing check results
                // are passed as null.
                activity = new CloudLinkActivity(this, ConvertRfcTable(extractionResult), ConvertRfcTable(fulltext), image, regid,
                                                 ConvertRfcTable(thumbnails), ConvertRfcTable(renderedImages),
                                                 (checkResults == null ? null : ConvertRfcTable(checkResults)));
                activity.regid = regid;
                // Marks the activity as ad hoc; the profile branch leaves this flag unset.
                activity.Adhoc = true;

                ApplicationInfo appInfo = null;
                CloudUserSettings userSettings = null;
                // The profile settings are converted for every ad hoc fetch, even when no profile
                // row follows.
                DataTable settingsTable = ConvertRfcTable(cloudSettings);
                DataTable fieldsTable = ConvertRfcTable(cloudFields);
                DataTable operatorsTable = ConvertRfcTable(cloudOperatorSets);
                DataTable rejectsTable = ConvertRfcTable(cloudRejects);

                // Only the first profile row is used. When PET_PROFILES is empty, appInfo and
                // userSettings both stay null and CloudProfileData receives nulls for them.
                if(cloudProfiles.RowCount > 0) {
                    string sceid = ((IRfcElement)cloudProfiles[0]["PROFILE_ID"]).GetString();
                    string scenario = ((IRfcElement)cloudProfiles[0]["SCENARIO_ID"]).GetString();
                    string description = ((IRfcElement)cloudProfiles[0]["DESCRIPTION"]).GetString();
                    // Builds the application entry with the description used twice, version "1"
                    // and a document count of 1, marked as a cloud type.
                    appInfo = new ApplicationInfo(sceid, scenario, description, "1", description, 1, ApplicationType.cloud);

                    IRfcStructure s_users_settings = f_get_cloud_adhoc.GetStructure("PES_USER_SETTINGS");
                    // "EN" is the default language, replaced by LAISO when the user settings
                    // structure carries that element.
                    string language = "EN";
                    if(s_users_settings != null) {
                        if(s_users_settings["LAISO"] != null) {
                            language = s_users_settings["LAISO"].GetString();
                        }
                        // Date, time and decimal formats come from the remote user settings when
                        // that structure is present.
                        userSettings = new CloudUserSettings(s_users_settings["DATFM"].GetString(),
                                                             s_users_settings["TIMEFM"].GetString(),
                                                             s_users_settings["DCPFM"].GetString(),
                                                             language);
                    } else {
                        // Without remote user settings, the formats come from the .NET culture for
                        // the default language, so they follow .NET culture data rather than the
                        // remote user.
                        CultureInfo ci = new CultureInfo(language);
                        userSettings = new CloudUserSettings(ci.DateTimeFormat.ShortDatePattern,
                                                             ci.DateTimeFormat.ShortTimePattern,
                                                             ci.NumberFormat.NumberDecimalSeparator,
                                                             language);
                    }
                    trace.WriteFinest("User settings: " + userSettings.ToString());
                }

                // Profile data is attached only on the ad hoc path; profile-based activities get
                // their configuration through FetchApplication(string).
                activity.CloudProfileData = new CloudProfileData(settingsTable, fieldsTable, operatorsTable, rejectsTable, userSettings, appInfo);
            }
            else {
                trace.Enter(profileId);

                if(f_get_cloud_data == null) {
                    // Created lazily from index 0 and cached for later profile fetches.
                    f_get_cloud_data = GetFunctionVersioned(s_get_cloud_data[0], null);
                }
                if(f_get_cloud_data.Metadata.TryNameToIndex(checkavailableproperty) >= 0) {
                    checkResults = f_get_cloud_data.GetTable(checkavailableproperty);
                }
                // The profile id and user id are set on every call since the cached object keeps
                // the previous values.
                f_get_cloud_data.SetValue("PI_PROFILE_ID", profileId);
                f_get_cloud_data.SetValue("PI_USERID", p_username);

                IRfcTable fulltext = f_get_cloud_data.GetTable("PET_FULLTEXT");
                IRfcTable extractionResult = f_get_cloud_data.GetTable("PET_EXTRACTION_RESULT");

                if(f_get_cloud_data.Metadata.TryNameToIndex(renderedThumbnailProp) >= 0) {
                    thumbnails = f_get_cloud_data.GetTable(renderedThumbnailProp);
                }
                if(f_get_cloud_data.Metadata.TryNameToIndex(renderedImagePro) >= 0) {
                    renderedImages = f_get_cloud_data.GetTable(renderedImagePro);
                }

                // Unlike the ad hoc path, the check-result table is also cleared here when
                // present.
                fulltext.Clear();
                extractionResult.Clear();
                if(checkResults != null) {
                    checkResults.Clear();
                }

                TraceFunctionName(f_get_cloud_data);
                f_get_cloud_data.Invoke(destination);

                byte[] image = f_get_cloud_data.GetByteArray("PE_IMAGE");
                string regid = f_get_cloud_data.GetString("PE_REGID");
                p_return = f_get_cloud_data.GetStructure("PES_RETURN");

                activity = new CloudLinkActivity(this, ConvertRfcTable(extractionResult), ConvertRfcTable(fulltext), image, regid,
                                                 ConvertRfcTable(thumbnails), ConvertRfcTable(renderedImages),
                                                 (checkResults == null ? null : ConvertRfcTable(checkResults)));
                activity.regid = regid;
            }

            // An error return only throws when its NUMBER is not 11. Example: TYPE "E" with NUMBER
            // 11 still returns the built activity, while TYPE "E" with NUMBER 5 throws a
            // SAPReturnException carrying MESSAGE; other TYPE values never throw.
            if(p_return != null && p_return["TYPE"].GetString() == "E" && p_return["NUMBER"].GetInt() != 11) {
                throw trace.Write(new SAPReturnException(p_return["MESSAGE"].GetString()));
            }

            // The activity is returned through the tracer so the leave trace records it.
            return trace.Leave(activity);
        }

        /// <summary>
        /// Fetches ready activities from archive.
        /// </summary>
        /// <param name="activityName">The name of the activity for which the activities shall be fetched.</param>
        /// <param name="documentTypes">An array containing filter doc type names for the documents to fetch. When empty no work is performed.</param>
        /// <param name="maxCount">The maximum count of activities to fetch. When zero no work is performed. When less than zero fetch all.</param>
        /// <param name="idf">Using dynamic profile selection. Only one selection type is possible a time</param>
        /// <returns>An array of activities with document data or empty array. Is never null.</returns>
        public ICustomActivity[] GetActivities(ActivityName activityName, string[] documentTypes, int maxCount, bool idf) {
            // Checked outside the try, so this error reaches the caller without the wrapping
            // applied by the catch below.
            if(documentTypes == null) {
                throw new Exception(Resources.ArgumentDocTypesMustNotBeNull);
            }

            try {
                trace.Enter(activityName, maxCount, string.Join(";", documentTypes));

                // The count is sent as text unchanged; -1 is sent as "-1" and 0 as "0", and the
                // remote side decides what those mean.
                string p_maxsize = maxCount.ToString();
                string p_username = SAPConnectStringHelper.GetUserName(SAPLink30.Instance.GetConfigParms(config.DestinationKey));
                p_username = (p_username == null ? null : p_username.ToUpper());

                RfcRepository rfcRepository;
                rfcRepository = destination.Repository;

                IRfcFunction rfcFunction;
                // Extraction reads the new-document list, Validation the validation list;
                // Validation also sends the user id. Any other activity name throws and is
                // rewrapped by the catch below.
                switch(activityName) {
                    case ActivityName.Extraction:
                        if(f_new_doc_list == null) {
                            f_new_doc_list = GetFunctionVersioned(s_new_doc_list);
                        }
                        rfcFunction = f_new_doc_list;

                        break;

                    case ActivityName.Validation:
                        if(f_val_doc_list == null) {
                            f_val_doc_list = GetFunctionVersioned(s_val_doc_list);
                        }
                        rfcFunction = f_val_doc_list;

                        // GetFuncParam resolves the real parameter name by suffix, so "USERID"
                        // also matches a prefixed name such as PI_USERID.
                        rfcFunction.SetValue(GetFuncParam(rfcFunction, "USERID"), p_username);

                        break;

                    default:
                        throw new Exception("ActivityName unhandeled. ActivityName = " + activityName.ToString());
                }

                // Uses the explicit idf flag instead of bobApplication; VIM not being installed
                // still forces "X".
                CheckSetPI_IDF(rfcFunction, idf);

                rfcFunction.SetValue(GetFuncParam(rfcFunction, "MAXSIZE"), p_maxsize);

                //Build table for query.
                IRfcTable T_Job_Query = rfcFunction.GetTable(GetFuncParam(rfcFunction, "T_JOB_QUERY"));
                IRfcTable T_Job_List = rfcFunction.GetTable(GetFuncParam(rfcFunction, "T_JOB_LIST"));
                IRfcTable T_Job_Metadata = rfcFunction.GetTable(GetFuncParam(rfcFunction, "T_JOB_METADATA"));
                IRfcTable T_Return = rfcFunction.GetTable(GetFuncParam(rfcFunction, "RETURN"));

                T_Job_Query.Clear();
                T_Job_List.Clear();
                T_Return.Clear();
                T_Job_Metadata.Clear();

                // Append(n) adds n empty rows that are then filled by index. Example: {" INV ",
                // "PO"} gives two query rows with AR_OBJECT INV and PO; an empty array sends no
                // query rows.
                T_Job_Query.Append(documentTypes.Length);
                for(int i = 0; i < documentTypes.Length; i++) {
                    T_Job_Query[i].SetValue("AR_OBJECT", documentTypes[i].Trim());
                }

                TraceFunctionName(rfcFunction);
                rfcFunction.Invoke(destination);

                // RC is only written to the trace; the result is built from the returned tables
                // whatever its value.
                string sap_rc = rfcFunction.GetString(GetFuncParam(rfcFunction, "RC"));
                trace.Write("SAPLinkProxy.Opt_Vim_If_Get_New_Doc_List() done. Rc=" + sap_rc + ".");

                // The returned job list must have exactly these six columns, compared without
                // case; a missing or extra column throws, which stops the whole fetch.
                CheckColumnNamesIgnoreCase(T_Job_List.Metadata, new string[] { column_docid, column_retrynr, column_image_url, column_image_doctype, column_ocrdoc_url, column_ocrdoc_doctype });
                CheckColumnNamesIgnoreCase(T_Job_Metadata.Metadata, new string[] { column_docid, column_fieldname, column_fieldvalue });

                // Metadata arrives as one flat table; it is grouped by DOCID first so each job row
                // can pick up its own fields in one lookup.
                Dictionary<string, List<IRfcStructure>> metadata = new Dictionary<string, List<IRfcStructure>>();
                trace.WriteFinest("Table: OPT_VIM_JOB_METADATA");
                foreach(IRfcStructure row in T_Job_Metadata) {
                    TraceRowJobMetaData(row);

                    // Rows without a DOCID element are skipped for grouping and later for
                    // activities.
                    if(row != null && row["DOCID"] != null) {
                        List<IRfcStructure> temp;

                        if(!metadata.ContainsKey(row.GetString("DOCID"))) {
                            temp = metadata[row.GetString("DOCID")] = new List<IRfcStructure>();
                        }
                        else {
                            temp = metadata[row.GetString("DOCID")];
                        }

                        temp.Add(row);
                    }
                }

                List<ICustomActivity> result_activities = new List<ICustomActivity>();
                trace.WriteFinest("Table: OPT_VIM_JOB_LIST");
                foreach(IRfcStructure row in T_Job_List) {
                    TraceRowJobList(row);

                    if(row != null && row["DOCID"] != null) {
                        string p_DocId = row.GetString("DOCID");
                        // RETRY_NO must parse as an int; a non-numeric value throws and the catch
                        // turns it into a failure of the whole call.
                        int p_RetryNr = int.Parse(row.GetString("RETRY_NO"));
                        // A blank URL becomes null and a malformed one throws with the field name
                        // in the message.
                        Uri p_imageUri = TryCreateUri(row.GetString("IMAGE_URL"), "Image_Url");

                        Uri p_InputUri;
                        Uri p_OutputUri;

                        // For extraction, DOC_URL is where results are written (output); for
                        // validation it is the document to read (input).
                        if(activityName == ActivityName.Extraction) {
                            p_InputUri = null;
                            p_OutputUri = TryCreateUri(row.GetString("DOC_URL"), "Doc_Url");
                        }
                        else {
                            p_InputUri = TryCreateUri(row.GetString("DOC_URL"), "Doc_Url");
                            p_OutputUri = null;
                        }

                        // The fixed SAPLink.* keys are written first, then metadata fields are
                        // added under their EXTFIELD names; a later metadata row with the same
                        // EXTFIELD overwrites the earlier value.
                        Dictionary<string, string> p_fields = new Dictionary<string, string>();
                        p_fields["SAPLink.DocumentId"] = p_DocId.ToString();
                        p_fields["SAPLink.RetryNr"] = p_RetryNr.ToString();
                        p_fields["SAPLink.DocumentType"] = row.GetString("DOC_DOCTYPE");
                        p_fields["SAPLink.DocumentUri"] = (p_imageUri == null ? null : p_imageUri.AbsoluteUri);
                        p_fields["SAPLink.InputUri"] = (p_InputUri == null ? null : p_InputUri.AbsoluteUri);
                        p_fields["SAPLink.OutputUri"] = (p_OutputUri == null ? null : p_OutputUri.AbsoluteUri);

                        if(metadata.ContainsKey(row.GetString("DOCID"))) {
                            foreach(IRfcStructure row_JobMeta in metadata[row.GetString("DOCID")]) {

                                TraceRowJobMetaData(row_JobMeta);

                                if(row_JobMeta["EXTFIELD"] != null) {
                                    // Values are trimmed: EXTFIELD VENDOR with EXTVALUE " 1000 "
                                    // is stored as p_fields["VENDOR"] = "1000".
                                    p_fields[row_JobMeta.GetString("EXTFIELD")] = row_JobMeta.GetString("EXTVALUE").Trim();
                                }
                            }
                        }

                        SAPLinkActivity activity = new SAPLinkActivity(this, activityName, p_DocId, p_RetryNr, p_imageUri, p_InputUri, p_OutputUri, p_fields);
                        result_activities.Add(activity);
                    }
                }

                // An empty job list gives an empty array, never null.
                return trace.Leave(result_activities.ToArray(), "CountActivities=" + result_activities.Count.ToString());
            }
            catch(Exception x) {
                // Only the original message text is kept in the new exception; its type and inner
                // exception are not passed on.
                throw new Exception(Resources.UnableToGetActivitiesFromSAP + " " + x.Message);
            }
        }

        /// <summary>
        /// Gets the number of available activities from SAP.
        /// </summary>
        /// <param name="profileId">Profile ID of the docType to get the count of.</param>
        /// <returns>Returns the number of activities. -1 If unavailable.</returns>
        public int GetActivitiesCount(string profileId) {
            // Starts at -1 so a profile that is not listed, or a system without the cloud
            // functions, reports -1. It lists cloud profiles only, passing the profile id, and
            // returns the count of the first entry whose ProfileID equals it.
            int docCount = -1;
            foreach(ApplicationInfo appInfo in GetApplicationVersions(true, profileId)) {
                if(appInfo.ProfileID == profileId) {
                    docCount = appInfo.ApplicationDocCount;
                    break;
                }
            }
            return docCount;
        }

        /// <summary>
        /// Gets the number of available activities from SAP.
        /// </summary>
        /// <param name="documentTypes">An array containing filter doc type names for the documents to get count from. When empty no work is performed.</param>
        public int GetActivitiesCount(string[] documentTypes) {
            // Checked outside the try so the message is not wrapped by the catch below.
            if(documentTypes == null) { 
                throw new Exception(Resources.ArgumentDocTypesMustNotBeNull); 
            }

            try {
                trace.Enter(string.Join(";", documentTypes));

                // MAXSIZE "0" is always sent for counting.
                string p_maxsize = "0";
                string p_username = SAPConnectStringHelper.GetUserName(SAPLink30.Instance.GetConfigParms(config.DestinationKey));
                p_username = (p_username == null ? null : p_username.ToUpper());

                RfcRepository rfcRepository;
                rfcRepository = destination.Repository;

                //The function is not available.
                if(f_val_doc_cnt == null && !oldversion) {
                    f_val_doc_cnt = GetFunctionVersioned(s_val_doc_cnt);
                }
                if(f_val_doc_cnt == null) {
                    // Remembered so later calls return -1 at once without another repository
                    // lookup.
                    oldversion = true;
                    return trace.Leave(-1, "Old Version - Function not supported.");
                }

                IRfcFunction rfcFunction = f_val_doc_cnt;

                // Uses bobApplication through the single-argument overload.
                CheckSetPI_IDF(rfcFunction);

                rfcFunction.SetValue(GetFuncParam(rfcFunction, "USERID"), p_username);
                rfcFunction.SetValue(GetFuncParam(rfcFunction, "MAXSIZE"), p_maxsize);

                //Build table for query.
                IRfcTable T_Job_Query = rfcFunction.GetTable(GetFuncParam(rfcFunction, "T_JOB_QUERY"));
                IRfcTable T_Job_List = rfcFunction.GetTable(GetFuncParam(rfcFunction, "T_JOB_LIST"));
                IRfcTable T_Job_Metadata = rfcFunction.GetTable(GetFuncParam(rfcFunction, "T_JOB_METADATA"));
                IRfcTable T_Return = rfcFunction.GetTable(GetFuncParam(rfcFunction, "RETURN"));

                T_Job_Query.Clear();
                T_Job_List.Clear();
                T_Return.Clear();
                T_Job_Metadata.Clear();

                // Same query layout as in GetActivities: one row per document type, trimmed.
                T_Job_Query.Append(documentTypes.Length);
                for(int i = 0; i < documentTypes.Length; i++) {
                    T_Job_Query[i].SetValue("AR_OBJECT", documentTypes[i].Trim());
                }

                TraceFunctionName(rfcFunction);
                rfcFunction.Invoke(destination);

                string sap_rc = rfcFunction.GetString(GetFuncParam(rfcFunction, "RC"));
                trace.Write("SAPLinkProxy." + rfcFunction.Metadata.Name + "() done. Rc=" + sap_rc + ".");

                // The count is the number of rows returned in the job list, not a separate count
                // parameter.
                int result_count = T_Job_List.Count;
                return trace.Leave(result_count, "CountActivities=" + result_count.ToString());
            }
            catch(Exception x) {
                // Wrapped the same way as in GetActivities, keeping only the message text.
                throw new Exception(Resources.UnableToGetActivitiesFromSAP + " " + x.Message);
            }
        }

        /// <summary>
        /// Fetches learning activities from archive.
        /// </summary>
        /// <param name="documentTypes">An array containing filter doc type names for the documents to fetch. When empty no work is performed.</param>
        /// <param name="maxCount">The maximum count of activities to fetch. When zero no work is performed. When less than zero fetch all.</param>
        /// <returns>An array of activities with document data or empty array. Is never null.</returns>
        public ICustomActivity[] GetLActivities(string[] documentTypes, int maxCount) {
            // Reads learning jobs through the training-data function and turns each job row into a
            // validation activity whose input is the document URL.
            if(documentTypes == null) { throw new Exception(Resources.ArgumentDocTypesMustNotBeNull); }

            try {
                trace.Enter(maxCount, string.Join(";", documentTypes));

                string p_maxsize = maxCount.ToString();
                string p_username = SAPConnectStringHelper.GetUserName(SAPLink30.Instance.GetConfigParms(config.DestinationKey));
                p_username = (p_username == null ? null : p_username.ToUpper());

                RfcRepository rfcRepository;
                rfcRepository = destination.Repository;

                // Shares the cached training-data function with GetResultDocumentsForLearning, so
                // both must clear its tables before use.
                if(f_get_tr_data == null) {
                    f_get_tr_data = GetFunctionVersioned(s_get_tr_data);
                }

                IRfcFunction rfcFunction = f_get_tr_data;

                CheckSetPI_IDF(rfcFunction);

                rfcFunction.SetValue(GetFuncParam(rfcFunction, "MAXSIZE"), p_maxsize);

                //Build table for query.
                IRfcTable T_Job_Query = rfcFunction.GetTable(GetFuncParam(rfcFunction, "T_JOBQUERY"));
                IRfcTable T_Job_List = rfcFunction.GetTable(GetFuncParam(rfcFunction, "T_JOB_LIST"));
                IRfcTable T_Learningitem = rfcFunction.GetTable(GetFuncParam(rfcFunction, "T_LEARNINGITEM"));
                IRfcTable T_Return = rfcFunction.GetTable(GetFuncParam(rfcFunction, "RETURN"));

                T_Job_Query.Clear();
                T_Job_List.Clear();
                T_Return.Clear();
                // Learning items are cleared but not read by this method; only the job list
                // becomes activities.
                T_Learningitem.Clear();

                T_Job_Query.Append(documentTypes.Length);
                for(int i = 0; i < documentTypes.Length; i++) {
                    T_Job_Query[i].SetValue("AR_OBJECT", documentTypes[i].Trim());
                }

                TraceFunctionName(rfcFunction);
                rfcFunction.Invoke(destination);

                string sap_rc = rfcFunction.GetString(GetFuncParam(rfcFunction, "RC"));

                trace.Write("SAPLinkProxy.Opt_Vim_If_Get_New_Doc_List() done. Rc=" + sap_rc + ".");

                CheckColumnNamesIgnoreCase(T_Job_List.Metadata, new string[] { column_docid, column_retrynr, column_image_url, column_image_doctype, column_ocrdoc_url, column_ocrdoc_doctype });

                List<ICustomActivity> result_activities = new List<ICustomActivity>();
                trace.WriteFinest("Table: OPT_VIM_JOB_LIST");
                foreach(IRfcStructure row in T_Job_List) {
                    TraceRowJobList(row);

                    if(row != null && row["DOCID"] != null) {
                        string p_DocId = row.GetString("DOCID");
                        int p_RetryNr = int.Parse(row.GetString("RETRY_NO"));
                        Uri p_imageUri = TryCreateUri(row.GetString("IMAGE_URL"), "Image_Url");
                        // DOC_URL is always treated as the input document here; the output URI is
                        // always null.
                        Uri p_InputUri = TryCreateUri(row.GetString("DOC_URL"), "Doc_Url");

                        Uri p_OutputUri = null;

                        Dictionary<string, string> p_fields = new Dictionary<string, string>();
                        p_fields["SAPLink.DocumentId"] = p_DocId.ToString();
                        p_fields["SAPLink.RetryNr"] = p_RetryNr.ToString();
                        p_fields["SAPLink.DocumentType"] = row.GetString("DOC_DOCTYPE");
                        // These values use Uri.ToString, which gives the unescaped form, while
                        // GetActivities stores AbsoluteUri, the escaped form.
                        p_fields["SAPLink.DocumentUri"] = (p_imageUri == null ? null : p_imageUri.ToString());
                        p_fields["SAPLink.InputUri"] = (p_InputUri == null ? null : p_InputUri.ToString());
                        p_fields["SAPLink.OutputUri"] = (p_OutputUri == null ? null : p_OutputUri.ToString());

                        // Every learning activity is created as a Validation activity.
                        SAPLinkActivity activity = new SAPLinkActivity(this, ActivityName.Validation, p_DocId, p_RetryNr, p_imageUri, p_InputUri, p_OutputUri, p_fields);
                        result_activities.Add(activity);
                    }
                }
                return trace.Leave(result_activities.ToArray(), "CountActivities=" + result_activities.Count.ToString());
            }
            catch(Exception x) {
                throw new Exception(Resources.UnableToGetActivitiesFromSAP + " " + x.Message);
            }
        }

        /// <summary>
        /// Gets the resultdocuments for training purposes.
        /// </summary>
        /// <param name="documentTypes">An array containing filter doc type names for the result documents to fetch. When empty only empty array is returned.</param>
        /// <param name="maxDocumentCount">The maximum count of activities to fetch; when zero do nothing; when less than null fetch all; when greater than zero fetch up to given count.</param>
        /// <returns>Returns the fetched results. Is never null.</returns>
        public ICustomResultDocument[] GetResultDocumentsForLearning(string[] documentTypes, int maxDocumentCount) {
            // Fetches training data and returns one result document per document id found in the
            // job list or the learning items. Job-list rows supply the document URL; learning-item
            // rows supply the result fields.
            trace.Enter(maxDocumentCount, string.Join(";", documentTypes));

            string p_maxsize = maxDocumentCount.ToString();

            RfcRepository rfcRepository;
            rfcRepository = destination.Repository;

            if(f_get_tr_data == null) {
                f_get_tr_data = GetFunctionVersioned(s_get_tr_data);
            }

            IRfcFunction rfcFunction = f_get_tr_data;

            CheckSetPI_IDF(rfcFunction);

            rfcFunction.SetValue(GetFuncParam(rfcFunction, "MAXSIZE"), p_maxsize);

            //Build table for query.
            IRfcTable trq = rfcFunction.GetTable(GetFuncParam(rfcFunction, "T_JOBQUERY"));
            // One row is appended per entry, but only non-blank entries get AR_OBJECT set.
            // Example: {"INV", " "} sends two query rows, the second with an empty AR_OBJECT.
            trq.Clear();
            trq.Append(documentTypes.Length);
            for(int i = 0; i < documentTypes.Length; i++) {
                if(documentTypes[i] != null && documentTypes[i].Trim().Length > 0) {
                    trq[i].SetValue("AR_OBJECT", documentTypes[i].Trim());
                }
            }
            IRfcTable T_Job_List = rfcFunction.GetTable(GetFuncParam(rfcFunction, "T_JOB_LIST"));
            IRfcTable T_Learningitem = rfcFunction.GetTable(GetFuncParam(rfcFunction, "T_LEARNINGITEM"));
            T_Job_List.Clear();
            T_Learningitem.Clear();

            TraceFunctionName(rfcFunction);
            rfcFunction.Invoke(destination);

            string sap_rc = rfcFunction.GetString(GetFuncParam(rfcFunction, "RC"));

            trace.Write("SAPLinkProxy.Opt_Vim_If_Get_Tr_Data() done. Rc=" + sap_rc + ".");

            SAPLinkResultDocument[] result_resultDocuments = new SAPLinkResultDocument[0];
            // MakeResultDocuments_VIM_5_2 merges the job list and learning items by DOCID; a
            // learning row that fails to convert makes it throw after all rows are processed.
            result_resultDocuments = MakeResultDocuments_VIM_5_2(T_Job_List, T_Learningitem);

            return trace.Leave(result_resultDocuments, "CountResultDocuments=" + result_resultDocuments.Length.ToString());
        }

        /// <summary>
        /// Deserialize activity out of a string.
        /// </summary>
        /// <param name="serialized">The string containing the serialized data.</param>
        /// <returns>Returns the deserialized activity. Is never null.</returns>
        public ICustomActivity DeserializeActivity(string serialized) {

            // The serialized text carries the activity name, document id, retry count, document
            // length and two URIs.
            SAPLinkActivityUnit activityUnit = SAPLinkActivityUnit.DeserializeFromString(serialized);

            // A null URI stays null; a non-null but malformed one throws with the given name in
            // the message.
            Uri p_DocumentUri = (activityUnit.DocumentUri == null ? null : TryCreateUri(activityUnit.DocumentUri, "SAPLinkActivityReference.DocumentUri"));
            Uri p_OutputUri = (activityUnit.OutputWorkitemUri == null ? null : TryCreateUri(activityUnit.OutputWorkitemUri, "SAPLinkActivityReference.OutputUri"));

            // Uses the activity constructor that takes the stored document length instead of a
            // field dictionary.
            SAPLinkActivity activity = new SAPLinkActivity(this, activityUnit.ActivityName, activityUnit.DocumentId, activityUnit.ActivityRetryNr, activityUnit.DocumentLength, p_DocumentUri, p_OutputUri);
            return activity;
        }
        #endregion
        #region nonstatic methods - with read config

        #region method - available applications

        /// <summary>
        /// Fetches the available applications in archive.
        /// </summary>
        /// <returns>Returns an array of application names available in archive. Is never null.</returns>
        public ApplicationInfo[] GetApplicationVersions() {
            // Lists cloud profiles, when installed, followed by all VIM and BOB applications.
            return GetApplicationVersions(false, null);
        }

        /// <summary>
        /// Builds the application list in order: cloud profiles first (when the cloud functions
        /// were found), then, unless cloudOnly is set, the applications from the list function.
        /// Failures of the cloud call and of the two PI_IDF calls on the OTX path are swallowed and
        /// only reduce the list; the call on the other path propagates its exceptions.
        /// </summary>
        public ApplicationInfo[] GetApplicationVersions(bool cloudOnly, string profileid) {
            trace.Enter();

            string p_username = SAPConnectStringHelper.GetUserName(SAPLink30.Instance.GetConfigParms(config.DestinationKey));
            p_username = (p_username == null ? null : p_username.ToUpper());

            RfcRepository rfcRepository;
            rfcRepository = destination.Repository;

            // The constructor may already have cached this function when the BCC probe succeeded.
            if(f_get_all_list == null) {
                f_get_all_list = GetFunctionVersioned(s_get_all_list);
            }

            IRfcFunction rfcFunction;
            // Return code is only traced; it stays "0", becomes "8" on a failed cloud call, or
            // takes the value from the list function.
            string sap_rc = "0";
            IRfcTable cloudProfiles = null;
            List<ApplicationInfo> result_applications = new List<ApplicationInfo>();

            // Cloud profles first
            if(installStateCLOUD == InstallState.installed) {
                trace.WriteFinest("Cloud functions detected");
                if(f_get_cloud_list == null) {
                    f_get_cloud_list = GetFunctionVersioned(s_get_all_list[2], null);
                }
                if(f_get_cloud_list.Metadata.TryNameToIndex("PI_PROFILE_ID ") >= 0) {
                    if(profileid != null) {
                        f_get_cloud_list.SetValue("PI_PROFILEID", profileid);
                    }
                }
                // The cloud list function needs the upper-cased user id; its profile table is
                // cleared because the object is cached.
                f_get_cloud_list.SetValue("PI_USERID", p_username);
                cloudProfiles = f_get_cloud_list.GetTable("PET_PROFILES");
                cloudProfiles.Clear();
                // Any failure of the cloud call is swallowed; no cloud entries are added from a
                // call that throws and the method continues with the other applications.
                try {
                    TraceFunctionName(f_get_cloud_list);
                    f_get_cloud_list.Invoke(destination);
                    foreach(IRfcStructure row in cloudProfiles) {
                        string sceid = ((IRfcElement)row["PROFILE_ID"]).GetString();
                        string scenario = ((IRfcElement)row["SCENARIO_ID"]).GetString();
                        string description = ((IRfcElement)row["DESCRIPTION"]).GetString();
                        int count = ((IRfcElement)row["DOC_COUNT"]).GetInt();
                        // Cloud entries use version "1", the description twice and the DOC_COUNT
                        // returned per profile.
                        result_applications.Add(new ApplicationInfo(sceid, scenario, description, "1", description, count, ApplicationType.cloud));
                        trace.WriteFinest("Cloud profile " + description + " with doc count " + count.ToString());
                    }
                    IRfcStructure p_return = f_get_cloud_list.GetStructure("PES_RETURN");
                }
                catch(Exception) {
                    sap_rc = "8";
                }
            }

            if(!cloudOnly) {
                rfcFunction = f_get_all_list;

                bool BCC = false;
                // The flag is tied to the function's actual name: only the /OPT/ variant takes
                // USERID and the T_APPLDOCS count table.
                if(rfcFunction.Metadata.Name == "/OPT/VIM_IF_GET_ALL_WITH_CNT") {
                    BCC = true;
                }

                IRfcTable T_Config_List = rfcFunction.GetTable(GetFuncParam(rfcFunction, "T_CONFIG_LIST"));
                IRfcTable T_ApplDocs = null;

                T_Config_List.Clear();

                if(BCC) {
                    rfcFunction.SetValue("USERID", p_username);
                    T_ApplDocs = rfcFunction.GetTable("T_APPLDOCS");
                    T_ApplDocs.Clear();
                }

                // Sums DOC_CNT per APPL_NAME over the count rows. Example: rows (A,3), (A,2),
                // (B,1) give A = 5 and B = 1; applications without any count row are listed with
                // -1.
                Dictionary<string, int> configApllCount = new Dictionary<string, int>();

                // The slot 0 function is called twice, with PI_IDF "" for the VIM applications and
                // "X" for the BOB applications. The count dictionary is not reset between the
                // calls, so an application with 5 in the first and 2 in the second is listed with
                // 7 in the second pass.
                if(rfcFunction.Metadata.Name == s_get_all_list[0]) {  // OTX/PF01
                    T_ApplDocs = rfcFunction.GetTable("PT_APPLDOCS");
                    T_ApplDocs.Clear();

                    rfcFunction.SetValue("PI_IDF", "");
                    try {
                        TraceFunctionName(rfcFunction);
                        rfcFunction.Invoke(destination);

                        int rowcount = T_Config_List.RowCount;
                        foreach(IRfcStructure row_count in T_ApplDocs) {
                            string appl_name = row_count.GetString("APPL_NAME");
                            if(configApllCount.ContainsKey(appl_name)) {
                                configApllCount[appl_name] += row_count.GetInt("DOC_CNT");
                            }
                            else {
                                configApllCount.Add(appl_name, row_count.GetInt("DOC_CNT"));
                            }
                        }

                        for(int i = 0; i < T_Config_List.RowCount; ++i) {
                            IRfcStructure row = T_Config_List[i];

                            TraceRowConfigList(row);

                            string appl_name = row.GetString("APPL_NAME");

                            // First pass entries are marked as VIM applications.
                            result_applications.Add(new ApplicationInfo(appl_name,
                                                                        row.GetString("VERSION"),
                                                                        row.GetString("DESCRIPTION"),
                                                                        (configApllCount.ContainsKey(appl_name) ? configApllCount[appl_name] : -1),
                                                                        ApplicationType.vim));
                        }
                    }
                    catch(Exception) {
                    }

                    // Tables are emptied between the two calls so the second pass reads only its
                    // own rows.
                    T_ApplDocs.Clear();
                    T_Config_List.Clear();

                    rfcFunction.SetValue("PI_IDF", "X");
                    try {
                        TraceFunctionName(rfcFunction);
                        rfcFunction.Invoke(destination);
                        // Only the second call's return code is kept for the trace.
                        sap_rc = rfcFunction.GetString("PE_RC");

                        foreach(IRfcStructure row_count in T_ApplDocs) {
                            string appl_name = row_count.GetString("APPL_NAME");
                            if(configApllCount.ContainsKey(appl_name)) {
                                configApllCount[appl_name] += row_count.GetInt("DOC_CNT");
                            }
                            else {
                                configApllCount.Add(appl_name, row_count.GetInt("DOC_CNT"));
                            }
                        }

                        for(int i = 0; i < T_Config_List.RowCount; ++i) {
                            IRfcStructure row = T_Config_List[i];

                            TraceRowConfigList(row);

                            string appl_name = row.GetString("APPL_NAME");

                            // Second pass entries are marked as BOB applications.
                            result_applications.Add(new ApplicationInfo(appl_name,
                                                                        row.GetString("VERSION"),
                                                                        row.GetString("DESCRIPTION"),
                                                                        (configApllCount.ContainsKey(appl_name) ? configApllCount[appl_name] : -1),
                                                                        ApplicationType.bob));
                        }
                    }
                    catch(Exception) {
                    }
                }
                else {
                    // Any other function name gets a single call without a try, so its failures
                    // reach the caller.
                    TraceFunctionName(rfcFunction);
                    rfcFunction.Invoke(destination);

                    sap_rc = rfcFunction.GetString(GetFuncParam(rfcFunction, "RC"));

                    // Only the /OPT/ variant provides the count table; for others every
                    // application gets -1.
                    if(T_ApplDocs != null) {
                        foreach(IRfcStructure row_count in T_ApplDocs) {
                            string appl_name = row_count.GetString("APPL_NAME");
                            if(configApllCount.ContainsKey(appl_name)) {
                                configApllCount[appl_name] += row_count.GetInt("DOC_CNT");
                            }
                            else {
                                configApllCount.Add(appl_name, row_count.GetInt("DOC_CNT"));
                            }
                        }
                    }

                    for(int i = 0; i < T_Config_List.RowCount; ++i) {
                        IRfcStructure row = T_Config_List[i];

                        TraceRowConfigList(row);

                        string appl_name = row.GetString("APPL_NAME");

                        result_applications.Add(new ApplicationInfo(appl_name,
                                                                    row.GetString("VERSION"),
                                                                    row.GetString("DESCRIPTION"),
                                                                    (configApllCount.ContainsKey(appl_name) ? configApllCount[appl_name] : -1),
                                                                    ApplicationType.vim));
                    }
                }
                // The column check runs after the applications were collected; a table layout
                // mismatch throws and the list is lost.
                CheckColumnNamesIgnoreCase(T_Config_List.Metadata, new string[] { column_appname, column_appversion, column_appdescription });
            }

            trace.Write("SAPLinkProxy.Opt_Vim_If_Get_All_List() done. Rc=" + sap_rc + ".");

            // Returns an empty array, never null, when nothing was found or every call failed
            // silently.
            return trace.Leave(result_applications.ToArray(), "CountApplications=" + result_applications.Count.ToString());
        }

        #endregion
        #region method - store application - with activity counting

        /// <summary>
        /// Stores a binary application blob remotely: the stream is cut into 2048-byte rows of
        /// T_CONFIG_DATA numbered from 1, a description row is added, and the store function is
        /// invoked. Then, when the update function exists, one document-count row per doc type is
        /// sent with count 0. The stream is read to its end but not closed.
        /// </summary>
        public void StoreApplication(string applicationName, string applicationLabel, string[] doctypes, Stream applicationData) {
            // Name and data are required; the label and doctypes may be null.
            if(applicationName == null || applicationData == null) { throw new Exception(Resources.ArgumentsApplicationNameAndApplicationDataMustNotBeNull); }

            string p_username = SAPConnectStringHelper.GetUserName(SAPLink30.Instance.GetConfigParms(config.DestinationKey));
            p_username = (p_username == null ? null : p_username.ToUpper());

            // The length is only reported for seekable streams; for others a placeholder text is
            // traced instead.
            string appCountBytes = (applicationData.CanSeek ? applicationData.Length.ToString() : "<unable to seek stream length>");
            trace.Enter(applicationName, applicationData, "CountBytes=" + appCountBytes);

            RfcRepository rfcRepository;
            rfcRepository = destination.Repository;

            if(f_store_config_blob == null) {
                f_store_config_blob = GetFunctionVersioned(s_store_config_blob);
            }

            IRfcFunction rfcFunction = f_store_config_blob;

            CheckSetPI_IDF(rfcFunction);

            IRfcTable T_Config_Data = rfcFunction.GetTable(GetFuncParam(rfcFunction, "T_CONFIG_DATA"));
            IRfcTable T_Description = rfcFunction.GetTable(GetFuncParam(rfcFunction, "T_DESCRIPTION"));

            T_Config_Data.Clear();
            T_Description.Clear();

            RfcStructureMetadata metadata;
            String sap_rc = null;

            // Both tables must match their expected columns exactly before any row is written.
            CheckColumnNamesIgnoreCase(T_Config_Data.Metadata, new string[] { column_appname, column_appconfiglineno, column_appconfiglinelength, column_appconfigline });
            CheckColumnNamesIgnoreCase(T_Description.Metadata, new string[] { column_appname, column_appversion, column_appdescription});

            // Write application config lines into T_CONFIG_DATA.
            metadata = T_Config_Data.Metadata.LineType;
            {
                int applLineNo;
                // Reads chunks until Read returns zero. Example: a 5000-byte stream gives rows 1,
                // 2 and 3 with lengths 2048, 2048 and 904; a short read before the end simply
                // yields a shorter row with its own line number.
                for(applLineNo = 1; true; applLineNo++) {
                    // A new buffer per row, so each appended structure keeps its own bytes instead
                    // of sharing one array.
                    byte[] applLine = new byte[2048];
                    short applLineLength = (short)applicationData.Read(applLine, 0, applLine.Length);

                    if(applLineLength <= 0) {
                        break;
                    }

                    IRfcStructure row = metadata.CreateStructure();
                    row.SetValue("APPL_NAME", applicationName);
                    row.SetValue("APPL_LINE_NUM", applLineNo.ToString());
                    // The whole 2048-byte buffer is stored; CONFIG_LLEN tells the reader how many
                    // of those bytes are real, and FetchApplication writes only that many back.
                    row.SetValue("CONFIG_LINE", applLine);
                    row.SetValue("CONFIG_LLEN", applLineLength);

                    T_Config_Data.Append(row);
                }

                // Write description into T_DESCRIPTION.
                metadata = T_Description.Metadata.LineType;


                IRfcStructure descriptionRow = metadata.CreateStructure();
                descriptionRow.SetValue("APPL_NAME", applicationName);
                // The version is always sent empty.
                descriptionRow.SetValue("VERSION", "");
                descriptionRow.SetValue("DESCRIPTION", applicationLabel);

                T_Description.Append(descriptionRow);

                // invoke the RFC
                TraceFunctionName(rfcFunction);
                rfcFunction.Invoke(destination);

                // RC is only traced; a non-zero code does not stop the count update.
                sap_rc = rfcFunction.GetString(GetFuncParam(rfcFunction, "RC"));
                trace.Write("SAPLinkProxy.Opt_Vim_If_Store_Config_Blob() done. Rc=" + sap_rc + ".");

                // Update doc count.
                if(f_update_config_blob == null) {
                    // The update function is optional; when it cannot be created the count rows
                    // are not sent and the method still finishes normally.
                    f_update_config_blob = GetFunctionVersioned(s_update_config_blob);
                }

                if(f_update_config_blob != null) {
                    CheckSetPI_IDF(f_update_config_blob);

                    IRfcTable T_ApplDocs = f_update_config_blob.GetTable(GetFuncParam(f_update_config_blob, "T_APPLDOCS"));
                    metadata = T_ApplDocs.Metadata.LineType;

                    // With no doc types one row with an empty AR_OBJECT is sent, so the
                    // application still gets a count entry.
                    if(doctypes == null || doctypes.Length == 0) {
                        doctypes = new string[] { "" };
                    }
                    foreach(string p_docType in doctypes) {
                        IRfcStructure row = metadata.CreateStructure();
                        row.SetValue("APPL_NAME", applicationName);
                        row.SetValue("AR_OBJECT", p_docType);
                        // Counts always start at 0 for a stored application.
                        row.SetValue("DOC_CNT", 0);
                        T_ApplDocs.Append(row);
                    }

                    f_update_config_blob.SetValue(GetFuncParam(f_update_config_blob, "USERID"), p_username);

                    TraceFunctionName(f_update_config_blob);
                    f_update_config_blob.Invoke(destination);

                    sap_rc = f_update_config_blob.GetString(GetFuncParam(f_update_config_blob, "RC"));
                    trace.Write("SAPLinkProxy.Opt_Vim_If_Store_Appl_Objects() done. Rc=" + sap_rc + ".");
                }

                trace.Leave();
            }
        }

        /// <summary>
        /// Reads a cloud profile's settings, field configuration, operator sets and reject reasons,
        /// and builds user formats from the returned user settings or from the default "EN"
        /// culture. It throws when the return structure reports TYPE "E", after reading the tables,
        /// and returns the profile data with no ApplicationInfo.
        /// </summary>
        public CloudProfileData FetchApplication(string profile) {

            trace.Enter("Get cloud profile " + profile);

            if(f_get_cloud_config == null) {
                // Created from index 0 on first use and cached; ClearFunctionPointers does not
                // reset it.
                f_get_cloud_config = GetFunctionVersioned(s_get_cloud_config[0], null);
            }
            f_get_cloud_config.SetValue("PI_PROFILE_ID", profile);
            f_get_cloud_config.GetStructure("PES_RETURN");
            IRfcTable cloudProfiles = f_get_cloud_config.GetTable("PET_SETTINGS");
            IRfcTable cloudFields = f_get_cloud_config.GetTable("PET_FIELD_CONFIG");
            IRfcTable cloudRejects = f_get_cloud_config.GetTable("PET_REJECT_REASONS");
            IRfcTable cloudOperatorSets = f_get_cloud_config.GetTable("PET_CUST_OPERATOR_SET");
            // The output tables are cleared because the cached function still holds the previous
            // profile's rows.
            cloudProfiles.Clear();
            cloudOperatorSets.Clear();
            cloudRejects.Clear();
            TraceFunctionName(f_get_cloud_config);
            f_get_cloud_config.Invoke(destination);

            DataTable settingsTable = ConvertRfcTable(cloudProfiles);
            DataTable fieldsTable = ConvertRfcTable(cloudFields);
            DataTable operatorsTable = ConvertRfcTable(cloudOperatorSets);
            DataTable rejectsTable = ConvertRfcTable(cloudRejects);

            IRfcStructure p_return = f_get_cloud_config.GetStructure("PES_RETURN");

            // user settings are optional
            CloudUserSettings userSettings = null;
            // User settings are optional; when the structure is present its LAISO, date, time and
            // decimal formats win over the defaults.
            IRfcStructure s_users_settings = f_get_cloud_config.GetStructure("PES_USER_SETTINGS");
            string language = "EN";
            if(s_users_settings != null) {
                if(s_users_settings["LAISO"] != null) {
                    language = s_users_settings["LAISO"].GetString();
                }
                userSettings = new CloudUserSettings(s_users_settings["DATFM"].GetString(),
                                                     s_users_settings["TIMEFM"].GetString(),
                                                     s_users_settings["DCPFM"].GetString(),
                                                     language);
                trace.WriteFinest("User settings by SAP: " + userSettings.ToString());
            } else {
                // The fallback builds formats from the .NET culture for "EN", since language is
                // always "EN" in this branch.
                CultureInfo ci = new CultureInfo(language);
                userSettings = new CloudUserSettings(ci.DateTimeFormat.ShortDatePattern,
                                                     ci.DateTimeFormat.ShortTimePattern,
                                                     ci.NumberFormat.NumberDecimalSeparator,
                                                     language);
                trace.WriteFinest("User settings by \"EN\": " + userSettings.ToString());
            }


            // Unlike the ad hoc fetch, any error return throws here, whatever its number.
            if(p_return != null && p_return["TYPE"].GetString() == "E") {
                throw trace.Write(new Exception(p_return["MESSAGE"].GetString()));
            }

            return trace.Leave(new CloudProfileData(settingsTable, fieldsTable, operatorsTable, rejectsTable, userSettings, null));

        }

        /// <summary>
        /// Receives the binary data for the application of the specified type from archive.
        /// </summary>
        /// <param name="type">The application type.</param>
        /// <returns>The stream containing the requested application; null or empty when none fetched.</returns>
        public Stream FetchApplication(String applicationName, ApplicationType type) {
            // A null or blank name returns null without any remote call.
            if(applicationName == null || applicationName.Trim().Length <= 0) { return null; }

            trace.Enter(applicationName);
            string sap_rc = null;

            RfcRepository rfcRepository;
            rfcRepository = destination.Repository;

            if(f_get_appl_config == null) {
                f_get_appl_config = GetFunctionVersioned(s_get_appl_config);
            }
            IRfcFunction rfcFunction = f_get_appl_config;

            // Only /OTX/ functions take PI_IDF here, and its value comes from the requested type:
            // VIM sends "", any other type sends "X"; bobApplication is not consulted.
            if(rfcFunction.Metadata.Name.StartsWith("/OTX/")) {
                rfcFunction.SetValue("PI_IDF", ((type == ApplicationType.vim) ? "" : "X"));
            }

            IRfcTable T_Appl_Query = rfcFunction.GetTable(GetFuncParam(rfcFunction, "T_APPL_QUERY"));
            IRfcTable T_Config_Data = rfcFunction.GetTable(GetFuncParam(rfcFunction, "T_CONFIG_DATA"));
            IRfcTable T_Description = rfcFunction.GetTable(GetFuncParam(rfcFunction, "T_DESCRIPTION"));

            T_Appl_Query.Clear();
            T_Config_Data.Clear();
            T_Description.Clear();

            CheckColumnNamesIgnoreCase(T_Appl_Query.Metadata, new string[] { column_appname });

            // Exactly one query row holds the requested name.
            T_Appl_Query.Append(1);
            T_Appl_Query[0].SetValue(GetFuncParam(rfcFunction, "APPL_NAME"), applicationName);

            // invoke the RFC
            TraceFunctionName(f_get_appl_config);
            f_get_appl_config.Invoke(destination);

            // RC is only traced; missing data shows up below as an empty stream or as a
            // missing-line error.
            sap_rc = rfcFunction.GetString(GetFuncParam(rfcFunction, "RC"));
            trace.Write("SAPLinkProxy.Opt_Vim_If_Get_Appl_Config() done. Rc=" + sap_rc + ".");

            CheckColumnNamesIgnoreCase(T_Config_Data.Metadata, new string[] { column_appname, column_appconfiglineno, column_appconfiglinelength, column_appconfigline });
            CheckColumnNamesIgnoreCase(T_Description.Metadata, new string[] { column_appname, column_appversion, column_appdescription});

            Dictionary<int, IRfcStructure> T_Config_Data_Dictionary = new Dictionary<int, IRfcStructure>();
            int minLineIndex = int.MaxValue;
            int maxLineIndex = int.MinValue;
            // Every returned row must belong to the requested application, otherwise the method
            // throws naming both names.
            foreach(IRfcStructure row in T_Config_Data) {
                if(row.GetString("APPL_NAME") != applicationName) {
                    throw new Exception(Resources.ReturnedApplicationNameDoesNotMatchRequestedApplicationName + " " +
                                            Resources.Requested + " : " + applicationName + ". " +
                                            Resources.Returned + " : " + row.GetString("APPL_NAME") + ".");
                }

                // Rows are keyed by line number while the lowest and highest numbers are tracked;
                // a duplicate number keeps the row seen last.
                int index = int.Parse(row.GetString("APPL_LINE_NUM"));
                minLineIndex = Math.Min(minLineIndex, index);
                maxLineIndex = Math.Max(maxLineIndex, index);
                T_Config_Data_Dictionary[index] = row;
            }

            // create memory stream of the application data.
            MemoryStream dataBuffer = new MemoryStream();
            try {
                for(int applLineNo = minLineIndex; applLineNo <= maxLineIndex; applLineNo++) {

                    if(!T_Config_Data_Dictionary.ContainsKey(applLineNo)) {
                        throw new Exception(Resources.ALineIsMissingInTheApplicationTable + " " +
                                                Resources.ApplicationName + " : " + applicationName + ". " +
                                                Resources.LineIndex + " : " + applLineNo.ToString() + ".");
                    }

                    IRfcStructure row = T_Config_Data_Dictionary[applLineNo];

                    byte[] applLine = row.GetByteArray("CONFIG_LINE");
                    // Only CONFIG_LLEN bytes of each line are written, which removes the padding
                    // StoreApplication stored in each 2048-byte row.
                    short applLineLength = row.GetShort("CONFIG_LLEN");

                    // Append the config line to the data buffer.
                    dataBuffer.Write(applLine, 0, applLineLength);
                }

                // Rewound so the caller reads from the first byte.
                dataBuffer.Position = 0;

                return trace.Leave(dataBuffer, "CountBytes=" + dataBuffer.Length.ToString());
            }
            catch {
                dataBuffer.Close();
                throw;
            }
        }

        #endregion
        #region method - GetNextRow(s) Material maintanance O-Linking

        /// <summary>
        /// First step of the vendor download: starts the remote sync before
        /// GetNextRows_DownloadVendors is called.
        /// </summary>
        public void Start_DownloadVendors() {
            trace.Enter();

            trace.Write("SAPLinkProxy.Opt_Ly_Sync_Init() running.");

            if(f_ly_sync_init == null) {
                f_ly_sync_init = GetFunctionVersioned(s_ly_sync_init);
            }

            CheckSetPI_IDF(f_ly_sync_init);

            TraceFunctionName(f_ly_sync_init);
            f_ly_sync_init.Invoke(destination);

            trace.Write("SAPLinkProxy.Opt_Ly_Sync_Init() done.");

            trace.Leave();
        }

        /// <summary>
        /// Fetches one package of vendor rows changed since lastUpdate, filtered by system and
        /// company code pairs. It returns the remote CURRENTUPDATE, which the caller passes as
        /// lastUpdate for the next package, and sets isLastDownloadPackage when COMPLETE is "X". A
        /// RETURN row of type "E" throws.
        /// </summary>
        public decimal GetNextRows_DownloadVendors(decimal lastUpdate, SystemCompanyCode[] systemCompanyCodes, out bool isLastDownloadPackage, out System.Data.DataTable vendorTable) {
            // A null filter is treated as an empty one, which sends no query rows.
            if(systemCompanyCodes == null) {
                systemCompanyCodes = new SystemCompanyCode[0];
            }

            trace.Enter("lastUpdate=" + lastUpdate.ToString(),
                        "systemCompanyCodes.Length=" + systemCompanyCodes.Length.ToString());

            String sap_rc = null;

            decimal sap_currentUpdate;
            decimal p_lastupdate = lastUpdate;

            if(f_download_vendor_data == null) {
                f_download_vendor_data = GetFunctionVersioned(s_download_vendor_data);
            }

            CheckSetPI_IDF(f_download_vendor_data);

            IRfcTable T_DL_QUERY = f_download_vendor_data.GetTable("T_DL_QUERY");
            // The query table must have exactly the logsys and bukrs columns.
            CheckColumnNamesIgnoreCase(T_DL_QUERY.Metadata, new string[] { column_download_logicalsystem, column_download_companycode });
            T_DL_QUERY.Clear();
            // InsertCompanyQueryItems clears the table again and skips pairs where both values are
            // blank.
            InsertCompanyQueryItems(T_DL_QUERY, systemCompanyCodes);


            IRfcTable T_VENDOR = f_download_vendor_data.GetTable("T_VENDOR");
            T_VENDOR.Clear();
            IRfcTable RETURN = f_download_vendor_data.GetTable("RETURN");
            RETURN.Clear();
            f_download_vendor_data.SetValue("LASTUPDATE", p_lastupdate);
            TraceFunctionName(f_download_vendor_data);
            f_download_vendor_data.Invoke(destination);

            sap_currentUpdate = f_download_vendor_data.GetDecimal("CURRENTUPDATE");
            sap_rc = f_download_vendor_data.GetString("RC");
            // Only the exact value "X" marks the last package; any other value, including blank,
            // means more packages follow.
            isLastDownloadPackage = f_download_vendor_data.GetString("COMPLETE") == is_LastDownloadPackage;

            trace.Write("SAPLinkProxy.Opt_Download_Ly_Data() done." +
                        " Complete=" + isLastDownloadPackage.ToString() +
                        ". CurrentUpdate=" + sap_currentUpdate.ToString() +
                        ". Rc=" + sap_rc +
                        ". T_Vendor.Rows.Count=" + T_VENDOR.Count.ToString() + ".");

            // The first RETURN row of type "E" throws with its ID, NUMBER and MESSAGE; warnings
            // and other types are ignored.
            foreach(IRfcStructure row_Return in RETURN) {
                if(row_Return.GetString("TYPE") == "E") {
                    throw new Exception("SAP Error: ID=" + row_Return.GetString("ID") + ", NUMBER=" + row_Return.GetString("NUMBER") + ", Message=" + row_Return.GetString("MESSAGE"));
                }
            }

            // The vendor rows are converted into a DataTable only after the error check has
            // passed.
            vendorTable = SAPLink30.Instance.ToADOTable(T_VENDOR);

            return trace.Leave(sap_currentUpdate, "CurrentUpdate=" + sap_currentUpdate.ToString() + " IsLastPart=" + isLastDownloadPackage.ToString());
        }

        /// <summary>
        /// Final step of the vendor download; the acknowledgement is mapped by
        /// GetRowsCompleteAcknowledge to "", "C" or "E" before it is sent as COMPLETE.
        /// </summary>
        public void AcknowledgeRows_DownloadVendors(RowsAcknowledge ack) {
            trace.Enter(ack);

            string p_complete = GetRowsCompleteAcknowledge(ack);

            trace.Write("SAPLinkProxy.Opt_Ly_Sync_Init_Complete() running. Complete=" + p_complete);

            if(f_ly_sync_init_complete == null) {
                f_ly_sync_init_complete = GetFunctionVersioned(s_ly_sync_init_complete);
            }

            CheckSetPI_IDF(f_ly_sync_init_complete);

            f_ly_sync_init_complete.SetValue("COMPLETE", p_complete);

            TraceFunctionName(f_ly_sync_init_complete);
            f_ly_sync_init_complete.Invoke(destination);

            trace.Write("SAPLinkProxy.Opt_Ly_Sync_Init_Complete() done.");

            trace.Leave();
        }

        #endregion
        #region method - GetNextRow(s) PO O-Linking

        /// <summary>
        /// First step of the purchase-order download, to be called before
        /// GetNextRows_DownloadPurchaseOrders.
        /// </summary>
        public void Start_DownloadPurchaseOrders() {
            trace.Enter();

            trace.Write("SAPLinkProxy.Opt_Po_Sync_Init() running.");

            if(f_po_sync_init == null) {
                f_po_sync_init = GetFunctionVersioned(s_po_sync_init);
            }

            CheckSetPI_IDF(f_po_sync_init);

            TraceFunctionName(f_po_sync_init);
            f_po_sync_init.Invoke(destination);

            trace.Write("SAPLinkProxy.Opt_Po_Sync_Init() done.");

            trace.Leave();
        }

        /// <summary>
        /// Fetches one package of purchase-order heads, and items when includeOrderItems is set,
        /// changed since lastUpdate. The returned CURRENTUPDATE feeds the next call, COMPLETE "X"
        /// marks the last package, and a RETURN row of type "E" throws.
        /// </summary>
        public decimal GetNextRows_DownloadPurchaseOrders(decimal lastUpdate, SystemCompanyCode[] systemCompanyCodes, bool includeOrderItems, out bool isLastDownloadPackage, out System.Data.DataTable poHeadTable, out System.Data.DataTable poItemTable) {
            if(systemCompanyCodes == null) {
                systemCompanyCodes = new SystemCompanyCode[0];
            }

            trace.Enter("lastUpdate=" + lastUpdate.ToString(),
                        "systemCompanyCodes.Length=" + systemCompanyCodes.Length.ToString(),
                        "includeOrderItems=" + includeOrderItems.ToString());

            String sap_rc = null;

            decimal sap_currentUpdate;
            decimal p_lastupdate = lastUpdate;
            // Items are requested with POSITIONS "X"; otherwise an empty value is sent.
            String p_addPositions = (includeOrderItems ? "X" : "");

            if(f_download_po_data == null) {
                f_download_po_data = GetFunctionVersioned(s_download_po_data);
            }

            CheckSetPI_IDF(f_download_po_data);

            IRfcTable T_DL_QUERY = f_download_po_data.GetTable("T_DL_QUERY");
            IRfcTable T_DL_POHEAD = f_download_po_data.GetTable("T_DL_POHEAD");
            IRfcTable T_DL_POITEM = f_download_po_data.GetTable("T_DL_POITEM");
            IRfcTable RETURN = f_download_po_data.GetTable("RETURN");

            CheckColumnNamesIgnoreCase(T_DL_QUERY.Metadata, new string[] { column_download_logicalsystem, column_download_companycode });

            T_DL_QUERY.Clear();
            RETURN.Clear();
            T_DL_POITEM.Clear();
            T_DL_POHEAD.Clear();
            // Filter rows are inserted after every table of the cached function was cleared.
            InsertCompanyQueryItems(T_DL_QUERY, systemCompanyCodes);

            f_download_po_data.SetValue("LASTUPDATE", p_lastupdate);
            f_download_po_data.SetValue("POSITIONS", p_addPositions);

            TraceFunctionName(f_download_po_data);
            f_download_po_data.Invoke(destination);

            sap_currentUpdate = f_download_po_data.GetDecimal("CURRENTUPDATE");
            sap_rc = f_download_po_data.GetString("RC");
            isLastDownloadPackage = f_download_po_data.GetString("COMPLETE") == is_LastDownloadPackage;

            trace.Write("SAPLinkProxy.Opt_Download_Purchase_Data() done." +
                        " Complete=" + isLastDownloadPackage.ToString() +
                        ". CurrentUpdate=" + sap_currentUpdate.ToString() +
                        ". Rc=" + sap_rc +
                        ". T_DlPoHead.Rows.Count=" + T_DL_POHEAD.Count.ToString() +
                        ". T_Dl_PoItem.Rows.Count=" + T_DL_POITEM.Count.ToString() + ".");

            foreach(IRfcStructure row_Return in RETURN) {
                if(row_Return.GetString("TYPE") == "E") {
                    throw new Exception("SAP Error: ID=" + row_Return.GetString("ID") + ", NUMBER=" + row_Return.GetString("NUMBER") + ", Message=" + row_Return.GetString("MESSAGE"));
                }
            }

            // Both tables are converted after the error check.
            poHeadTable = SAPLink30.Instance.ToADOTable(T_DL_POHEAD);
            poItemTable = SAPLink30.Instance.ToADOTable(T_DL_POITEM);
            // Adding the tables to this DataSet makes them belong to it, and a DataTable can only
            // belong to one DataSet at a time, so a caller must remove them from it before adding
            // them to another DataSet.
            DataSet ds = new DataSet();
            ds.Tables.Add(poHeadTable);
            ds.Tables.Add(poItemTable);

            // Both result tables must match their expected columns exactly; a mismatch throws
            // after the out tables were already converted.
            CheckColumnNamesIgnoreCase(T_DL_POHEAD.Metadata, new string[] { column_pohead_system, column_pohead_orderid, column_pohead_vendorid, column_pohead_companycode, column_pohead_deliverynote, column_pohead_deliverydate,
                                                                            column_pohead_currency, column_pohead_reserve1, column_pohead_reserve2, column_pohead_custom1, column_pohead_custom2 });

            CheckColumnNamesIgnoreCase(T_DL_POITEM.Metadata, new string[] { column_poitem_system, column_poitem_orderid, column_poitem_position, column_poitem_itemtype, column_poitem_delivery, column_poitem_amount, column_poitem_condition,
                                                                            column_poitem_description, column_poitem_quantity, column_poitem_unitprice, column_poitem_unit , column_poitem_reserve1 , column_poitem_reserve2 ,
                                                                            column_poitem_custom1 , column_poitem_custom2});

            return trace.Leave(sap_currentUpdate, "CurrentUpdate=" + sap_currentUpdate.ToString() + " IsLastPart=" + isLastDownloadPackage.ToString());
        }

        /// <summary>
        /// Final step of the purchase-order download; sends the mapped acknowledgement as COMPLETE.
        /// </summary>
        public void AcknowledgeRows_DownloadPurchaseOrders(RowsAcknowledge ack) {
            trace.Enter(ack);

            string p_complete = GetRowsCompleteAcknowledge(ack);

            if(f_po_sync_init_complete == null) {
                f_po_sync_init_complete = GetFunctionVersioned(s_po_sync_init_complete);
            }

            CheckSetPI_IDF(f_po_sync_init_complete);

            f_po_sync_init_complete.SetValue("COMPLETE", p_complete);

            trace.Write("SAPLinkProxy.Opt_Po_Sync_Init_Complete() running. Complete=" + p_complete);

            TraceFunctionName(f_po_sync_init_complete);
            f_po_sync_init_complete.Invoke(destination);

            trace.Write("SAPLinkProxy.Opt_Po_Sync_Init_Complete() done.");

            trace.Leave();
        }

        #endregion

        /// <summary>
        /// Reads the scanned image bytes of the activity stored in the data pool: the input URL is
        /// requested through getNewInputUri, which falls back to the pool's first source URL, and
        /// the archive stream is copied into a byte array. mimeType comes back from the archive.
        /// </summary>
        public byte[] LoadImageByInputUri(DataPool pool, out string mimeType) {
            trace.WriteFinest("Read document from archive using uri: " + pool.RootNode.Sources[0].Url);

            SecurityProtocolType p = config.SecurityProtocolType;
            config.SecurityProtocolType = p;
            // A separate archive client is built for this read instead of using the archive field.
            SAPArchive imageArchive = new SAPArchive(config.SecurityProtocolType);

            Uri p_uri = getNewInputUri(pool);

            Stream inputFile = imageArchive.GetDocument(p_uri, out mimeType);

            byte[] result = new byte[0];
            using(MemoryStream buffer_scannedImage = new MemoryStream()) {
                // The whole stream is copied into memory, so large documents are held fully in
                // memory.
                inputFile.CopyTo(buffer_scannedImage);

                result = buffer_scannedImage.ToArray();
            }
            return result;
        }

        /// <summary>
        /// returns a list of F&amp;B job-IDs
        /// </summary>
        public string[] GetCurrentFBDocuments(string[] docTypes) {
            // Returns an empty array when the FB list function is unavailable.
            string[] DocID = new string[0];
            if(f_get_fb_list == null) {
                f_get_fb_list = GetFunctionVersioned(s_get_fb_list);
            }
            if(f_get_fb_list != null) {
                CheckSetPI_IDF(f_get_fb_list);

                IRfcTable T_Job_Query = f_get_fb_list.GetTable(GetFuncParam(f_get_fb_list, "T_JOBQUERY"));
                T_Job_Query.Clear();

                T_Job_Query.Append(docTypes.Length);
                for(int i = 0; i < docTypes.Length; i++) {
                    // Doc types are trimmed and upper-cased before being sent.
                    T_Job_Query[i].SetValue("AR_OBJECT", docTypes[i].Trim().ToUpper());
                }

                IRfcTable T_Doc_List = f_get_fb_list.GetTable(GetFuncParam(f_get_fb_list, "T_DOC_LIST"));
                T_Doc_List.Clear();

                TraceFunctionName(f_get_fb_list);
                f_get_fb_list.Invoke(destination);

                DocID = new string[T_Doc_List.RowCount];

                for(int i = 0; i < T_Doc_List.RowCount; i++) {
                    // DOCID is read as an int and formatted back, so any leading zeros do not
                    // appear in the returned IDs.
                    DocID[i] = (T_Doc_List[i].GetInt("DOCID")).ToString();
                }
            }
            return DocID;
        }

        /// <summary>
        /// Returns the full job-info of the specified job-name as RFC structur
        /// </summary>
        public List<IRfcStructure> GetFBDocument(string documentId, string[] docTypes) {
            // Returns the learning-item rows of one FB document in table order, or an empty list
            // when the function is unavailable; docTypes is not sent.
            List<IRfcStructure> row_learningItems = new List<IRfcStructure>();
            if(f_get_fb_data == null) {
                f_get_fb_data = GetFunctionVersioned(s_get_fb_data);
            }

            if(f_get_fb_data != null) {
                CheckSetPI_IDF(f_get_fb_data);

                IRfcTable T_Learningitem = f_get_fb_data.GetTable(GetFuncParam(f_get_fb_data, "T_LEARNINGITEM"));
                T_Learningitem.Clear();

                f_get_fb_data.SetValue(GetFuncParam(f_get_fb_data, "DOCID"), documentId);

                TraceFunctionName(f_get_fb_data);
                f_get_fb_data.Invoke(destination);

                for(int i = 0; i < T_Learningitem.RowCount; ++i) {
                    IRfcStructure row = T_Learningitem[i];

                    row_learningItems.Add(row);
                }
            }
            return row_learningItems;
        }

        /// <summary>
        /// Sends the given id as DOCID to the acknowledge function; does nothing when that function
        /// cannot be created.
        /// </summary>
        public void RemoveFBDocument(string jobName) {
            if(f_ack_fb_doc == null) {
                f_ack_fb_doc = GetFunctionVersioned(s_ack_fb_doc);
            }

            if(f_ack_fb_doc != null) {
                CheckSetPI_IDF(f_ack_fb_doc);

                f_ack_fb_doc.SetValue(GetFuncParam(f_ack_fb_doc, "DOCID"), jobName);

                TraceFunctionName(f_ack_fb_doc);
                f_ack_fb_doc.Invoke(destination);
            }
        }

        /// <summary>
        /// Converts into a new DataTable; a null input gives an empty DataTable with no columns.
        /// </summary>
        public DataTable ConvertRfcTable(IRfcTable rfctable) {

            DataTable datatable = new DataTable();
            ConvertRfcTable(rfctable, datatable);
            return datatable;
        }

        /// <summary>
        /// Rebuilds datatable's columns from the line type and then copies every row. Types map as:
        /// connector data type names starting with INT or NUM become int, TABLE becomes a nested
        /// DataTable converted recursively, XSTRING becomes byte[], and everything else, such as
        /// CHAR or DATE, becomes string. A null rfctable leaves datatable untouched.
        /// </summary>
        public DataTable ConvertRfcTable(IRfcTable rfctable, DataTable datatable) {

            if(rfctable != null) {
                RfcStructureMetadata metadata = rfctable.Metadata.LineType;
                datatable.Columns.Clear();
                for(int i = 0; i < rfctable.Metadata.LineType.FieldCount; i++) {
                    RfcFieldMetadata af = metadata[i];
                    Type coltype = typeof(string);
                    string dt = af.DataType.ToString();
                    if(dt.StartsWith("INT") || dt.StartsWith("NUM")) {
                        coltype = typeof(int);
                    }
                    if(dt == "TABLE") {
                        coltype = typeof(DataTable);
                    }
                    if(dt == "XSTRING") {
                        coltype = typeof(byte[]);
                    }
                    datatable.Columns.Add(new DataColumn(af.Name, coltype));
                }
                // Fields are read by position, so each DataRow column matches the field at the
                // same index in the line type.
                for(int j = 0; j < rfctable.RowCount; j++) {
                    DataRow dr = datatable.NewRow();
                    for(int i = 0; i < datatable.Columns.Count; i++) {
                        if(datatable.Columns[i].DataType == typeof(int)) {
                            dr[i] = rfctable[j][i].GetInt();
                        }
                        else {
                            if(datatable.Columns[i].DataType == typeof(DataTable)) {
                                dr[i] = ConvertRfcTable(rfctable[j][i].GetTable());
                            }
                            else {
                                if(datatable.Columns[i].DataType == typeof(byte[])) {
                                    dr[i] = rfctable[j][i].GetByteArray();
                                }
                                else {
                                    dr[i] = rfctable[j][i].GetString();
                                }
                            }
                        }
                    }
                    datatable.Rows.Add(dr);
                }
            }
            return datatable;
        }

        /// <summary>
        /// Copies DataTable rows into the remote table after clearing it; each column must exist in
        /// the target line type, and the target's data type decides the cast: INT or NUM names to
        /// int, XSTRING to byte[], all others to string. A cell holding DBNull or another type
        /// throws on the cast.
        /// </summary>
        private void CopyDataTable(DataTable dt, IRfcTable rt) {
            rt.Clear();

            RfcStructureMetadata metadata = rt.Metadata.LineType;
            for(int i = 0; i < dt.Rows.Count; i++) {
                IRfcStructure row = rt.Metadata.LineType.CreateStructure();
                DataRow dr = dt.Rows[i];
                foreach(DataColumn dc in dt.Columns) {
                    string dt2 = metadata[dc.ColumnName].DataType.ToString();
                    if(dt2.StartsWith("INT") || dt2.StartsWith("NUM")) {
                        row[dc.ColumnName].SetValue((int)dr[dc]);
                    }
                    else if(dt2 == "XSTRING") {
                        row[dc.ColumnName].SetValue((byte[])dr[dc]);
                    }
                    else {
                        row[dc.ColumnName].SetValue((string)dr[dc]);
                    }
                }
                rt.Append(row);
            }
        }
        #endregion

        /// <summary>
        /// Runs a remote lookup with query rows and optional validation fields and returns the hits
        /// as a DataTable built by convertLookupTable. When the lookup function cannot be created
        /// it falls back to VendorSearch with the same query. Invoke failures are swallowed: count
        /// stays 0, complete is true and the result table is empty.
        /// </summary>
        public bool GetLookupTable(string lookupId, int maxhits, bool caseSensitive, out int count, out bool complete, ref DataTable query, ref DataTable hitparade, int regid, string lookupfield, Dictionary<string,string> valfields) {
            trace.WriteFinest("Enter GetLookupTable: " + lookupId);

            // Defaults used when the call fails: no hits, complete, and success set later.
            bool success = false;
            count = 0;
            complete = true;

            int index = 0;
            RfcRepository rfcRepository = destination.Repository;
            if(f_get_lookup_table == null) {
                f_get_lookup_table = GetFunctionVersioned(s_get_lookup_table[index], null);
            }

            // A null function means the lookup is not available and the else branch uses
            // VendorSearch.
            if(f_get_lookup_table != null) {
                trace.WriteFinest("f_get_lookup_table exists on SAP");
                CheckSetPI_IDF(f_get_lookup_table);

                f_get_lookup_table.SetValue("PI_LOOKUP", lookupId);
                
                f_get_lookup_table.SetValue("PI_MAXHITS", maxhits);

                IRfcTable matchItems = f_get_lookup_table.GetTable("PT_QUERY");
                matchItems.Clear();
                foreach(DataRow matchItem in query.Rows) {
                    IRfcStructure row = matchItems.Metadata.LineType.CreateStructure();
                    row.SetValue("EXTFIELD", matchItem["EXTFIELD"].ToString());
                    // Values are quoted as in VendorSearch: ABC is sent as 'ABC'.
                    row.SetValue("EXTVALUE", "'" + matchItem["EXTVALUE"].ToString() + "'");
                    matchItems.Append(row);
                }

                // Validation fields, the registration id and the lookup field are only sent when
                // the caller passes valfields and the function declares PI_REGID.
                if(valfields != null) {
                    if(f_get_lookup_table.Metadata.TryNameToIndex("PI_REGID") >= 0) {
                        f_get_lookup_table.SetValue("PI_REGID", regid);
                        f_get_lookup_table.SetValue("PI_LOOKUP_FIELD", lookupfield);
                        // PT_VAL_FIELDS is cleared before rows are appended.
                        IRfcTable valFields = f_get_lookup_table.GetTable("PT_VAL_FIELDS");
                        valFields.Clear();
                        foreach(KeyValuePair<string, string> valfield in valfields) {
                            IRfcStructure row = valFields.Metadata.LineType.CreateStructure();
                            row.SetValue("EXTFIELD", valfield.Key);
                            row.SetValue("EXTVALUE", valfield.Value);
                            valFields.Append(row);
                        }
                    }
                }

                // Output tables are cleared because the cached function keeps the previous
                // lookup's rows.
                IRfcTable hitlist = f_get_lookup_table.GetTable("PT_DATA");
                IRfcTable fldNames = f_get_lookup_table.GetTable("PT_FIELDS");
                IRfcTable returnTable = f_get_lookup_table.GetTable("PT_RETURN");
                hitlist.Clear();
                fldNames.Clear();
                returnTable.Clear();

                try {
                    TraceFunctionName(f_get_lookup_table);
                    f_get_lookup_table.Invoke(destination);

                    // PE_HITS gives the total hit count and PE_COMPLETE "X" means all hits were
                    // returned.
                    count = f_get_lookup_table.GetInt("PE_HITS");
                    complete = (f_get_lookup_table.GetChar("PE_COMPLETE") == 'X');
                }
                catch(Exception) {
                    complete = true;
                }

                hitparade = convertLookupTable(lookupId, hitlist, fldNames);

                // Set even when the call failed, since the failure was swallowed above.
                success = true;

                // Only the first return message is written to the error trace; it does not make
                // the method fail.
                if(returnTable.RowCount > 0) {
                    
                    IRfcStructure row = returnTable[0];
                    trace.WriteError(row["MESSAGE"].GetString());
                }
            }
            else {
                // old method
                return VendorSearch(maxhits, caseSensitive, out count, out complete, ref query, ref hitparade);
            }

            trace.WriteFinest("Leave GetLookupTable: " + count.ToString());
            return success;
        }

        #region properties

        /// <summary>
        /// Setting the protocol also updates the archive client, creating it if missing, so archive
        /// calls pick up the new value.
        /// </summary>
        public SecurityProtocolType SecurityProtocolType {
            get {
                return this.securityProtocolType;
            }
            set {
                this.securityProtocolType = value;
                if(archive == null) {
                    archive = new SAPArchive(value);
                }
                else {
                    archive.SecurityProtocolType = value;
                }
            }
        }
        #endregion
        #region method returnresults

        /// <summary>
        /// Maps RowsPackageOk to "", LastRowsPackageOk to "C" and RowsPackageError to "E"; any
        /// other value throws.
        /// </summary>
        private string GetRowsCompleteAcknowledge(RowsAcknowledge ack) {
            switch(ack) {
                case RowsAcknowledge.RowsPackageOk: return ack_DownloadPackageComplete;
                case RowsAcknowledge.LastRowsPackageOk: return ack_LastDownloadPackageComplete;
                case RowsAcknowledge.RowsPackageError: return ack_DownloadPackageError;

                default:
                    throw new Exception(string.Format("The rows package acknowledge value '{0}' is unknown.", ack));
            }
        }

        #region nonstatic methods

        /// <summary>
        /// Asks the remote side for a fresh output URL for docId and returns it when RC parses as
        /// 0; every failure, including a non-zero RC, a missing function or an empty URL, ends in
        /// the catch and the method returns documentUri instead. documentUri must not be null
        /// because the fallback calls ToString on it.
        /// </summary>
        internal Uri getNewOutputUri(Uri documentUri, String docId) {
            RfcRepository rfcRepository = destination.Repository;

            IRfcFunction rfcFunction = null;
            // The try covers creation, invocation and the non-zero RC throw, so all of them lead
            // to the fallback.
            try {
                //if this function fails it is an older version of VIM
				if(f_get_url_for_xml == null) {
					f_get_url_for_xml = GetFunctionVersioned(s_get_url_for_xml);
				}
                rfcFunction = f_get_url_for_xml;

                CheckSetPI_IDF(rfcFunction);

                rfcFunction.SetValue(GetFuncParam(rfcFunction, "DOCID"), docId);

                TraceFunctionName(rfcFunction);
                rfcFunction.Invoke(destination);

                string p_rc = rfcFunction.GetString(GetFuncParam(rfcFunction, "RC"));
                string p_archiveId = rfcFunction.GetString(GetFuncParam(rfcFunction, "ARCHIV_ID"));
                string p_archiveDocId = rfcFunction.GetString(GetFuncParam(rfcFunction, "ARCHIV_DOC_ID"));

                int rc_value;

                //ok
                if(int.TryParse(p_rc, out rc_value) && rc_value == 0) {
                    // An empty DOC_URL makes new Uri throw, which also ends in the fallback.
                    Uri outputUri = new Uri(rfcFunction.GetString(GetFuncParam(rfcFunction, "DOC_URL")));

                    if(String.IsNullOrEmpty(outputUri.ToString())) {
                        throw new Exception("No url available!");
                    }

                    trace.WriteFine("Url=" + outputUri.AbsoluteUri + ", ArchiveID=" + p_archiveId + ", ArchiveDocId=" + p_archiveDocId);

                    return outputUri;
                }

                // For a non-zero RC the message is traced as an error and then thrown, so it is
                // caught below and the fallback is used. Example: RC "01" traces the text for a
                // missing document or wrong state.
                string message = "Unable to get new archive url (with " + f_get_url_for_xml.Metadata.Name + "), ArchiveID=" + p_archiveId + ", ArchiveDocId=" + p_archiveDocId;
                switch(p_rc) {
                    case "01": message += ": Document does not exist or is not in correct state (RC=01)."; break;
                    case "02": message += ": Document header could not be updated (RC=02)."; break;
                    case "04": message += ": Generation of URL was not successful (RC=04)."; break;
                    default: message += " (RC=" + p_rc + ")."; break;
                }

                trace.WriteError(message);
                throw new Exception(message);
            }
            catch {
                // Names the slot 1 function when none was created, otherwise the name of the one
                // that ran.
                trace.WriteFine("Function " + (f_get_url_for_xml == null ? s_get_url_for_xml[1] : f_get_url_for_xml.Metadata.Name) + " not available. Seemes to be an older VIM version. Trying to get the url the old way.");
            }

            //Not ok, try old way
            if(String.IsNullOrEmpty(documentUri.ToString())) {
                throw new Exception("No url available!");
            }
            trace.WriteFine("Url=" + documentUri.AbsoluteUri);


            // The given URI is returned unchanged as the fallback.
            return documentUri;
        }

        /// <summary>
        /// Public access to the destination resolved by key; getNewInputUri calls this on
        /// deserialized activities.
        /// </summary>
        public global::SAP.Middleware.Connector.RfcDestination GetDestination() {
            return this.destination;
        }
        #endregion

        #region static methods

        /// <summary>
        /// Writes the document to the URL from getNewOutputUri, which is either a fresh remote URL
        /// or documentUri itself.
        /// </summary>
        internal void CreateInArchive(Uri documentUri, Stream documentStream, string mimeType, String docId) {
            trace.Enter(documentUri, documentStream, mimeType);

            archive.CreateDocument(getNewOutputUri(documentUri, docId), documentStream, mimeType);

            trace.Leave();
        }

        /// <summary>
        /// Reads the document through the archive field; the byte count is only traced for seekable
        /// streams.
        /// </summary>
        internal Stream ReadFromArchive(Uri documentUri, out string mimeType) {
            trace.Enter(documentUri);

            Stream result = archive.GetDocument(documentUri, out mimeType);


            string resultCountBytes = (result.CanSeek ? result.Length.ToString() : "<Unable to seek stream length.>");
            return trace.Leave(result, "CountBytes=" + resultCountBytes);
        }

        /// <summary>
        /// Sends training results for one document with CALL_POINT "TR". Any failure is wrapped
        /// with the document id and kept as the inner exception.
        /// </summary>
        public void ReturnTrainingData(string documentId, DrabeTix.Runtime.Link.ResultField[] resultFields) {
            if(resultFields == null) { throw new Exception(Resources.ArgumentResultFieldsMustNotBeNull); }

            try {
                trace.Enter("DocumentId=" + documentId, "CountResultFields=" + resultFields.Length.ToString());

                string p_callpoint = "TR";

                if(f_ocr_data_update == null) {
                    f_ocr_data_update = GetFunctionVersioned(s_ocr_data_update);
                }

                CheckSetPI_IDF(f_ocr_data_update);

                // The result table is cleared because the function object is shared with
                // ReturnResults.
                IRfcTable T_Resultdata_N = f_ocr_data_update.GetTable(GetFuncParam(f_ocr_data_update, "T_RESULTITEM"));
                T_Resultdata_N.Clear();

                // Rows use the layout chosen by the table's line type name, /OTX/ or /OPT/.
                CreateResultTable_VIM_5_2_SP3(documentId, resultFields, ref T_Resultdata_N);
                f_ocr_data_update.SetValue(GetFuncParam(f_ocr_data_update, "T_RESULTITEM"), T_Resultdata_N);

                trace.Write("SAPLinkProxy.Opt_Vim_If_Ocr_Data_Update_N() running.");

                f_ocr_data_update.SetValue(GetFuncParam(f_ocr_data_update, "CALL_POINT"), p_callpoint);

                TraceFunctionName(f_ocr_data_update);
                f_ocr_data_update.Invoke(destination);

                string sap_rc = f_ocr_data_update.GetString(GetFuncParam(f_ocr_data_update, "RC"));

                trace.Write("SAPLinkProxy.Opt_Vim_If_Ocr_Data_Update{_N}() done. Rc=" + sap_rc + ". Call_Point=" + p_callpoint + ".");

                trace.Leave();
            }
            catch(Exception x) {
                throw new Exception(Resources.UnableToReturnResults + " " + x.Message + " DocumentId = " + documentId + ".", x);
            }
        }

        /// <summary>
        /// Sends extraction or validation results with CALL_POINT "EX" or "VA", and, when the
        /// function declares PI_RESULTDOCS, attaches the given XML bytes as a result document. All
        /// failures are wrapped with the document id and retry number, keeping the original as
        /// inner exception.
        /// </summary>
        internal void ReturnResults(ActivityName activityName, string documentId, int activityRetryNr, DrabeTix.Runtime.Link.ResultField[] resultFields, byte[] zugferdFileStream, byte[] signaturesFileStream, string zugver ) {
            if(resultFields == null) { throw new Exception(Resources.ArgumentResultFieldsMustNotBeNull); }

            try {
                trace.Enter(activityName, "DocumentId=" + documentId, "ActivityRetryNr=" + activityRetryNr.ToString(), "CountResultFields=" + resultFields.Length.ToString());

                string p_callpoint = null;
                switch(activityName) {
                    case ActivityName.Extraction: p_callpoint = "EX"; break;
                    case ActivityName.Validation: p_callpoint = "VA"; break;

                    default:
                        throw new Exception("ActivityName unhandeled. ActivityName = " + activityName.ToString());
                }

                // When the function cannot be created, the last lookup error in pex is rethrown if
                // there is one; either exception is then wrapped by the catch below.
                if(f_ocr_data_update == null) {
                    f_ocr_data_update = GetFunctionVersioned(s_ocr_data_update);
                    if(f_ocr_data_update == null) {
                        if(pex != null) {
                            throw pex;
                        } else {
                            throw new Exception(Resources.UnableToReturnResults);
                        }
                    }
                }

                CheckSetPI_IDF(f_ocr_data_update);

                IRfcTable T_Resultdata_N = f_ocr_data_update.GetTable(GetFuncParam(f_ocr_data_update, "T_RESULTITEM"));
                T_Resultdata_N.Clear();

                CreateResultTable_VIM_5_2_SP3(documentId, resultFields, ref T_Resultdata_N);
                f_ocr_data_update.SetValue(GetFuncParam(f_ocr_data_update, "T_RESULTITEM"), T_Resultdata_N);

                trace.Write("SAPLinkProxy.Opt_Vim_If_Ocr_Data_Update_N() running.");

                f_ocr_data_update.SetValue(GetFuncParam(f_ocr_data_update, "CALL_POINT"), p_callpoint);


                // The XML attachment is sent only when the function declares PI_RESULTDOCS and
                // bytes were given.
                if(f_ocr_data_update.Metadata.TryNameToIndex("PI_RESULTDOCS") >= 0 && zugferdFileStream != null) {
                    IRfcTable PI_ResultDocs = f_ocr_data_update.GetTable("PI_RESULTDOCS");
                    PI_ResultDocs.Clear();
                    IRfcStructure PI_ResultDoc = destination.Repository.GetStructureMetadata("/OTX/PF01_S_ATTACH_DATA").CreateStructure();
                    PI_ResultDoc[PI_ResultDocs.Metadata.TryNameToIndex("DOCID")].SetValue(documentId);
                    PI_ResultDoc[PI_ResultDocs.Metadata.TryNameToIndex("CONTENT")].SetValue(zugferdFileStream);
                    PI_ResultDoc[PI_ResultDocs.Metadata.TryNameToIndex("DOC_TYPE")].SetValue("XML");
                    PI_ResultDoc[PI_ResultDocs.Metadata.TryNameToIndex("DOC_SIZE")].SetValue(zugferdFileStream.Length);
                    // DOC_CLASSIFY follows zugver: "1.0" gives ZUG10, "2.0" gives ZUG20, "2.1"
                    // gives ZUG21/FA-X, "2.1.1" gives ZUG211/XRE, and any other value, including
                    // null, gives an empty classification.
                    string zugClassify = "";
                    if (zugver == "1.0")
                    {
                        zugClassify = "ZUG10";
                    }
                    else if (zugver == "2.0")
                    {
                        zugClassify = "ZUG20";
                    }
                    else if (zugver == "2.1")
                    {
                        zugClassify = "ZUG21/FA-X";
                    }
                    else if (zugver == "2.1.1")
                    {
                        zugClassify = "ZUG211/XRE";
                    }
                    PI_ResultDoc[PI_ResultDocs.Metadata.TryNameToIndex("DOC_CLASSIFY")].SetValue(zugClassify);
                    PI_ResultDocs.Append(PI_ResultDoc);
                    f_ocr_data_update.SetValue(GetFuncParam(f_ocr_data_update, "PI_RESULTDOCS"), PI_ResultDocs);
                }

                // Attaches the signatures XML with DOC_CLASSIFY SIGV10 under the same conditions
                // as the XML attachment above.
                if(f_ocr_data_update.Metadata.TryNameToIndex("PI_RESULTDOCS") >= 0 && signaturesFileStream != null) {
                    IRfcTable PI_ResultDocs = f_ocr_data_update.GetTable("PI_RESULTDOCS");
                    PI_ResultDocs.Clear();
                    IRfcStructure PI_ResultDoc = destination.Repository.GetStructureMetadata("/OTX/PF01_S_ATTACH_DATA").CreateStructure();
                    PI_ResultDoc[PI_ResultDocs.Metadata.TryNameToIndex("DOCID")].SetValue(documentId);
                    PI_ResultDoc[PI_ResultDocs.Metadata.TryNameToIndex("CONTENT")].SetValue(signaturesFileStream);
                    PI_ResultDoc[PI_ResultDocs.Metadata.TryNameToIndex("DOC_TYPE")].SetValue("XML");
                    PI_ResultDoc[PI_ResultDocs.Metadata.TryNameToIndex("DOC_SIZE")].SetValue(signaturesFileStream.Length);
                    PI_ResultDoc[PI_ResultDocs.Metadata.TryNameToIndex("DOC_CLASSIFY")].SetValue("SIGV10");
                    PI_ResultDocs.Append(PI_ResultDoc);
                    f_ocr_data_update.SetValue(GetFuncParam(f_ocr_data_update, "PI_RESULTDOCS"), PI_ResultDocs);
                }

                TraceFunctionName(f_ocr_data_update);
                f_ocr_data_update.Invoke(destination);

                // RC is only traced; a non-zero code does not raise an error.
                string sap_rc = f_ocr_data_update.GetString(GetFuncParam(f_ocr_data_update, "RC"));

                trace.Write("SAPLinkProxy.Opt_Vim_If_Ocr_Data_Update{_N}() done. Rc=" + sap_rc + ". Call_Point=" + p_callpoint + ".");


                trace.Leave();
            }
            catch(Exception x) {
                throw new Exception(Resources.UnableToReturnResults + " " + x.Message + " DocumentId = " + documentId + ". ActivityNr = " + activityRetryNr.ToString() + ".", x);
            }
        }

        /// <summary>
        /// Sends a cloud validation outcome for a registration id. status selects PI_STATUS: 0 OK
        /// with validation rows copied from result, 1 ERROR with rejection, 2 CANCEL, 3 REJECT with
        /// rejection, 4 and 5 like 0 but with PI_MODE CHECK or CHECK_SUBMIT; any other number sends
        /// ERROR without a rejection. An error return throws, and check results are copied into
        /// checkresulttable when given.
        /// </summary>
        internal void ReturnResults(string regid, DataTable result, int status, RejectReason rejectreason, DataTable checkresulttable) {
            trace.Enter(regid, status);

            if(f_set_cloud_data == null) {
                f_set_cloud_data = GetFunctionVersioned(s_set_cloud_data[0], null);
            }

            f_set_cloud_data.SetValue("PI_REGID", regid);

            IRfcTable PI_CHECK_RESULTS = null;
            // When PI_MODE exists the check-result table is fetched and cleared, and the mode is
            // reset to "" so a CHECK mode left on the cached function from an earlier call does
            // not carry over.
            if(f_set_cloud_data.Metadata.TryNameToIndex("PI_MODE") >= 0) {
                PI_CHECK_RESULTS = f_set_cloud_data.GetTable(this.checkavailableproperty);
                PI_CHECK_RESULTS.Clear();
                f_set_cloud_data.SetValue("PI_MODE", "");
            }

            string piStatus = "ERROR";
            switch(status) {
                case 0: piStatus = "OK";
                    IRfcTable PI_VALIDATION_RESULT = f_set_cloud_data.GetTable("PIT_VALIDATION_RESULT");
                    CopyDataTable(result, PI_VALIDATION_RESULT);
                    break;
                case 2: piStatus = "CANCEL"; break;
                case 3: piStatus = "REJECT";
                    IRfcStructure PIS_REJECTION = destination.Repository.GetStructureMetadata("/OTX/PF11_S_VAL_REJECT").CreateStructure();
                    PIS_REJECTION.SetValue("REJ_REASON", rejectreason.Reason);
                    PIS_REJECTION.SetValue("REJ_DETAILS", rejectreason.Details);
                    f_set_cloud_data.SetValue("PIS_REJECTION", PIS_REJECTION);
                    break;
                case 1: piStatus = "ERROR";
                    IRfcStructure PIS_REJECTION2 = destination.Repository.GetStructureMetadata("/OTX/PF11_S_VAL_REJECT").CreateStructure();
                    PIS_REJECTION2.SetValue("REJ_REASON", rejectreason.Reason);
                    PIS_REJECTION2.SetValue("REJ_DETAILS", rejectreason.Details);
                    f_set_cloud_data.SetValue("PIS_REJECTION", PIS_REJECTION2);
                    break;
                case 4:
                    f_set_cloud_data.SetValue("PI_MODE", "CHECK");
                    // Status 4 and 5 set their mode and then reuse the OK path, so they also send
                    // the validation rows and PI_STATUS OK.
                    goto case 0;
                case 5:
                    f_set_cloud_data.SetValue("PI_MODE", "CHECK_SUBMIT");
                    goto case 0;

            }
            f_set_cloud_data.SetValue("PI_STATUS", piStatus);

            TraceFunctionName(f_set_cloud_data);
            f_set_cloud_data.Invoke(destination);

            IRfcStructure s_return = f_set_cloud_data.GetStructure(GetFuncParam(f_set_cloud_data, "RETURN"));
            // A return of TYPE "E" throws with its MESSAGE before check results are copied.
            if(s_return["TYPE"].GetString() == "E") {
                throw new SAPReturnException(s_return["MESSAGE"].GetString());
            }

            // The caller's table is cleared first; when the function has no PI_MODE the check
            // table stays null and conversion leaves the table empty.
            if(checkresulttable != null) {
                checkresulttable.Clear();
                this.ConvertRfcTable(PI_CHECK_RESULTS, checkresulttable);
            }

            trace.Leave();
        }

        /// <summary>
        /// Length comes from the archive's document info, not from reading the content.
        /// </summary>
        internal int GetDocumentLenght(Uri documentUri) {
            return this.archive.GetDocumentInfo(documentUri).XContentLength;
        }
        #endregion
        #endregion

        #region helper functions

        private void TraceFunctionName(IRfcFunction function) {
            trace.WriteFinest("Invoke function name: " + function.Metadata.Name);
        }

        /// <summary>
        /// Builds the lookup result table: PT_FIELDS rows give column names by 1-based ROWNO plus
        /// optional index, sort and snap-match properties, and each PT_DATA row is one
        /// tab-separated string. Example: headers (2, NAME) and (1, ID) create two columns named ID
        /// and NAME; data "100\tNorth" gives ID 100 and NAME North.
        /// </summary>
        private DataTable convertLookupTable(string id, IRfcTable data, IRfcTable headers) {
            DataTable result = new DataTable(id);
            RfcStructureMetadata s = headers.Metadata.LineType;
            bool hasIndex = false;
            bool hasSnapmatch = false;
            for(int i = 0; i < s.FieldCount; i++) {
                // Header metadata is probed once so the per-column properties are only read when
                // the header structure has those fields.
                if(s[i].Name == "SORT" || s[i].Name == "INDEXFIELD") {
                    hasIndex = true;
                }
                if(s[i].Name == "SNAPMATCHFIELD") {
                    hasSnapmatch = true;
                }
            }

            foreach(IRfcStructure row in headers) {
                int colPosition = row.GetInt("ROWNO");
                // Columns are added until ROWNO exists; a skipped ROWNO keeps the default name
                // DataTable gives to added columns, and two headers with the same EXTFIELD make
                // the rename throw a duplicate-name error.
                while(colPosition > result.Columns.Count) {
                    result.Columns.Add();
                }

                result.Columns[colPosition - 1].ColumnName = row.GetString("EXTFIELD");
                if(hasIndex) {
                    result.Columns[colPosition - 1].ExtendedProperties["IndexCol"] = (row.GetString("INDEXFIELD") == "X");
                    result.Columns[colPosition - 1].ExtendedProperties["Sort"] = row.GetInt("SORT");
                }
                if(hasSnapmatch) {
                    result.Columns[colPosition - 1].ExtendedProperties["SnapMatch"] = row.GetString("SNAPMATCHFIELD");
                }
            }

            foreach(IRfcStructure listrow in data) {
                // Only the first field of each data row is read and split on tabs.
                string[] values = listrow.GetString(0).Split('\t');
                DataRow dr = result.NewRow();
                result.Rows.Add(dr);
                // Extra values beyond the column count are dropped, and missing values leave the
                // remaining cells as DBNull.
                for(int i = 0; i < values.Length && i < result.Columns.Count; i++) {
                    dr[i] = values[i];
                }
            }
            return result;
        }

        #region helper functions

        /// <summary>
        /// Gets a new input uri to archive location available.
        /// </summary>
        /// <returns>Nerw uri.</returns>
        private Uri getNewInputUri(DataPool pool) {
            // Gets a fresh input URL for the activity stored in the pool: the URL function is
            // created from this link's repository but invoked on the activity's own destination.
            // On any failure, including a non-"00" RC, it falls back to the pool's first source
            // URL.
            Uri p_returnUri = null;

            // The pool must hold a serialized extraction activity; otherwise the method throws
            // before any remote call.
            IExtractionActivity p_activity = ExtractionLink.DeserializeFromDataPool(pool, config.SecurityProtocolType);
            if(p_activity == null) {
                throw new Exception("No activity object available!");
            }

            RfcDestination p_destination = p_activity.GetDestination();

            RfcRepository p_rfcRepository = p_destination.Repository;

            IRfcFunction p_rfcFunction = null;

            try {

                p_rfcFunction = GetFunctionVersioned(s_get_url_for_img);

                CheckSetPI_IDF(p_rfcFunction);

                p_rfcFunction.SetValue(GetFuncParam(p_rfcFunction, "DOCID"), p_activity.DocumentId);

                trace.WriteFine("Getting new input url.");

                TraceFunctionName(p_rfcFunction);
                p_rfcFunction.Invoke(p_destination);

                string sap_rc = p_rfcFunction.GetString(GetFuncParam(p_rfcFunction, "RC"));
                string sap_archiveId = p_rfcFunction.GetString(GetFuncParam(p_rfcFunction, "ARCHIV_ID"));
                string sap_archiveDocId = p_rfcFunction.GetString(GetFuncParam(p_rfcFunction, "ARCHIV_DOC_ID"));

                // Unlike getNewOutputUri, success here needs RC to be the exact text "00"; "0" is
                // treated as a failure and leads to the fallback.
                if(string.Compare(sap_rc, "00") == 0) {
                    p_returnUri = new Uri(p_rfcFunction.GetString(GetFuncParam(p_rfcFunction, "DOC_URL")));

                    if(String.IsNullOrEmpty(p_returnUri.ToString())) {
                        throw new Exception("No url available!");
                    }

                    trace.WriteFine("Url=" + p_returnUri.AbsoluteUri + ", ArchiveID=" + sap_archiveId + ", ArchiveDocId=" + sap_archiveDocId);

                    return p_returnUri;
                }

                // The message always names slot 1 of the image URL names, whichever function ran.
                string message = "Unable to get new input url (with " + s_get_url_for_img[1] + "), ArchiveID=" + sap_archiveId + ", ArchiveDocId=" + sap_archiveDocId;
                switch(sap_rc) {
                    case "01": message += ": Document does not exist or is not in correct state (RC=01)."; break;
                    case "02": message += ": Document header could not be updated (RC=02)."; break;
                    case "04": message += ": Generation of URL was not successful (RC=04)."; break;
                    default: message += " (RC=" + sap_rc + ")."; break;
                }

                throw new Exception(message);
            }
            catch {
                trace.WriteFine("Function " + s_get_url_for_img[1] + " not available. Seemes to be an older VIM version. Trying to get the image the old way.");
            }

            //Not ok, try old way
            p_returnUri = new Uri(pool.RootNode.Sources[0].Url);
            if(String.IsNullOrEmpty(p_returnUri.ToString())) {
                throw new Exception("No url available!");
            }
            trace.WriteFine("Input url: " + p_returnUri.AbsoluteUri);

            return p_returnUri;
        }
        #endregion

        #region nonstatic methods

        /// <summary>
        /// Drops the cached function objects so each is recreated from the current destination on
        /// next use. Only the fields listed here are reset; the cloud, FB, image, keep-alive
        /// functions and the oldversion flag keep their state.
        /// </summary>
        private void ClearFunctionPointers() {
            f_vendor_Search = null;
            f_val_doc_cnt = null;
            f_val_doc_list = null;
            f_new_doc_list = null;
            f_get_tr_data = null;
            f_get_all_list = null;
            f_get_url_for_xml = null;
            f_store_config_blob = null;
            f_update_config_blob = null;
            f_get_appl_config = null;
            f_ly_sync_init = null;
            f_download_vendor_data = null;
            f_ly_sync_init_complete = null;
            f_po_sync_init = null;
            f_download_po_data = null;
            f_po_sync_init_complete = null;
            f_ocr_data_update = null;
            f_get_lookup_table = null;
        }

        /// <summary>
        /// Only functions that declare PI_IDF are changed. It sends "X" when bobApplication is set
        /// or VIM was not found at construction, otherwise "".
        /// </summary>
        private void CheckSetPI_IDF(IRfcFunction func) {
            for(int i = 0; i < func.Metadata.ParameterCount; i++) {
                if(func.Metadata[i].Name == "PI_IDF") {
                    if(bobApplication || installStateVIM == InstallState.notinstalled) {
                        func.SetValue("PI_IDF", "X");
                    }
                    else {
                        func.SetValue("PI_IDF", "");
                    }
                }
            }
        }

        /// <summary>
        /// Same as the other overload but uses the given idf flag instead of bobApplication; VIM
        /// not being installed still forces "X".
        /// </summary>
        private void CheckSetPI_IDF(IRfcFunction func, bool idf) {
            for(int i = 0; i < func.Metadata.ParameterCount; i++) {
                if(func.Metadata[i].Name == "PI_IDF") {
                    if(idf || installStateVIM == InstallState.notinstalled) {
                        func.SetValue("PI_IDF", "X");
                    }
                    else {
                        func.SetValue("PI_IDF", "");
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first parameter name that ends with key, in metadata order, or key itself
        /// when none does. Example: "RC" resolves to PE_RC and "USERID" to PI_USERID; a parameter
        /// listed earlier that also ends with the key would be chosen instead.
        /// </summary>
        private string GetFuncParam(IRfcFunction func, string key) {
            string param = key;
            for(int i = 0; i < func.Metadata.ParameterCount; i++) {
                if(func.Metadata[i].Name.EndsWith(key)) {
                    param = func.Metadata[i].Name;
                    break;
                }
            }
            return param;
        }

        /// <summary>
        /// Fetches the functions version 3 first and if not available version 1.
        /// </summary>
        /// <returns>Fetched function or void.</returns>
        private IRfcFunction GetFunctionVersioned(String[] funcs) {
            // Get the function with the actual names - version 3.
            IRfcFunction func = null;

            //Get default
            if(installStateBCC == InstallState.installed) {
                // With BCC installed only slot 0 is tried, with no fallback.
                func = GetFunctionVersioned(funcs[0], null);
            }
            //Check alternative
            if(installStateBCC == InstallState.notinstalled && installStateVIM == InstallState.installed) {
                // Without BCC but with VIM, slot 1 is tried with slot 2 as fallback; when neither
                // is installed the method returns null. An empty slot 2 is still tried as a name,
                // fails inside the catch and leaves the result null.
                func = GetFunctionVersioned(funcs[1], funcs[2]);
            }

            if(func != null) {
                // PI_IDF is set once at creation; callers set it again before each use since the
                // mode may change.
                CheckSetPI_IDF(func);
            }

            return func;
        }

        /// <summary>
        /// Fetches a function.
        /// </summary>
        /// <param name="funcV2">The name of the function version 2.</param>
        /// <param name="funcV1">The name of the function name version 1.</param>
        /// <returns>The function; void when none fetched.</returns>
        private IRfcFunction GetFunctionVersioned(String funcV2, String funcV1) {
            IRfcFunction fV3 = null;
            // A search function object is created for every lookup; it is only invoked on the
            // fallback path below.
            IRfcFunction dummy = destination.Repository.CreateFunction("RFC_FUNCTION_SEARCH");
            trace.WriteFine("Calling VIM function " + funcV2);
            dummy.SetValue("FUNCNAME", funcV2);
            try {
                // Creation failure is caught and stored in pex; the result then stays null.
                fV3 = destination.Repository.CreateFunction(funcV2);
            }
            catch(Exception e) {
                pex = e;
                trace.WriteInfo("VIM call of " + funcV2 + " threw exception: " + e.ToString());
            }

            // The fallback name is only tried when it is not null and the first name failed.
            if(fV3 == null && funcV1 != null) {
                // Try now the version 1
                try {
                    trace.WriteFine("Calling VIM function " + funcV1);
                    dummy.SetValue("FUNCNAME", funcV1);
                    // The search runs before creation; if it throws, creation of the fallback name
                    // is skipped and the error is kept in pex.
                    dummy.Invoke(destination);

                    fV3 = destination.Repository.CreateFunction(funcV1);
                }
                catch(Exception e) {
                    pex = e;
                    trace.WriteInfo("VIM call of " + funcV1 + " threw exception: " + e.ToString());
                }
            }

            return fV3;
        }
        /// <summary>
        /// create signed message
        /// </summary>
        private byte[] SignMessage(byte[] message) {
            // Returns only the signature bytes over message, not the message itself.
            trace.WriteFinest("Scanning document.");

            string RSAKeys = @"<?xml version=""1.0"" encoding=""utf-16""?>
                <RSAKeyValue>
                      <Modulus>RSA_MODULUS_PLACEHOLDER</Modulus>
                      <Exponent>AQAB</Exponent>
                      <P>RSA_P_PLACEHOLDER</P>
                      <Q>RSA_Q_PLACEHOLDER</Q>
                      <DP>RSA_DP_PLACEHOLDER</DP>
                      <DQ>RSA_DQ_PLACEHOLDER</DQ>
                      <InverseQ>RSA_INVERSEQ_PLACEHOLDER</InverseQ>
                      <D>RSA_D_PLACEHOLDER</D>
                </RSAKeyValue>";
            // The size passed here only applies to the key the provider first generates;
            // FromXmlString then replaces it with the key given in the XML text.
            RSACryptoServiceProvider RSA = new RSACryptoServiceProvider(512);
            RSA.FromXmlString(RSAKeys);

            // SignData hashes the message with SHA-1 and signs the hash with the private key
            // loaded above.
            byte[] signature = RSA.SignData(message, new SHA1CryptoServiceProvider());

            trace.WriteFinest("Scanning document done.");

            return signature;
        }

        /// <summary>
        /// Fills the download query with system and company code pairs. A null array returns
        /// without touching the table; a pair where both values are blank after trimming is
        /// skipped, and one blank value is sent as null. Example: ("SYS1", " ") and (" ", "") give
        /// one row with LOGSYS SYS1 and BUKRS null.
        /// </summary>
        private void InsertCompanyQueryItems(IRfcTable T_Dl_Query, SystemCompanyCode[] filterItems) {
            if(filterItems == null) {
                return;
            }

            T_Dl_Query.Clear();
            for(int i = 0; i < filterItems.Length; ++i) {
                string p_systemName = TrimToNull(filterItems[i].SystemName);
                string p_companyCode = TrimToNull(filterItems[i].CompanyCode);

                if(p_systemName == null && p_companyCode == null) {
                    continue;
                }

                // One row is appended and then filled through the last index.
                T_Dl_Query.Append(1);
                T_Dl_Query[T_Dl_Query.RowCount - 1].SetValue("LOGSYS", p_systemName);
                T_Dl_Query[T_Dl_Query.RowCount - 1].SetValue("BUKRS", p_companyCode);
            }
        }

        /// <summary>
        /// Appends one result row per non-null field using the /OPT/VIM_RESULTDATA_ROW layout; null
        /// entries are only traced.
        /// </summary>
        private void CreateResultTable_VIM_5_2(string documentId, DrabeTix.Runtime.Link.ResultField[] resultFields, ref IRfcTable T_Resultdata) {
            for(int i = 0; i < resultFields.Length; ++i) {
                if(resultFields[i] != null) {
                    IRfcStructure r = CreateResultRow_VIM_5_2(documentId, resultFields[i]);
                    T_Resultdata.Append(r);
                    TraceRowResultData(r);
                }
                else {
                    trace.WriteFinest("<resultField=null>");
                }
            }
        }

        private IRfcStructure CreateResultRow_VIM_5_2(string documentId, DrabeTix.Runtime.Link.ResultField resultField) {
            if(resultField == null) {
                return null;
            }

            try {
                if(resultField.FieldName == null || resultField.FieldName.Trim().Length <= 0) {
                    throw new Exception(Resources.FieldNameMustNotBeNullOrEmpty);
                }

                // The row structure is created from the repository by name, so it always has this
                // fixed layout.
                IRfcStructure row = destination.Repository.GetStructureMetadata("/OPT/VIM_RESULTDATA_ROW").CreateStructure();
                row.SetValue("DOCID", documentId);
                row.SetValue("DOCPART", GetDocpart(resultField.DocumentPart, resultField.FieldName));
                // The field name is split at the last dot: HEAD.VENDOR gives FIELDINFO HEAD and
                // EXTFIELD VENDOR.
                row.SetValue("FIELDINFO", GetFieldNamePrefix(resultField.FieldName));
                row.SetValue("EXTFIELD", GetFieldNameWithoutPrefix(resultField.FieldName));
                row.SetValue("EXTVALUE", resultField.FieldValue);
                row.SetValue("FIELDSTATE", resultField.FieldState.ToString());
                row.SetValue("FIELDZONE", SerializeZone(resultField.FieldZone));
                return row;
            }
            catch(Exception x) {
                throw new Exception(Resources.UnableToCreateResultFieldRow + " " + x.Message +
                                        " DocumentId=" + documentId +
                                        ". DocumentPart=" + resultField.DocumentPart.ToString() + ". FieldName=" + resultField.FieldName + ". FieldState=" + resultField.FieldState.ToString() + ". FieldValue=" + resultField.FieldValue + ".", x);
            }
        }

        /// <summary>
        /// The row layout follows the remote table: a line type name starting with /OTX/ selects
        /// the /OTX/ row structure, any other the /OPT/ one.
        /// </summary>
        private void CreateResultTable_VIM_5_2_SP3(string documentId, DrabeTix.Runtime.Link.ResultField[] resultFields, ref IRfcTable T_Resultdata_N) {
            bool bobSystem = T_Resultdata_N.Metadata.LineType.Name.StartsWith("/OTX/");
            for(int i = 0; i < resultFields.Length; ++i) {
                if(resultFields[i] != null) {
                    IRfcStructure r = CreateResultRow_VIM_5_2_SP3(documentId, resultFields[i], bobSystem);
                    T_Resultdata_N.Append(r);
                    TraceRowResultDataN(r);
                }
                else {
                    trace.WriteFinest("<resultField=null>");
                }
            }
        }

        /// <summary>
        /// Fills a result row by walking the structure's fields and matching names, so fields
        /// missing from a layout are skipped and unknown fields stay at their default. A blank
        /// field name throws, wrapped with the document id and field details.
        /// </summary>
        private IRfcStructure CreateResultRow_VIM_5_2_SP3(string documentId, DrabeTix.Runtime.Link.ResultField resultField, bool bobSystem) {
            if(resultField == null) {
                return null;
            }

            try {
                if(resultField.FieldName == null || resultField.FieldName.Trim().Length <= 0) {
                    throw new Exception(Resources.FieldNameMustNotBeNullOrEmpty);
                }

                RfcStructureMetadata metadata = null;
                if(bobSystem) {
                    metadata = destination.Repository.GetStructureMetadata("/OTX/PF01_S_RESULTDATA_ROW_N");
                }
                else {
                    metadata = destination.Repository.GetStructureMetadata("/OPT/VIM_RESULTDATA_ROW_N");
                }

                IRfcStructure row = metadata.CreateStructure();
                for(int i = 0; i < row.Count; i++) {
                    switch(row[i].Metadata.Name) {
                        case "DOCID": row[i].SetValue(documentId); break;
                        case "DOCPART": row[i].SetValue(GetDocpart(resultField.DocumentPart, resultField.FieldName)); break;
                        case "FIELDINFO":
                            // Line-item array items leave FIELDINFO empty.
                            if(resultField.DocumentPart == DocumentPart.LineItemArrayItem) {
                                break;
                            }
                            row[i].SetValue(GetFieldNamePrefix(resultField.FieldName));
                            break;
                        case "EXTFIELD": row[i].SetValue(GetFieldNameWithoutPrefix(resultField.FieldName)); break;
                        // Line-item arrays and their items get a 1-based index from the field
                        // name: ITEMS[2].AMOUNT gives "3"; every other part gets "0".
                        case "EXTINDEX": 
                            if(resultField.DocumentPart == DocumentPart.LineItemArray ||
                                resultField.DocumentPart == DocumentPart.LineItemArrayItem) {
                                row[i].SetValue(GetLineItemIndex(resultField.FieldName));
                            } else {
                                row[i].SetValue("0");  // Set not used or empty!
                            }
                            break;
                        case "EXTVALUE": row[i].SetValue(resultField.FieldValue); break;
                        case "FIELDSTATE": row[i].SetValue(resultField.FieldState.ToString()); break;
                        case "FIELDZONE": row[i].SetValue(SerializeZone(resultField.FieldZone)); break;
                        case "FIELDCONFIDENCE": row[i].SetValue(resultField.FieldConfidence); break;
                        case "FIELDRAWVALUE": row[i].SetValue(resultField.FieldRawValue); break;
                    }
                }
                return row;
            }
            catch(Exception x) {
                throw new Exception(Resources.UnableToCreateResultFieldRow + " " + x.Message +
                                        " DocumentId=" + documentId +
                                        ". DocumentPart=" + resultField.DocumentPart.ToString() + ". FieldName=" + resultField.FieldName + ". FieldState=" + resultField.FieldState.ToString() + ". FieldValue=" + resultField.FieldValue + ".", x);
            }
        }

        /// <summary>
        /// Merges job-list and learning-item rows by DOCID: job rows create documents with their
        /// URL, learning rows add result fields and create URL-less documents for ids not in the
        /// job list. The order of the returned array follows dictionary enumeration, not table
        /// order.
        /// </summary>
        private SAPLinkResultDocument[] MakeResultDocuments_VIM_5_2(IRfcTable T_Job_List, IRfcTable T_Learningitem) {
            Dictionary<String, SAPLinkResultDocument> resultDocumentsDict = new Dictionary<String, SAPLinkResultDocument>();

            AddDataFromJobList(T_Job_List, resultDocumentsDict);
            AddDataFromLearningItems_VIM_5_2(T_Learningitem, resultDocumentsDict);

            List<SAPLinkResultDocument> docs = new List<SAPLinkResultDocument>(resultDocumentsDict.Values);
            return docs.ToArray();
        }

        /// <summary>
        /// Same merge as the other variant, reading learning rows through
        /// MakeResultField_VIM_5_2_SP3.
        /// </summary>
        private SAPLinkResultDocument[] MakeResultDocuments_VIM_5_2_SP3(IRfcTable T_Job_List, IRfcTable T_Learningitem_N) {
            Dictionary<String, SAPLinkResultDocument> resultDocumentsDict = new Dictionary<String, SAPLinkResultDocument>();
  
            AddDataFromJobList(T_Job_List, resultDocumentsDict);
            AddDataFromLearningItems_VIM_5_2_SP3(T_Learningitem_N, resultDocumentsDict);
  
            List<SAPLinkResultDocument> docs = new List<SAPLinkResultDocument>(resultDocumentsDict.Values);
            return docs.ToArray();
        }

        /// <summary>
        /// Adds one result document per distinct trimmed DOCID; blank ids are skipped and a
        /// repeated id keeps the document and URL from its first row.
        /// </summary>
        private void AddDataFromJobList(IRfcTable T_Job_List, Dictionary<String, SAPLinkResultDocument> resultDocumentsDict) {
            trace.WriteFinest("Table: OPT_VIM_JOB_LIST");
            for(int i = 0; i < T_Job_List.Count; ++i) {
                TraceRowJobList(T_Job_List[i]);

                if(T_Job_List[i] != null && T_Job_List[i]["DOCID"] != null) {
                    string p_docId = T_Job_List[i].GetString("DOCID").Trim();

                    if(p_docId.Length > 0) {
                        Uri p_documentUri = TryCreateUri(T_Job_List[i].GetString("DOC_URL"), "Doc_Url");
                        SAPLinkResultDocument p_doc = null;
                        if(!resultDocumentsDict.ContainsKey(p_docId)) {
                            p_doc = resultDocumentsDict[p_docId] = CreateNewSAPLinkResultDocument(p_docId, p_documentUri);
                        }
                        else {
                            p_doc = resultDocumentsDict[p_docId];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Blank input gives null; otherwise the string must be an absolute URI, so a relative text
        /// such as docs/a throws with the given name and value.
        /// </summary>
        private static Uri TryCreateUri(string uriString, string name) {
            if(uriString == null || uriString.Trim().Length <= 0) {
                return null;
            }

            try {
                return new Uri(uriString);
            }
            catch(Exception x) {
                throw new Exception(Resources.UnableToCreateUriBy + " " + name + ". " + x.Message + " " + name + " = " + uriString, x);
            }
        }

        /// <summary>
        /// Groups learning rows into result fields per document. Rows of one document are expected
        /// to be adjacent: when DOCID changes, the collected fields are assigned to the previous
        /// document. Example: rows A, B, A leave A with only the fields of its last run. Conversion
        /// errors are counted, traced and the first one is thrown after all rows are processed.
        /// </summary>
        private void AddDataFromLearningItems_VIM_5_2(IRfcTable T_Learningitem, Dictionary<String, SAPLinkResultDocument> resultDocumentsDict) {
            int count_rows_ok = 0;
            int count_rows_err = 0;
            Exception firstErr = null;

            string lastDocId = null;
            SAPLinkResultDocument lastDoc = null;
            List<DrabeTix.Runtime.Link.ResultField> lastResultFields = new List<DrabeTix.Runtime.Link.ResultField>();
            trace.WriteFinest("Table: OPT_VIM_RESULTDATA");
            foreach(IRfcStructure row in T_Learningitem) {
                TraceRowResultData(row);

                if(row != null && row["DOCID"] != null) {
                    string p_docId = row.GetString("DOCID").Trim();

                    if(p_docId.Length > 0) {
                        if(p_docId != lastDocId) {
                            if(lastDoc != null) {
                                lastDoc.ResultFields = lastResultFields.ToArray();
                            }

                            lastResultFields.Clear();

                            SAPLinkResultDocument p_doc = null;
                            if(!resultDocumentsDict.ContainsKey(p_docId)) {
                                p_doc = resultDocumentsDict[p_docId] = CreateNewSAPLinkResultDocument(p_docId, null);
                            }
                            else {
                                p_doc = resultDocumentsDict[p_docId];
                            }

                            lastDoc = p_doc;
                            lastDocId = p_docId;
                        }

                        try {
                            // A failed conversion skips that row but keeps the loop going so every
                            // error is traced.
                            lastResultFields.Add(MakeResultField_VIM_5_2(row));
                            ++count_rows_ok;
                        }
                        catch(Exception x) {
                            Exception y = new Exception(Resources.UnableToBuildResultField + " DocumentId=" + p_docId + ". " + x.Message, x);
                            if(firstErr == null) {
                                firstErr = y;
                            }
                            trace.WriteError(y);
                            ++count_rows_err;
                        }
                    }
                }
            }
            if(lastDoc != null) {
                lastDoc.ResultFields = lastResultFields.ToArray();
            }

            // The null count is derived: 10 rows with 7 ok and 1 error report 2, covering rows
            // without DOCID or with a blank DOCID.
            trace.Write("Fetched rows for learning." +
                            " CountRows=" + T_Learningitem.Count.ToString() +
                            " CountRowsOk=" + count_rows_ok.ToString() +
                            " CountRowsError=" + count_rows_err.ToString() +
                            " CountRowsNull=" + (T_Learningitem.Count - count_rows_ok - count_rows_err).ToString() +
                            " CountDocuments=" + resultDocumentsDict.Count.ToString());

            // Thrown after the documents were filled, so the caller gets no documents once any row
            // failed.
            if(firstErr != null) {
                throw firstErr;
            }
        }

        /// <summary>
        /// Same grouping as the VIM_5_2 variant, tracing rows with the extra EXTINDEX column.
        /// </summary>
        private void AddDataFromLearningItems_VIM_5_2_SP3(IRfcTable T_Learningitem_N, Dictionary<String, SAPLinkResultDocument> resultDocumentsDict) {
            int count_rows_ok = 0;
            int count_rows_err = 0;
            Exception firstErr = null;

            string lastDocId = null;
            SAPLinkResultDocument lastDoc = null;
            List<DrabeTix.Runtime.Link.ResultField> lastResultFields = new List<DrabeTix.Runtime.Link.ResultField>();
            trace.WriteFinest("Table: OPT_VIM_RESULTDATA_N");
            foreach(IRfcStructure row in T_Learningitem_N) {
                TraceRowResultDataN(row);

                if(row != null && row["DOCID"] != null) {
                    string p_docId = row.GetString("DOCID").Trim();

                    if(p_docId.Length > 0) {
                        if(p_docId != lastDocId) {
                            if(lastDoc != null) {
                                lastDoc.ResultFields = lastResultFields.ToArray();
                            }

                            lastResultFields.Clear();

                            SAPLinkResultDocument p_doc = null;
                            if(!resultDocumentsDict.ContainsKey(p_docId)) {
                                p_doc = resultDocumentsDict[p_docId] = CreateNewSAPLinkResultDocument(p_docId, null);
                            }
                            else {
                                p_doc = resultDocumentsDict[p_docId];
                            }

                            lastDoc = p_doc;
                            lastDocId = p_docId;
                        }

                        try {
                            lastResultFields.Add(MakeResultField_VIM_5_2_SP3(row));
                            ++count_rows_ok;
                        }
                        catch(Exception x) {
                            Exception y = new Exception(Resources.UnableToBuildResultField + " DocumentId=" + p_docId + ". " + x.Message, x);
                            if(firstErr == null) {
                                firstErr = y;
                            }
                            trace.WriteError(y);
                            ++count_rows_err;
                        }
                    }
                }
            }
            if(lastDoc != null) {
                lastDoc.ResultFields = lastResultFields.ToArray();
            }

            trace.Write("Fetched rows for learning." +
                            " CountRows=" + T_Learningitem_N.Count.ToString() +
                            " CountRowsOk=" + count_rows_ok.ToString() +
                            " CountRowsError=" + count_rows_err.ToString() +
                            " CountRowsNull=" + (T_Learningitem_N.Count - count_rows_ok - count_rows_err).ToString() +
                            " CountDocuments=" + resultDocumentsDict.Count.ToString());

            if(firstErr != null) {
                throw firstErr;
            }
        }

        /// <summary>
        /// Creates a result document bound to this link; documentUri may be null for ids only found
        /// in learning items.
        /// </summary>
        private SAPLinkResultDocument CreateNewSAPLinkResultDocument(String docId, Uri documentUri) {
            trace.Write("Creating ResultDocument. DocumentId=" + docId + ". DocumentUri=" + (documentUri == null ? null : documentUri.ToString()) + ".");
            return new SAPLinkResultDocument(this, docId, documentUri);
        }

        /// <summary>
        /// Builds a result field from a row: DOCPART and FIELDSTATE are parsed as enum names,
        /// FIELDINFO and EXTFIELD are joined with a dot, and FIELDZONE is parsed as five numbers. A
        /// blank EXTFIELD or any parse failure throws with all row values in the message.
        /// </summary>
        private static DrabeTix.Runtime.Link.ResultField MakeResultField_VIM_5_2(IRfcStructure row) {
            if(row == null) {
                return null;
            }

            try {
                if(row["EXTFIELD"] == null || row.GetString("EXTFIELD").Trim().Length <= 0) {
                    throw new Exception(Resources.ValueOfRowExtfieldMustNotBeNullOrEmpty);
                }

                return new DrabeTix.Runtime.Link.ResultField(MakeDocumentPart(row.GetString("DOCPART")),
                                                MakeFullFieldName(row.GetString("FIELDINFO"), row.GetString("EXTFIELD")),
                                                row.GetString("EXTVALUE"),
                                                DeserializeEnum<DrabeTix.Data.Xml.DataState>(row.GetString("FIELDSTATE"), "FieldState"),
                                                DeserializeZone(row.GetString("FIELDZONE")));
            }
            catch(Exception x) {
                throw new Exception(Resources.UnableToCreateResultFieldFrom + " " + row.GetType().Name + ". " + x.Message +
                                        " DocumentPart=" + row["DOCPART"].ToString() +
                                        ". FieldInfo=" + row["FIELDINFO"].ToString() +
                                        ". FieldName=" + row["EXTFIELD"].ToString() +
                                        ". FieldValue=" + row["EXTVALUE"].ToString() +
                                        ". FieldState=" + row["FIELDSTATE"].ToString() +
                                        ". FieldZone=" + row["FIELDZONE"].ToString() + ".", x);
            }
        }

        private static DrabeTix.Runtime.Link.ResultField MakeResultField_VIM_5_2_SP3(IRfcStructure row) {
            return MakeResultField_VIM_5_2(row);
        }

        /// <summary>
        /// Joins path and name: (HEAD, VENDOR) gives HEAD.VENDOR; a null or blank path returns name
        /// alone.
        /// </summary>
        private static string MakeFullFieldName(string path, string name) {
            if(path == null) {
                return name;
            }

            path = path.Trim();
            if(path.Length <= 0) {
                return name;
            }

            return path + "." + name;
        }

        private static DrabeTix.Runtime.Link.DocumentPart MakeDocumentPart(string docPart) {
            return DeserializeEnum<DrabeTix.Runtime.Link.DocumentPart>(docPart, "DocumentPart");
        }

        /// <summary>
        /// Takes the part after the last dot, trimmed: A.B.C gives C, and a name without a dot is
        /// returned trimmed.
        /// </summary>
        private string GetFieldNameWithoutPrefix(string fieldName) {
            if(fieldName == null) {
                return null;
            }

            int i = fieldName.LastIndexOf('.');
            if(i < 0) {
                return fieldName.Trim();
            }

            return fieldName.Substring(i + 1).Trim();
        }

        /// <summary>
        /// Takes the part before the last dot, trimmed: A.B.C gives A.B; a name without a dot gives
        /// null.
        /// </summary>
        private string GetFieldNamePrefix(string fieldName) {
            if(fieldName == null) {
                return null;
            }

            int i = fieldName.LastIndexOf('.');
            if(i < 0) {
                return null;
            }

            return fieldName.Substring(0, i).Trim();
        }

        /// <summary>
        /// Returns the bracketed 0-based index plus one as text: UST[0] gives "1". No bracket, an
        /// empty UST[], a missing closing bracket or a non-numeric UST[x] give "0".
        /// </summary>
        private string GetLineItemIndex(string fieldName) {
            string fieldPos = "0";

            if(fieldName == null) {
                return fieldPos;
            }

            // e.g. "UST[0]"
            int i = fieldName.IndexOf('[');
            if( i < 0) {
                return fieldPos;
            }

            int j = fieldName.IndexOf(']', i);
            if(j < 0) {
                return fieldPos;
            }

            if(j <= i + 1) {
                return fieldPos;
            }

            string positionString = fieldName.Substring(i + 1, j - i - 1);

            try {
                fieldPos = ((int.Parse(positionString))+1).ToString();
            }
            catch(Exception) {}

            return fieldPos;
        }

        /// <summary>
        /// Returns the enum name; fieldname does not affect the result.
        /// </summary>
        private static string GetDocpart(DrabeTix.Runtime.Link.DocumentPart documentPart, string fieldname) {
            return documentPart.ToString();
        }

        /// <summary>
        /// Blank values throw; Enum.Parse matches names case-sensitively here and also accepts
        /// numeric text. Any failure is rethrown with the name, value and type.
        /// </summary>
        private static T DeserializeEnum<T>(string value, string name) {
            try {
                if(value == null || value.Trim().Length <= 0) {
                    throw new Exception(Resources.EnumerationValueMustNotBeNullOrEmpty);
                }

                return (T)Enum.Parse(typeof(T), value);
            }
            catch(Exception x) {
                throw new Exception(Resources.UnableToConvertEnumerationValue + " " +
                                        Resources.Name + " = " + name + ". " +
                                        Resources.Value + " = " + value + ". " +
                                        Resources.Type + " = " + typeof(T).Name + ".", x);
            }
        }

        /// <summary>
        /// Parses X;Y;Width;Height;PageNr: "10;20;100;30;1" gives X 10, Y 20, Width 100, Height 30,
        /// page 1. Blank text gives null; any part count other than five or a non-integer part
        /// throws.
        /// </summary>
        private static DrabeTix.Runtime.Link.Zone DeserializeZone(string zoneSerialized) {
            try {
                if(zoneSerialized == null || zoneSerialized.Trim().Length <= 0) {
                    return null;
                }

                string[] zone = zoneSerialized.Split(";".ToCharArray());
                if(zone.Length != 5) {
                    throw new Exception(Resources.UnableToSplitZoneStringInto5Parts);
                }

                return new DrabeTix.Runtime.Link.Zone { X = int.Parse(zone[0]), Y = int.Parse(zone[1]), Width = int.Parse(zone[2]), Height = int.Parse(zone[3]), PageNr = int.Parse(zone[4]) };
            }
            catch(Exception x) {
                throw new Exception(Resources.UnableToDeserializeFieldZoneFromValue + " " +
                                        Resources.ZoneMustConsistOf + " X, Y, Width, Height and PageNr. " + x.Message + " " +
                                        Resources.Value + " = " + zoneSerialized + ".", x);
            }
        }

        /// <summary>
        /// A non-empty RectDef is returned as is; otherwise the zone is written in the five-part
        /// form DeserializeZone reads.
        /// </summary>
        private static string SerializeZone(DrabeTix.Runtime.Link.Zone zone) {
            if(zone == null) {
                return null;
            }

            if(zone.RectDef.Length > 0) {
                return zone.RectDef;
            }

            return zone.X.ToString() + ";" + zone.Y.ToString() + ";" + zone.Width.ToString() + ";" + zone.Height.ToString() + ";" + zone.PageNr.ToString();
        }

        /// <summary>
        /// Requires the remote table to have exactly the expected columns: first the counts must
        /// match, then every expected name must exist, then every table column must be expected.
        /// Only table names are lower-cased, so expected names must be given in lower case.
        /// </summary>
        private void CheckColumnNamesIgnoreCase(RfcTableMetadata dataTable, String[] colNames) {
            if(dataTable == null || colNames == null) {
                throw new Exception(Resources.ArgumentsDataTableAndColNamesMustNotBeNull);
            }

            List<string> cols = new List<string>(GetTableColNames(dataTable.LineType));
            List<string> check = new List<string>(colNames);

            if(cols.Count != check.Count) {
                throw new Exception(Resources.DifferentCountOfColumnsBetweenTableAndTableDefinition + " " +
                                        Resources.TableName + " = " + dataTable.Name + ". " +
                                        Resources.CountOfTableColumns + " = " + cols.Count + ". " +
                                        Resources.CountOfDefinedColumns + " = " + check.Count + ".\n" +
                                        Resources.TableColumns + " = " + string.Join(";", cols.ToArray()) + ".\n" +
                                        Resources.DefinedColumns + " = " + string.Join(";", check.ToArray()) + ".");
            }

            foreach(string checkName in check) {
                if(!cols.Contains(checkName)) {
                    throw new Exception(Resources.ColumnNotFoundInTable + " " +
                                            Resources.TableName + " = " + dataTable.Name + ". " +
                                            Resources.ColumnName + " = " + checkName + ".\n" +
                                            Resources.TableColumns + " = " + string.Join(";", cols.ToArray()) + ".\n" +
                                            Resources.DefinedColumns + " = " + string.Join(";", check.ToArray()) + ".");
                }
            }

            foreach(string colName in cols) {
                if(!check.Contains(colName)) {
                    throw new Exception(Resources.SAPRFCTableColumnNotFoundInOCCTable + " " +
                                            Resources.TableName + " = " + dataTable.Name + ". " +
                                            Resources.ColumnName + " = " + colName + ".\n" +
                                            Resources.TableColumns + " = " + string.Join(";", cols.ToArray()) + ".\n" +
                                            Resources.DefinedColumns + " = " + string.Join(";", check.ToArray()) + ".");
                }
            }
        }

        private string[] GetTableColNames(RfcStructureMetadata dataRow) {
            if(dataRow == null) {
                throw new Exception(Resources.ParameterDataTableMustNotBeNull);
            }
            List<string> result = new List<string>();
            for(int i = 0; i < dataRow.FieldCount; i++) {
                result.Add(dataRow[i].Name.ToLower(CultureInfo.GetCultureInfo("en-US")));
            }

            return result.ToArray();
        }

        /// <summary>
        /// This overload lower-cases with the current culture, unlike the one for remote metadata.
        /// </summary>
        private string[] GetTableColNames(DataTable dataTable) {
            if(dataTable == null) {
                throw new Exception(Resources.ParameterDataTableMustNotBeNull);
            }

            List<string> result = new List<string>();
            foreach(DataColumn col in dataTable.Columns) {
                result.Add(col.ColumnName.ToLower());
            }
            return result.ToArray();
        }
        #endregion

        #region trace helper 

        /// <summary>
        /// Returns at once when finest tracing is off so the row text is never built.
        /// </summary>
        private void TraceRowJobMetaData(IRfcStructure row) {
            if(trace.IsWriteFinestEnabled == false) { return; }
            if(row == null) { trace.WriteFinest("<row==null>"); return; }

            trace.WriteFinest("Docid=" + row.GetString("DOCID") +
                                "; Extfield=" + row.GetString("EXTFIELD") +
                                "; Extvalue=" + row.GetString("EXTVALUE"));
        }

        private void TraceRowResultData(IRfcStructure row) {
            if(trace.IsWriteFinestEnabled == false) { return; }
            if(row == null) { trace.WriteFinest("<row==null>"); return; }

            trace.WriteFinest(row.GetString("DOCID") +
                            ";" + row.GetString("DOCPART") +
                            ";" + row.GetString("FIELDINFO") +
                            ";" + row.GetString("EXTFIELD") +
                            ";" + row.GetString("FIELDSTATE") +
                            ";(" + row.GetString("FIELDZONE") + ")" +
                            ";" + row.GetString("EXTVALUE") + ";");
        }

        private void TraceRowResultDataN(IRfcStructure row) {
            if(trace.IsWriteFinestEnabled == false) { return; }
            if(row == null) { trace.WriteFinest("<row==null>"); return; }

            trace.WriteFinest(row.GetString("DOCID") +
                            ";" + row.GetString("DOCPART") +
                            ";" + row.GetString("FIELDINFO") +
                            ";" + row.GetString("EXTFIELD") +
                            ";" + row.GetString("EXTINDEX") +
                            ";" + row.GetString("FIELDSTATE") +
                            ";(" + row.GetString("FIELDZONE") + ")" +
                            ";" + row.GetString("EXTVALUE") + ";");
        }

        private void TraceRowJobList(IRfcStructure row) {
            if(trace.IsWriteFinestEnabled == false) { return; }
            if(row == null) { trace.WriteFinest("<row==null>"); return; }

            trace.WriteFinest("Docid=" + row.GetString("DOCID") +
                                "; Retry_No=" + row.GetString("RETRY_NO") +
                                "; Doc_Doctype=" + row.GetString("DOC_DOCTYPE") +
                                "; Image_Doctype=" + row.GetString("IMAGE_DOCTYPE") +
                                "; Doc_Url=" + row.GetString("DOC_URL") +
                                "; row.Image_Url=" + row.GetString("IMAGE_URL"));
        }

        private void TraceRowConfigList(IRfcStructure row) {
            if(trace.IsWriteFinestEnabled == false) { return; }
            if(row == null) { trace.WriteFinest("<row==null>"); return; }

            trace.WriteFinest("Appl_Name=" + row.GetString("APPL_NAME") + "; Version=" + row.GetString("VERSION"));
        }
        #endregion
        #endregion

        #region helper string

        /// <summary>
        /// Trims text and turns empty results into null: " A " gives A, and " " gives null.
        /// </summary>
        private string TrimToNull(string text) {
            if(text == null) {
                return null;
            }

            text = text.Trim();
            if(text.Length <= 0) {
                return null;
            }

            return text;
        }
        #endregion

        #region ClassExtension - Anpassungen für VIM-Alive, GetTable

        // Get Images of document from SAP
        public DataSet GetImagesOrFullText(String regId, Boolean getImage, Boolean getFulltext, int piPage, int piOffset) {
            // Failures are traced and turn into a null return, while an unavailable function gives
            // an empty DataSet, so callers must handle both.
            try {
                trace.WriteFinest("Getting Images/Fulltext for : " + regId);

                RfcRepository rfcRepository;
                rfcRepository = destination.Repository;
                DataTable rendereImages = new DataTable();
                DataTable rendereFulltext = new DataTable();
                DataSet results = new DataSet();
                if(f_get_imageorfulltext_table == null) {
                    f_get_imageorfulltext_table = this.GetFunctionVersioned(s_get_imageorfulltext_table[0], null);
                }
                // No PI_IDF is set and no table is cleared before this call.
                if(f_get_imageorfulltext_table != null) {
                    f_get_imageorfulltext_table.SetValue("PI_REGID", regId);
                    f_get_imageorfulltext_table.SetValue("PI_GET_IMAGE", getImage?"X":"");
                    f_get_imageorfulltext_table.SetValue("PI_GET_FULLTEXT", getFulltext ? "X" : "");
                    // The page count and offset are sent unchanged.
                    f_get_imageorfulltext_table.SetValue("PI_PAGES", piPage);
                    f_get_imageorfulltext_table.SetValue("PI_OFFSET", piOffset);
                    f_get_imageorfulltext_table.Invoke(destination);
                    // Tables are added images first, then full text; with both flags false the
                    // DataSet is empty. Unnamed tables get default names when added to the
                    // DataSet.
                    if(getImage) {
                        IRfcTable imageTable = f_get_imageorfulltext_table.GetTable("PET_IMAGE_RENDERED");
                        rendereImages = ConvertRfcTable(imageTable);
                        results.Tables.Add(rendereImages);
                    }

                    if(getFulltext) {
                        IRfcTable fullTexTable = f_get_imageorfulltext_table.GetTable("PET_FULLTEXT");
                        rendereFulltext = ConvertRfcTable(fullTexTable);
                        results.Tables.Add(rendereFulltext);
                    }
                }
                trace.WriteFinest("GetImagesOrFullText() for : " + regId + "completed");
                return results;
            }
            catch(Exception e) {
                trace.WriteError("GetImagesOrFullText for : " + regId + "error " + e.Message.ToString());
                return null;
            }
        }

        // Heart beat API call
        public bool CheckDocumentAliveApi() {
            // Looks the keep-alive function up again on each call and reports whether it exists;
            // the found object stays cached for KeepDocumetAlive.
            Boolean bObj = false;
            trace.WriteFinest("Check Heart Beat");

            f_document_alive = null;
            f_document_alive = this.GetFunctionVersioned(s_update_doc_timeout[0], null);
            if(f_document_alive != null) {
                return true;
            }
            return bObj;
            
        }

        // KeepDocumentAlive function
        public void KeepDocumetAlive(String regId, String timeout) {
            // Sends the registration id and timeout text to the keep-alive function; if the
            // function is missing nothing is sent, and any exception is swallowed without a trace.
            try {
                trace.WriteFinest("Keep Documet Alive for : " + regId);
                RfcRepository rfcRepository;
                rfcRepository = destination.Repository;
                if(f_document_alive == null) {
                    f_document_alive = this.GetFunctionVersioned(s_update_doc_timeout[0], null);
                }
                if(f_document_alive != null) {
                    f_document_alive.SetValue("PI_REGID", regId);
                    f_document_alive.SetValue("PI_TIMEOUT", timeout);
                    f_document_alive.Invoke(destination);
                }
                trace.WriteFinest("KeepDocumetAlive() for : " + regId + "completed");
            }
            catch(Exception) {
            }

        }

        #endregion
    }
}
