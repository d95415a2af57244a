using System;
using DalmeVia.Common;
using ProjectBaseIEE;

namespace Bob
{
  /// <summary>
  /// Reads the code line (MICR) of a US cheque on the used pages with the MICR engine, as the
  /// remittance-advice application reads page 1's, and returns it as one string.
  /// Written from its caller (IESConfiguration's "micr" operator) in the form of the other functions.
  /// </summary>
  [Serializable]
  public class UsChecksMICRFunction : BobFunction
  {
    public UsChecksMICRFunction()
    {
    }
    public UsChecksMICRFunction(string name, UsChecksMICRParams parameters) : base(name, parameters)
    {
    }
    public UsChecksMICRFunction(NormFieldManager nfm, DataSourceField dataSourceField, AutomationProperties ap, CommonProperties cp, PresentationProperties pp)
      : base(nfm, dataSourceField, ap, cp, pp)
    {
      if (!(BobFunctionParams is UsChecksMICRParams))
      {
        BobFunctionParams = new UsChecksMICRParams();
      }
    }

    protected override void DefineTypes()
    {
      Parameters = typeof(UsChecksMICRParams);
      ResultType = typeof(BobStringResult);
    }
    protected override void DefineUI()
    {
      DisplayName = "MICR";
    }

    public override BobResult ReadCloudResult(SerializationResult result)
    {
      return new BobStringResult((StringSerializationResult)result);
    }

    public override BobResult WorkDocument(ApplicationData applicationData, UsedPages usedPages, string[] cultures, string parentname)
    {
      using (UsChecksMICREngine micr = new UsChecksMICREngine(Name))
        return micr.Work(runtimeDocument, usedPages, true);
    }
  }

  [Serializable]
  public class UsChecksMICRParams : BobParams
  {
    public UsChecksMICRParams()
    {
      Id = typeof(UsChecksMICRFunction).FullName;
      Name = "MICR";
      Learning = false;
    }
  }
}
