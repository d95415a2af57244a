using System;
using System.Collections;
using DrabeTix.Diagnostics;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml;
using System.Data.SqlClient;

namespace InvoiceCENTER.Data
{
	/// <summary>
	/// Summary description for IcCompanyCode.
	/// </summary>
	public class IcCompanyCode : IcFuzzyDB
	{
		/// <summary>
		/// gets an object encapsulating the MetaData of a Field
		/// </summary>
		/// <param name="field">The field to encapsulate</param>
		public IcCompanyCode(Field field) : base(field)
		{ }

		/// <summary>
		/// gets an object encapsulating the MetaData of a subfield
		/// </summary>
		/// <param name="field">The field to encapsulate</param>
		/// <param name="Xpath">An Xpath query to yield the subfield relative to the given field</param>
		public IcCompanyCode(Field field, string Xpath) : base(field,Xpath)
		{ }
		
		/// <summary>
		/// This constructor is used for loading the recipient data from the database.
		/// </summary>
		public IcCompanyCode(DataPool pool, string CompanyCode, string System, SqlConnection DBconnection, string Table)
		{
			SqlCommandBuilder cmdBuilder = new SqlCommandBuilder();
			SqlCommand dbCommandQry = new SqlCommand("SELECT * FROM "+cmdBuilder.QuoteIdentifier(Table)+" WHERE (COMPANYCODE = @CC) and (SYSTEM = @SYS)", DBconnection);
			dbCommandQry.Parameters.AddWithValue("@CC", CompanyCode);
			dbCommandQry.Parameters.AddWithValue("@SYS", System);
			
			// The slot must hold a bool; with WorkWithoutDB set nothing is read and the object
			// stays empty.
			if (!(bool) IcWorkbench.GetSlot("WorkWithoutDB").Contents) 
			{
				waitUntilOpen(DBconnection);
				// A true result is taken to mean no row matched, and is only traced as a warning.
				if (generateFromDB(pool,dbCommandQry)) 
				{
					trace.WriteWarning("No entry for CompanyCode " + CompanyCode + " and System " + System + " in RecipientDB !");
				}
			}
		}

		private static readonly ITrace trace = TraceManager.GetTracer(typeof(IcCompanyCode));

		/// <summary>
		/// Returns the most frequent normalized order number and its count; with none, "" and 0.
		/// Ties go to whichever key the Hashtable yields first.
		/// </summary>
		public static string determineCompanyCodeFromOrderNumbers (Field[] AllONumbers, out int orderCount)
		{
			Hashtable numberTable = new Hashtable();
			int maxONs;
			string bestGuide;

			foreach (Field f in AllONumbers)
			{
				if (f.State == DataState.Normalized)
				{
					string oNumber = f.Annotations["Value"].Value;
					if (numberTable[oNumber] == null)
						numberTable[oNumber] = 1;
					else
						numberTable[oNumber] = (int)numberTable[oNumber] + 1;
				}
			}
			maxONs = 0;
			bestGuide = "";
			foreach (string s in numberTable.Keys)
			{
				if ((int)numberTable[s] > maxONs)
				{
					maxONs = (int)numberTable[s];
					bestGuide = s;
				}
			}
			orderCount = maxONs;
			return bestGuide;
		}

		public static string analyzeRecipientDB(ArrayList DB_CCs, SqlConnection DBconnection, string RecipientsTable)
		{
			SqlCommandBuilder cmdBuilder = new SqlCommandBuilder();
			using(SqlCommand dbCommandQry = new SqlCommand("SELECT [SYSTEM],[COMPANYCODE] FROM "+cmdBuilder.QuoteIdentifier(RecipientsTable), DBconnection))
			{
				string sys = null;

				using(SqlDataReader myReader = dbCommandQry.ExecuteReader()){
					while (myReader.Read())
					{
						string s = myReader.GetString(0).Trim();
						string cc = myReader.GetString(1).Trim();
						if (s == "" || cc == "")
							trace.WriteWarning("COMPANYCODE or SYSTEM in Recipient DB empty !");
						else
						{
							// Result: null if no usable row, the single system if all rows agree,
							// "" if they differ.
							if (sys == null)
								sys = s;
							else
								if (sys != s) sys = "";
							// Adds the untrimmed code, while the empty check above used the
							// trimmed value.
							DB_CCs.Add(myReader.GetString(1));
						}
                    }// while
                }// using myReader
                return sys;
            }// using dbCommandQry
        }
	}
}
