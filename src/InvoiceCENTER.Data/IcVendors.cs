/*
 * Holds a list of IcVendor objects built from a vendor table in which each vendor takes two
 * consecutive rows: its dataset row and its revert-reading row. It also decides which vendor
 * number an invoice gets. The vote entry points first reduce the analyzed number to the part for
 * the given company code, and vote also narrows the database candidates. vote_2 then chooses
 * between the number most often referenced by order numbers, the database vendor and the analyzed
 * vendor. If the chosen number is not in the candidate table, it is looked up through the
 * SQL-backed IcVendor constructor. The saveData overloads write the vendors back, either as a
 * combined table or as export fields plus bank rows.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using System.Data.SqlClient;
using System.Collections.Specialized;

namespace InvoiceCENTER.Data
{
  public class IcVendors : IcVendor
  {
    private static readonly ITrace trace = TraceManager.GetTracer(typeof(IcVendors));
    //===================================================
    // Public members -----------------------------------
    //===================================================
    public new IcVendor this[int index]
    {
      get
      {
        // Indexes the ArrayList directly, so an index past the end throws instead of returning
        // null.
        return (IcVendor)VendorList[index];
      }

      set
      {
        VendorList[index] = value;
      }
    }

    public int getVendorsCount()
    {
      int count=0;
      try
      {
        // Counts by indexing until the ArrayList throws past its end.
        for (int i = 0; this[i] != null; i++)
          count++;
      }
      catch
      {
        // The normal exit: the exception raised past the last vendor returns the number of entries
        // read so far.
        return count;        
      }
      return -1;
    }

    //===================================================
    // Private members ----------------------------------
    //===================================================
    private ArrayList VendorList = new ArrayList();
    private ArrayList mVendorNumberList = new ArrayList();

    //===================================================
    // Konstruktoren ------------------------------------
    //===================================================
    public IcVendors(Field field)
      : base(field)
    {
      //parse extracted table data into a new IcTable representation
      IcTable tab = new IcTable(field);
      int count = tab.Rows.Count();
      string VendorNumber = null;
      // The first row's VENDORID becomes the filter, so only rows for that vendor are built into
      // VendorList.
      if (count > 0)
        VendorNumber = (string)tab[0, "VENDORID"];

      //Create Table from IeTable
      BuildvendTab(field, tab, VendorNumber);
    }

    /// <summary>
    /// Builds only the vendors whose VENDORID equals the given number. vote_2 uses this to
    /// re-select candidates for the winning number.
    /// </summary>
    public IcVendors(Field field, string VendorNumber)
      : base(field)
    {
      //parse extracted table data into a new IcTable representation
      IcTable tab = new IcTable(field);

      //Create Table from IeTable
      BuildvendTab(field, tab, VendorNumber);
    }

    public IcVendors()
    {
    }

    //Funktion to use for VendorDatabase Generation
    public void saveData(Field Root, string Name)
    {
      // Each vendor writes into this scratch document under Name, and its rows are cloned from
      // there into VendorTable.
      Document tmpDoc = new Document(Root.OwnerDataPool, "TempDoc");
      Table VendorTable = new Table(Root.OwnerDataPool, Name);

      foreach (IcVendor vendor in VendorList)
      {
        vendor.saveData(tmpDoc, Name);
        foreach (TableRow row in ((Table)tmpDoc.Fields[Name]).Rows)
        {
          VendorTable.Rows.Add((TableRow)row.Clone());
        }
      }

      //Remove old database Name from Root
      Field bla = (Field)Root.Fields[Name];
      // Any existing field with the same name is removed first, so Root ends up with a single
      // table of that name.
      if (bla != null)
        Root.Fields.Remove(bla);

      //Add generated Database to Data
      Root.Fields.Add(VendorTable);
    }

    //Saves Vendors to IELExtract
    public void saveData(Field Root, string Name, string Schema)
    {
      // Export writes happen only for the Export schema and only when this object's VENDORID is
      // present with state New.
      if (Schema == "Export" && this["VENDORID"] != null && this["VENDORID"].State == DataState.New)
      {
        this["VENDORID"].saveData(Root, "InvoiceVendorNumber");
        this["COMPANY"].saveData(Root, "InvoiceVendorName");
        // A bank row is appended to Root's existing AcctInfo table only for vendors whose
        // revert-read bank number and account number both have confidence 100.
        for (int i = 0; i < VendorList.Count; i++)
        {
          //Write BankAccount only if we have valid data
          if (((Field)((IcVendor)VendorList[i]).getRevert("BANKNUMBER")).Confidence == 100 &&
            ((Field)((IcVendor)VendorList[i]).getRevert("BANKACCOUNTNUMBER")).Confidence == 100)
          {
            TableRow row = new TableRow(Root.OwnerDataPool, "row");
            setFieldInRow((IcVendor)VendorList[i], row, "BankLand", "BankLand");
            setFieldInRow((IcVendor)VendorList[i], row, "BANKNUMBER", "BankNumber");
            setFieldInRow((IcVendor)VendorList[i], row, "BANKACCOUNTNUMBER", "BANKACCOUNTNUMBER");
            setFieldInRow((IcVendor)VendorList[i], row, "BANKNAME", "BankName");
            ((Table)Root.Fields["AcctInfo"]).Rows.Add(row);
          }
        }
      }
    }


    /// <summary>
    /// Differs from vote in two ways: the database table is not narrowed by company code, and the
    /// later SQL lookup runs without the COMPANYCODE condition.
    /// </summary>
    public static IcVendor voteIgnoreCCAtVendor(Table DVendor, Field AVendorNumber, Field[] AllONumbers, SqlConnection DBconnection, string VendorsTable, string CompanyCode, string System)
    {
      searchInvoiceVendorNumberWithCompanyCode(AVendorNumber, CompanyCode, System);
      return vote_2(DVendor, AVendorNumber, AllONumbers, DBconnection, VendorsTable, CompanyCode, System, true);
    }

    public static IcVendor vote(Table DVendor, Field AVendorNumber, Field[] AllONumbers, SqlConnection DBconnection, string VendorsTable, string CompanyCode, string System)
    {
      searchInvoiceVendorNumberWithCompanyCode(AVendorNumber, CompanyCode, System);
      // Keeps only rows for this company code and system, falling back to the whole table when
      // none match.
      DVendor = searchVendorWithCompanyCode(DVendor, CompanyCode, System);
      return vote_2(DVendor, AVendorNumber, AllONumbers, DBconnection, VendorsTable, CompanyCode, System, false);
    }

    private static IcVendor vote_2(Field DVendor, Field AVendorNumber, Field[] OrderNumbers, SqlConnection DBconnection, string VendorsTable, string CompanyCode, string System, bool ignoreCC)
    {
      // This constructor keeps only the rows whose VENDORID equals the first row's VENDORID.
      IcVendors Dvendors = new IcVendors(DVendor);
      IcVendor Dvend = null;

      IcFld AvendNumber = new IcFld(AVendorNumber);

      if (Dvendors.getVendorsCount() > 0)
      {
        Dvend = Dvendors[0];

        // Votes between the order-number majority, the first database vendor's VENDORID and the
        // analyzed number.
        string vendorNum = voteVendorNumber(OrderNumbers, (Field)Dvend["VENDORID"], (Field)AvendNumber, null);

        //Update IcVendor baseed on which number won
        IcVendor Avend;

        // Re-selects candidates for the winning number, so a later row of the table can replace
        // the first database vendor.
        IcVendors AvendTab = new IcVendors(DVendor, vendorNum);

        if (AvendTab.getVendorsCount() > 0)
        {
          Dvend = AvendTab[0];
        }

        // The winner is not in the candidate table, so it is fetched from the SQL table and
        // adopted only if the result's State is New.
        if (vendorNum != (String)Dvend["VENDORID"])
        {
          Avend = new IcVendor(DVendor.OwnerDataPool, vendorNum, CompanyCode, System, DBconnection, VendorsTable, ignoreCC);

          if (Avend.State == DataState.New)
          {
            Dvend = Avend;
          }
        }

        ((Field)Dvend).Rename("InvoiceVendor");
      }
      else
      {
        // With no database candidates, the vote uses only order numbers and the analyzed number.
        // An empty result makes the SQL constructor build an empty vendor without querying.
        string vendorNum = voteVendorNumber(OrderNumbers, null, (Field)AvendNumber, null);

        Dvend = new IcVendor(DVendor.OwnerDataPool, vendorNum, CompanyCode, System, DBconnection, VendorsTable, ignoreCC);

        ((Field)Dvend).Rename("InvoiceVendor");
      }

      trace.WriteFine(" DVendorNum " + (string)Dvendors["VENDORID"] +
        " AVendorNum " + (string)AvendNumber +
        " VVendorNum " + (string)Dvend["VENDORID"], null);

      return Dvend;
    }

    /// <summary>
    /// A value with ';' or '@' after its first character is treated as
    /// "prefix;VendorNumber@CompanyCode...". For CompanyCode "1000", "ABC;4711@1000X" matches with
    /// Vendor "4711", so the field becomes "4711". With no match or an empty company code, the
    /// field is cleared and set Empty. A value with neither character is only trimmed.
    /// </summary>
    public static void searchInvoiceVendorNumberWithCompanyCode(Field field, string CompanyCode, string System)
    {
      // only if there is a compay code ist present
      if (field.Value.IndexOfAny(";@".ToCharArray()) > 0)
      {
        // use regex to find the vendor number in the form vendorNumber;companyCode@system
        string regexMatchPattern = @"([^;]*;)?" + VendorNumberSyntax + @"@(?<Company>" + CompanyCode.Trim() + ").*";

        if (CompanyCode.Trim() != "" //NO TRAININGMODUS
          && global::System.Text.RegularExpressions.Regex.IsMatch(field.Value, regexMatchPattern)) //e.g. VendorNumber;CompanyCode@System
        {
          string newValue = global::System.Text.RegularExpressions.Regex.Replace(field.Value,
            regexMatchPattern,
            @"${Vendor}");
          field.Value = newValue;
        }
        else
        {
          // no information for this CompanyCode about VendorNumber;CompanyCode@System
          field.Value = "";
          field.State = DataState.Empty;
        }
        return;
      }
      field.Value = field.Value.Trim();
    }

    //Sets all other VendorNumbers than "CompanyCode" as "" (invalid)
    public static Table searchVendorWithCompanyCode(Table field, string CompanyCode, string System)
    {
      Table vendorTableTemp = new Table(field.OwnerDataPool, field.Name);

      // filterCC_SYS fills vendorTableTemp from field. If it stays empty, the unfiltered table is
      // returned, so candidates are never lost entirely.
      filterCC_SYS("VENDORID", field, CompanyCode, System, vendorTableTemp);

      if (vendorTableTemp.Rows.Count > 0)
        return vendorTableTemp;
      else
        return field;
    }

    /// <summary>
    /// Decision with order majority O, database D and analyzed A. With none present it returns "".
    /// With only D it returns D. With A but no O it returns A. With all three present and O
    /// differing from both D and A, it returns A. Otherwise it returns O. For example, O "100", D
    /// "100", A "300" gives "100", while O "100", D "200", A "300" gives "300".
    /// </summary>
    public static string voteVendorNumber(Field[] BOrderNumbers, Field DvendorNumber, Field AvendorNumber, ListDictionary fldArg)
    {
      string orderVendorNumber = "";
      string dvendorNumber = "";
      string avendorNumber = "";
      int hasOrderVendor = 0;
      int hasDvendor = 0;
      int hasAvendor = 0;

      //Vote for the order Number Belonging to the Vendor
      //count how often a vendorNumber is referenced by the Ordernumbers confirmed by the Voter
      //pick the vendorNumber that is most frequently referenced or return empty
      if (BOrderNumbers != null)
      {
        orderVendorNumber = determineVendorFromOrderNumbers(BOrderNumbers, fldArg, out hasOrderVendor);
      }

      //Vote for the Dattabase Vendor Number
      if (DvendorNumber != null && DvendorNumber.State == DataState.New)
      {
        // A database number counts only when its field state is New and its value is not empty;
        // the same rule applies to the analyzed number below.
        dvendorNumber = DvendorNumber.Value;
        if (dvendorNumber != "")
          hasDvendor = 1;
      }

      //Vote for the Aanalyzed Vendor Number
      if (AvendorNumber != null && AvendorNumber.State == DataState.New)
      {
        avendorNumber = AvendorNumber.Value;
        if (avendorNumber != "")
          hasAvendor = 1;
      }

      if (hasOrderVendor == 0 && hasDvendor == 0 && hasAvendor == 0)
        return "";
      else if (hasOrderVendor == 0 && hasDvendor == 1 && hasAvendor == 0)
        return dvendorNumber;
      else if ((hasOrderVendor == 0 && hasAvendor == 1) || // Vendor Number only in the document and no order found
             (hasOrderVendor > 0 && hasDvendor == 1 && hasAvendor == 1 && // All three entries have values
              orderVendorNumber != dvendorNumber && orderVendorNumber != avendorNumber))
        return avendorNumber;
      else
        return orderVendorNumber;
    }

    /// <summary>
    /// create a vendor from table topology 
    /// </summary>
    /// <param name="field"> table with extracted vendor relevant data </param>

    private void BuildvendTab(Field field, IcTable VendTab, string VendorNumber)
    {
      // Invalid vendor row pairs are blanked or removed first, so the loop below sees only pairs
      // that passed the checks.
      filterVendors((Field)VendTab);

      // Rows are taken in pairs: row i becomes the new vendor's dataset row and row i+1 its
      // revert-reading row, wrapped in a table named "Vendor_" plus i.
      for (int i = 0; i < VendTab.Rows.Length; i += 2)
      {
        if (VendorNumber == (string)VendTab[i, "VENDORID"])
        {
          IcVendor currVend = new IcVendor(new Table(field.OwnerDataPool, "Vendor_" + i.ToString())
          {
            Rows = { (TableRow)(Field)VendTab.Rows[i].Clone(), (TableRow)(Field)VendTab.Rows[i + 1].Clone() }
          });

          VendorList.Add(currVend);
        }
      }
    }

    private void filterVendors(Field field)
    {
      ArrayList EmptyFields = new ArrayList();

      // A pair is rejected unless both rows have state New and each has at least one child with
      // state 'Ok'.
      for (int i = 0; i + 1 < field.Fields.Count; i += 2)
      {
        //Passende BankAccount-Felder filtern
        if (field.Fields[i].State != DataState.New || field.Fields[i + 1].State != DataState.New ||
            field.Fields[i].SelectNodes(@"*[@state = 'Ok']").Count <= 0 ||
            field.Fields[i + 1].SelectNodes(@"*[@state = 'Ok']").Count <= 0)
        //only one entry is wrong
        {
          // A rejected first pair stays in place with all its fields emptied. Later rejected pairs
          // are collected and removed after the loop, so index-based pairing is not shifted while
          // it runs.
          if (i == 0)
          {
            foreach (Field currField in ((Table)field).Rows[i].Fields)
            {
              currField.Value = "";
              currField.State = DataState.Empty;
            }
            foreach (Field currField in ((Table)field).Rows[i + 1].Fields)
            {
              currField.Value = "";
              currField.State = DataState.Empty;
            }
          }
          else
          {
            EmptyFields.Add(field.Fields[i]);
            EmptyFields.Add(field.Fields[i + 1]);
          }
        }
      }

      foreach (Field emptyField in EmptyFields)
      {
        field.Fields.Remove(emptyField);
      }
    }

    //Find Vendorumber as majority of all ordernumbers
    private static string determineVendorFromOrderNumbers(Field[] AllONumbers, ListDictionary fldArg, out int orderCount)
    {
      orderCount = 0;
      if (AllONumbers.Length == 0)
        return "";


      // Groups the order numbers' "Value" annotations. OrderBy is stable, so the second sort by
      // count descending keeps ties in ascending value order. For "200","100","200","100","300",
      // the groups sort as 100(2), 200(2), 300(1), so the result is "100" with orderCount 2.
      var sorted = from vidGroup in
                     from vid in AllONumbers.Select((Field fld) => { return fld.Annotations["Value"].Value; })
                     group vid by vid
                   orderby vidGroup.First()
                   orderby vidGroup.Count() descending
                   select vidGroup;

      var best = sorted.First();
      orderCount = sorted.First().Count();

      return best.First();
    }
  }
}
