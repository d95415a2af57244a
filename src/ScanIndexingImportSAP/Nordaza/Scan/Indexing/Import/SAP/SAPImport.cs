/*
 * Reads ArchiveLink metadata from SAP through one RFC destination. GetDocTypesAndAttributes calls
 * a function that lists document types and builds one SapBoInfo per row, with Attributes left
 * unset. After the user picks one entry, GetAttributes fetches that entry's attribute rows into
 * its Attributes list. It then converts them into Field objects. GetAttributes returns null for a
 * null category and an empty list when the RFC call or the conversion throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using Nordaza.Scan.App;
using Nordaza.Clients.CommonLibrary;
using System.Text;


using SAP.Middleware.Connector;

namespace Nordaza.Scan.Indexing.Import.SAP
{
    /// <summary>
    /// class to wrap the SAP import of the indexing plugin. This class is bound to use SAP.Net connector as it is the only one 
    /// supporting complex data structures.
    /// </summary>
    public class SAPImport
    {
        /// <summary>
        /// Resolved once from the destination in the constructor and used to create every function
        /// call.
        /// </summary>
        private RfcRepository SapRfcRepository;
        private RfcDestination SapRfcDestination;

        // Summary:
        //     this method invokes Call remote function module, which provides doc types and attributes
        // Params:
        //     Category must be a SapBoInfo object returned from GetDocTypesAndAttributes method
        //     
        public ArrayList GetAttributes(SapBoInfo category)
        {

            // Returned only when an exception was caught, so callers get an empty list rather than
            // null after an error.
            var emptyFields = new ArrayList();

            if (category != null)
            {
                try
                {
                    // Replaces any attribute list already stored on the category, so a repeated
                    // call refetches from SAP.
                    GetBoAttributes(category);

                    // Import Attributes for selected BOR
                    var fields = ProcessAttributes(category.Repository, category.BusinessObjType, category.ArchiveLinkDocType, category.Attributes, SapRfcDestination.Client);

                    return fields;
                }
                catch (Exception e)
                {
                    // The error is traced, then shown to the user, and execution falls through to
                    // return the empty list.
                    System.Diagnostics.Trace.WriteLine(e.Message, "2.LOGSEV");
                    System.Diagnostics.Trace.WriteLine(e.StackTrace);
                    MessageBox.Show(null, StringTable.GetString("ErrorOccuredDuringAttributesDownload") + e.Message, Caption.EnterpriseScan, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

            }
            else
            {
                // Null input gives null, which is distinct from the empty list returned after an
                // error.
                return null;
            }
            return emptyFields; // if any error occured return empty 
        }

        public SAPImport(RfcDestination rfcDestination)
        {
            this.SapRfcDestination = rfcDestination;
            this.SapRfcRepository = SapRfcDestination.Repository;
        }
        
        public List<SapBoInfo> GetDocTypesAndAttributes()
        {
            var BodRfcFunc = SapRfcRepository.CreateFunction("/OTX/ALSC_RFC_BOR_AND_DOCTYPES");

            // The same flag value is also passed to the attribute function in GetBoAttributes.
            BodRfcFunc.SetValue("PI_USE_ALPLUS", "X");
            BodRfcFunc.Invoke(SapRfcDestination);

            var bodRetMsgTable = BodRfcFunc.GetTable("PET_BAPIRET2");

            var docTypeTable = BodRfcFunc.GetTable("PET_TYPES");

            List<SapBoInfo> boInfoList = new List<SapBoInfo>();

            // One SapBoInfo per returned row, in SAP's row order, which is also the order that
            // BOBrowser groups.
            for (int docType = 0; docType < docTypeTable.RowCount; docType++)
            {
                SapBoInfo boInfo = new SapBoInfo();
                // Each Get call reads from the current row, so the index must be set before the
                // fields are read.
                docTypeTable.CurrentIndex = docType;
                boInfo.client = docTypeTable.GetInt("MANDT");
                boInfo.BusinessObjType = docTypeTable.GetString("SAP_OBJECT");
                boInfo.ArchiveLinkDocType = docTypeTable.GetString("AR_OBJECT");
                boInfo.ArchiveLinkDocTypeDesc = docTypeTable.GetString("AR_OBJTEXT");
                boInfo.Repository = docTypeTable.GetString("ARCHIV_ID");
                boInfo.ArchiveLinkDocClass = docTypeTable.GetString("DOC_TYPE");
                boInfo.BORObjName = docTypeTable.GetString("OBJNAME");
                boInfo.BORObjShortName = docTypeTable.GetString("OBJTEXT");

                boInfoList.Add(boInfo);
            }

            return boInfoList;
        }

        /// <summary>
        /// Fills boDetail.Attributes from the attribute function, using the object type and
        /// document type as inputs.
        /// </summary>
        private void GetBoAttributes(SapBoInfo boDetail)
        {
            boDetail.Attributes = new List<ArchiveLinkAttribute>();

            var rfcFunc = SapRfcRepository.CreateFunction("/OTX/ALSC_RFC_ATTRIBUTES");
            rfcFunc.SetValue("PI_USE_ALPLUS", "X");
            rfcFunc.SetValue("PI_SAP_OBJECT", boDetail.BusinessObjType);
            rfcFunc.SetValue("PI_AR_OBJECT", boDetail.ArchiveLinkDocType);
            rfcFunc.Invoke(SapRfcDestination);

            var retMsgTable = rfcFunc.GetTable("PET_BAPIRET2");
            var attributeTable = rfcFunc.GetTable("PET_ATTR");

            for (int i = 0; i < attributeTable.RowCount; i++)
            {
                ArchiveLinkAttribute attr = new ArchiveLinkAttribute();

                attributeTable.CurrentIndex = i;                                    // select index of main table to read from attributes
                attr.tabName = attributeTable.GetString("TABNAME");
                attr.fieldName = attributeTable.GetString("FIELDNAME");
                // The parse ignores case, so "d" maps to D. A name not in the enum, such as "h",
                // maps to Unknown, which later gets the default string field type.
                attr.internalDataType = Enum.TryParse<EAttributeType>(attributeTable.GetString("INTTYPE"), true, out EAttributeType intType) == true ? intType : EAttributeType.Unknown;
                attr.dataType = attributeTable.GetString("DATATYPE");
                attr.fieldText = attributeTable.GetString("FIELDTEXT");
                attr.keyFlag = attributeTable.GetString("KEYFLAG");

                boDetail.Attributes.Add(attr);
            }
        }



        ///summary
        /// BOR ArchiveLinkAttributes -> Indexing fields
        static private ArrayList ProcessAttributes(string repository, string businessObjType, string archiveLinkDocType, List<ArchiveLinkAttribute> attributes, string client)
        {
            ArrayList returnFields = new ArrayList();
            // A null or empty attribute list yields an empty result without any conversion.
            if (attributes != null && attributes.Count > 0)
             {

                bool isKey = false;
                string keyName = string.Empty, keyText = string.Empty;

                try
                {
                    // These five field names are skipped, case-insensitively, and produce no
                    // Field.
                    var query = attributes.Where(attr => !attr.fieldName.Equals("SAP_OBJECT", StringComparison.OrdinalIgnoreCase) && !attr.fieldName.Equals("ARCHIV_ID", StringComparison.OrdinalIgnoreCase) && !attr.fieldName.Equals("ARC_DOC_ID", StringComparison.OrdinalIgnoreCase) && !attr.fieldName.Equals("MANDT", StringComparison.OrdinalIgnoreCase) && !attr.fieldName.Equals("OBJECT_ID", StringComparison.OrdinalIgnoreCase));

                    foreach (ArchiveLinkAttribute attr in query)
                    {
                        // For example, "A1", "BKPF", "ZINV", client "100", table "T" and field "F"
                        // give "A1:BKPF:ZINV:100:T:F " with a trailing space from the format
                        // string.
                        keyName = string.Format("{0}:{1}:{2}:{3}:{4}:{5} ", repository, businessObjType, archiveLinkDocType, client, attr.tabName, attr.fieldName);
                        keyText = attr.fieldText;
                        // Only the exact uppercase "X" marks a key field; any other value,
                        // including a lowercase "x", does not.
                        isKey = attr.keyFlag == "X";

                        EAttributeType internalDataType = attr.internalDataType;
                        IFieldType fieldType = AttrTypeConvertor.GetFieldType(internalDataType);

                        Field field = new Field(keyName, keyText, fieldType, isKey);

                        returnFields.Add(field);
                    }

                }
                catch (Exception e)
                {
                    // Fields added before the exception stay in the list that is returned.
                    System.Diagnostics.Trace.WriteLine(e.Message, "2.LOGSEV");
                }
            }

            return returnFields;
        }

    }
}
