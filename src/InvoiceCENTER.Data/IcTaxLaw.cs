//
// Description: Collection of classes to fit the needs of the normalization process
//

using System;
using System.Collections;
using System.Xml;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;


namespace InvoiceCENTER.Data 
{
	/// <summary>
	/// Checks an invoice's fields against the legal requirements of one country, where each country
	/// is a fixed ordered list of checks. A constructor that takes a country code stores the fields
	/// in an IcTaxData and picks that country's list in Init. Add can then replace single fields.
	/// checkRequirements asks IcTaxData for a '0' (passed) or '1' (failed) per check and returns
	/// the digits as one string, plus a summary field.
	/// </summary>
	public class IcTaxLaw : IcFld 
	{
	    /// <summary>
	    /// Holds the fields the checks look at. The country constructors create it; the XmlNode
	    /// constructor leaves it null.
	    /// </summary>
	    private IcTaxData taxData = null;
	    /// <summary>
	    /// The checks for the chosen country, in order. Position i of this array is position i of
	    /// the LegalRequirementsNumber string. It stays null when the country code is unknown.
	    /// </summary>
	    private IcTaxData.check[] checkList;
	    /// <summary>
	    /// The position of the country code in AllCountryLegal, or -1 when the code is not listed.
	    /// checkRequirements treats a negative value as "no country selected".
	    /// </summary>
	    private int CountryLegal;

	    /// <summary>
	    /// Supported country codes. Array.IndexOf matches them exactly and case-sensitively, so
	    /// "de-de" or "DE" gives -1.
	    /// </summary>
	    private string[] AllCountryLegal = new [] { "de-DE", "de-CH", "de-AT", "en-GB", "fr-BE", "nl-NL", "fr-FR", "it-IT", "en-CA"};

	    /// <summary>
	    /// Changing the order of these entries changes which digit of the result string reports
	    /// which check, so anything reading those digits by position must change too.
	    /// </summary>
	    private IcTaxData.check[] reqDE = 
	    {IcTaxData.check.DeliveryDate, IcTaxData.check.Ok, IcTaxData.check.Reduction, IcTaxData.check.BlackList, IcTaxData.check.Vendor, IcTaxData.check.Recipient, IcTaxData.check.InvoiceDate, IcTaxData.check.InvoiceNumber, IcTaxData.check.VatID, IcTaxData.check.VatRate};
	    private IcTaxData.check[] reqFR = 
	    {IcTaxData.check.BlackList, IcTaxData.check.Vendor, IcTaxData.check.Recipient, IcTaxData.check.InvoiceDate, IcTaxData.check.InvoiceNumber, IcTaxData.check.VatID, IcTaxData.check.VatRate};
	    private IcTaxData.check[] reqIT = 
	    {IcTaxData.check.BlackList, IcTaxData.check.Vendor, IcTaxData.check.Recipient, IcTaxData.check.InvoiceDate, IcTaxData.check.InvoiceNumber, IcTaxData.check.VatID, IcTaxData.check.VatRate};
	    private IcTaxData.check[] reqNL = 
	    {IcTaxData.check.Vendor, IcTaxData.check.Recipient, IcTaxData.check.InvoiceDate, IcTaxData.check.InvoiceNumber, IcTaxData.check.VatID, IcTaxData.check.Ok};
	    private IcTaxData.check[] reqGB = 
	    {IcTaxData.check.Vendor, IcTaxData.check.Recipient, IcTaxData.check.InvoiceDate, IcTaxData.check.InvoiceNumber, IcTaxData.check.VatID, IcTaxData.check.Ok};
	    /// <summary>
	    /// Used for de-DE when isBagatellAmount is true. The Ok entries always evaluate to '0', so
	    /// only Vendor, InvoiceDate and VatRate can report a failure.
	    /// </summary>
	    private IcTaxData.check[] reqDEbagatelle = 
	    {IcTaxData.check.Ok, IcTaxData.check.Ok, IcTaxData.check.Ok, IcTaxData.check.Vendor, IcTaxData.check.Ok, IcTaxData.check.InvoiceDate, IcTaxData.check.Ok, IcTaxData.check.Ok, IcTaxData.check.VatRate};
	    private IcTaxData.check[] reqCH = 
	    {IcTaxData.check.TotalAmount, IcTaxData.check.VatRate_inklMwSt, IcTaxData.check.Recipient, IcTaxData.check.DeliveryDate, IcTaxData.check.Vendor_InclRevert, IcTaxData.check.Items_DeliveryTextExcl, IcTaxData.check.VatID};
	    private IcTaxData.check[] reqAT = 
	    {IcTaxData.check.DeliveryDate, IcTaxData.check.Reduction, IcTaxData.check.BlackList, IcTaxData.check.Vendor, IcTaxData.check.Recipient, IcTaxData.check.InvoiceDate, IcTaxData.check.InvoiceNumber, IcTaxData.check.VatID, IcTaxData.check.VatRate};
	    /// <summary>
	    /// Keeps the nine positions of reqAT, with Ok in the slots not required for small amounts.
	    /// Position 3 (Vendor), 5 (InvoiceDate) and 8 (VatRate) still line up with reqAT.
	    /// </summary>
	    private IcTaxData.check[] reqATbagatelle = 
	    {IcTaxData.check.Ok, IcTaxData.check.Ok, IcTaxData.check.Ok, IcTaxData.check.Vendor, IcTaxData.check.Ok, IcTaxData.check.InvoiceDate, IcTaxData.check.Ok, IcTaxData.check.Ok, IcTaxData.check.VatRate};
	    private IcTaxData.check[] reqBE = 
	    {IcTaxData.check.RecipientVatID, IcTaxData.check.Vendor, IcTaxData.check.Recipient, IcTaxData.check.InvoiceDate, IcTaxData.check.InvoiceNumber, IcTaxData.check.VatID, IcTaxData.check.VatRate};
	    private IcTaxData.check[] reqCA =
	    {IcTaxData.check.InvoiceDate, IcTaxData.check.InvoiceNumber, IcTaxData.check.VatID, IcTaxData.check.VatAmount};

		private DataPool pool;

	    /// <summary>
	    /// Buffer for the result digits, sized to checkList. Each checkRequirements call overwrites
	    /// every entry.
	    /// </summary>
	    private char[] CheckResult;
	    /// <summary>
	    /// Must run before checkRequirements or getBitIndex. It sets pool, CountryLegal, checkList
	    /// and CheckResult together, so the two arrays always have the same length.
	    /// </summary>
	    private void Init(Field Root, string CountryLegal, bool isBagatellAmount)
	    {
            pool = Root.OwnerDataPool;
	        this.CountryLegal=Array.IndexOf(AllCountryLegal, CountryLegal);
            // An unknown code stops here, leaving checkList and CheckResult null;
            // checkRequirements then returns placeholder fields.
            if(this.CountryLegal == -1) return;
	        switch (AllCountryLegal[this.CountryLegal])
	        {
	            case "de-DE":
	                // Only de-DE and de-AT have a separate list for isBagatellAmount; the other
	                // countries ignore the flag.
	                if (isBagatellAmount)
	                {
	                    CheckResult = new char[reqDEbagatelle.Length];
	                    checkList = reqDEbagatelle;
	                }
	                else
	                {
	                    CheckResult = new char[reqDE.Length];
	                    checkList = reqDE;
	                }
	                break;
	            case "de-AT":
	                if (isBagatellAmount)
	                {
	                    CheckResult = new char[reqATbagatelle.Length];
	                    checkList = reqATbagatelle;
	                }
	                else
	                {
	                    CheckResult = new char[reqAT.Length];
	                    checkList = reqAT;
	                }
	                break;
	            case "de-CH":
	                checkList = reqCH;
	                CheckResult = new char[reqCH.Length];
	                break;
	            case "en-GB":
	                checkList = reqGB;
	                CheckResult = new char[reqGB.Length];
	                break;
	            case "fr-BE":
	                checkList = reqBE;
	                CheckResult = new char[reqBE.Length];
	                break;
	            case "nl-NL":
	                checkList = reqNL;
	                CheckResult = new char[reqNL.Length];
	                break;
	            case "fr-FR":
	                checkList = reqFR;
	                CheckResult = new char[reqFR.Length];
	                break;
	            case "it-IT":
	                checkList = reqIT;
	                CheckResult = new char[reqIT.Length];
	                break;
	            case "en-CA":
	                checkList = reqCA;
	                CheckResult = new char[reqCA.Length];
	                break;
	        }
	    }
	    /// <summary>
	    /// Returns the position in checkList whose field name (from taxData.names) equals
	    /// FieldName, or -1. For de-DE without isBagatellAmount, "InvoiceDate" gives 6 and
	    /// "InvoiceVatAmount" gives -1.
	    /// </summary>
	    public int getBitIndex(string FieldName)
	    {
	        int i = 0;
	        for (i = 0; i < checkList.Length; i++)
	        {
	            // Vendor and Vendor_InclRevert share the name "InvoiceVendor", and the
	            // small-amount lists repeat Ok, so the first matching position wins.
	            if (taxData.names[(int)checkList[i]] == FieldName)
	                break;
	        }
	        if (i < checkList.Length)
	            return i;
	        else
	            return -1;

	    }
	    /// <summary>
	    /// Does not call Init or create taxData. It gathers every descendant whose name child is
	    /// one of the listed names into SubFields, which saveData writes out.
	    /// </summary>
	    public IcTaxLaw(XmlNode Root, DataPool pool) : base((Field) null)
        {
            SubFields = IcFld.Create(Root, pool, "(//*[name='SignalList' or name='InvoiceRecipient' or name='InvoiceDeliveryDate' or name='DeliveryTextExcl' or name='InvoiceVatIncl' or name='TaxExemption'])");
	    }
	    public IcTaxLaw(string CountryLegal, bool isBagatellAmount, Document Root) : base((Field)null)
        {
	        // Starts with no fields; callers supply them through Add before checkRequirements.
	        taxData = new IcTaxData();
	        Init(Root, CountryLegal, isBagatellAmount);
        }
        ///<summary>Construct data based on <c>Root</c>'s fields matching <c>Table</c>'s  <see cref="IcTable">cells</see></summary>
	    public IcTaxLaw(Table Root, string CountryLegal, bool isBagatellAmount) : base((Field)null)
	    {
	        // Collects the cells of every row of Root as the fields to check.
	        taxData = new IcTaxData(Root);
	        Init(Root, CountryLegal, isBagatellAmount);
	    }
	    public IcTaxLaw(Field Root, string Xpath, string CountryLegal, bool isBagatellAmount) : base((Field)null)
        {
	        // Collects the cells below the node that Xpath selects under Root.
	        taxData = new IcTaxData(Root, Xpath);
	        Init(Root, CountryLegal, isBagatellAmount);
        }
        public void Add(IcFld fld)
        {
            // Replaces any stored field with the same Name, overriding the field chosen at
            // construction.
            taxData.Add(fld);
        }
        public IcFld[] checkRequirements()
        {

        // ret[0] holds the digit per check and ret[1] holds the summary.
        IcFld[] ret = new IcFld[2];
        if (CountryLegal < 0)
        {
            // With no country selected, both results are fixed placeholders marked untested.
            ret[0] = new IcFld(new Field(pool, "LegalRequirementsNumber", "00000000000000", DataState.untested));
            ret[1] = new IcFld(new Field(pool, "LegalRequirements", "", DataState.untested));
            return ret;
        }
        // Each check is evaluated separately by the IcTaxData indexer. For en-CA, VatAmount has no
        // case there, so it falls to the default and yields '1' unless the early '0' applies.
        for (int i = 0; i < CheckResult.Length; i++)
        {
            CheckResult[i] = taxData[checkList[i]];
        }
        // For de-CH with only VatID failing, the positions give "0000001".
        string RetString = new string(CheckResult);
        ret[0] = new IcFld(new Field(pool, "LegalRequirementsNumber", RetString, DataState.untested));
        // A single '1' anywhere makes the summary "X" with DataState.Empty; otherwise it is an
        // empty string marked untested.
        if (RetString.IndexOf("1") >= 0)
            ret[1] = new IcFld(new Field(pool, "LegalRequirements", "X", DataState.Empty));
        else
                ret[1] = new IcFld(new Field(pool, "LegalRequirements", "", DataState.untested));
            return ret;
        }
        public void saveData(Field Root, string Name)
        {
            // Writes the gathered SubFields as a table named Name below Root.
            saveDataAsTable(Root, SubFields, Name);
        }
	}

    	/// <summary>
	/// Container for field to check legal requirementes.
	/// 
	/// <field name="Root" position="tabRoot" type="node">
	///	<field name="MyTable" position="tabRoot/MyTable" type="node">
	///		<field name="row1" position="tabRoot/MyTable/row1" type="node">
	///			<field name="Name" position="tabRoot/MyTable/row1/Name" type="string">
	///				<data index="0" start="145" end="0" confidence="100" text="Mustermen"/>
	///			</field>
	///			<field name="VorName" position="tabRoot/MyTable/row1/VorName" type="string">
	///				<data index="0" start="46" end="132" confidence="100" text="Anna"/>
	///				<data index="1" start="65" end="135" confidence="100" text="Anno"/>
	///				<data index="3" start="90" end="125" confidence="100" text="Anne"/>
	///			</field>
	///		</field>
	///		<field name="row2" position="tabRoot/MyTable/row2" type="node">
	///			<field name="Name" position="tabRoot/MyTable/row2/Name" type="string">
	///				<data index="0" start="145" end="0" confidence="100" text="Müller"/>
	///				<data index="1" start="165" end="0" confidence="90" text="Mulla"/>
	///			</field>
	///			<field name="VorName" position="tabRoot/MyTable/row2/VorName" type="string">
	///				<data index="0" start="46" end="132" confidence="100" text="Anno"/>
	///			</field>
	///		</field>
	///	</field>
	///	<field name="MyTable2" position="tabRoot/MyTable" type="node">
	///		<field name="row1" position="tabRoot/MyTable/row1" type="node">
	///			<field name="Name" position="tabRoot/MyTable/row1/Name" type="string">
	///				<data index="0" start="145" end="0" confidence="100" text="Mustermen"/>
	///			</field>
	///			<field name="VorName" position="tabRoot/MyTable/row1/VorName" type="string">
	///				<data index="0" start="46" end="132" confidence="100" text="Anna"/>
	///				<data index="1" start="65" end="135" confidence="100" text="Anno"/>
	///				<data index="3" start="90" end="125" confidence="100" text="Anne"/>
	///			</field>
	///		</field>
	///		<field name="row2" position="tabRoot/MyTable/row2" type="node">
	///			<field name="Name" position="tabRoot/MyTable/row2/Name" type="string">
	///				<data index="0" start="145" end="0" confidence="100" text="Müller"/>
	///				<data index="1" start="165" end="0" confidence="90" text="Mulla"/>
	///			</field>
	///			<field name="VorName" position="tabRoot/MyTable/row2/VorName" type="string">
	///				<data index="0" start="46" end="132" confidence="100" text="Anno"/>
	///			</field>
	///		</field>
	///	</field>
	/// </field>
	/// </summary>

    

    public class IcTaxData : IcFld 
	{

        // Index of IcTaxData.names
        public enum check
	    {

            /// <summary>
            /// The values are positions in names, so the enum and the array must keep the same
            /// order and length.
            /// </summary>
            Ok = 0, 
            BlackList, 
            DeliveryDate, 
            InvoiceDate, 
            InvoiceNumber, 
            Items, 
            Items_DeliveryTextExcl, 
            Recipient, 
            RecipientVatID, 
            Reduction, 
            TotalAmount, 
            VatID, 
            VatRate, 
            VatRate_inklMwSt, 
            Vendor, 
            Vendor_InclRevert,
            VatAmount 

        };
        /// <summary>
        /// Maps a field name to its IcFld. A missing key returns null, which the indexer relies on
        /// for InvoiceVendor and DeliveryTextExcl.
        /// </summary>
        System.Collections.Hashtable FieldsToCheck = new  System.Collections.Hashtable();
        /// <summary>
        /// Vendor_InclRevert reuses "InvoiceVendor", and Reduction reads "SignalList". Every other
        /// check uses its own name.
        /// </summary>
        public string [] names = {
                     "Ok", 
                     "BLACKLIST", 
                     "InvoiceDeliveryDate", 
                     "InvoiceDate", 
                     "InvoiceNumber", 
                     "InvoiceItems", 
                     "DeliveryTextExcl", 
                     "InvoiceRecipient", 
                     "InvoiceVatIDRecipient", 
                     "SignalList", 
                     "InvoiceTotalAmount", 
                     "InvoiceVatID", 
                     "InvoicedVatRate", 
                     "InvoiceVatIncl", 
                     "InvoiceVendor", 
                     "InvoiceVendor",
                     "InvoiceVatAmount" 
        };


        public IcTaxData() : base((Field) null)
	    {
	    }
        public IcTaxData(Table Root) : base((Field)null)
	    {
            SubFields = Create(Root, "*/*");
            // Walking backwards, the last field with a name is stored first, and an earlier one
            // replaces it only when its String is non-empty. For cells "", "A", "" the result is
            // "A"; for "B", "A" it is "B". So the first non-empty field wins, and the last one is
            // used when all are empty.
            for(int i = SubFields.Length - 1;i >= 0 ; --i)
            {
                if (this.FieldsToCheck[SubFields[i].Name] == null)
                {
                    this.FieldsToCheck[SubFields[i].Name] = SubFields[i];
                }
                else
                {
                    if (SubFields[i].String != null && SubFields[i].String != "")
                    {
                        this.FieldsToCheck[SubFields[i].Name] = SubFields[i];
                    }
                }
            }
	    }
	    public IcTaxData(Field Root, string Xpath) : base((Field) null)
        {
            // Same selection and duplicate rule as the Table constructor, applied to the node
            // Xpath selects under Root.
            SubFields = Create((Field)Root.SelectSingleNode(Xpath), "*/*");
            for (int i = SubFields.Length - 1; i >= 0; --i)
            {
                if (this.FieldsToCheck[SubFields[i].Name] == null)
                {
                    this.FieldsToCheck[SubFields[i].Name] = SubFields[i];
                }
                else
                {
                    if (SubFields[i].String != null && SubFields[i].String != "")
                    {
                        this.FieldsToCheck[SubFields[i].Name] = SubFields[i];
                    }
                }
            }
        }

        public void Add(IcFld fld)
        {
            // Overwrites unconditionally, unlike the constructors, which prefer non-empty fields.
            this.FieldsToCheck[fld.Name] = fld;
        }
        /// <returns>character at position <c>check</c> E. IcTaxData.checkOk,  0 or 1</returns>
        public char this[check index]
        {
            get
            {

                // Starts true, so cases that combine with b && begin from a pass.
                bool b = true;
                // The vendor field supplies both the signal letters and the VENDORID checks.
                IcVendor icv = (IcVendor)((IcFld)FieldsToCheck["InvoiceVendor"]);
                IcFld fld =null;
                string signals = "";
                if (icv!=null)
                {
                    // Signals come from the vendor's BLACKLIST child. If the vendor or that child
                    // is missing, signals stays "" and none of the flags is set.
                    fld = ((IcFld)FieldsToCheck["InvoiceVendor"])[names[(int)check.BlackList]];
                    if (fld!=null)
                    signals = ((IcFld)fld).String;
                }
                bool bl = (signals.IndexOf("B") >= 0);
                bool wl = (signals.IndexOf("W") >= 0);
                bool mw = (signals.IndexOf("M") >= 0);

                // When signals contains "W" but not "B", every check returns '0', whatever its
                // index.
                if (!bl&wl) return '0';

                switch (index)
                {
                    case check.Ok:
                        b = true;
                        break;
                    case check.BlackList:
                        b = !bl;
                        break;
                    case check.DeliveryDate:
                        b = (bool)((IcFld)FieldsToCheck["InvoiceDeliveryDate"]);
                        break;
                    case check.InvoiceDate:
                        b = (bool)((IcFld)FieldsToCheck["InvoiceDate"]);
                        break;
                    case check.InvoiceNumber:
                        b = (bool)((IcFld)FieldsToCheck["InvoiceNumber"]);
                        break;
                    case check.Items:
                        // Fails when the items table has no rows.
                        Table ita = (Table)(Field)(IcItems)FieldsToCheck["InvoiceItems"];
                        b = b && ita.Rows.Count > 0;
                        break;
                    case check.Items_DeliveryTextExcl:
                        IcFld Ie;
                        Ie = ((IcFld)FieldsToCheck["DeliveryTextExcl"]);
                        // Requires a DeliveryTextExcl field whose negation is true, then continues
                        // into the Items case, so the items rows are required as well.
                        b = (Ie != null && (bool)!Ie);
                        goto case check.Items;
                    case check.Recipient:
                        b = (bool)((IcFld)FieldsToCheck["InvoiceRecipient"]);
                        break;
                    case check.Reduction:
                        // Passes when signals contains no "M"; otherwise the SignalList field must
                        // convert to true.
                        b = !mw || (bool)((IcFld)FieldsToCheck["SignalList"]);
                        break;
                    case check.TotalAmount:
                        b = (bool)((IcFld)FieldsToCheck["InvoiceTotalAmount"]);
                        break;
                    case check.RecipientVatID:
                        b = (bool)((IcFld)FieldsToCheck["InvoiceVatIDRecipient"]);
                        break;
                    case check.VatID:
                        b = (bool)((IcFld)FieldsToCheck["InvoiceVatID"]);
                        break;
                    case check.VatRate_inklMwSt:
                        b = (bool)((IcFld)FieldsToCheck["InvoiceVatIncl"]);
                        // Needs InvoiceVatIncl and, in addition, either consistent amounts in
                        // every VAT group or a TaxExemption field that is true.
                        b = b && 
                            (allOkMWSTamounts((Table)(IcFld)FieldsToCheck["VatGroups"]) ||
                             (bool)((IcFld)FieldsToCheck["TaxExemption"]));
                        break;
                    case check.VatRate:
                        // Same amount-or-exemption rule as VatRate_inklMwSt, but without the
                        // InvoiceVatIncl requirement.
                        b = b && (allOkMWSTamounts((Table)(IcFld)FieldsToCheck["VatGroups"]) ||
                             (bool)((IcFld)FieldsToCheck["TaxExemption"]));
                        break;
                    case check.Vendor_InclRevert:
                        {
                            // Requires a vendor whose COMPANY, ZIP and CITYNAME reverts all have
                            // confidence 100, then continues into Vendor, so VENDORID must also
                            // hold.
                            b = icv != null &&
                                ((Field)(icv).getRevert("COMPANY")).Confidence == 100 &&
                                ((Field)(icv).getRevert("ZIP")).Confidence == 100 &&
                                ((Field)(icv).getRevert("CITYNAME")).Confidence == 100;
                        }
                        goto case check.Vendor;
                    case check.Vendor:
                        // b is still true here unless Vendor_InclRevert set it to false.
                        b = b && 
                            ((IcVendor)((IcFld)FieldsToCheck["InvoiceVendor"]))["VENDORID"] != null &&
                            (bool)((IcVendor)((IcFld)FieldsToCheck["InvoiceVendor"]))["VENDORID"];
                        break;
                    // Any check without its own case, such as VatAmount, fails here.
                    default: b = false; break;
                }
                // The digits are inverted: a passed check returns '0' and a failed one returns
                // '1'.
                if (b)
                    return '0';
                return '1';
            }
        }
        /// <summary>
        /// Checks every row of a VAT-group table for consistent amounts. A table with no rows
        /// passes.
        /// </summary>
        bool allOkMWSTamounts(Table VatGroups)
        {
            // Tolerance passed to circa for both comparisons.
            decimal Accuracy = 0.01M;
            foreach(TableRow o in VatGroups.Rows)
            {
                IcDec NetAmount = new  IcDec(o, "NetAmount");
                IcDec VatRate = new  IcDec(o, "VatRate");
                IcDec VatAmount = new  IcDec(o, "VatAmount");
                IcDec TotalAmount = new  IcDec(o, "TotalAmount");

                IcFld[] flds = new IcDec [] {NetAmount, VatRate, VatAmount};

                // Net, rate and VAT amount must all be Ok, and the VAT amount must be about net ×
                // rate / 100. With net 200 and rate 7, the expected VAT is 14.00.
                if (!allOk(flds)
                    || !(VatAmount).circa((decimal)NetAmount * (decimal)VatRate / 100, Accuracy))
                    return false;
                flds = new IcDec [] { NetAmount, VatAmount, TotalAmount };
                // The total must then be about net plus VAT; continuing the example, about 214.00.
                // One failing row fails the whole table.
                if (!allOk(flds)
                    || !(TotalAmount).circa((decimal)NetAmount + (decimal)VatAmount, Accuracy))
                    return false;
            }
            return true;
        }
	}
}
