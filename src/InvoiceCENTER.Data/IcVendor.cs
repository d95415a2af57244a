using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using System.Data.SqlClient;

using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;

namespace InvoiceCENTER.Data
{
  /// <summary>
  /// Holds one vendor's database columns in SubFields and the values read from the document in
  /// RevertreadingResults.
  /// </summary>
  public class IcVendor : IcFuzzyDB
  {
    private static readonly ITrace trace = TraceManager.GetTracer(typeof(IcVendor));
    public static string VendorNumberSyntax = @"(?<Vendor>([0-9]*))";

    //Constructors

    #region Constructors
    public IcVendor()
    {
    }

    public IcVendor(Field field)
      : base((Field)null)
    {
      createVendor((Table)field);
    }

    //Constructor for empty Data
    private void createVendor(Table field)
    {
      Table emptyVDB = null;

      // An empty input still gets two rows, since row 1 feeds SubFields and row 2
      // RevertreadingResults; both stay in Empty state.
      if (field.Rows.Count == 0)
      {
        // !!!!!!!!!!!!!!!!!!!!!!!!! Create an empty table for Creditor !!!!!!!!!!!!!
        emptyVDB = new Table(field.OwnerDataPool, field.Name);
        emptyVDB.State = DataState.Empty;
        emptyVDB.Rows.Add(new TableRow(field.OwnerDataPool, "row"));
        emptyVDB.Rows.Add(new TableRow(field.OwnerDataPool, "row"));
        // it would be better to avoid from this Empty table and create a table according to schema
        field.OwnerDataPool.DataSchema.CompleteData(emptyVDB, "InvoiceVendorType", DataState.Empty);
      }
      else
      {
        emptyVDB = (Table) field.Clone();
      }

      // Takes the first field of row 1 as the vendor field and renames it to the table name, so
      // later lookups find it under the table tag.
      this.field = emptyVDB.SelectSingleNode("row[1]/*[1 and @baseType='fieldType']").Clone() as Field;
      this.field.State = DataState.New; // Das Feld ist etwas neues, also muss es auch neu geschrieben weden.
      this.field.Rename(emptyVDB.Name); // It should have the table tag name, not the first field name

      SubFields = IcFld.Create(emptyVDB, @"row[1]/*[@baseType='fieldType']"); // Fields of the creditors dataset
      RevertreadingResults = IcFld.Create(emptyVDB, @"row[2]/*[@baseType='fieldType']"); // Fields of the revert reading dataset
    }

    //Constructor for configulated Dataset
    public IcVendor(Field field, string Xpath)
      : base(field, Xpath)
    {
    }

    public IcVendor(XmlNode Root, DataPool pool)
      : base(Root, pool)
    {
      IcFld[] revertPhrases = IcFld.Create(Root, pool, @"(revertreadingresults/phrase)");

      if (Root.SelectSingleNode("revertreadingresults/fieldresult") != null)
      {
        IcFld BN = new IcFld(Root.SelectSingleNode("revertreadingresults/fieldresult"), pool);

        // Two extra slots hold the same fieldresult under BANKNUMBER and BANKACCOUNTNUMBER; with 3
        // phrases the array has 5 entries, indexes 3 and 4.
        int l = revertPhrases.Length + 2;
        RevertreadingResults = new IcFld[l];
        revertPhrases.CopyTo(RevertreadingResults, 0);

        //Copy BankNumber into RevertPhrase
        ((Field)BN).Rename("BANKNUMBER");
        // Clones after each rename so the two slots keep different names.
        RevertreadingResults[l - 2] = BN.Clone();
        //Copy BankAccountNumber into RevertPhrase
        ((Field)BN).Rename("BANKACCOUNTNUMBER");
        RevertreadingResults[l - 1] = BN.Clone();
      }
      else
      {
        int l = revertPhrases.Length;
        RevertreadingResults = new IcFld[l];
        revertPhrases.CopyTo(RevertreadingResults, 0);
      }
      SubFields = IcFld.Create(Root, pool, "dbcolumn"); //Fields of the creditors dataset

      foreach (IcFld fld in SubFields)
      {
        // Marks a column New only when it has text, which is what voting and export test for.
        fld.State = (fld.String == "") ? DataState.Empty : DataState.New;
      }
    }

    // This Constructor is used by the Voter (compare the Voter to the database)
    public IcVendor(DataPool pool, string VendorNumber, string CompanyCode, string System, SqlConnection DBconnection, string Table, bool ignoreCC)
    {
      // An empty vendor number skips the query and yields the empty two-row vendor.
      if (VendorNumber == "")
      {
        //set empty and return
        createVendor(new DrabeTix.Data.Xml.Table(pool, "InvoiceVendor"));
        return;
      }
      SqlCommand cmd;
      SqlCommandBuilder sqlBuilder = new SqlCommandBuilder();
      // ignoreCC leaves COMPANYCODE out of the filter, so a vendor is found in any company code of
      // the system.
      if (ignoreCC)
      {
        // The table name is quoted as an identifier while the values go in as parameters.
        cmd = new SqlCommand("SELECT * FROM " + sqlBuilder.QuoteIdentifier(Table) + " WHERE (VENDORID = @VN) and (SYSTEM = @SYS)", DBconnection);
        cmd.Parameters.AddWithValue("@VN", VendorNumber);
        cmd.Parameters.AddWithValue("@SYS", System);
      }
      else
      {
        cmd = new SqlCommand("SELECT * FROM " + sqlBuilder.QuoteIdentifier(Table) + " WHERE (VENDORID = @VN) and (COMPANYCODE = @CC) and (SYSTEM = @SYS)", DBconnection);
        cmd.Parameters.AddWithValue("@VN", VendorNumber);
        cmd.Parameters.AddWithValue("@CC", CompanyCode);
        cmd.Parameters.AddWithValue("@SYS", System);
      }
      waitUntilOpen(DBconnection);
      // A true result is treated as no matching row and falls back to the empty vendor.
      if (generateFromDB(pool, cmd))
      {
        trace.WriteWarning("No entry for VENDORID " + VendorNumber + " CompanyCode " + CompanyCode + " and System " + System + " in VendorDB !");

        //if everything else is empty return here
        //for safety do a createCreditor
        createVendor(new DrabeTix.Data.Xml.Table(pool, "InvoiceVendor"));
      }
    }

    /// <summary>
    ///  This Constructor creates a VendorDataset that is filled with a lookup into the Background database
    ///  compare to the constructor above
    /// </summary>

    public IcVendor(DataPool pool, string Name)
      : base((Field)null) //don't set a field here. The name of the IcVendor.field has to be the same as root.SelectSingleNode which is normally used in the constructor of IcVendor(Field Root, string Xpath)
    {
      // Create the generic Vendor Field

      field = new Field(pool, Name);

      SubFields = new IcFld[0];
      RevertreadingResults = new IcFld[0];
    }
    #endregion

    public DataState State
    {
      get
      {
        return field.State;
      }
    }

    public void saveData(Field Root)
    {
      saveData(Root, field.Name);
    }

    /// <summary>
    /// Export writes VENDORID only when its state is New.
    /// </summary>
    public void saveData(Field Root, string Name, string Schema)
    {
      if (Schema == "Export" && this["VENDORID"] != null && this["VENDORID"].State == DataState.New)
      {
        this["VENDORID"].saveData(Root, "InvoiceVendorNumber");
        IcFld vendNr = this["COMPANY"];
        vendNr.Clone();
        if (((Field)getRevert("COMPANY")).Sources.Count > 0)
        {
          // Gives the exported number the source and zone of the COMPANY value read from the
          // document.
          Root.Fields["InvoiceVendorNumber"].Sources.Add(((Field)getRevert("COMPANY")).Sources[0]);
          Root.Fields["InvoiceVendorNumber"].Zone = ((Field)getRevert("COMPANY")).Zone;
        }
        TableRow row = new TableRow(Root.OwnerDataPool, "row");
      }
    }

    protected static void setFieldInRow(IcVendor Vendor, TableRow row, string DBcolName, string TabColName)
    {
      Field fld = new Field(row.OwnerDataPool, TabColName, "", DataState.Empty);
      // Copies the database value only when the read value for that column converts to true;
      // otherwise the row gets an empty field under the export name.
      if ((bool)Vendor.getRevert(DBcolName))
      {
        fld = ((Field)Vendor[DBcolName]).Clone() as Field;
        fld.Rename(TabColName);
      }

      row.Fields.Add(fld);
    }

  }
}
