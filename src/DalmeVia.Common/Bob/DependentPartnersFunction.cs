/*
 * Extracts a pair of dependent partners through a ZENRATOR dual-dependent-partner operator. Init
 * builds that operator from the instance name, sets its table to the data source field's name and
 * registers it. RegisterEngines creates the fulltext and ZENRATOR engines. Learn passes the
 * recognized and validated text to the operator. WorkDocument uses the first element the operator
 * returns, and ToDataPool writes a parent field with one child field per partner.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using ContSelfAdapt;
using DalmeVia.Common;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml;
using DrabeTix.SnapMatch.Engine;
using System.Drawing;

namespace Bob
{
    [Serializable]
    public class DependentPartnersFunction : BobFunction
    {
        protected ZENRATOR_DualDependentPartner_Op operatorHandle;

        private const string CompanyCodeName = "CompanyCode";
        private const string SupplierName = "Supplier";
      
        /// <summary>
        /// Subfield names in the order ToDataPool fills them: PrimaryPartner goes to CompanyCode
        /// and SecondaryPartner to Supplier.
        /// </summary>
        protected string[] ColNames = new[] {CompanyCodeName, SupplierName};
        
        public DependentPartnersFunction() : base()
        {
            // The serializer constructor does not call Init, so no operator handle exists on this
            // path.
            this.ResultType = typeof(BobDependentPartnersResult);
        }

        public DependentPartnersFunction(string name, DependentPartnersParams parameters)
            : base(name, parameters)
        {
            Init();
            
        }

        public DependentPartnersFunction(NormFieldManager nfm, DataSourceField dataSourceField,
            AutomationProperties ap, CommonProperties cp, PresentationProperties pp)
            : base(nfm, dataSourceField, ap, cp, pp)
        {
            // Defaults the parameters only when the base left none; an existing parameters object
            // of another type is kept.
            if (BobFunctionParams == null)
            {
                BobFunctionParams = new DependentPartnersParams();
            }
            Init();
        }

        /// <summary>
        /// sets the input and output data types
        /// </summary>
        protected override void DefineTypes()
        {
            this.Parameters = typeof(DependentPartnersParams);
            ResultType = typeof(BobDependentPartnersResult);
        }

        protected override void DefineUI()
        {
            this.PresentationProperties.ControlType = ControlType.DependentPartners;
            this.DisplayName = "Dependent Partners";
            
        }

        private void Init()
        {
            DalmeVia.Common.DataSourceGroup parentNode = (DalmeVia.Common.DataSourceGroup) this.dataSourceField;
            operatorHandle = new ZENRATOR_DualDependentPartner_Op(Name);
            // The operator's table is the bound data source field's name.
            operatorHandle.TableName = this.dataSourceField.Name;
            RegisterZENRATORInstance(this.operatorHandle);
        }

        public override void RegisterEngines(ApplicationData applicationData)
        {
            base.RegisterEngines(applicationData);

            applicationData.CreateFulltextEngine();
            applicationData.CreateZENRATOREngine();
        }

        public override void InitApplication(String engineBaseDir)
        {
            base.InitApplication(engineBaseDir);
        }

        public override void Learn(BobResult recResult, ZENRATOR_TempReaderExt tempReader, BobResult valResult, string layout, 
            BobFieldRuleTransform fieldNormalizer)
        {
            operatorHandle.Learn(recResult.ToString(), valResult.ToString(), tempReader, layout);
        }
        
        public override BobResult WorkDocument(ApplicationData applicationData, ProjectBaseIEE.UsedPages usedPages, string[] cultures, string parentname)
        {
            BobStringsResult tmpResult =  operatorHandle.Usage(applicationData, runtimeDocument, usedPages, this.Name);
            // Only the first element of the operator's list result becomes the partner text.
            return new BobDependentPartnersResult(this.Name, ((BobListResult)tmpResult).Elements[0].ToString());
        }

        public override BobResult ReadCloudResult(SerializationResult result)
        {
            return new BobDependentPartnersResult((DependentPartnersSerializationResult)result);
        }

        public override IEnumerable<Field> ToDataPool(BobResult result, DrabeTix.Data.Xml.Document doc)
        {
            BobDependentPartnersResult tmpResult = (BobDependentPartnersResult)result;

            // The parent and both child fields are marked Normalized and carry no location, since
            // Rectangle.Empty is passed.
            Field retValue = new Field(doc.OwnerDataPool, this.Name, tmpResult.ToString(), Rectangle.Empty,
                DataState.Normalized);

            retValue.Fields.Add(new Field(doc.OwnerDataPool, this.ColNames[0], tmpResult.PrimaryPartner, Rectangle.Empty,
                    DataState.Normalized));
            retValue.Fields.Add(new Field(doc.OwnerDataPool, this.ColNames[1], tmpResult.SecondaryPartner, Rectangle.Empty,
                    DataState.Normalized));

            return new Field[] { retValue };
        }

        public override string[] Subfields
        {
            get
            {
                // Falls back to a single empty name when ColNames is null.
                if (ColNames != null)
                    return ColNames;
                else
                    return new string[] { "" };
            }
        }
    }
}
