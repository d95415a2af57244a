/*
 * Builds one invoice amount block (total, net, currency and tax blocks) by combining several
 * sub-functions, three handles and DSE page results. Init installs norm rules and creates the
 * sub-functions. RegisterEngines and InitDocument pass each call on to every sub-function, and
 * InitDocument also applies XML overrides and picks which DSE field variants are read.
 * WorkDocument reads a DSE block and runs every sub-function. It then swaps in DSE values whose
 * zones match, filters out implausible tax blocks, votes across the DSE, ZENRATOR and table
 * results, and finally decides whether the document is a credit memo. Learn uses the temp results
 * saved by WorkDocument to train the same parts from a validated block, so InitDocument and
 * WorkDocument must run before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ContSelfAdapt;
using ZENRATOR;
using ZENRATOR.Table;
using DrabeTix.Act;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.USE;
using ProjectBaseIEE;
using DalmeVia.Common;

namespace Bob
{
  [Serializable]
  public class InvoiceAmountBlockFunction : BobFunction
  {
    /// <summary>
    /// WorkDocument gives the cloned temp results these names and Learn looks them up by the same
    /// names, so the two must stay equal.
    /// </summary>
    const string DSEName = "DSE";
    const string ZENRATORName = "ZENRATOR";
    const string TableName = "Table";
    /// <summary>
    /// CreditPartner names the classification result stored in the temp fields. CreditMemo and
    /// Invoice are the labels that Learn teaches, and CreditMemo is also the classifier value that
    /// CreditMemoHandling tests for.
    /// </summary>
    const string CreditPartner = "CreditPartner";
    const string CreditMemo = "CreditMemo";
    const string Invoice = "Invoice";

    /// <summary>
    /// Tracer that logs which credit-memo detection step fired.
    /// </summary>
    ITrace trace = TraceManager.GetTracer(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    private AmountFunction totalAmountFunction;
    private AmountFunction netAmountFunction;
    /// <summary>
    /// One function per VAT category name, plus a second instance for the VAT category; see
    /// InitSubengines.
    /// </summary>
    private TaxBlockFunction[] taxBlockFunctions;
    private TableFunction taxBlocksTableFunction;
    private CurrencyFunction currencyFunction;

    /// <summary>
    /// Subfield names used both for the amount norm rules and for the Subfields list.
    /// </summary>
    static string[] amountSubfields = new string[] { "Net", "Total" };
    static readonly string[] currencySubfields = new string[] { BobAmountBlockResult.CurrencyName };
    static readonly string[] taxTable = new string[] { BobAmountBlockResult.TaxTableName };
    /// <summary>
    /// Column names of the tax table subfield. VatCategory gets no norm rule, the rate gets decimal
    /// rules and the rest get amount rules.
    /// </summary>
    static readonly string[] subTaxes = new string[] { BobAmountBlockResult.VatCategoryName, BobAmountBlockResult.VatRateName, "Vat", "Net", "Total" };
    static readonly string TaxBlocksName = BobAmountBlockResult.TaxTableName;


    /// <summary>
    /// Merges the DSE, ZENRATOR and table amount blocks into the final result, and learns from all
    /// three.
    /// </summary>
    private ZENRATOR_AmountBlockVoting votingHandle;
    private ZENRATOR_Partner_Op creditPartnerHandle;

    private UserPlainListFunction cmpFunction;

    /// <summary>
    /// Filters the found credit memo phrases down to the ones that count as credit memo evidence.
    /// </summary>
    private ZENRATOR_CountPhrases_Op countCmpHandle;

    /// <summary>
    /// Needed for DalmeVia.
    /// </summary>
    public InvoiceAmountBlockFunction()
    {
      // Unlike the other constructors, this one does not call Init, so it creates no sub-functions
      // and installs no norm rules.
      ResultType = typeof(BobAmountBlockResult);
    }

    public InvoiceAmountBlockFunction(NormFieldManager nfm, string name, InvoiceAmountBlockParams parameters)
      : base(name, parameters)
    {
      // A null parameter object is replaced by defaults inside Init.
      Init(nfm, parameters);
    }

    public InvoiceAmountBlockFunction(NormFieldManager nfm, DataSourceField dataSourceField, AutomationProperties ap, CommonProperties cp, PresentationProperties pp)
      : base(nfm, dataSourceField, ap, cp, pp)
    {
      // A null Practice yields null after the cast and falls back to defaults in Init; any other
      // type throws InvalidCastException.
      Init(nfm, (InvoiceAmountBlockParams)ap.Practice);
    }

    protected override void DefineTypes()
    {
      Parameters = typeof(InvoiceAmountBlockParams);
      ResultType = typeof(BobAmountBlockResult);
    }

    protected override void DefineUI()
    {
      PresentationProperties.ControlType = ControlType.AmountBlockVendorInvoice;
      DisplayName = "InvoiceAmountBlock";
    }

    /// <summary>
    /// Stores the parameters before anything else, because both following steps read
    /// BobFunctionParams or Name.
    /// </summary>
    private void Init(NormFieldManager nfm, InvoiceAmountBlockParams parameters)
    {
      // use the defaults in any case so in case of some kind of dynamic 
      // cloudification of functions all is setup when we come here the 
      // first time.
      if (parameters == null)
        BobFunctionParams = new InvoiceAmountBlockParams();
      else
        BobFunctionParams = parameters;

      // Norm rules are keyed by field names built from Name, e.g. Name "IAB" gives "IABNet" and
      // "IABTotal", which are the same names the amount sub-functions get.
      CreateValidationNormRules(nfm);
      InitSubengines(nfm, (InvoiceAmountBlockParams)BobFunctionParams);
    }

    /// <summary>
    /// The given name is appended to Name. InitSubengines passes Name + "_" +
    /// CreditMemoPhrasesName, so Name "IAB" gives a function named "IABIAB_" followed by that
    /// constant.
    /// </summary>
    private UserPlainListFunction CreateCMPsubFunction(string name, InvoiceAmountBlockParams parameters)
    {
      UserPlainListParams upp = new UserPlainListParams();
      upp.UserFieldName = "CreditMemoPhrases";
      // Only the DSE sources are switched on; the ZENRATOR and list sources stay off.
      upp.UseDSE = true;
      upp.UseScenarioDSE = true;
      upp.UseZENRATOR = false;
      upp.UseLUPL = false;
      upp.UseLSPL = false;

      // Uses the same page range as the main function; CreditMemoHandling overrides it with its
      // own single-page range when it runs the search.
      upp.UsedPages = parameters.UsedPages;

      return new UserPlainListFunction(Name + name, upp);
    }

    /// <summary>
    /// The sub-function is named Name + name, e.g. "IABTotal", matching the amount norm rules
    /// installed by CreateValidationNormRules.
    /// </summary>
    private AmountFunction CreateAmountSubFunction(NormFieldManager nfm, string name, InvoiceAmountBlockParams parameters)
    {
      AmountParams amountParams = new AmountParams();
      amountParams.UsedPages = parameters.UsedPages;
      return new AmountFunction(
        nfm, Name + name, amountParams);
    }

    private TableFunction CreateTableSubFunction(NormFieldManager nfm, string name)
    {
      // Four columns: a generic rate column followed by the net, VAT and total amount columns. The
      // array is built once, and the delegate returns that same array on every call.
      var tableParams = new ZENRATOR.Table.TableParams();
      ColumnInfo[] columns = new ColumnInfo[]
        {
          new ColumnInfo(BobAmountBlockResult.VatRateName, TableItemType.Generic, tableParams),
          new ColumnInfo("Net", TableItemType.Amount, tableParams),
          new ColumnInfo("Vat", TableItemType.Amount, tableParams),
          new ColumnInfo("Total", TableItemType.Amount, tableParams)
        };
      // Table extraction is off and only feedback is used; the table is named Name plus the tax
      // table name.
      return new TableFunction(nfm, GetTaxBlocksTableName(),
        delegate { return columns; },
        new TableParams()
        {
          UseExtraction = false,
          UseFeedback = true,
          AlsoLayoutIndependent = false
        });
    }

    /// <summary>
    /// Every sub-function is registered as dependent so that its ZENRATOR instances belong to this
    /// function.
    /// </summary>
    private void InitSubengines(NormFieldManager nfm, InvoiceAmountBlockParams parameters)
    {
      // total amounts
      totalAmountFunction = CreateAmountSubFunction(nfm, "Total", parameters);
      RegisterDependentZENRATORInstances(totalAmountFunction);

      // net amounts
      netAmountFunction = CreateAmountSubFunction(nfm, "Net", parameters);
      RegisterDependentZENRATORInstances(netAmountFunction);

      // special handling for VAT2
      string[] vatCategories = Enum.GetNames(typeof(BobTaxBlock.VatCategoryName));
      // One slot more than there are category names, because VAT gets two functions. For enum
      // names A, VAT, B the array holds A, Vat, VAT2, B.
      taxBlockFunctions = new TaxBlockFunction[vatCategories.Length + 1];
      int i = 0;
      foreach (string vatCat in vatCategories)
      {
        // setup tax blocks
        string name = vatCat == "VAT" ? "Vat" : vatCat;
        // The VAT instance is renamed "Vat" while its category stays "VAT"; Learn recognises the
        // extra instance by the name "VAT2".
        TaxBlockFunction tf = new TaxBlockFunction(nfm, Name, name, vatCat);
        RegisterDependentZENRATORInstances(tf);
        taxBlockFunctions[i++] = tf;

        if (vatCat == "VAT")
        {
          // This second VAT function learns and works on the second VAT block, so a document with
          // two VAT rates can be covered.
          tf = new TaxBlockFunction(nfm, Name, "VAT2", vatCat);
          RegisterDependentZENRATORInstances(tf);
          taxBlockFunctions[i++] = tf;
        }
      }

      // currencies
      CurrencyParams currencyParams = new CurrencyParams();
      currencyParams.UsedPages = parameters.UsedPages;
      // Named Name plus the currency name, which is also the field that the currency norm rules
      // are installed for.
      currencyFunction = new CurrencyFunction(nfm, GetCurrencyFunctionName(),
                                              currencyParams, true);
      RegisterDependentZENRATORInstances(currencyFunction);

      // tax blocks table
      taxBlocksTableFunction = CreateTableSubFunction(nfm, GetTaxBlocksTableName());
      RegisterDependentZENRATORInstances(taxBlocksTableFunction);

      // The three handles below are plain ZENRATOR instances, not sub-functions, so they are
      // registered directly.
      votingHandle = new ZENRATOR_AmountBlockVoting(Name);
      RegisterZENRATORInstance(votingHandle);

      cmpFunction = CreateCMPsubFunction(Name + "_" + BobAmountBlockResult.CreditMemoPhrasesName, parameters);
      RegisterDependentZENRATORInstances(cmpFunction);

      creditPartnerHandle = new ZENRATOR_Partner_Op(this.Name + "_CreditMemoClassification");
      RegisterZENRATORInstance(creditPartnerHandle);

      countCmpHandle = new ZENRATOR_CountPhrases_Op(this.Name + "_CountCreditMemoPhrases");
      RegisterZENRATORInstance(countCmpHandle);
    }

    private void CreateValidationNormRules(NormFieldManager nfm)
    {
      // For Name "IAB" this installs amount rules on "IABNet" and "IABTotal".
      foreach (string virtFile in amountSubfields)
        AddNormRulesAmount(nfm, Name + virtFile);

      foreach (string virtFile in subTaxes)
      {
        // Tax table fields combine Name, the table name and the column, e.g. "IAB" + table name +
        // "Vat". The rate column gets decimal rules and the category column gets none.
        if (virtFile == BobAmountBlockResult.VatRateName)
          AddNormRulesDecimal(nfm, Name + BobAmountBlockResult.TaxTableName + virtFile);
        else
          if (virtFile != BobAmountBlockResult.VatCategoryName)
          AddNormRulesAmount(nfm, Name + BobAmountBlockResult.TaxTableName + virtFile);
      }

      foreach (string virtFile in currencySubfields)
        AddNormRulesCurrency(nfm, Name + virtFile);
    }

    private void AddNormRulesAmount(NormFieldManager nfm, string fieldName)
    {
      // Uses the same norm field set as a standalone amount function, so validation behaves the
      // same way.
      NormField[] normFields = AmountFunction.CreateAmountNormfields();
      InstallRuleComponents(nfm, normFields, fieldName);
    }

    private void AddNormRulesCurrency(NormFieldManager nfm, string fieldName)
    {
      NormField[] normFields = CurrencyFunction.CreateCurrencyNormfields();
      InstallRuleComponents(nfm, normFields, fieldName);
    }

    private void AddNormRulesDecimal(NormFieldManager nfm, string fieldName)
    {
      // Decimal norm fields need the manager, unlike the amount and currency ones.
      NormField[] normFields = DecimalFunction.CreateDecimalNormfields(nfm);
      InstallRuleComponents(nfm, normFields, fieldName);
    }

    public override BobResult ConvertToBobResult(DrabeTix.Data.Xml.IField datapoolField)
    {
      // Wraps a datapool field in the block result type.
      return new BobAmountBlockResult(datapoolField);
    }

    public override bool IsSubfieldATable(string subfield)
    {
      // The tax table is the only subfield that is a table.
      return taxTable[0] == subfield;
    }

    public override string[] GetSubSubFields(string subfield)
    {
      // Only the table subfield has columns; every other subfield returns an empty array.
      if (IsSubfieldATable(subfield))
        return subTaxes;

      return new string[0];
    }

    /// <summary>
    /// Static initialisers run in text order, so the three arrays declared above are already set
    /// here. The result is Net, Total, the currency name and the tax table name, and moving this
    /// line above them would concatenate nulls.
    /// </summary>
    static string[] validationSubfields = amountSubfields.Concat(currencySubfields).Concat(taxTable).ToArray();

    public override string[] Subfields
    {
      get
      {
        // Returns a copy, so callers cannot change the shared static array.
        string[] res = new string[validationSubfields.Length];
        for (int i = 0; i < validationSubfields.Length; i++)
          res[i] = validationSubfields[i];

        return res;
      }
    }

    public override void RegisterEngines(ApplicationData applicationData)
    {
      // Both engines are created before any sub-function registers, and base registration runs
      // last.
      applicationData.CreateDSEEngine();
      applicationData.CreateZENRATOREngine();

      totalAmountFunction.RegisterEngines(applicationData);
      netAmountFunction.RegisterEngines(applicationData);
      taxBlocksTableFunction.RegisterEngines(applicationData);
      currencyFunction.RegisterEngines(applicationData);
      cmpFunction.RegisterEngines(applicationData);

      foreach (TaxBlockFunction tf in taxBlockFunctions)
        tf.RegisterEngines(applicationData);

      base.RegisterEngines(applicationData);
    }

    public override BobResult ReadCloudResult(SerializationResult result)
    {
      // Throws InvalidCastException unless the serialised result is an amount block result.
      return new BobAmountBlockResult((AmountBlockSerializationResult)result);
    }

    public override void Learn(BobResult recResult, ZENRATOR_TempReaderExt tempReader, BobResult valResult, string layout, BobFieldRuleTransform fieldNormalizer)
    {
      // Both results must be amount blocks; any other type throws here.
      BobAmountBlockResult recBlock = (BobAmountBlockResult)recResult;
      BobAmountBlockResult valBlock = (BobAmountBlockResult)valResult;

      // Picks the temp results that WorkDocument stored under these names. A missing entry becomes
      // null.
      BobAmountBlockResult tempResultDSE = (BobAmountBlockResult)recResult.TempResults.Where(x => x is BobAmountBlockResult && x.Name == DSEName).FirstOrDefault();
      BobAmountBlockResult tempResultZENRATOR = (BobAmountBlockResult)recResult.TempResults.Where(x => x is BobAmountBlockResult && x.Name == ZENRATORName).FirstOrDefault();
      BobAmountBlockResult tempResultTable = (BobAmountBlockResult)recResult.TempResults.Where(x => x is BobAmountBlockResult && x.Name == TableName).FirstOrDefault();
      // This entry exists only when CreditMemoHandling reached the partner classification step.
      BobStringResult creditPartner = (BobStringResult)recResult.TempResults.Where(x => x is BobStringResult && x.Name == CreditPartner).FirstOrDefault();

      BobAmountResult recTotalAmount = recBlock.TotalAmount;
      BobAmountResult valTotalAmount = valBlock.TotalAmount;

      // Credit memo learning needs both totals, because the sign of the validated total decides
      // the label.
      if (recTotalAmount.IsValid && valTotalAmount.IsValid)
      {
        // Zero counts as an invoice; e.g. a validated total of -12.50 gives CreditMemo.
        string creditMemoUsage = valTotalAmount.DecimalValue >= 0
            ? Invoice
            : CreditMemo;

        // The phrase counter learns which phrases appeared, flagged true for credit memos and
        // false for invoices.
        if (recBlock.CmpPhrases.Elements.Any())
        {
          if (creditMemoUsage == Invoice)
            countCmpHandle.Learn(recBlock.CmpPhrases, false, layout);
          else
            countCmpHandle.Learn(recBlock.CmpPhrases, true, layout);
        }

        // For credit memos the recognised, DSE and ZENRATOR results are flipped to negative so that
        // they share the sign of the validated total before voting learns from them. The validated
        // block's positive amounts are flipped as well.
        if (creditMemoUsage == CreditMemo)
        {
          // invert all amounts durcheinander in the system
          negateAmounts(recBlock);
          // negateAmounts flips only positive values, so amounts that are already negative stay
          // the same.
          negateAmounts(valBlock);
          negateAmounts(tempResultDSE);
          negateAmounts(tempResultZENRATOR);
        }

        // The partner classifier learns only when neither the sign nor a phrase decided the
        // result, which is the only case where CreditMemoHandling asked it.
        if (recBlock.CreditMemoDetection != BobAmountBlockResult.CreditMemoReason.Phrase &&
            recBlock.CreditMemoDetection != BobAmountBlockResult.CreditMemoReason.Sign)
        {
          // An empty string is learned when no partner value was recorded.
          string partner = "";
          if (creditPartner != null && !string.IsNullOrEmpty(creditPartner.Value))
            partner = creditPartner.Value;

          // The partner value is learned together with the Invoice or CreditMemo label for this
          // layout.
          creditPartnerHandle.Learn(partner, creditMemoUsage, tempReader, layout);
        }
      }

      // Voting learns on every call, whether or not the totals are valid, and it gets the
      // sign-adjusted blocks.
      votingHandle.Learn(valBlock, tempResultDSE, tempResultZENRATOR, tempResultTable, layout);

      // This is needed, because the current implementation of WorkDocument looses the normalization infos
      // fields of the tempsResults when calling  the subengines. So we have to restore them at learning.
      tempResultZENRATOR.DocumentCurrency.Name = currencyFunction.Name;
      tempResultZENRATOR.DocumentCurrency.TempResultsCF = recResult.TempResultsCF;

      // Each validated subfield is renamed to its sub-function's name before that sub-function
      // learns, the same as the temp result.
      valBlock.DocumentCurrency.Name = currencyFunction.Name;
      currencyFunction.Learn(
        tempResultZENRATOR.DocumentCurrency,
        tempReader,
        valBlock.DocumentCurrency,
        layout,
        fieldNormalizer);
      // Same restore pattern for the total amount.
      tempResultZENRATOR.TotalAmount.Name = totalAmountFunction.Name;
      tempResultZENRATOR.TotalAmount.TempResultsCF = recResult.TempResultsCF;

      valBlock.TotalAmount.Name = totalAmountFunction.Name;
      totalAmountFunction.Learn(
        tempResultZENRATOR.TotalAmount,
        tempReader,
        valBlock.TotalAmount,
        layout,
        fieldNormalizer);
      // Same restore pattern for the net amount.
      tempResultZENRATOR.NetAmount.Name = netAmountFunction.Name;
      tempResultZENRATOR.NetAmount.TempResultsCF = recResult.TempResultsCF;

      valBlock.NetAmount.Name = netAmountFunction.Name;
      netAmountFunction.Learn(
        tempResultZENRATOR.NetAmount,
        tempReader,
        valBlock.NetAmount,
        layout,
        fieldNormalizer);

      // Learn the tax block table
      BobTableResult tableRes = new BobTableResult(tempResultTable);
      // The table function learns from the unfiltered table temp result against the validated
      // block, both viewed as tables.
      BobTableResult tableVal = new BobTableResult(valBlock);
      taxBlocksTableFunction.Learn(tableRes, tempReader, tableVal, layout, fieldNormalizer);

      // Learn the valid tax blocks
      foreach (TaxBlockFunction vatCategory in taxBlockFunctions)
      {
        // Both lists are sorted with the same comparer, so each index lines up between the
        // validated and the recognised blocks of one category.
        List<BobTaxBlock> valTaxBlocks = valBlock.GetTextBlocks(vatCategory.VatCategory).ToList();
        valTaxBlocks.Sort(new BobTaxBlockComparer());

        List<BobTaxBlock> tempTaxBlocks = tempResultZENRATOR.GetTextBlocks(vatCategory.VatCategory).ToList();
        tempTaxBlocks.Sort(new BobTaxBlockComparer());

        // Restore the tempResultsCF from start!
        foreach (BobTaxBlock block in tempTaxBlocks)
        {
          // Tax blocks lose these results during WorkDocument, so the block-level list is put back
          // before learning.
          block.TempResultsCF = recResult.TempResultsCF;
        }

        if (vatCategory.InstanceName == "VAT2")
        {
          // VAT2 learns on the second VAT block. With only one validated VAT block it learns with
          // a null value.
          BobTaxBlock val = valTaxBlocks.Count > 1 ? valTaxBlocks[1] : null;
          BobTaxBlock temp = tempTaxBlocks.Count > 1 ? tempTaxBlocks[1] : null;

          vatCategory.Learn(temp, val, tempReader, layout, fieldNormalizer);
        }
        else
        {
          // Every other function learns on its first block, or on null when its category has none.
          BobTaxBlock val = valTaxBlocks.Any() ? valTaxBlocks[0] : null;
          BobTaxBlock temp = tempTaxBlocks.Any() ? tempTaxBlocks[0] : null;

          vatCategory.Learn(temp, val, tempReader, layout, fieldNormalizer);
        }
      }
    }

    public override void InitDocument(ApplicationData applicationData, BobRuntimeDocument doc, XmlNode xmlParameters)
    {
      // The overrides change the shared parameter object in place, so they also apply to later
      // calls.
      InvoiceAmountBlockParams parameters = (InvoiceAmountBlockParams)BobFunctionParams;

      if (xmlParameters != null)
      {
        // Matches a child element whose name attribute equals VendorCountries; an element without
        // children leaves the configured countries unchanged.
        XmlNode vendorCountries = xmlParameters?.SelectSingleNode("*[@name='VendorCountries']");
        XmlNode recieverCountries = xmlParameters?.SelectSingleNode("*[@name='ReceivingCountries']");
        if (vendorCountries != null && vendorCountries.HasChildNodes)
          parameters.VendorCountries = BobApplication.EvaluateCountries(vendorCountries);
        if (recieverCountries != null && recieverCountries.HasChildNodes)
          parameters.ReceivingCountries = BobApplication.EvaluateCountries(recieverCountries);

        // The first rate set goes to the plain DSE field. All Canadian and Indian sets go to the
        // "US" variant of the field, and each call also pushes its rates into the DSE engine.
        decimal[] vatRates = evaluateVatRates(applicationData, xmlParameters, "VatRates", "VatRates", parameters.UserFieldName);
        if (vatRates != null)
          parameters.VatRates = vatRates;

        vatRates = evaluateVatRates(applicationData, xmlParameters, "CA_GST_Rates", "GST_Rates", "US" + parameters.UserFieldName);
        if (vatRates != null)
          parameters.CA_GST_Rates = vatRates;

        vatRates = evaluateVatRates(applicationData, xmlParameters, "CA_HST_Rates", "HST_Rates", "US" + parameters.UserFieldName);
        if (vatRates != null)
          parameters.CA_HST_Rates = vatRates;

        vatRates = evaluateVatRates(applicationData, xmlParameters, "CA_PST_Rates", "PST_Rates", "US" + parameters.UserFieldName);
        if (vatRates != null)
          parameters.CA_PST_Rates = vatRates;

        vatRates = evaluateVatRates(applicationData, xmlParameters, "CA_QST_Rates", "QST_Rates", "US" + parameters.UserFieldName);
        if (vatRates != null)
          parameters.CA_QST_Rates = vatRates;

        vatRates = evaluateVatRates(applicationData, xmlParameters, "IN_CGST_Rates", "CGST_Rates", "US" + parameters.UserFieldName);
        if (vatRates != null)
          parameters.IN_CGST_Rates = vatRates;

        vatRates = evaluateVatRates(applicationData, xmlParameters, "IN_SGST_Rates", "SGST_Rates", "US" + parameters.UserFieldName);
        if (vatRates != null)
          parameters.IN_SGST_Rates = vatRates;

        vatRates = evaluateVatRates(applicationData, xmlParameters, "IN_IGST_Rates", "IGST_Rates", "US" + parameters.UserFieldName);
        if (vatRates != null)
          parameters.IN_IGST_Rates = vatRates;

        vatRates = evaluateVatRates(applicationData, xmlParameters, "IN_TCS_Rates", "TCS_Rates", "US" + parameters.UserFieldName);
        if (vatRates != null)
          parameters.IN_TCS_Rates = vatRates;
      }

      // These flags decide which DSE field variants FindInvoiceAmountBlock reads later. For
      // vendors {"de","us"} both become true.
      usNeeded = false;
      nonUsNeeded = false;
      foreach (string account in parameters.VendorCountries)
      {
        if (account == "ca" || account == "us" || account == "kw" || account == "in" || account == "om")
          usNeeded = true;
        else
          nonUsNeeded = true;
      }
      // With no vendor countries, only the plain variant is used.
      if (!usNeeded && !nonUsNeeded)
        nonUsNeeded = true;

      if (nonUsNeeded)
        BobApplication.AddDSEOperator(parameters.UserFieldName, parameters.UsedPages);
      if (usNeeded)
        BobApplication.AddDSEOperator("US" + parameters.UserFieldName, parameters.UsedPages);

      // Forwards to every sub-function, then to the base.
      totalAmountFunction.InitDocument(applicationData, doc, xmlParameters);
      netAmountFunction.InitDocument(applicationData, doc, xmlParameters);
      taxBlocksTableFunction.InitDocument(applicationData, doc, xmlParameters);
      currencyFunction.InitDocument(applicationData, doc, xmlParameters);
      cmpFunction.InitDocument(applicationData, doc, xmlParameters);
      foreach (TaxBlockFunction tf in taxBlockFunctions)
        tf.InitDocument(applicationData, doc, xmlParameters);

      base.InitDocument(applicationData, doc, xmlParameters);
    }

    public override bool CanHaveCustomSubfield { get { return true; } }

    private decimal[] evaluateVatRates(ApplicationData applicationData, XmlNode xmlParameters, string cloudParamName, string cdeParamName, string dseFieldName)
    {
      // A missing or childless node returns null, so the caller keeps the configured rates.
      XmlNode vatRateNode = xmlParameters?.SelectSingleNode(string.Format("*[@name='{0}']", cloudParamName));
      if (vatRateNode == null || !vatRateNode.HasChildNodes)
        return null;

      XmlNodeList vatRateNodes = vatRateNode.ChildNodes;
      decimal[] vatRates = new decimal[vatRateNodes.Count];
      for (int i = 0; i < vatRateNodes.Count; i++)
      {
        // Rates are parsed invariantly, e.g. "19.5"; text that is not a number throws
        // FormatException.
        vatRates[i] = decimal.Parse(vatRateNodes[i].InnerText, System.Globalization.CultureInfo.InvariantCulture);
      }

      // Builds one element that holds all rates separated by spaces. For rates 19 and 7 on field
      // "IAB" with name VatRates it gives <Classes.Unknown.IndexFields.IAB.VatRates>19
      // 7</Classes.Unknown.IndexFields.IAB.VatRates>.
      string cdeNodeString = string.Format("<Classes.Unknown.IndexFields.{0}.{1}>", dseFieldName, cdeParamName);
      cdeNodeString = cdeNodeString +
        string.Format("{0}", vatRates[0].ToString(System.Globalization.CultureInfo.InvariantCulture));
      for (int i = 1; i < vatRates.Length; i++)
      {
        cdeNodeString = cdeNodeString +
          string.Format(" {0}", vatRates[i].ToString(System.Globalization.CultureInfo.InvariantCulture));
      }
      cdeNodeString = cdeNodeString +
        string.Format("</Classes.Unknown.IndexFields.{0}.{1}>", dseFieldName, cdeParamName);

      applicationData.DSEEngine.ExpandWaf(cdeNodeString);

      return vatRates;
    }

    public override BobResult WorkDocument(ApplicationData applicationData, UsedPages usedPages,
      string[] cultures, string parentname)
    {
      // The decimal normaliser is trained before any sub-function runs.
      DecimalFunction.TrainDecimalNormalizer(applicationData, runtimeDocument, usedPages, cultures);

      InvoiceAmountBlockParams parameters = (InvoiceAmountBlockParams)BobFunctionParams;

      // Reads the DSE block for the flags set in InitDocument; see FindInvoiceAmountBlock.
      BobAmountBlockResult tempResDSE = FindInvoiceAmountBlock(applicationData.DSEEngine,
          parameters.VendorCountries, parameters.UserFieldName, usedPages);

      // DSE rates are normalised with the first tax block function before they are compared with
      // the ZENRATOR results.
      for (int i = 0; i < tempResDSE.TaxBlocks.Length; i++)
        tempResDSE.TaxBlocks[i].VatRate = taxBlockFunctions[0].NormalizeVatRate(tempResDSE.TaxBlocks[i].VatRate, applicationData);

      // Extraction is not working for amount blocks.
      BobAmountBlockResult result = new BobAmountBlockResult(Name);
      // Each sub-function result is renamed to the subfield name the block result expects.
      BobStringResult currency = (BobStringResult)currencyFunction.WorkDocument(applicationData, usedPages, cultures, null);
      currency.Name = BobAmountBlockResult.CurrencyName;
      result.DocumentCurrency = currency;

      BobAmountResult totalAmount = (BobAmountResult)totalAmountFunction.WorkDocument(applicationData, usedPages, cultures, null);
      totalAmount.Name = result.TotalAmount.Name;
      result.TotalAmount = totalAmount;

      BobAmountResult netAmount = (BobAmountResult)netAmountFunction.WorkDocument(applicationData, usedPages, cultures, null);
      netAmount.Name = result.NetAmount.Name;
      result.NetAmount = netAmount;

      // Only valid tax blocks enter the result, but invalid ones still add their temp results
      // further down.
      List<BobTaxBlock> validTaxBlocks = new List<BobTaxBlock>();
      List<BobTaxBlock> invalidTaxBlocks = new List<BobTaxBlock>();
      foreach (TaxBlockFunction vf in taxBlockFunctions)
      {
        BobTaxBlock taxBlock = (BobTaxBlock)vf.WorkDocument(applicationData, usedPages, cultures, null);

        if (taxBlock.IsValid)
          validTaxBlocks.Add(taxBlock);
        else
          invalidTaxBlocks.Add(taxBlock);
      }
      result.TaxBlocks = validTaxBlocks.ToArray();

      // The table rows are turned into tax blocks that serve as a third candidate source.
      BobTableResult table = (BobTableResult)taxBlocksTableFunction.WorkDocument(applicationData, usedPages, cultures, null);
      BobAmountBlockResult tempResTable = new BobAmountBlockResult(TableName);
      tempResTable.TaxBlocks = table.ToTaxBlocks();

      tempResTable.TempResults.AddRange(table.TempResults);
      // DSE tax blocks are still unfiltered here, so ZENRATOR and table values can be matched against
      // implausible DSE blocks too.
      EnhanceZENRATORResult(result, tempResTable, tempResDSE);

      // Filtered only after enhancement; unlike the table, the DSE and ZENRATOR results are cloned
      // after this filtering.
      tempResDSE.TaxBlocks = tempResDSE.TaxBlocks
        .Where(x => (x.IsValid && x.IsPlausible))
        .ToArray();

      result.TaxBlocks = result.TaxBlocks
        .Where(x => (x.IsValid && x.IsPlausible))
        .ToArray();

      List<BobResult> tempFields = new List<BobResult>();
      // The DSE and ZENRATOR clones are taken after plausibility filtering, but the table clone is
      // taken before it, so the table temp result keeps all of its rows.
      BobResult clone = ((BobAmountBlockResult)tempResDSE.Clone());
      clone.Name = DSEName;
      tempFields.Add(clone);
      clone = ((BobAmountBlockResult)result.Clone());
      clone.Name = ZENRATORName;
      tempFields.Add(clone);
      clone = ((BobAmountBlockResult)tempResTable.Clone());
      clone.Name = TableName;
      tempFields.Add(clone);

      tempResTable.TaxBlocks = tempResTable.TaxBlocks
      .Where(x => (x.IsValid && x.IsPlausible))
      .ToArray();

      // Try to optimize the maximum number of tax blocks.
      if (tempResTable.TaxBlocks.Length > 4)
        tempResTable.TaxBlocks = new BobTaxBlock[0];

      foreach (BobTaxBlock block in tempResDSE.TaxBlocks)
      {
        // DSE tax block totals are cleared before voting, so a tax block total can only come from
        // the ZENRATOR or table result.
        block.TotalAmount = new BobAmountResult("Total");
      }

      // Voting gets the filtered DSE, ZENRATOR and table candidates.
      BobAmountBlockResult res = Vote(tempResDSE, result, tempResTable);

      // Runs after voting, so the sign change and the partner temp result apply to the voted
      // block.
      CreditMemoHandling(applicationData, usedPages, cultures, tempFields, res);

      // Replaces whatever temp results the voted block had with the three clones, plus the partner
      // entry when one was added.
      res.TempResults = tempFields;

      // Collects the temp results from every sub-function so that Learn can give them back.
      res.TempResultsCF.AddRange(totalAmount.TempResultsCF);
      res.TempResultsCF.AddRange(netAmount.TempResultsCF);
      res.TempResultsCF.AddRange(currency.TempResultsCF);
      foreach (BobTaxBlock block in validTaxBlocks)
      {
        res.TempResultsCF.AddRange(block.VatAmount.TempResultsCF);
        res.TempResultsCF.AddRange(block.VatRate.TempResultsCF);
      }
      foreach (BobTaxBlock block in invalidTaxBlocks)
      {
        res.TempResultsCF.AddRange(block.VatAmount.TempResultsCF);
        res.TempResultsCF.AddRange(block.VatRate.TempResultsCF);
      }

      // Merges duplicate VAT blocks and sorts before empty subfields are filled in.
      FinalizeTaxBlocks(res);

      res.CompleteEmptySubfields();

      return res;
    }

    private void CreditMemoHandling(ApplicationData applicationData, UsedPages usedPages, string[] cultures, List<BobResult> tempFields, BobAmountBlockResult res)
    {
      // Reset first, because negateAmounts sets it again only when a credit memo is detected.
      res.SignToggled = false;

      // 1 page enough, cheapest and most precise
      ProjectBaseIEE.UsedPages newUsedPages = new ProjectBaseIEE.UsedPages(1, 0, false);
      res.CmpPhrases = (BobStringsResult)cmpFunction.WorkDocument(
        applicationData,
        newUsedPages,
        cultures,
        null);

      // Reduces the found phrases to those the counter accepts for this document.
      BobStringsResult possibleCmps = countCmpHandle.Usage(this.runtimeDocument, res.CmpPhrases);

      // Without a valid total no step runs and CreditMemoDetection is left unchanged.
      if (res.TotalAmount.IsValid)
      {
        // First step: check for negative Amounts
        if (res.TotalAmount.DecimalValue < 0.0M)
        {
          // Already negative values are kept. For total -100 and net 84.03 only the net becomes
          // -84.03, and SignToggled stays false because the total was not flipped.
          negateAmounts(res);
          res.CreditMemoDetection = BobAmountBlockResult.CreditMemoReason.Sign;
          trace.WriteInfo("CreditMemo detected by negative Amounts");
        }

        // Second Step: Do Credit Memos contain one of the CreditMemoPhrases?
        // A good indication for Credit Memos...
        else if (possibleCmps.Elements.Any())
        {
          // Credit memo detected...;
          negateAmounts(res);
          res.CreditMemoDetection = BobAmountBlockResult.CreditMemoReason.Phrase;

          trace.WriteInfo("CreditMemo with positive Amounts detected by keyword");
        }
        else
        {

          // Third step:  try to classify the title on the doc
          BobStringResult creditPartner = (BobStringResult)
            ((BobListResult)creditPartnerHandle.Usage(
              applicationData,
              this.runtimeDocument,
              usedPages,
              this.Name)).Elements.ElementAt(0);

          if (creditPartner.Value == CreditMemo)
          {
            negateAmounts(res);
            res.CreditMemoDetection = BobAmountBlockResult.CreditMemoReason.Partner;

            trace.WriteInfo("CreditMemo detected by partner algorithm");
          }
          else
          {
            res.CreditMemoDetection = BobAmountBlockResult.CreditMemoReason.None;

            trace.WriteFiner("CreditMemo not detected");
          }

          // Stored under CreditPartner so that Learn can find it again.
          creditPartner.Name = CreditPartner;
          tempFields.Add(creditPartner);
        }
      }
    }

    /// <summary>
    /// Removes a duplicate VAT block, but only when there are exactly two and one contains the
    /// other. One or three VAT blocks are left as they are.
    /// </summary>
    private static void FinalizeTaxBlocks(BobAmountBlockResult res)
    {
      /// First check: is it possible to hand "tax2" with the two items we use for "tax"? 
      /// (Test: Does one include the other?)
      BobTaxBlock[] vats = res.TaxBlocks.Where(x => x.VatCategory.Value == "VAT").ToArray();
      if (vats.Length == 2)
      {
        if (vats[0].Contains(vats[1]))
        {
          // Removes by reference, so an equal block that is a different object stays.
          res.TaxBlocks = res.TaxBlocks.Where(x => !object.ReferenceEquals(x, vats[1])).ToArray();
        }
        else if (vats[1].Contains(vats[0]))
        {
          res.TaxBlocks = res.TaxBlocks.Where(x => !object.ReferenceEquals(x, vats[0])).ToArray();
        }
      }

      // Sorting runs whether or not a block was removed.
      res.SortTaxBlocks();
    }

    private void negateAmounts(BobAmountBlockResult res)
    {
      // SignToggled is true only if the total itself changed from positive to negative.
      res.SignToggled = negateOneDecimal(res.TotalAmount);

      negateOneDecimal(res.NetAmount);

      foreach (BobTaxBlock block in res.TaxBlocks)
      {
        negateOneDecimal(block.TotalAmount);
        negateOneDecimal(block.NetAmount);
        negateOneDecimal(block.VatAmount);
      }
    }

    /// <summary>
    /// Only positive values change, e.g. 12.5 becomes -12.5. Null, zero and negative values return
    /// false.
    /// </summary>
    private bool negateOneDecimal(BobDecimalResult bobDec)
    {
      if (bobDec != null && bobDec.DecimalValue > 0.0M)
      {
        bobDec.DecimalValue = -Math.Abs(bobDec.DecimalValue);

        return true;
      }

      return false;
    }


    private void EnhanceZENRATORResult(BobAmountBlockResult resZENRATOR, BobAmountBlockResult resTable, BobAmountBlockResult resDSE)
    {
      // Only valid DSE values can replace ZENRATOR or table values.
      BobDecimalResult[] subResults = resDSE.GetAllSubResults()
        .Where(x => x.IsValid)
        .ToArray();

      // A ZENRATOR total that sits in the same place as a DSE value is replaced by a clone of that
      // DSE value.
      BobDecimalResult result = SearchMatching(resZENRATOR.TotalAmount, subResults);
      if (result != null)
      {
        resZENRATOR.TotalAmount = (BobAmountResult)result.Clone();
        resZENRATOR.TotalAmount.Name = "Total";
      }
      result = SearchMatching(resZENRATOR.NetAmount, subResults);
      if (result != null)
      {
        resZENRATOR.NetAmount = (BobAmountResult)result.Clone();
        resZENRATOR.NetAmount.Name = "Net";
      }

      // Currently the ZENRATORResult does not have a table as the normal, there it always has just one taxblock
      // There are a lot of cases where the senario database algo has really bad results, while the table in the
      // ZENRATOR found "vorlagenspaltentabellen" found the correct entry! We must monitor that this does not 
      // harm perofmance of the other results!

      if (resZENRATOR.TaxBlocks.Any())
        EnhanceTaxblock(resZENRATOR.TaxBlocks[0], subResults);

      // Tables with 20 or more rows are left unenhanced.
      if (resTable.TaxBlocks.Length < 20)
      {
        for (int i = 0; i < resTable.TaxBlocks.Length; i++)
          EnhanceTaxblock(resTable.TaxBlocks[i], subResults);
      }
    }

    private void EnhanceTaxblock(BobTaxBlock taxBlock, BobDecimalResult[] dseSubResults)
    {
      // The total, net, VAT and rate values are each matched against the DSE values independently.
      BobDecimalResult result = SearchMatching(taxBlock.TotalAmount, dseSubResults);
      if (result != null)
      {
        var oldResults = taxBlock.TotalAmount.TempResults;
        var oldResultsCF = taxBlock.TotalAmount.TempResultsCF;

        taxBlock.TotalAmount = (BobAmountResult)result.Clone();
        taxBlock.TotalAmount.Name = "Total";

        // The clone carries the DSE value and zone but keeps the ZENRATOR result's own temp results, so
        // later learning still sees the ZENRATOR candidates.
        taxBlock.TotalAmount.TempResults = oldResults;
        taxBlock.TotalAmount.TempResultsCF = oldResultsCF;
      }
      result = SearchMatching(taxBlock.NetAmount, dseSubResults);
      if (result != null)
      {
        var oldResults = taxBlock.NetAmount.TempResults;
        var oldResultsCF = taxBlock.NetAmount.TempResultsCF;

        taxBlock.NetAmount = (BobAmountResult)result.Clone();
        taxBlock.NetAmount.Name = "Net";

        taxBlock.NetAmount.TempResults = oldResults;
        taxBlock.NetAmount.TempResultsCF = oldResultsCF;
      }
      result = SearchMatching(taxBlock.VatAmount, dseSubResults);
      if (result != null)
      {
        var oldResults = taxBlock.VatAmount.TempResults;
        var oldResultsCF = taxBlock.VatAmount.TempResultsCF;

        taxBlock.VatAmount = (BobAmountResult)result.Clone();
        taxBlock.VatAmount.Name = "Vat";

        taxBlock.VatAmount.TempResults = oldResults;
        taxBlock.VatAmount.TempResultsCF = oldResultsCF;
      }
      result = SearchMatching(taxBlock.VatRate, dseSubResults);
      if (result != null)
      {
        var oldResults = taxBlock.VatRate.TempResults;
        var oldResultsCF = taxBlock.VatRate.TempResultsCF;

        // The rate clone is a plain decimal result, not an amount result.
        taxBlock.VatRate = (BobDecimalResult)result.Clone();
        taxBlock.VatRate.Name = BobAmountBlockResult.VatRateName;

        taxBlock.VatRate.TempResults = oldResults;
        taxBlock.VatRate.TempResultsCF = oldResultsCF;
      }
    }

    /// <summary>
    /// Searches in given array of results for a result that is identical with the given
    /// zenratorResult.
    /// </summary>
    private BobDecimalResult SearchMatching(BobDecimalResult zenratorResult, BobDecimalResult[] dseSubResults)
    {
      // A ZENRATOR result without a zone never matches, so it is returned as null and left unchanged.
      if (zenratorResult.Zone.IsEmpty == false)
      {
        // The first match in the order returned by GetAllSubResults wins.
        foreach (BobDecimalResult b in dseSubResults)
        {
          if (IsIdenticalWith(zenratorResult, b))
            return b;
        }
      }
      return null;
    }

    /// <summary>
    /// Returns true, if the two results are identical within 5 pixels
    /// </summary>
    private bool IsIdenticalWith(BobDecimalResult a, BobDecimalResult b)
    {
      // An amount never matches a plain decimal such as a rate, even when their zones overlap.
      if (a is BobAmountResult != b is BobAmountResult)
        return false;

      if (a.PageNumber != b.PageNumber)
        return false;
      if (a.Zone.IsEmpty || b.Zone.IsEmpty)
        return false;

      // Counts how many of the four edges differ by more than 5.
      int distance = 0;
      if (Math.Abs(a.Zone.Left - b.Zone.Left) > 5)
        ++distance;
      if (Math.Abs(a.Zone.Right - b.Zone.Right) > 5)
        ++distance;
      if (Math.Abs(a.Zone.Top - b.Zone.Top) > 5)
        ++distance;
      if (Math.Abs(a.Zone.Bottom - b.Zone.Bottom) > 5)
        ++distance;

      if (distance == 0)
      {
        // we have found a good match, currency might differ somewhat, depending on engines
        return true;
      }

      // With one edge off, e.g. left differs by 3 and right by 9, raw texts "6.88" and "6.85"
      // still match because both have 4 characters. Two edges off never match.
      if (distance == 1)
      {
        // This heuristics works on e.g. 6.88 being recognized as 6.85
        if (a.RawResult.Length == b.RawResult.Length)
          return true;
      }

      return false;
    }


    /// <summary>
    /// Yields net, VAT and total triples from amounts where VAT plus net equals a total that equals
    /// totalAmount. For [19, 100, 119] and total 119 it yields net 100 and VAT 19.
    /// </summary>
    private IEnumerable<BobTaxBlock> FindAmountBlocks(BobAmountResult[] amounts, BobAmountResult totalAmount)
    {
      for (int total = amounts.Length - 1; total >= 2; total--)
      {
        if (amounts[total].DecimalValue == totalAmount.DecimalValue)
        {
          for (int net = total - 1; net >= 1; net--)
          {
            // 0.75*total > net is impossible for Austria (20%), so we break, second fot Germany (19%)
            // Fist for all not terrible VAT rates (using VAT > 25% is usually a bad idea)
            if (4 * amounts[net].DecimalValue < 3 * amounts[total].DecimalValue)
              break;
            for (int vat = net - 1; vat >= 0; vat--)
            {
              if (amounts[vat].DecimalValue + amounts[net].DecimalValue
                        == amounts[total].DecimalValue)
              {
                yield return new BobTaxBlock(
                  amounts[total],
                  amounts[net],
                  amounts[vat],
                  null,
                  null);
              }
            }
          }
        }
      }
    }

    private BobAmountBlockResult Vote(BobAmountBlockResult resultDSE, BobAmountBlockResult resultZENRATOR, BobAmountBlockResult resultTable)
    {
      // Voting reads the current runtime document.
      return votingHandle.Usage(runtimeDocument, resultDSE, resultZENRATOR, resultTable);
    }

    /// <summary>
    /// Reads the plain variant, the "US" variant or both; only the plain result goes through
    /// CheckTaxBlocks. When both exist, the higher score wins and a tie goes to the plain result.
    /// </summary>
    private BobAmountBlockResult FindInvoiceAmountBlock(DSEEngine dseInvoiceEngine, string[] vendorCountries, string dseFieldName, UsedPages usedPages)
    {
      BobAmountBlockResult usResult = null;
      BobAmountBlockResult nonUsResult = null;

      if (usNeeded)
      {
        usResult = GetLastAmountBlockResult(dseInvoiceEngine, "InvoiceAmountBlock", "US" + dseFieldName, runtimeDocument, usedPages);
        ResolveDollarSign(usResult, vendorCountries);
      }
      if (nonUsNeeded)
      {
        nonUsResult = GetLastAmountBlockResult(dseInvoiceEngine, "InvoiceAmountBlock", dseFieldName, runtimeDocument, usedPages);
        CheckTaxBlocks(nonUsResult);
        ResolveDollarSign(nonUsResult, vendorCountries);
      }

      if (usResult != null && nonUsResult == null)
        return usResult;

      if (nonUsResult != null && usResult == null)
        return nonUsResult;

      // We need the most complete amount block possible, that can potentially have errors as well.
      int usResultScore = GetAmountBlockScore(usResult);
      int nonUsResultScore = GetAmountBlockScore(nonUsResult);

      if (usResultScore <= nonUsResultScore)
        return nonUsResult;

      return usResult;
    }

    /// <summary>
    /// Scans pages from last to first in three passes. The first pass returns the first page with a
    /// total, the second the first page with a net amount, and the third the first page with any
    /// tax group. If all three fail, an empty block is returned.
    /// </summary>
    private static BobAmountBlockResult GetLastAmountBlockResult(DSEEngine dseEngine, string bobResultName, string dseFieldName, BobRuntimeDocument runtimeDoc, UsedPages usedPages)
    {
      BobAmountBlockResult result = new BobAmountBlockResult(bobResultName);

      foreach (int pageNumber in runtimeDoc.GetUsedPageNumbers(usedPages).Reverse())
      {
        XmlNode node = dseEngine.WorkPage(dseFieldName, pageNumber);
        if (node != null)
        {
          BobAmountResult totalAmount = new BobAmountResult(node.SelectSingleNode("total/amount[name='TotalAmount']"), pageNumber);
          totalAmount.Name = "Total";

          BobDSEStringResult cur = new BobDSEStringResult(node.SelectSingleNode("total/fieldresult[name='Currency']"), pageNumber);
          cur.Name = BobAmountBlockResult.CurrencyName;

          BobStringResult currency = cur;
          if (!string.IsNullOrEmpty(currency.Value))
          {
            // Currency is overwritten on every page visited. With pages 1 to 3 and a total on page
            // 2, it comes from page 2 if that page has one, else from page 3.
            result.DocumentCurrency = currency;
          }

          if (!string.IsNullOrEmpty(totalAmount.RawResult))
          {
            result.PageNumber = pageNumber;
            result.TotalAmount = totalAmount;
            result.NetAmount = new BobAmountResult(node.SelectSingleNode("total/amount[name='NetAmount']"), pageNumber);
            result.NetAmount.Name = "Net";

            List<BobTaxBlock> taxBlockList = new List<BobTaxBlock>();
            foreach (XmlNode childNode in node.SelectNodes("taxgroup"))
            {
              BobTaxBlock taxBlock = new BobTaxBlock(childNode, pageNumber);
              taxBlockList.Add(taxBlock);
            }
            result.TaxBlocks = taxBlockList.ToArray();

            return result;
          }
        }
      }

      // When no total has been found, try the net total

      foreach (int pageNumber in runtimeDoc.GetUsedPageNumbers(usedPages).Reverse())
      {
        XmlNode node = dseEngine.WorkPage(dseFieldName, pageNumber);
        if (node != null)
        {
          BobAmountResult netAmount = new BobAmountResult(node.SelectSingleNode("total/amount[name='NetAmount']"), pageNumber);
          netAmount.Name = "Net";

          if (!string.IsNullOrEmpty(netAmount.RawResult))
          {
            result.PageNumber = pageNumber;
            // The net pass leaves the total as an empty result and keeps no currency.
            result.TotalAmount = new BobAmountResult("Total");
            result.NetAmount = netAmount;

            List<BobTaxBlock> taxBlockList = new List<BobTaxBlock>();
            foreach (XmlNode childNode in node.SelectNodes("taxgroup"))
            {
              BobTaxBlock taxBlock = new BobTaxBlock(childNode, pageNumber);
              taxBlockList.Add(taxBlock);
            }
            result.TaxBlocks = taxBlockList.ToArray();

            return result;
          }
        }
      }

      // When no total has been found (net or tax) try any tax block.

      foreach (int pageNumber in runtimeDoc.GetUsedPageNumbers(usedPages).Reverse())
      {
        XmlNode node = dseEngine.WorkPage(dseFieldName, pageNumber);
        if (node != null)
        {
          List<BobTaxBlock> taxBlockList = new List<BobTaxBlock>();
          foreach (XmlNode childNode in node.SelectNodes("taxgroup"))
          {
            BobTaxBlock taxBlock = new BobTaxBlock(childNode, pageNumber);
            taxBlockList.Add(taxBlock);
          }
          if (taxBlockList.Count > 0)
          {
            result.PageNumber = pageNumber;
            result.TotalAmount = new BobAmountResult("Total");
            result.NetAmount = new BobAmountResult("Net");

            result.TaxBlocks = taxBlockList.ToArray();

            return result;
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Cleans the DSE tax blocks against the block total and drops blocks that do not add up.
    /// </summary>
    private static void CheckTaxBlocks(BobAmountBlockResult amountBlock)
    {
      // We just delete taxblock sums that differ more than five cents...

      if (amountBlock.TaxBlocks.Length == 1)
      {
        BobTaxBlock taxBlock = amountBlock.TaxBlocks[0];

        // A single block whose total or net is within 0.05 of the block's value is kept as it is.
        if (amountBlock.TotalAmount != null && amountBlock.TotalAmount.IsValid && taxBlock.TotalAmount != null && taxBlock.TotalAmount.IsValid && Math.Abs(amountBlock.TotalAmount.DecimalValue - taxBlock.TotalAmount.DecimalValue) <= 0.05M)
        {
          return;
        }

        if (amountBlock.NetAmount != null && amountBlock.NetAmount.IsValid && taxBlock.NetAmount != null && taxBlock.NetAmount.IsValid && Math.Abs(amountBlock.NetAmount.DecimalValue - taxBlock.NetAmount.DecimalValue) <= 0.05M)
        {
          return;
        }
      }
      if (amountBlock.TotalAmount == null)
      {
        return;
      }
      // An invalid block total removes every tax block.
      if (!amountBlock.TotalAmount.IsValid)
      {
        amountBlock.TaxBlocks = new BobTaxBlock[0];
        return;
      }

      decimal sum = 0.0M;
      BobTaxBlock firstMatch = null;
      List<BobTaxBlock> refusedBlocks = new List<BobTaxBlock>();
      foreach (BobTaxBlock taxBlock in amountBlock.TaxBlocks)
      {
        // hmm we have to test and calculate some cases for red skewing :(
        if (taxBlock.TotalAmount.IsValid)
          taxBlock.CalculatedTotalAmount = taxBlock.TotalAmount.DecimalValue;
        else
        {
          // some s**t may be right in this document some tests in order to correct this dilemma.
          taxBlock.CalculatedTotalAmount = decimal.MinValue;

          if (taxBlock.NetAmount.IsValid && taxBlock.VatAmount.IsValid)
            taxBlock.CalculatedTotalAmount = taxBlock.NetAmount.DecimalValue + taxBlock.VatAmount.DecimalValue;
          else
          {
            if (taxBlock.VatRate.IsValid)
              taxBlock.CalculatedVatRate = taxBlock.VatRate.DecimalValue;

            if (taxBlock.IsValid)
            {
              if (taxBlock.NetAmount.IsValid)
                taxBlock.CalculatedTotalAmount = (100.0M + taxBlock.CalculatedVatRate) / 100M * taxBlock.NetAmount.DecimalValue;
              else
                if (taxBlock.IsValid && taxBlock.VatAmount.IsValid)
                taxBlock.CalculatedTotalAmount = (100.0M + taxBlock.CalculatedVatRate) / taxBlock.CalculatedVatRate * taxBlock.VatAmount.DecimalValue;
            }
          }
        }

        // Blocks whose total cannot be worked out are removed and do not count in the sum.
        if (taxBlock.CalculatedTotalAmount == decimal.MinValue)
        {
          refusedBlocks.Add(taxBlock);
          continue;
        }

        sum += taxBlock.CalculatedTotalAmount;

        // Remembers the first block whose worked-out total equals the block total exactly.
        if (taxBlock.CalculatedTotalAmount == amountBlock.TotalAmount.DecimalValue)
        {
          if (firstMatch == null)
            firstMatch = taxBlock;
        }
      }

      List<BobTaxBlock> modifiedList = amountBlock.TaxBlocks.ToList();
      foreach (BobTaxBlock b in refusedBlocks)
        modifiedList.Remove(b);
      amountBlock.TaxBlocks = modifiedList.ToArray();

      // If the tax block sum is correct we don't have to adjust anything here.
      if (Math.Abs(sum - amountBlock.TotalAmount.DecimalValue) <= 1.0M)
      {
        return;
      }

      // Try to fix it by removing wrong tax blocks
      refusedBlocks.Clear();
      // Otherwise invalid blocks are dropped.
      foreach (BobTaxBlock b in amountBlock.TaxBlocks)
      {
        if (!b.IsValid)
          refusedBlocks.Add(b);
      }

      modifiedList = amountBlock.TaxBlocks.ToList();
      foreach (BobTaxBlock b in refusedBlocks)
        modifiedList.Remove(b);

      if (amountBlock.TaxBlocks.Length == 0 && firstMatch != null)
        modifiedList.Add(firstMatch);

      amountBlock.TaxBlocks = modifiedList.ToArray();

      // If a block matched the total but other blocks remain, all blocks are cleared. E.g. totals
      // 119 and 50 against 119 leave no blocks at all.
      if (firstMatch != null)
      {
        if (amountBlock.TaxBlocks.Length > 1 || amountBlock.TaxBlocks.Length == 1 && firstMatch != amountBlock.TaxBlocks[0])
          amountBlock.TaxBlocks = new BobTaxBlock[0];
      }
    }

    private void ResolveDollarSign(BobAmountBlockResult amountBlock, string[] vendorCountries)
    {
      String dollarCurrency = "";
      int countryCount = 0;

      // A "$" is resolved only when exactly one dollar country is listed. {"us","de"} gives USD,
      // while {"us","ca"} or a duplicated "us" counts 2 and gives no currency.
      foreach (string c in vendorCountries)
      {
        switch (c)
        {
          case "au":
            dollarCurrency = "AUD";
            countryCount++;
            break;
          case "ca":
            dollarCurrency = "CAD";
            countryCount++;
            break;
              case "nz":
              dollarCurrency = "NZD";
              countryCount++;
              break;
          case "sg":
              dollarCurrency = "SGD";
              countryCount++;
              break;
          case "us":
            dollarCurrency = "USD";
            countryCount++;
            break;
        }
      }

      if (countryCount != 1)
        dollarCurrency = "";

      ResolveDollarSign(amountBlock.TotalAmount, dollarCurrency);
      ResolveDollarSign(amountBlock.NetAmount, dollarCurrency);
      foreach (BobTaxBlock taxBlock in amountBlock.TaxBlocks)
      {
        ResolveDollarSign(taxBlock.TotalAmount, dollarCurrency);
        ResolveDollarSign(taxBlock.NetAmount, dollarCurrency);
        ResolveDollarSign(taxBlock.VatAmount, dollarCurrency);
      }
    }

    /// <summary>
    /// Only a "$" currency changes; other currencies and null amounts stay as they are.
    /// </summary>
    private void ResolveDollarSign(BobAmountResult amount, string dollarCurrency)
    {
      if (amount == null || amount.Currency == null)
        return;

      if (amount.Currency.Value != "$")
        return;

      if (string.IsNullOrEmpty(dollarCurrency))
      {
        // When the dollar country is ambiguous, the currency is cleared rather than guessed.
        amount.SetCurrency("");
        return;
      }

      amount.Currency.Value = dollarCurrency;
    }

    /// <summary>
    /// A null block scores 0. A valid total adds 2 and each valid tax block adds 1.
    /// </summary>
    private int GetAmountBlockScore(BobAmountBlockResult amountBlock)
    {
      if (amountBlock == null)
        return 0;

      int score = 0;
      // Total outwins net.
      if (amountBlock.TotalAmount.IsValid) { score += 2; }

      score += amountBlock.TaxBlocks.Where(x => x.IsValid).Count();

      return score;
    }

    string GetTaxBlocksTableName()
    {
      return Name + TaxBlocksName;
    }

    string GetCurrencyFunctionName()
    {
      return Name + BobAmountBlockResult.CurrencyName;
    }

    /// <summary>
    /// Both start true and are set again by InitDocument before FindInvoiceAmountBlock reads them.
    /// </summary>
    private bool usNeeded = true;
    private bool nonUsNeeded = true;
  }
}
