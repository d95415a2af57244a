/*
 * Builds the list of application strategies. It takes the base strategies and appends one generic
 * invoice strategy for each country entry in the country XML that declares a base culture.
 */
using DrabeTix.Runtime.HotFolders;
using System.Collections.Generic;

namespace DalmeVia.Common
{
  public class StrategyManager : BaseStrategyManager
  {
    public static System.Collections.Generic.List<BaseApplicationStrategy> ApplicationTypeStrategies
    {
      get
      {
        List<BaseApplicationStrategy> list = BaseApplicationTypeStrategies;

        // alle Elemente aus Country.xml
        System.Xml.XmlDocument Doc = Country.LoadCountryXML(throwOnError: false);

        // The XPath matches only Country elements under CountryData that have a BaseCulture child;
        // other countries add no strategy.
        foreach (System.Xml.XmlNode child in Doc.SelectNodes("/CountryData/Country[BaseCulture]"))
        {
          list.Add(new Universal_InvoiceApplicationStrategy(child));
        }

        return list;
      }
    }
  }
}
