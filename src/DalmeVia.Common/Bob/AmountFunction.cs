/*
 * Treats an amount as a decimal field with its own normalization rules. One validation rule set
 * strips currency symbols, spaces and asterisks, applies a currency step, rewrites dot-grouped
 * amounts and formats the number. A display rule set formats the number with thousands grouping.
 * Constructors that receive a NormFieldManager call Init, which ensures AmountParams and installs
 * both rule sets under the function's name. WorkDocument wraps the base decimal result in an
 * amount result, and ConvertToBobResult flattens a datapool field together with its subfields.
 */
using ContSelfAdapt;
using DrabeTix.Data.Xml;
using ProjectBaseIEE;
using DalmeVia.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Bob
{
    [Serializable]
    public class AmountFunction : DecimalFunction
    {
        public AmountFunction()
            : base()
        {
        }

        public AmountFunction(NormFieldManager nfm, string name)
            : this(nfm, name, new AmountParams())
        {
        }

        public AmountFunction(NormFieldManager nfm, string name, AmountParams parameters)
            : base(nfm, name, parameters)
        {
            Init(nfm);
        }

        public AmountFunction(NormFieldManager nfm, DataSourceField dataSourceField, AutomationProperties ap, CommonProperties cp, PresentationProperties pp)
            : base(nfm, dataSourceField, ap, cp, pp)
        {
            Init(nfm);
            // Forces the data source field to decimal once the rules are installed.
            dataSourceField.DataType = DataType.Decimal;
        }

        protected override void DefineTypes()
        {
            Parameters = typeof(AmountParams);
            ResultType = typeof(BobAmountResult);
        }

        protected override void DefineUI()
        {
            DisplayName = "Amount";
        }

        protected override void Init(NormFieldManager nfm)
        {
            // Any parameter object that is not AmountParams is replaced by a new default one
            // before the rules are built.
            if (!(BobFunctionParams is AmountParams))
            {
                BobFunctionParams = new AmountParams();
            }
            CreateNormRules(nfm);
        }

        public override BobResult ReadCloudResult(SerializationResult result)
        {
            return new BobAmountResult((AmountSerializationResult)result);
        }

        public override BobResult ConvertToBobResult(IField datapoolField)
        {
            List<CompactField> result = new List<CompactField>();
            CompactField root = new CompactField(datapoolField);
            result.Add(root);
            // Subfields are added only when a "Total" or "Currency" child exists, and the root
            // always stays first in the list.
            if (datapoolField.Fields.Count > 0 && (datapoolField.Fields["Total"] != null || datapoolField.Fields["Currency"] != null))
            {
                CompactField subField;
                foreach (Field field in datapoolField.Fields)
                {
                    subField = new CompactSubField(field, datapoolField.Name)
                    {
                        Name = field.Name
                    };
                    result.Add(subField);
                }
            }

            return ConvertToBobResult(result);
        }

        private void CreateNormRules(NormFieldManager nfm)
        {
            NormField[] normFields = CreateAmountNormfields();
            InstallRuleComponents(nfm, normFields, Name);
        }

        public static NormField[] CreateAmountNormfields()
        {
            return new NormField[]
            {
                CreateNormfield_MI_Amount(false, false),
                CreateNormfield_DI_Amount(false)
            };
        }

        public static NormField[] CreateAmountNormfieldsCheck()
        {
            return new NormField[]
            {
                CreateNormfield_MI_Amount(false, true),
                CreateNormfield_DI_Amount(false)
            };
        }

        public static NormField[] CreateUnitAmountNormfields()
        {
            return new NormField[]
            {
                CreateNormfield_MI_Amount(true, false),
                CreateNormfield_DI_Amount(true)
            };
        }

        public override BobResult WorkDocument(ApplicationData applicationData, UsedPages usedPages, string[] cultures, string parentname)
        {
            BobDecimalResult decRes = (BobDecimalResult)base.WorkDocument(applicationData, usedPages, cultures, parentname);
            // The base decimal result is passed twice, with an empty string as the third argument.
            return new BobAmountResult(decRes, decRes, "");
        }

        /// <summary>
        /// Deletes each listed character, which are currency signs, space and asterisk, by mapping
        /// them to an empty target.
        /// </summary>
        private static NormStep TransCharsAmount()
        {
            Dictionary<string, string> transChars = new Dictionary<string, string>
            {
                { "from", "£€$¥円圓￥₩ *" },
                { "to", "" }
            };
            return new NormStep("TransChars", transChars);
        }

        /// <summary>
        /// Builds the validation rule set. unitAmount selects four fixed decimals, and
        /// checkColumnSum adds a check of the field against the sum of the Items table's Amount
        /// column. The step order is: character strip, currency, European regex, format, optional
        /// column check, then an Or step followed by a second format and an optional column check.
        /// </summary>
        private static NormField CreateNormfield_MI_Amount(bool unitAmount, bool checkColumnSum)
        {
            NormField normField = new NormField
            {
                StepName = "Validation",
                Description = unitAmount ? "MI_UnitAmount_Bob" : (checkColumnSum ? "MI_Amount_CheckColumn" : "MI_Amount_Bob")
            };

            NormStep normStep = TransCharsAmount();
            normField.NormSteps.Add(normStep);

            // Depends on index 2 of CurrencyFunction's first norm field, so reordering those steps
            // changes what is used here. The Parameter string and ParameterList carry the same
            // substring and exclude settings and must be kept in step.
            NormStep normStepCurr = CurrencyFunction.CreateCurrencyNormfields()[0].Clone().NormSteps[2];
            normStepCurr.Parameter = "ref=\"currencies\" checkonly=\"false\" substring=\"true\" exclude=\"true\"";
            normStepCurr.ParameterList.Add("substring", "true");
            normStepCurr.ParameterList.Add("exclude", "true");
            normField.NormSteps.Add(normStepCurr);

            Dictionary<string, string> normStepGetEuropeanAmount = new Dictionary<string, string>
            {
                { "pat", @"^([^\d]*)([1-9][0-9]{0,2})[.](([0-9]{3})[.])?([0-9]{3}[.][0-9]{2})$" },
                { "replace", @"$1$2$4$5" }
            };
            normStep = new NormStep("Regex", normStepGetEuropeanAmount);
            normField.NormSteps.Add(normStep);

            Dictionary<string, string> normStep1 = new Dictionary<string, string>
            {
                { "type", "Amount" },
                { "format", $"####0{NumDecimalPlaces(unitAmount)}" }, // explizites Format
                { "formatCult", @"IVL" }
            };

            normStep = new NormStep("NormFormat", normStep1);

            normField.NormSteps.Add(normStep);

            if (checkColumnSum)
            {
                Dictionary<string, string> checkEquivalence = new Dictionary<string, string>
                {
                    { "table", "Items" },
                    { "column", "Amount" }
                };
                normStep = new NormStep("CheckColumnSum", checkEquivalence);
                normField.NormSteps.Add(normStep);
            }

            Dictionary<string, string> dummyParamsOr = new Dictionary<string, string>
            {
            };
            normStep = new NormStep("Or", dummyParamsOr);
            normField.NormSteps.Add(normStep);


            Dictionary<string, string> normStep5 = new Dictionary<string, string>
            {
                { "type", "Amount" },
                { "format", $"####0{NumDecimalPlaces(unitAmount)}" }, // explizites Format
                { "formatCult", @"IVL" }
            };

            normStep = new NormStep("NormFormat", normStep5);

            normField.NormSteps.Add(normStep);

            if (checkColumnSum)
            {
                Dictionary<string, string> checkEquivalence = new Dictionary<string, string>
                {
                    { "table", "Items" },
                    { "column", "Amount" }
                };
                normStep = new NormStep("CheckColumnSum", checkEquivalence);
                normField.NormSteps.Add(normStep);
            }

            return normField;
        }

        /// <summary>
        /// In .NET custom numeric format syntax, ".00##" shows two to four decimals, so 12.5 prints
        /// as 12.50 and 12.3456 stays 12.3456. ".0000" always shows four.
        /// </summary>
        private static string NumDecimalPlaces(bool unitAmount)
        {
            return unitAmount ? ".0000" : ".00##";
        }

        /// <summary>
        /// The display rule set strips the same characters, parses with the "IVL" culture list and
        /// formats with thousands grouping.
        /// </summary>
        private static NormField CreateNormfield_DI_Amount(bool unitAmount)
        {
            NormField normField = new NormField();
            normField.StepName = "Display";
            normField.Description = unitAmount ? "DI_UnitAmount_Bob" : "DI_Amount_Bob";

            NormStep normStep = TransCharsAmount();
            normField.NormSteps.Add(normStep);

            Dictionary<string, string> params2 = new Dictionary<string, string>
            {
                {"type", "Amount"},
                {"parseCultList", "IVL"}, // cultures for "financial" numbers
                {"format", $"#,###0{NumDecimalPlaces(unitAmount)}" }
            };

            normStep = new NormStep("NormFormat", params2);
            normField.NormSteps.Add(normStep);

            return normField;
        }
    }

    [Serializable]
    public class AmountParams : DecimalParams
    {
        public AmountParams()
            : base()
        {
            Type functionType = typeof(AmountFunction);
            Id = functionType.FullName;
            Name = "Amount";
        }
    }
}
