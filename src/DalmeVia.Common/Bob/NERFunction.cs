/*
 * Runs named entity recognition through a MagellanEngine. Configure turns each custom operator of
 * the scenario into a cartridge config (a cell name plus a CartridgeType), InitApplication creates
 * the engine, and WorkDocument joins the OCR text of the used pages, asks the engine to run all
 * configured cartridges and builds a table with one row per extracted term. Cartridge types move
 * between three forms: the profile's lower-case type string, the CartridgeType enum and the short
 * code passed to the engine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using CaptureEngines.MagellanEngine;

using DalmeVia.Common;
using ProjectBaseIEE;
using DrabeTix.Diagnostics.Tracing;
using IXRARIX.Base;
using static Bob.BobTableResult;

namespace Bob
{
  /// <summary>
  /// Describes one output column: CustomName names the cell in every row, and Type selects the
  /// cartridge whose terms fill it.
  /// </summary>
  public class NERCartridgeConfig
  {
    private readonly string name;
    private readonly string customName;

    #region constructors

    public NERCartridgeConfig()
    {

    }
    /// <summary>
    /// With prefix "Custom_" and v "Vendor", name becomes "Custom_Vendor" while CustomName stays
    /// "Vendor".
    /// </summary>
    public NERCartridgeConfig(string custom_field_prefix, string v)
    {
      name = custom_field_prefix + v;
      customName = v;
    }




    public string CustomName
    {
      get { return customName; }
    }

    #endregion

    public CartridgeType Type { get; set; }

    /// <summary>
    /// Maps a profile type string to a cartridge type; matching is exact and case-sensitive, and
    /// any other string, null included, falls to the default and throws ArgumentException.
    /// </summary>
    public static CartridgeType TranslateFromProfile(string type)
    {
      switch (type)
      {
        case "organisationnames":
          return CartridgeType.OrganisationNames;
        case "personnames":
          return CartridgeType.PersonNames;
        case "geopoliticallocations":
          return CartridgeType.GeopoliticalLocations;
        case "geophysicalnames":
          return CartridgeType.GeophysicalNames;
        case "trademarks":
          return CartridgeType.Trademarks;
        case "currencies":
          return CartridgeType.Currencies;
        case "date":
          return CartridgeType.Dates;
        case "pii":
          return CartridgeType.PII;
        case "email":
          return CartridgeType.Email;
        case "url":
          return CartridgeType.URL;
        case "ipaddress":
          return CartridgeType.IPAddress;
        case "filename":
          return CartridgeType.Filename;
        case "twitter":
          return CartridgeType.Twitter;
        default:
          throw new ArgumentException();

      }
    }

    /// <summary>
    /// Gives the code sent to the engine and compared with each term's CartridgeID; PII and Email
    /// both map to "Email", so a term with that code fills the cells of both kinds of cartridge.
    /// </summary>
    public static string TranslateCartridgeToParameter(CartridgeType type)
    {
      switch (type)
      {
        case CartridgeType.OrganisationNames:
          return "ON";
        case CartridgeType.PersonNames:
          return "PN";
        case CartridgeType.GeopoliticalLocations:
          return "GL";
        case CartridgeType.GeophysicalNames:
          return "GN";
        case CartridgeType.Trademarks:
          return "TM";
        case CartridgeType.Currencies:
          return "CU";
        case CartridgeType.Dates:
          return "DT";
        case CartridgeType.PII:
          return "Email";
        case CartridgeType.IPAddress:
          return "IP";
        case CartridgeType.Email:
          return "Email";
        case CartridgeType.URL:
          return "URL";
        case CartridgeType.Filename:
          return "Filename";
        case CartridgeType.Twitter:
          return "Twitter";
        default:
          throw new ArgumentException();
      }
    }
  }

  [Serializable]
  public class NERFunction : BobFunction
  {
    #region Serialized members
    #endregion

    #region DSK members
    #endregion

    #region Private Fields
    private MagellanEngine engine;

    /// <summary>
    /// Filled by Configure and read in WorkDocument; each Configure call appends to it, so a second
    /// call repeats every column.
    /// </summary>
    private List<NERCartridgeConfig> cartridges = new List<NERCartridgeConfig>();
    #endregion

    #region constructors
    public NERFunction()
    {
    }
    public NERFunction(string name) : this(name, new NERParams())
    {
    }
    public NERFunction(string name, NERParams parameters) : base(name, parameters)
    {
    }
    public NERFunction(NormFieldManager nfm, DataSourceField dataSourceField, AutomationProperties ap, CommonProperties cp, PresentationProperties pp)
      : base(nfm, dataSourceField, ap, cp, pp)
    {
      // bob params must be set here, since the factory is calling this constructor. However the base class constructor is also setting this property up
      if (!(BobFunctionParams is NERParams))
      {
        BobFunctionParams = new NERParams();
      }
    }
    #endregion

    #region formalities

    protected override void DefineTypes()
    {
      Parameters = typeof(NERParams);
      ResultType = typeof(BobStringsResult);
    }
    protected override void DefineUI()
    {
      DisplayName = "Name Entity Recognition";
    }
    #endregion


    #region Configuration & Initializing methods
    public override void InitApplication(string engineBaseDir)
    {
      // The engine is created once and kept across repeated calls; WorkDocument uses it, so this
      // must run before any document is worked.
      if ( engine == null)
      {
        engine = new MagellanEngine();
      }
      base.InitApplication(engineBaseDir);
    }

    public override void Configure(NormFieldManager nfm, scenario_operator parameters)
    {
      // Without custom operators no cartridges are configured and every row has no cells. An
      // unknown operator_type throws on that operator, after the earlier ones were already added.
      if (parameters.custom_operator_set != null)
      {
        foreach (custom_operator customOp in parameters.custom_operator_set)
        {
          NERCartridgeConfig c = new NERCartridgeConfig("Custom_", customOp.operator_name);
          c.Type = NERCartridgeConfig.TranslateFromProfile(customOp.operator_type);
          cartridges.Add(c);
        }
      }
    }
    #endregion

    #region operator implementation
    public override BobResult WorkDocument(ApplicationData applicationData, UsedPages usedPages, string[] cultures, string parentname)
    {
      string language = LanguageHelper.GetLanguage(cultures);
      NERParams parameters = (NERParams)BobFunctionParams;

      StringBuilder text = new StringBuilder(); // for future optimization
      // Each used page adds its OCR value text plus a space; a page without that node adds only
      // the space.
      foreach (int page in  runtimeDocument.GetUsedPageNumbers(usedPages))
      {
        XmlNode xnocrtext = applicationData.GetFulltextEngine().WorkPage(page).DseFulltext.SelectSingleNode("//drabetix/result/belravel/ocr/value");
        text.Append(xnocrtext?.InnerText);
        text.Append(" ");
      }
      // One engine code per configured cartridge, in list order; duplicate codes are passed as
      // they are.
      string[] cartridgesParameters = cartridges.Select(i => NERCartridgeConfig.TranslateCartridgeToParameter(i.Type)).ToArray();

      NERResultParser.NERResult ret = engine.PerformNER(text.ToString(), cartridgesParameters, language);

      BobTableResult res = new BobTableResult(Name);
      // The Select is lazy and only runs when ToArray materializes it below.
      IEnumerable<BobTableRow> t = ret.ExtractedTerms.ToList().Select(x =>
      {
        BobTableRow r = new BobTableRow();
        // Each row has one cell per cartridge in list order, empty except where the cartridge code
        // equals the term's CartridgeID. With cartridges PN "Person" and ON "Org", a term with
        // CartridgeID "ON" and MainTerm "T" gives Person empty and Org = "T".
        BobResult[] cells = GenerateRowResultForEachCartridgeType(x, cartridges);
        r.Cells = cells;
        return r;
      });
      res.Items = t.ToArray();
      return res;
    }

    private BobStringResult[] GenerateRowResultForEachCartridgeType(NERResultParser.ExtractedTerm extractedTerm, List<NERCartridgeConfig> cartridgeList)
    {
      List<BobStringResult> cellResults = new List<BobStringResult>();

      foreach (NERCartridgeConfig config in cartridgeList)
      {
        if (NERCartridgeConfig.TranslateCartridgeToParameter(config.Type).Equals(extractedTerm.CartridgeID))
        {
          cellResults.Add(new BobStringResult(config.CustomName, extractedTerm.MainTerm));
        }
        else
        {
          cellResults.Add(new BobStringResult(config.CustomName));
        }
      }
      return cellResults.ToArray();
    }
    #endregion

    private static readonly ITrace trace = TraceManager.GetTracer(typeof(NERFunction));
  }


  [Serializable]
  public class NERParams : BobParams
  {
    public NERParams()
    {
      Id = typeof(NERFunction).FullName;
      Name = "Named Entity Recognition";

      Learning = false;
    }

    #region " Override Methods"

    #endregion
  }

}
