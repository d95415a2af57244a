using System.Reflection;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

using DrabeTix.SnapMatch.Engine;
using Bob;

namespace DalmeVia.Common
{
    [Serializable]
    [XmlInclude(typeof(FieldLayoutSettings))]
    [XmlInclude(typeof(DrabeTix.SharePoint.Adapter.HierarchySettings))]
    [XmlInclude(typeof(CheckBoxLayoutSettings))]
    [XmlInclude(typeof(LookupListLayoutSettings))]
    [XmlInclude(typeof(LookupAddressLayoutSettings))]
    [XmlInclude(typeof(ComboBoxLayoutSettings))]
    [XmlInclude(typeof(CompanyCodePractice))]
    [XmlInclude(typeof(ListDNPractice))]
    [XmlInclude(typeof(ListPOPractice))]
    [XmlInclude(typeof(RemitCityPractice))]
    [XmlInclude(typeof(ESRReferenceNumberPractice))]
    [XmlInclude(typeof(IndiaQRCodePractice))]
    [XmlInclude(typeof(IndiaQRCodeIrnNumberPractice))]
    [XmlInclude(typeof(IndiaQRCodeSignatureVerifiedPractice))]
    [XmlInclude(typeof(SwissQRCodePractice))]
    [XmlInclude(typeof(SwissQRCodeIBANPractice))]
    [XmlInclude(typeof(PortugueseQRCodePractice))]
    [XmlInclude(typeof(PortugueseQRCodeATCUDPractice))]
    [XmlInclude(typeof(SwissQRCodeReferencePractice))]
    [XmlInclude(typeof(SwissQRCodeBillInformationPractice))]
    [XmlInclude(typeof(InvoicePaymentReferencePractice))]
    [XmlInclude(typeof(InvoiceCurrencyPractice))]
    [XmlInclude(typeof(InvoiceCreditMemoPractice))]
    [XmlInclude(typeof(SystemPractice))]
    [XmlInclude(typeof(InvoiceDeliveryDatePractice))]
    [XmlInclude(typeof(InvoiceFreightAmountPractice))]
    [XmlInclude(typeof(InvoiceHandlingChargesPractice))]
    [XmlInclude(typeof(InvoiceNumberPractice))]
    [XmlInclude(typeof(InvoiceOrderNumberPractice))]
    [XmlInclude(typeof(InvoiceDeliveryNotePractice))]
    [XmlInclude(typeof(InvoiceRequesterEmailPractice))]
    [XmlInclude(typeof(InvoiceNetAmountPractice))]
    [XmlInclude(typeof(TaxInvoicePractice))]
    [XmlInclude(typeof(SplitPaymentPractice))]
    [XmlInclude(typeof(InvoiceTotalAmountPractice))]
    [XmlInclude(typeof(InvoiceTotalTaxAmountPractice))]
    [XmlInclude(typeof(InvoiceVatAmountPractice))]
    [XmlInclude(typeof(InvoiceVatAmountPractice1))]
    [XmlInclude(typeof(InvoiceVatAmountPractice2))]
    [XmlInclude(typeof(InvoiceVatAmountPractice3))]
    [XmlInclude(typeof(InvoiceVatAmountPractice4))]
    [XmlInclude(typeof(InvoiceAssessablePractice))]
    [XmlInclude(typeof(InvoiceExciseDutyPractice))]
    [XmlInclude(typeof(InvoiceEducationCessPractice))]
    [XmlInclude(typeof(InvoiceSAHECessPractice))]
    [XmlInclude(typeof(InvoiceVatIDPractice))]
    [XmlInclude(typeof(InvoiceVatID1Practice))]
    [XmlInclude(typeof(InvoiceVatID2Practice))]
    [XmlInclude(typeof(InvoiceVatID3Practice))]
    [XmlInclude(typeof(InvoiceVatID4Practice))]
    [XmlInclude(typeof(InvoiceVatID5Practice))]
    [XmlInclude(typeof(InvoiceVatIDRecipientPractice))]
    [XmlInclude(typeof(InvoiceVatRatePractice))]
    [XmlInclude(typeof(InvoiceVatRatePractice1))]
    [XmlInclude(typeof(InvoiceVatRatePractice2))]
    [XmlInclude(typeof(InvoiceVatRatePractice3))]
    [XmlInclude(typeof(InvoiceVatRatePractice4))]
    [XmlInclude(typeof(InvoiceVendorNumberPractice))]
    [XmlInclude(typeof(RemitHouseNumberPractice))]
    [XmlInclude(typeof(RemitStreetPractice))]
    [XmlInclude(typeof(RemitZIPPractice))]
    [XmlInclude(typeof(RemitCountryPractice))]
    [XmlInclude(typeof(RemitRegionPractice))]
    [XmlInclude(typeof(ShipHouseNumberPractice))]
    [XmlInclude(typeof(ShipStreetPractice))]
    [XmlInclude(typeof(ShipCityPractice))]
    [XmlInclude(typeof(ShipZIPPractice))]
    [XmlInclude(typeof(ShipCountryPractice))]
    [XmlInclude(typeof(ShipRegionPractice))]
    [XmlInclude(typeof(InvoiceItemsPractice))]
    [XmlInclude(typeof(InvoiceItemsARTPractice))]
    [XmlInclude(typeof(InvoiceItems_ItemOrderNumberPractice))]
    [XmlInclude(typeof(InvoiceItems_ItemDeliveryNotePractice))]
    [XmlInclude(typeof(InvoiceItems_ItemPOLineNumberPractice))]
    [XmlInclude(typeof(InvoiceItems_ItemAmountPractice))]
    [XmlInclude(typeof(InvoiceItems_ItemSerialNumberPractice))]
    [XmlInclude(typeof(InvoiceItems_ItemUnitPractice))]
    [XmlInclude(typeof(InvoiceItems_ItemQualifierPractice))]
    [XmlInclude(typeof(InvoiceItems_ItemUnitPricePractice))]
    [XmlInclude(typeof(InvoiceItems_ItemDescriptionPractice))]
    [XmlInclude(typeof(InvoiceItems_ItemHsnSacCode))]
    [XmlInclude(typeof(InvoiceItems_ItemQuantity))]
    [XmlInclude(typeof(InvoiceItems_ItemNumber))]
    [XmlInclude(typeof(InvoiceItems_ItemSecurePOLineNumber))]
    [XmlInclude(typeof(InvoiceItems_ItemUnitPricePractice))]
    [XmlInclude(typeof(InvoiceItems_ItemVatAmountPractice))]
    [XmlInclude(typeof(InvoiceItems_ItemVatRatePractice))]
    [XmlInclude(typeof(InvoiceItems_ItemSignFlagPractice))]
    [XmlInclude(typeof(InvoiceItems_ConditionTypePractice))]
    [XmlInclude(typeof(InvoiceItems_ItemCOODCPractice))]
    [XmlInclude(typeof(InvoiceItems_ItemCOOPractice))]
    [XmlInclude(typeof(InvoiceItems_ItemCDNPractice))]
    [XmlInclude(typeof(ArtPractice))]
    [XmlInclude(typeof(KeyInPractice))]
    [XmlInclude(typeof(ActPractice))]
    [XmlInclude(typeof(BobParams))]
    [XmlInclude(typeof(InvoiceCodePractice))]
    [XmlInclude(typeof(InvoiceCategoryPractice))]
    [XmlInclude(typeof(InvoiceContractNoPractice))]
    [XmlInclude(typeof(InvoiceDateOriginalInvoicePractice))]
    [XmlInclude(typeof(InvoiceNumberOriginalInvoicePractice))]
    [XmlInclude(typeof(InvoiceSecretCodePractice))]
    [XmlInclude(typeof(InvoiceSecretCodePractice1))]
    [XmlInclude(typeof(InvoiceSecretCodePractice2))]
    [XmlInclude(typeof(InvoiceSecretCodePractice3))]
    [XmlInclude(typeof(InvoiceSecretCodePractice4))]
    [XmlInclude(typeof(InvoiceConsignorNamePractice))]
    [XmlInclude(typeof(InvoiceConsignorAddressPractice))]
    [XmlInclude(typeof(InvoiceConsigneeNamePractice))]
    [XmlInclude(typeof(InvoiceConsigneeAddressPractice))]
    [XmlInclude(typeof(InvoicePayerAddressPractice))]
    [XmlInclude(typeof(SnapMatchPractice))]
    [XmlInclude(typeof(InvoiceDatePractice))]
    [XmlInclude(typeof(ArtDatePractice))]
    [XmlInclude(typeof(ICCDatabaseColumnPractice))]
    
    [XmlInclude(typeof(DataSourceGroup))]
    [XmlInclude(typeof(SapDataSource))]
    [XmlInclude(typeof(SapDataSourceSettings))]
    [XmlInclude(typeof(AutomationProperties))]
    [XmlInclude(typeof(PresentationProperties))]
    [XmlInclude(typeof(CommonProperties))]

    //generic
    [XmlInclude(typeof(GenericStrategy))]
    [XmlInclude(typeof(PurchaseOrderStrategy))]    
    
    [XmlInclude(typeof(LookupTableFieldsMapping))]
    // NOT_BUILT is not defined: no folder holds these three practices (see the csproj).
#if NOT_BUILT
    [XmlInclude(typeof(PurchaseOrderPractice))]
#endif

    //invoice
#if NOT_BUILT
    [XmlInclude(typeof(InvoicePractice))]
#endif

#if NOT_BUILT
    [XmlInclude(typeof(GenericPractice))]
#endif
    [XmlInclude(typeof(UserPractice))]

    [XmlInclude(typeof(AT_InvoiceStrategy))]
    [XmlInclude(typeof(AU_InvoiceStrategy))]
    [XmlInclude(typeof(BE_InvoiceStrategy))]
    [XmlInclude(typeof(BR_InvoiceStrategy))]
    [XmlInclude(typeof(CA_InvoiceStrategy))]
    [XmlInclude(typeof(CH_InvoiceStrategy))]
    [XmlInclude(typeof(CN_InvoiceStrategy))]
    [XmlInclude(typeof(CZ_InvoiceStrategy))] 
    [XmlInclude(typeof(DE_InvoiceStrategy))]
    [XmlInclude(typeof(DK_InvoiceStrategy))]
    [XmlInclude(typeof(FI_InvoiceStrategy))]
    [XmlInclude(typeof(FR_InvoiceStrategy))]
    [XmlInclude(typeof(IN_InvoiceStrategy))]
    [XmlInclude(typeof(IT_InvoiceStrategy))]
    [XmlInclude(typeof(JP_InvoiceStrategy))]
    [XmlInclude(typeof(TH_InvoiceStrategy))]
    [XmlInclude(typeof(KR_InvoiceStrategy))]
    [XmlInclude(typeof(CHT_InvoiceStrategy))]
    [XmlInclude(typeof(NL_InvoiceStrategy))]
    [XmlInclude(typeof(NO_InvoiceStrategy))]
    [XmlInclude(typeof(PL_InvoiceStrategy))]
    [XmlInclude(typeof(SK_InvoiceStrategy))]
    [XmlInclude(typeof(PT_InvoiceStrategy))]
    [XmlInclude(typeof(SE_InvoiceStrategy))]
    [XmlInclude(typeof(SG_InvoiceStrategy))]
    [XmlInclude(typeof(ES_InvoiceStrategy))]
    [XmlInclude(typeof(GB_InvoiceStrategy))]
    [XmlInclude(typeof(US_InvoiceStrategy))]
    [XmlInclude(typeof(Language))]
    [XmlInclude(typeof(GenericApplicationStrategy))]
    [XmlInclude(typeof(AT_InvoiceApplicationStrategy))]
    [XmlInclude(typeof(AU_InvoiceApplicationStrategy))]
    [XmlInclude(typeof(BE_InvoiceApplicationStrategy))]
    [XmlInclude(typeof(BR_InvoiceApplicationStrategy))]
    [XmlInclude(typeof(CA_InvoiceApplicationStrategy))]
    [XmlInclude(typeof(CH_InvoiceApplicationStrategy))]
    [XmlInclude(typeof(CN_InvoiceApplicationStrategy))]
    [XmlInclude(typeof(CZ_InvoiceApplicationStrategy))]
    [XmlInclude(typeof(DE_InvoiceApplicationStrategy))]
    [XmlInclude(typeof(DK_InvoiceApplicationStrategy))]
    [XmlInclude(typeof(FI_InvoiceApplicationStrategy))]
    [XmlInclude(typeof(FR_InvoiceApplicationStrategy))]
    [XmlInclude(typeof(IN_InvoiceApplicationStrategy))]    
    [XmlInclude(typeof(IT_InvoiceApplicationStrategy))]
    [XmlInclude(typeof(JP_InvoiceApplicationStrategy))]
    [XmlInclude(typeof(TH_InvoiceApplicationStrategy))]
    [XmlInclude(typeof(KR_InvoiceApplicationStrategy))]
    [XmlInclude(typeof(CHT_InvoiceApplicationStrategy))]
    [XmlInclude(typeof(NL_InvoiceApplicationStrategy))]
    [XmlInclude(typeof(NO_InvoiceApplicationStrategy))]
    [XmlInclude(typeof(PL_InvoiceApplicationStrategy))]
    [XmlInclude(typeof(PT_InvoiceApplicationStrategy))]    
    [XmlInclude(typeof(SE_InvoiceApplicationStrategy))]
    [XmlInclude(typeof(SG_InvoiceApplicationStrategy))]
    [XmlInclude(typeof(ES_InvoiceApplicationStrategy))]
    [XmlInclude(typeof(GB_InvoiceApplicationStrategy))]
    [XmlInclude(typeof(US_InvoiceApplicationStrategy))]
    [XmlInclude(typeof(Universal_InvoiceApplicationStrategy))]
    [XmlInclude(typeof(Universal_InvoiceStrategy))]
    [XmlInclude(typeof(BobApplicationBase))]
    [XmlInclude(typeof(BobDocument))]
    [XmlInclude(typeof(Practice))]

    public class OutputChannel : IOutputChannel
    {
        // Settings for all fields, keyed by DataSourceField Id. Several items may share one Id
        // when their value types differ; GetProperty relies on that pairing.
        public List<PropertyItem> Properties { get; set; } = new List<PropertyItem>();
        public BaseDocumentTypeStrategy Strategy { get; set; } = new GenericStrategy();

        public void ExecuteStrategy()
        {
            Strategy.Execute(this);
        }        
        // After this call Properties, DataSource and Strategy are null, so OutputFields,
        // GetProperty and the indexers must not be used on this instance afterwards.
        public void Dispose()
        {
            Strategy = null;
            DataSource = null;
            Properties = null;
            NormFieldComponents = null;
            dOfields.Clear();
        }
        [XmlIgnore]
        public  Dictionary<string, OutputField> dOfields = new Dictionary<string, OutputField>();  //datasourcefield mapped name to outputfield
        public void CleanUpOutputFieldsCache()
        {
            dOfields.Clear();
        }

        // The entry is removed by the field's Name, matching how the cache is keyed in the
        // indexer.
        public void CleanUpOutputFieldsCache(OutputField of)
        {
            if(dOfields.ContainsKey(of.Name))
            {
                dOfields.Remove(of.Name);
            }
        }      
        // Returns the stored value whose Id matches and whose runtime type name equals the
        // requested type's, so one field Id can hold one AutomationProperties, one
        // PresentationProperties and one CommonProperties side by side. If none exists, a new
        // instance is created and added to Properties, so even a read permanently adds an entry
        // and later reads get that same object. The type must have a public parameterless
        // constructor for Activator.CreateInstance.
        public object GetProperty(string id, Type type)
        {
            foreach (PropertyItem item in Properties)
            {
                // Types are compared by their full name string, not by Type identity, and only the
                // first matching item is returned if duplicates exist.
                if (item.Id == id && type.ToString() == item.Value.GetType().ToString())
                    return item.Value;
            }

            object newItem = Activator.CreateInstance(type);
            Properties.Add(new PropertyItem(id, newItem));
            return newItem;
        }
        public List<PropertyItem> GetPropertyItems(string id)
        {
            List<PropertyItem> items = new List<PropertyItem>();
            foreach (PropertyItem item in Properties)
            {
                if (item.Id == id)
                    items.Add(item);
            }

            return items;
        }
        // Every constructor makes sure the project-wide NormFieldManager exists before any channel
        // is used.
        public OutputChannel()
        {
            if (ProjectManager.Instance.NormFieldManager == null)
                ProjectManager.Instance.NormFieldManager = new NormFieldManager();
        }
        public OutputChannel(string name)
        {
            Id = name;
            if (ProjectManager.Instance.NormFieldManager == null)
                ProjectManager.Instance.NormFieldManager = new NormFieldManager();
        }

        public OutputChannel(DataSource dataSource, string name)
        {
            DataSource = dataSource;
            Id = name;
            if (ProjectManager.Instance.NormFieldManager == null)
                ProjectManager.Instance.NormFieldManager = new NormFieldManager();
        }

        public string Name
        {
            get { return Id; }
            set { Id = value; }
        }

        private string CreateUsableId(string name)
        {
            return name.Replace(" ", "_");
        }

        private OutputField GetOutputField(List<OutputField> lof, string name)
        {
            for (int i = 0; i < lof.Count; i++)
            {
                if (lof[i].Name == name)
                    return lof[i];
            }

            return null;
        }

        public string Id { get; set; }

        public DataSource DataSource { get; set; }


        public XmlDocument NormFieldComponents { get; set; }
        // Replaces any norm field with the same Description, then rebuilds the whole configuration
        // XML from the manager's list, so NormFieldComponents always ends up as a fresh document.
        public void UpdateNormfield(NormField normfield)
        {
            NormFieldManager normFieldManager = new NormFieldManager(this.NormFieldComponents,false);
            NormField nf = normFieldManager.GetNormFieldByDescription(normfield.Description);            
            if (nf != null)
                normFieldManager.NormFieldList.Remove(nf);
            
            normFieldManager.add(normfield);
            XmlDocument xmlDocument = normFieldManager.CreateConfigurationXml();
            NormFieldComponents = xmlDocument;
        }

        // Built anew on each read, one entry per top-level data source field in DataSource order;
        // empty when no DataSource is set. Each read may add default property items through
        // GetProperty.
        [XmlIgnore]
        public List<OutputField> OutputFields
        {
            get
            {
                List<OutputField> outputFields = new List<OutputField>();
                if (DataSource == null)
                    return outputFields;

                foreach (DataSourceField dataSourceField in DataSource.GetFields())
                {
                    OutputField outputField = this[dataSourceField];
                    outputFields.Add(outputField);
                }

                return outputFields;
            }
        }
       
        // Finds the plugin type by its full name and creates it as an OutputGroup. Throws when no
        // installed plugin matches. The Strategy is cast to BobDocument for its NormFieldManager;
        // a Strategy of any other type uses the project-wide NormFieldManager instead.
        public OutputGroup CreateBobFunction(string functionName, DataSourceField ds)
        {
            Type bobFunc = null;
            foreach (Type t in ProjectManager.Instance.FunctionPlugins)
            {
                if (t.FullName == functionName)
                {
                    bobFunc = t;
                    break;
                }
            }

            if (bobFunc == null)
                throw new Exception("Solution will use " + functionName + ". But a plugin with function is not installed");

            BobFunction bobfunction = null;
            NormFieldManager normFieldManager = (this.Strategy as BobDocument)?.NormFieldManager ?? ProjectManager.Instance.NormFieldManager;
            AutomationProperties automationProperties = (AutomationProperties)this.GetProperty(ds.Id, typeof(AutomationProperties));
            CommonProperties commonProperties = (CommonProperties)this.GetProperty(ds.Id, typeof(CommonProperties));
            PresentationProperties presentationProperties = (PresentationProperties)this.GetProperty(ds.Id, typeof(PresentationProperties));
            // Table functions get an extra constructor argument: one TableItemParams per column of
            // the group, in the group's field order. Activator picks the constructor by these
            // argument types, so the plugin must declare a matching signature.
            if (bobFunc == typeof(TableFunction) || bobFunc.IsSubclassOf(typeof(TableFunction)))
            {
                List<BobParams> bps = new List<BobParams>();
                foreach (DataSourceField c in ((DataSourceGroup)ds).Fields)
                {
                    Practice tip = (GetProperty(c.Id, typeof(AutomationProperties)) as AutomationProperties).Practice;
                    // An existing TableItemParams keeps its other settings but has its name and
                    // column renamed to the current field name; any other practice is replaced by
                    // a fresh TableItemParams that is not stored back into the field's properties.
                    if (tip is TableItemParams)
                    {
                        tip.Name = c.Name;
                        ((TableItemParams)tip).ColumnName = c.Name;
                    }
                    else
                    {
                        tip = new TableItemParams(c.Name);
                    }

                    // Decimal columns are always forced to the Amount item type, overriding
                    // whatever type the stored params carried.
                    if (c.DataType == DataType.Decimal)
                    {
                        ((TableItemParams)tip).Type = ZENRATOR.Table.TableItemType.Amount;
                    }

                    bps.Add((BobParams)tip);
                }
                bobfunction = Activator.CreateInstance(bobFunc,
                         normFieldManager, ds, automationProperties, commonProperties, presentationProperties, bps.ToArray()) as BobFunction;
            }
            else
            {
                bobfunction = Activator.CreateInstance(bobFunc, normFieldManager, ds, automationProperties, commonProperties, presentationProperties) as BobFunction;
            }

            // Every subfield name the function declares must exist under its data source group;
            // missing ones are added to the SapDataSource and renamed to the subfield name. This
            // only happens when the field belongs to a data source.
            foreach (string subfield in ((OutputGroup)bobfunction).Subfields)
            {
                bool found = false;
                foreach (DataSourceField subDS in ((DataSourceGroup)((OutputField)bobfunction).DataSourceField).Fields)
                {
                    if (subDS.Name == subfield)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found && ((OutputField)bobfunction).DataSourceField.DataSource != null)
                {
                    ((DataSourceField)((SapDataSource)((OutputField)bobfunction).DataSourceField.DataSource).AddGroup(((OutputField)bobfunction).DataSourceField)).Name = subfield;
                }
            }

            return bobfunction;
        }

        // Builds the output field for a data source field, returning the cached instance for Bob
        // groups when one exists under the same Name.
        [XmlIgnore]
        public OutputField this[DataSourceField dsField]
            {
                get
                {
                if (dOfields.ContainsKey(dsField.Name))
                    return dOfields[dsField.Name];

                OutputField outputField = null; 
                if (dsField is DataSourceGroup)
                {
                    AutomationProperties automationProperties = (AutomationProperties)GetProperty(dsField.Id, typeof(AutomationProperties));
                    OutputGroup outputGroup;
                    if (dsField.IsBobField)
                    {
                        // A non-empty PracticeId takes precedence over Practice.Id; with neither,
                        // a plain OutputGroup is used even though the field is marked as a Bob
                        // field.
                        if (String.IsNullOrEmpty(automationProperties.PracticeId))
                        {
                            if(automationProperties.Practice == null)
                            {
                                outputGroup = new OutputGroup(dsField);
                            }
                            else
                            {
                                outputGroup = CreateBobFunction(automationProperties.Practice.Id, dsField);
                            }
                        }
                        else
                        {
                            outputGroup = CreateBobFunction(automationProperties.PracticeId, dsField);
                        }                        
                    }
                    else
                    {
                        outputGroup = new OutputGroup(dsField);
                    }
                    // Properties are attached after construction, so they overwrite whatever the
                    // function set while it was being built.
                    outputGroup.AutomationProperties = automationProperties;
                    outputGroup.PresentationProperties = (PresentationProperties)GetProperty(dsField.Id, typeof(PresentationProperties));
                    outputGroup.CommonProperties = (CommonProperties)GetProperty(dsField.Id, typeof(CommonProperties));

                    foreach (DataSourceField subDsField in ((DataSourceGroup)dsField).Fields)
                    {
                        // A function may already have created some subfields; those are reused and
                        // only missing ones are appended, keeping the function's own ordering
                        // first.
                        OutputField subField = GetOutputField(outputGroup.Fields, subDsField.Name);
                        bool addToGroup = false;
                        if (subField == null)
                        {
                            addToGroup = true;
                            if (subDsField is DataSourceGroup)
                                subField = new OutputGroup(subDsField);
                            else
                                subField = new OutputField(subDsField, dsField.Name);
                        }

                        subField.Parent = outputGroup;
                        subField.AutomationProperties = (AutomationProperties)GetProperty(subDsField.Id, typeof(AutomationProperties));
                        subField.PresentationProperties = (PresentationProperties)GetProperty(subDsField.Id, typeof(PresentationProperties));
                        subField.CommonProperties = (CommonProperties)GetProperty(subDsField.Id, typeof(CommonProperties));

                        // When the group is bound to a lookup table, each subfield's lookup column
                        // is forced to the subfield's own name.
                        if (!String.IsNullOrEmpty(outputGroup.PresentationProperties.LookupListSettings.Table))
                        {
                            subField.PresentationProperties.LookupListSettings.Column = subField.Name;
                        }

                        if (addToGroup)
                            outputGroup.Fields.Add(subField);

                        // Nested groups get their children's properties refreshed here, one level
                        // deep only.
                        if (subField is OutputGroup) //update output group properties of subfields
                        {
                            foreach (OutputField subOutputField in ((OutputGroup)subField).Fields)
                            {
                                subOutputField.AutomationProperties = (AutomationProperties)GetProperty(subOutputField.DataSourceField.Id, typeof(AutomationProperties));
                                subOutputField.PresentationProperties = (PresentationProperties)GetProperty(subOutputField.DataSourceField.Id, typeof(PresentationProperties));
                                subOutputField.CommonProperties = (CommonProperties)GetProperty(subOutputField.DataSourceField.Id, typeof(CommonProperties));
                            }
                        }                        
                    }

                    
                    outputField = outputGroup;
                    // Only Bob groups are cached; Add cannot hit a duplicate because the cache was
                    // checked at the top for this Name.
                    if (dsField.IsBobField)
                    {
                        dOfields.Add(dsField.Name, outputField);
                    }
                }
                else
                {
                    outputField = new OutputField(dsField);

                    outputField.AutomationProperties  = (AutomationProperties)GetProperty(dsField.Id, typeof(AutomationProperties));
                    outputField.PresentationProperties = (PresentationProperties)GetProperty(dsField.Id, typeof(PresentationProperties));
                    outputField.CommonProperties = (CommonProperties)GetProperty(dsField.Id, typeof(CommonProperties));                    
                }

                
                
                return outputField;
                
            }

            }

        // Looks up by the plain name first, then by the concatenation of group and field names
        // with no separator, and one level further for nested groups. For example group "Items"
        // with field "Amount" matches "ItemsAmount". The first match in data source order wins, so
        // different paths that concatenate to the same text resolve to the earlier one.
        [XmlIgnore]
        public OutputField this[string fieldName]
        {
            get
            {
                if (dOfields.ContainsKey(fieldName))
                    return dOfields[fieldName];

                // Requires a DataSource; returns null when no name matches.
                List<DataSourceField> outputFields = this.DataSource.GetFields();

                for (int i = 0; i < outputFields.Count; i++)
                {
                    DataSourceField output = outputFields[i];

                    if (output.Name == fieldName)
                        return this[output];

                    if (output is DataSourceGroup)
                        foreach (DataSourceField field in ((DataSourceGroup)output).Fields)
                    {
                    
                        if (((DataSourceField)((DataSourceGroup)output)).Name + field.Name == fieldName) //try with name of group/bobfunction as part of name
                        {
                            // The Parent link is reset on each lookup because plain fields are
                            // rebuilt and would otherwise lack it.
                            OutputField outputField = (OutputField)this[field];
                            outputField.Parent = (OutputGroup)this[(DataSourceField)((DataSourceGroup)output)];
                            return outputField;
                        }
                        else if (field is DataSourceGroup)
                        {
                           for (int j = 0; j < ((DataSourceGroup)field).Fields.Count; j++)
                            {
                                DataSourceField c = ((DataSourceGroup)field).Fields[j];
                                if (((DataSourceField)((DataSourceGroup)output)).Name + field.Name + c.Name == fieldName) //try with name of group/bobfunction as part of name
                                {
                                    OutputField outputField = (OutputField)this[c];
                                    outputField.Parent = (OutputGroup)this[field];
                                    ((OutputField)outputField.Parent).Parent = (OutputGroup)this[(DataSourceField)((DataSourceGroup)output)];
                                    return outputField;
                                }
                            } 
                        }
                    }
                }

                return null;
            }
        }

        // Only top-level fields are searched; the change lands on the shared
        // PresentationProperties object, so it survives even though the OutputField itself is
        // rebuilt.
        public void setOutputFieldVisible(string fieldName, bool visible)
        {
            foreach (OutputField of in OutputFields)
            {
                if(of.Name == fieldName)
                {
                    of.PresentationProperties.Visible = visible;
                    break;
                }                 
            }
        }
        public void setOutputFieldReadOnly(string fieldName, bool rdnl)
        {
            foreach (OutputField of in OutputFields)
            {
                if (of.Name == fieldName)
                {
                    of.PresentationProperties.ReadOnly = rdnl;
                    break;
                }
            }
        }
        // Stops searching when the named field is not a group, and after changing the first
        // matching column.
        public void setOutputColumnVisible(string fieldName, string columnName, bool visible)
        {
            foreach (OutputField of in OutputFields)
            {
                if (of.Name == fieldName)
                {
                    OutputGroup og = of as OutputGroup;
                    if (og == null)
                        break;

                    foreach (OutputField col in og.Fields)
                    {
                        if (col.Name == columnName)
                        {
                            col.PresentationProperties.Visible = visible;
                            return;
                        }
                    }
                }
            }
        }

        // Returns, for the lookup table bound to the given field, each table column mapped to the
        // names of the top-level fields whose ICCDatabaseColumnPractice reads that column. Several
        // fields may share one column, so each key holds a list.
        public Dictionary<string,List<string>> getLookupListFields(string tablefield)
        {
            Dictionary<string, List<string>> list = new Dictionary<string, List<string>>();
            List<OutputField> outputFields = OutputFields;

            OutputField to = this[tablefield];
            

            foreach (OutputField of in outputFields)
            {
                ICCDatabaseColumnPractice icd = of.AutomationProperties.Practice as ICCDatabaseColumnPractice;


                if (icd != null && icd.LookupListSettings.Table == to.PresentationProperties.LookupListSettings.Table)
                {
                    if (list.ContainsKey(icd.LookupListSettings.Column))
                    {
                        list[icd.LookupListSettings.Column].Add(of.Name);
                    }
                    else
                    {
                        list.Add(icd.LookupListSettings.Column, new List<string> { of.Name });
                    }
                }
            }
            return list;
        }

        public AutomationProperties GetAutomationProperties(DataSourceField dsfield)
        {
            return (AutomationProperties)GetProperty(dsfield.Id, typeof(AutomationProperties));
        }

        public PresentationProperties GetPresentationProperties(DataSourceField dsfield)
        {
            return (PresentationProperties)GetProperty(dsfield.Id, typeof(PresentationProperties));
        }

        public CommonProperties GetCommonProperties(DataSourceField dsfield)
        {
            return (CommonProperties)GetProperty(dsfield.Id, typeof(CommonProperties));
        }
        // Registers the group as a Bob function: the current field with the same name is looked up
        // before insertion so it can be removed afterwards, and the group's existing property
        // objects are stored under the new Id returned by the data source.
        public void InsertBobFunction(OutputGroup og)
        {
            DataSourceField add = og.DataSourceField;
            DataSourceField remove = this.DataSource.GetField(add.Name);
            add.IsBobField = true;
            string id = ((SapDataSource)this.DataSource).InsertBobFunction(add);
            Properties.Add(new PropertyItem(id, og.AutomationProperties));
            Properties.Add(new PropertyItem(id, og.CommonProperties));
            Properties.Add(new PropertyItem(id, og.PresentationProperties));

            if (add is DataSourceGroup)
            {
                // Output subfields are paired with data source subfields by index, so og.Fields
                // must be at least as long and in the same order as the group's fields.
                for (int i = 0; i < ((DataSourceGroup)add).Fields.Count; i++)
                {
                    OutputField outputField = og.Fields[i];
                    if (outputField.AutomationProperties != null)
                        Properties.Add(new PropertyItem(outputField.DataSourceField.Id, outputField.AutomationProperties));
                    if (outputField.PresentationProperties != null)
                        Properties.Add(new PropertyItem(outputField.DataSourceField.Id, outputField.PresentationProperties));
                    if (outputField.CommonProperties != null)
                        Properties.Add(new PropertyItem(outputField.DataSourceField.Id, outputField.CommonProperties));

                    // Settings of the old group's subfields are dropped by matching position, not
                    // by name.
                    if (remove is DataSourceGroup && i < ((DataSourceGroup)remove).Fields.Count)
                    {
                        string removeId = ((DataSourceGroup)remove).Fields[i].Id;
                        RemoveProperties(removeId);
                    }                    
                }               
            }
            // Removes the old field from the data source as well as its settings.
            if(remove != null)
            {
                RemoveProperties(remove);
            }            
        }

        private void RemoveProperties(string id)
        {
            List<PropertyItem> propertitemItems = this.GetPropertyItems(id);
            foreach(PropertyItem pi in propertitemItems)
            {
                Properties.Remove(pi);
            }
        }

        // Removes the field from the SapDataSource first, then every property item stored under
        // its Id; nested subfields' items are not touched here.
        public void RemoveProperties(DataSourceField dsf)
        {
            ((SapDataSource)DataSource).RemoveField(dsf);
            List<PropertyItem> propertitemItems = this.GetPropertyItems(dsf.Id);
            foreach (PropertyItem pi in propertitemItems)
            {
                Properties.Remove(pi);
            }
        }
    }
}
