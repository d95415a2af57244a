using System;
using System.Xml;

using System.Net.Sockets;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using DrabeTix.Diagnostics.Tracing;

namespace InvoiceCENTER.Data
{
	public class IcConfigurationVal : IcConfiguration
	{
		/// <summary>
		/// configuration.xml next to this assembly becomes config1, so it always takes precedence
		/// over the database copy.
		/// </summary>
		static readonly ITrace trace = TraceManager.GetTracer( typeof (IcConfigurationExt));

		public IcConfigurationVal()
		{
			//
			// Read and create a common configuration source from file (i.e. not from server)
			// it will be two config levels for validation.
			//

			//
			// validation permanet configurations are in DLL path
			// filename configuration.xml :
			//
			config1 = new XmlDocument();
			//
			// build string with path name
			//
			string pathstring  = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			string filenamestring = Path.Combine(pathstring, "configuration.xml");
			//
			// load from file
			//
			config1.Load(filenamestring);

			//
			// configuration dynamic parameters are in MS-SQL database
			// filename configuration table : Name="confstream", Data=mediumblob
			//
			// get Connectionstring from static configuration xml
			// and use it for SQL access
			//
			string ConnectionString = GetValue("Database","ConnectionString");
			// The static GetValue throws before this point if config1 has no
			// Database/ConnectionString setting. An empty value skips the database, so config2
			// keeps whatever it held before.
			if(ConnectionString.Length > 0)
			{
				//
				// create Sql-Server access object
				//
				SqlConnection con =  new SqlConnection(ConnectionString);
				//
				// create Query
				//
				SqlCommand cmd = new SqlCommand("SELECT * FROM Configuration" ,con);
				//
				// open Sql connection
				//
				con.Open();
				//
				// execute Sql-Query
				//
				SqlDataReader dsr = cmd.ExecuteReader();
				//
				// evaluate Sql answer, look for configuration stream
				//
				while(dsr.Read())
				{
					// Column 0 holds the row name and column 1 holds the XML as binary. Only the
					// first row named "confstream" that loads successfully is used.
					if( (string)dsr.GetValue(0) == "confstream" )
					{
						try
						{
							filenamestring =  ConvertByteToString(dsr.GetSqlBinary(1).Value );
							//
							// create an empty document object
							//
							config2 = new XmlDocument();
							//
							// load from database memory (uses loadxml method "xml" is text string !)
							//
							config2.LoadXml(filenamestring);	
						}
						catch(Exception e)
						{
							Console.WriteLine("{0}" ,e.ToString());
							// A row that fails to convert or parse is logged and skipped, and the
							// search goes on with later rows. config2 may already have been
							// replaced by the empty document at that point.
							continue;
						}
						// Stops at the first usable stream so that later rows cannot override it.
						break;
					}
				}   
				//
				// close Sql-Reader
				//
				dsr.Close();
				//
				// close Sql connection
				// 
				con.Close();
			}
			//
			// else do nothing, Xml-access functions are designed to fall back 
			// to first level document when second level is not available
		}
	}
}
