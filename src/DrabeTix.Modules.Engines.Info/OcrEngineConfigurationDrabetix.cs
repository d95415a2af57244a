/*
 * Reads and edits a project file (.ipj) and its compiled companion (.ipx) for the engine.
 * SetLanguages and SetETextProcessingMode load the project XML through SecureXml, change one
 * item's value attribute found by its luid, and save it back. The Get methods share a lazily
 * created IpxReader that is read from the .ipx next to the project file and cached until
 * ProjectFile is set again. GetDocumentClasses calls GetFields for each class, so all three
 * readers rely on the same cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using DrabeTix.Runtime.Design.Ipx;
using RsoApi;

namespace DrabeTix.Modules.Engines.Info {
    public class OcrEngineConfigurationDrabetix : OcrEngineConfiguration, IOcrEngineConfiguration {
        private string projectFile;
        /// <summary>
        /// Cached reader for the .ipx; null until first needed or after ProjectFile changes.
        /// </summary>
        private IpxReader ipxReader;

        public OcrEngineConfigurationDrabetix() { }

        public OcrEngineConfigurationDrabetix(string projectFile) {
            this.ProjectFile = projectFile;
        }

        public string ProjectFile {
            get { return projectFile; }
            // Clearing the cache here makes the next Get call read the .ipx of the new project
            // instead of the old one.
            set { projectFile = value; ipxReader = null; }
        }

        public void SetLanguages(List<Language> languages) {
            if (languages == null) {
                throw new ArgumentNullException("No languages set for CDE!");
            }

            if (languages.Count == 0) {
                throw new ArgumentException("No languages set for CDE!");
            }

            // The argument checks run before the file check, so an empty list fails even when the
            // project file is missing.
            AssertFileExists(projectFile);

            SecureXml secureXml = new SecureXml(projectFile);
            XmlDocument projectXmlDocument = secureXml.Load();

            // Any element with luid 8076 matches; if none exists nothing is written, but the file
            // is still saved below with the encoding change.
            XmlNode data = projectXmlDocument.SelectSingleNode("//*[@luid='8076']");
            if (data != null) {
                XmlAttribute valueAttribute = data.Attributes["value"];
                valueAttribute.Value = RsoApi.LanguageKnowledge.Instance.GetTechnicalIdsString(languages);
            }

            // take care that encoding is correctly set in xml declaration
            Encoding encoding = Encoding.GetEncoding("utf-8");
            // Only the first child node is checked for a declaration; without one a new utf-8
            // declaration is put first, otherwise its encoding is rewritten to utf-8.
            XmlDeclaration xmlDeclaration = projectXmlDocument.ChildNodes[0] as XmlDeclaration;
            if (xmlDeclaration == null) {
                projectXmlDocument.PrependChild(projectXmlDocument.CreateXmlDeclaration("1.0", encoding.WebName, null));
            } else {
                xmlDeclaration.Encoding = encoding.WebName;
            }


            // Saving with the same encoding keeps the bytes on disk in agreement with the
            // declaration written above.
            secureXml.FileEncoding = encoding;
            secureXml.Save();
        }

        public void SetETextProcessingMode(ETextProcessingMode etextProcessingMode) {
            AssertFileExists(projectFile);

            SecureXml secureXml = new SecureXml(projectFile);
            XmlDocument projectXmlDocument = secureXml.Load();

            // Unlike SetLanguages, this matches only item elements, and it neither adds a
            // declaration nor sets the file encoding.
            XmlNode data = projectXmlDocument.SelectSingleNode("//item[@luid='8086']");

            string drabetixETextProcessingModeString = GetDrabeTixETextProcessingModeString(etextProcessingMode);

            if (data != null) {
                XmlAttribute valueAttribute = data.Attributes["value"];
                valueAttribute.Value = drabetixETextProcessingModeString;
            } else {
                // dynamically add missing node
                XmlElement newChild = projectXmlDocument.CreateElement("item", "");
                XmlAttribute cid = projectXmlDocument.CreateAttribute("cid");
                cid.Value = "0x579";
                newChild.Attributes.Append(cid);
                XmlAttribute luid = projectXmlDocument.CreateAttribute("luid");
                luid.Value = "8086";
                newChild.Attributes.Append(luid);
                XmlAttribute valueAttr = projectXmlDocument.CreateAttribute("value");
                valueAttr.Value = drabetixETextProcessingModeString;
                newChild.Attributes.Append(valueAttr);

                // The new item is placed inside item 8075 right after its 8076 child; if that
                // child is missing, InsertAfter with a null reference puts the new item first
                // among 8075's children.
                XmlNode modeParent = projectXmlDocument.SelectSingleNode("//item[@luid='8075']");
                XmlNode insertNode = modeParent.SelectSingleNode("item[@luid='8076']");
                modeParent.InsertAfter(newChild, insertNode);

            }

            secureXml.Save();
        }


        /// <summary>
        /// An .ipx that does not exist leaves the reader null, so the result is an empty array and
        /// the next call tries to read it again.
        /// </summary>
        public OcrDocumentType[] GetDocumentTypes() {
            AssertFileExists(projectFile);
            List<OcrDocumentType> documentTypes = new List<OcrDocumentType>();
            if (ipxReader == null) {
                ipxReader = this.InitIpxReader();
            }
            if (ipxReader != null) {
                foreach (DocumentType documentType in ipxReader.DocumentTypes) {
                    OcrDocumentType ocrDocumentType = new OcrDocumentType();
                    ocrDocumentType.Name = documentType.Name;

                    documentTypes.Add(ocrDocumentType);
                }
            }

            return documentTypes.ToArray();
        }
        public OcrDocumentClass[] GetDocumentClasses() {
            AssertFileExists(projectFile);
            List<OcrDocumentClass> documentClasses = new List<OcrDocumentClass>();

            if (ipxReader == null) {
                ipxReader = this.InitIpxReader();
            }
            if (ipxReader != null) {
                foreach (DocumentClass documentClass in ipxReader.DocumentClasses) {
                    OcrDocumentClass ocrDocumentClass = new OcrDocumentClass();
                    ocrDocumentClass.Name = documentClass.Name;

                    // GetFields looks the class up again by this name in the same cached reader.
                    OcrField[] ocrFields = this.GetFields(ocrDocumentClass.Name);
                    foreach (OcrField field in ocrFields) {
                        ocrDocumentClass.Fields.Add(field);
                    }

                    // Document types are copied by name only.
                    foreach (DocumentType documentType in documentClass.DocumentTypes) {
                        ocrDocumentClass.DocumentTypes.Add(new OcrDocumentType(documentType.Name));
                    }

                    documentClasses.Add(ocrDocumentClass);
                }
            }

            return documentClasses.ToArray();
        }

        /// <summary>
        /// Flattens a class's index fields into one array. Table-like fields become an OcrTable
        /// whose columns are plain OcrField entries not listed at top level; other fields get a
        /// subclass by type, and each subfield is added after its parent as its own entry named
        /// parent__subfield with the parent's kind, e.g. field Total with subfield Net adds Total
        /// then Total__Net.
        /// </summary>
        public OcrField[] GetFields(string documentClassName) {
            AssertFileExists(projectFile);
            List<OcrField> fields = new List<OcrField>();

            if (ipxReader == null) {
                ipxReader = this.InitIpxReader();
            }
            if (ipxReader != null) {
                DocumentClass documentClass = ipxReader.get_DocumentClass(documentClassName);
                foreach (Field field in documentClass.IndexFields) {
                    if (field.Type == FieldType.Table || field.Type == FieldType.Financial || field.Type == FieldType.TableAdvanced) {
                        // Only FieldType.Table gives a plain OcrTable; Financial and TableAdvanced
                        // give an OcrInvoiceTable.
                        OcrTable ocrTable = field.Type == FieldType.Table ? new OcrTable() : new OcrInvoiceTable();
                        ocrTable.Name = field.Name;
                        fields.Add(ocrTable);

                        TableField tableField = field as TableField;
                        foreach (Field columnField in tableField.Columns) {
                            OcrField ocrColumn = new OcrField();
                            ocrColumn.Name = columnField.Name;

                            ocrTable.Columns.Add(ocrColumn);
                        }
                    } else {
                        OcrField ocrField = null;
                        switch (field.Type) {
                            case FieldType.Barcode:
                                // Barcode types whose name contains "(2D)" or "4-State" count as
                                // 2D; all others as linear barcodes.
                                if (field.BarcodeType.Contains("(2D)") || field.BarcodeType.Contains("4-State"))
                                    ocrField = new Ocr2dBarcodeField();
                                else
                                    ocrField = new OcrBarcodeField();
                                break;
                            case FieldType.FinancialNet:
                            case FieldType.FinancialTax:
                            case FieldType.FinancialGros:
                            case FieldType.MonetaryAmount:
                            case FieldType.MonetaryAmountNet:
                            case FieldType.MonetaryAmountTax:
                            case FieldType.MonetaryAmountGros:
                            case FieldType.Date:
                            case FieldType.DateTime:
                            case FieldType.Time:
                            case FieldType.Numeric:
                            case FieldType.Code:
                                ocrField = new OcrInvoiceField();
                                break;
                            default:
                                ocrField = new OcrField();
                                break;
                        }

                        ocrField.Name = field.Name;

                        fields.Add(ocrField);

                        if (field is IndexField) {
                            IndexField indexField = field as IndexField;
                            foreach (string subfieldName in indexField.Subfields) {
                                OcrField ocrSubField;
                                // The three subclasses are siblings, so the order of these checks
                                // does not change the result.
                                if (ocrField is OcrInvoiceField) {
                                    ocrSubField = new OcrInvoiceField();
                                } else if (ocrField is OcrBarcodeField) {
                                    ocrSubField = new OcrBarcodeField();
                                } else if (ocrField is Ocr2dBarcodeField) {
                                    ocrSubField = new Ocr2dBarcodeField();
                                } else {
                                    ocrSubField = new OcrField();
                                }
                                ocrSubField.Name = field.Name + "__" + subfieldName;
                                fields.Add(ocrSubField);
                            }
                        }

                    }
                }
            }

            return fields.ToArray();
        }

        /// <summary>
        /// Returns an empty string when the .ipx exists and reads without errors, otherwise a
        /// message for the user. The .ipx name comes from replacing every ".ipj" in the path,
        /// unlike InitIpxReader, which changes only the extension; a local reader is used, so the
        /// cache is untouched.
        /// </summary>
        public string CheckValidProject() {
            string validationMessage = string.Empty;

            string ipxFileName = projectFile.Replace(".ipj", ".ipx");
            if (File.Exists(ipxFileName) == false) {
                // A missing .ipx returns at once with just that message.
                return string.Format(Properties.Resources.FileExistsError, ipxFileName);
            }

            IpxReader ipxReader = new IpxReader();
            string readError = null;
            try {
                // An exception while reading is counted as one more error next to the reader's
                // own error count.
                ipxReader.read(ipxFileName);
            }
            catch (Exception ex) { readError = ex.Message; }

            if (ipxReader.HasErrors > 0 || readError != null) {
                // The count adds one for a thrown exception: with HasErrors 2 and a read
                // exception, the header shows 3 and the lines are numbered 1, 2 from the reader
                // and 3 for the exception.
                validationMessage = string.Format(Properties.Resources.IpxParsing, ipxReader.HasErrors + (readError != null ? 1 : 0));
                validationMessage += Environment.NewLine;
                int i = 1;
                foreach (string error in ipxReader.GetErrors) {
                    validationMessage += i++ + ": " + error + Environment.NewLine;
                }
                if (readError != null) {
                    validationMessage += i++ + ": " + readError + Environment.NewLine;
                }
                validationMessage += Environment.NewLine;
                validationMessage += Properties.Resources.Solution + Environment.NewLine;
                validationMessage += Properties.Resources.IpxSolution + Environment.NewLine;

            }


            return validationMessage;
        }

        /// <summary>
        /// Uses the project path with its extension changed to ipx; returns null when that file is
        /// absent, while errors thrown by read reach the caller.
        /// </summary>
        private IpxReader InitIpxReader() {
            IpxReader ipxReader = null;
            string resultFileName = Path.ChangeExtension(projectFile, "ipx");
            if (File.Exists(resultFileName)) {
                ipxReader = new IpxReader();
                ipxReader.read(resultFileName);
            }
            return ipxReader;
        }

        /// <summary>
        /// Maps to the project's numeric strings: ETextOnly to "2", OcrOnly to "0", Vote to "1";
        /// any other value keeps the default "1".
        /// </summary>
        private static string GetDrabeTixETextProcessingModeString(ETextProcessingMode etextProcessingMode) {
            string drabetixETextProcessingModeString = "1";
            switch (etextProcessingMode) {
                case ETextProcessingMode.ETextOnly: drabetixETextProcessingModeString = "2"; break;
                case ETextProcessingMode.OcrOnly: drabetixETextProcessingModeString = "0"; break;
                case ETextProcessingMode.Vote: drabetixETextProcessingModeString = "1"; break;
            }
            return drabetixETextProcessingModeString;
        }

    }
}
