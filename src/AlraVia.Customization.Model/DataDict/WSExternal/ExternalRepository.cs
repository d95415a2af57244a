using System;
using System.Data;
using System.Data.OleDb;
using AlraVia.Cafe;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Xml;
using AlraVia.Cafe.Util;


namespace AlraVia.Customization.Model.DataDict.WSExternal
{
   /// <summary>
   ///   This derrived class from XmlModelItem provides means getting and storing information
   ///   of an external repository.
   /// </summary>
   public class ExternalRepository : XmlModelItem, IExternalRepository
   {
      /// <summary>
      /// Cached connection shared by every caller of this repository; DatabaseConnect reuses it
      /// instead of creating a new one while it is set.
      /// </summary>
      private OleDbConnection connection;

      /// <summary>
      /// Items made this way map to the "Repositories/Repository" node; the two-argument
      /// constructor lets a caller pick another node path.
      /// </summary>
      public ExternalRepository()
         : base("Repositories/Repository")
      {
      }

      public ExternalRepository(string nodeName, System.Xml.XmlNode node)
         : base(nodeName, node)
      {
      }

      public ExternalRepository(System.Xml.XmlNode node)
         : base("Repositories/Repository", node)
      {
      }


      #region Attribute

      /// <summary>
      ///   This Method extends the attributes with all attributes determined here.
      /// </summary>
      protected override void OnInitAttributes(AttributeCollection attributeCollection)
      {
         base.OnInitAttributes(attributeCollection);

         AbstractAttribute attribute;

         // Map the connection attributes with the connectionParameters
         attribute = AddAttribute(attributeCollection, "DatabaseType");
         // The connection attributes are not persistent because their values live in the
         // ExternalConnectionParameters collection; the properties read and write that collection,
         // not these attributes.
         attribute.IsPersistent = false;
         attribute.Accessibility = Accessibility.ReadWrite;

         attribute = AddAttribute(attributeCollection, "ServerName");
         attribute.IsPersistent = false;
         attribute.Accessibility = Accessibility.ReadWrite;

         attribute = AddAttribute(attributeCollection, "UserName");
         attribute.IsPersistent = false;
         attribute.Accessibility = Accessibility.ReadWrite;

         attribute = AddAttribute(attributeCollection, "Password");
         attribute.IsPersistent = false;
         attribute.Accessibility = Accessibility.ReadWrite;

         attribute = AddAttribute(attributeCollection, "DatabaseName");
         attribute.IsPersistent = false;
         attribute.Accessibility = Accessibility.ReadWrite;

         attribute = AddAttribute(attributeCollection, "DataSource");
         attribute.IsPersistent = false;
         attribute.Accessibility = Accessibility.ReadWrite;

         attribute = AddAttribute(attributeCollection, "Url");
         attribute.IsPersistent = false;
         attribute.Accessibility = Accessibility.ReadWrite;

         attribute = AddAttribute(attributeCollection, "Driver");
         attribute.IsPersistent = false;
         attribute.Accessibility = Accessibility.ReadWrite;

         attribute = AddAttribute(attributeCollection, "ConnectString");
         attribute.IsPersistent = false;
         attribute.Accessibility = Accessibility.ReadWrite;


         // Add Xml-Attributes
         attribute = AddXmlAttribute(attributeCollection, "Identifier", "identifier");
         attribute.IsPersistent = true;
         attribute.InitialValue = "";
         attribute.Accessibility = Accessibility.ReadWrite;

         attribute = AddXmlAttribute(attributeCollection, "Provider", "provider");
         attribute.IsPersistent = true;
         attribute.InitialValue = "";
         attribute.Accessibility = Accessibility.ReadWrite;
         // Generated first gets an empty initial value, which is then replaced, so its effective
         // default is the string "false".
         attribute = AddXmlAttribute(attributeCollection, "Generated", "generated");
         attribute.IsPersistent = true;
         attribute.InitialValue = "";
         attribute.Accessibility = Accessibility.ReadWrite;
         attribute.InitialValue = "false";

         // Add Collections
         AddGenericXmlModelItemCollection(attributeCollection, "ExternalConnectionParameters", "Connection/KeyValue", typeof(IExternalConnectionParameter), "ModelWS", typeof(ExternalConnectionParameter).FullName, ModelItemCollectionKeyMode.ItemIdentifier, false, true);

      }

      /// <summary>
      /// The base update copies the attributes; the open connection is not an attribute, so it is
      /// carried over by hand. The cast means modelItem must be an ExternalRepository, otherwise
      /// the as-cast yields null and this line throws.
      /// </summary>
      public override bool UpdateFrom(IModelItem modelItem, CopyMode copyMode)
      {
         bool retValue = base.UpdateFrom(modelItem, copyMode);

         // copy connection
         this.DatabaseConnection = (modelItem as ExternalRepository).DatabaseConnection;

         return retValue;

      }

      #endregion

      #region Public Properties

      /// <summary>
      ///   The provider used for the repository
      /// </summary>
      public string Provider
      {
         get { return (string) GetAttributeValue("Provider"); }
         set { SetAttributeValue("Provider", value); }
      }

      /// <summary>
      ///   Generated flag of the repository
      /// </summary>
      public string Generated
      {
         get { return (string) GetAttributeValue("Generated"); }
         set { SetAttributeValue("Generated", value); }
      }

      /// <summary>
      ///   ModelItemCollection of IExternalConnectionParameter entries
      /// </summary>
      public IModelItemCollection<IExternalConnectionParameter> ExternalConnectionParameters
      {
         get {return GetAttributeValue("ExternalConnectionParameters") as IModelItemCollection<IExternalConnectionParameter>;}
         set { SetAttributeValue("ExternalConnectionParameters", value); }
      }

      // Connection Parameter

      /// <summary>
      ///   Identify the database type
      /// </summary>
      public string DatabaseType
      {
         // Each connection property maps to a lowercase parameter key such as "dialect", "server"
         // or "user". A key that is absent reads as an empty string, and setting it adds the key.
         get { return GetConnectionParameterValue("dialect", false); }
         set { SetConnectionParameterValue("dialect", value, false); }
      }

      /// <summary>
      ///   Identify the server
      /// </summary>
      public string ServerName
      {
         get { return GetConnectionParameterValue("server", false); }
         set { SetConnectionParameterValue("server", value, false); }
      }

      /// <summary>
      ///   The user name used for the connection
      /// </summary>
      public string UserName
      {
         get { return GetConnectionParameterValue("user", false); }
         set { SetConnectionParameterValue("user", value, false); }
      }

      /// <summary>
      ///   The password used for the connection
      /// </summary>
      public string Password
      {
         // Only the password is stored encrypted. It is decrypted on read and encrypted again on
         // every write, so the stored value never holds plain text.
         get { return GetConnectionParameterValue("password", true); }
         set { SetConnectionParameterValue("password", value, true); }
      }

      /// <summary>
      ///   The database name for repository operating
      /// </summary>
      public string DatabaseName
      {
         get { return GetConnectionParameterValue("database", false); }
         set { SetConnectionParameterValue("database", value, false); }
      }

      /// <summary>
      ///   This ( data source ) parameter is used by OLEDB for repository operating
      /// </summary>
      public string DataSource
      {
         get { return GetConnectionParameterValue("datasource", false); }
         set { SetConnectionParameterValue("datasource", value, false); }
      }

      /// <summary>
      ///   This (URL) parameter is used by ADO.Net for repository operating
      /// </summary>
      public string Url
      {
         get { return GetConnectionParameterValue("url", false); }
         set { SetConnectionParameterValue("url", value, false); }
      }

      /// <summary>
      ///   This parameter is used by ADO.Net for repository operating.
      ///   The Driver value should be the assembly and namespace of a data provider
      ///   which accords to the underlying dialect
      /// </summary>
      public string Driver
      {
         get { return GetConnectionParameterValue("driver", false); }
         set { SetConnectionParameterValue("driver", value, false); }
      }

      /// <summary>
      ///   This parameter containes the whole connect-string
      /// </summary>
      public string ConnectString
      {
         get { return GetConnectionParameterValue("connectstring", false); }
         set { SetConnectionParameterValue("connectstring", value, false); }
      }

      /// <summary>
      ///   The Databaseconnection field is used for all objects, that will use the same database connection for all storage operations. This is true
      ///   for servers or projects, that always operate at the same repository. For objects, that work on differen repositories the
      ///   field will be initializes by every new working repository.
      /// </summary>
      public OleDbConnection DatabaseConnection
      {
         get {return connection;}
         set { connection = value; }
      }

      #endregion

      /// <summary>
      ///   Setup the connection string for the repository with the connection parameters
      /// </summary>
      /// <returns></returns>
      private OleDbConnection CreateConnection()
      {
         // Only "SQLServer" and "Oracle" build a connect string. Any other DatabaseType leaves it
         // empty, and that empty string is passed to OleDbConnection unchanged.
         string connect = "";

         // The SQL Server form uses ServerName and DatabaseName. Oracle instead uses DataSource
         // and never reads ServerName or DatabaseName.
         if (DatabaseType == "SQLServer")
            connect = "Provider= SQLOLEDB; Data Source=" + ServerName + "; uid=" + UserName + "; pwd=" + Password + "; Initial Catalog=" + DatabaseName;
         else if (DatabaseType == "Oracle")
            connect = "Provider=OraOLEDB.Oracle;Data Source=" + this.DataSource + ";user id=" + this.UserName + ";password=" + this.Password + ";persist security info=false;";

         OleDbConnection aConnection = null;

         try
         {
            aConnection = new OleDbConnection(connect);
         }
         catch (Exception ex)
         {
            // A failure while constructing the connection is only traced, and the method then
            // returns null; callers must check for null.
            CafeLog.WriteMessage(LogType.Trace, "Database connection failed. Error description: " + ex.ToString());
         }

         return aConnection;
      }

      /// <summary>
      ///   Check existing or open new database connection
      /// </summary>
      /// <returns>Success of operation</returns>
      public bool DatabaseConnect()
      {
         bool retValue = false;
         OleDbConnection aConnection = DatabaseConnection;

         // An existing cached connection is reused even when it is closed, and it is reopened
         // below.
         if (aConnection == null)
            aConnection = CreateConnection();

         // Open can throw, and that exception reaches the caller of DatabaseConnect.
         if (aConnection != null && aConnection.State != ConnectionState.Open)
            aConnection.Open();

         if (aConnection != null && aConnection.State == ConnectionState.Open)
         {
            // The connection is cached only once it is open, so a later call can reuse it.
            DatabaseConnection = aConnection;
            retValue = true;
         }
         else
         {
            try
            {
               // Close is attempted without any checks, and its errors are swallowed, so cleanup
               // cannot mask the false result.
               if (aConnection != null)
                  aConnection.Close();
            }
            catch (Exception)
            {
            }
               
            DatabaseConnection = null;
         }

         return retValue;
      }

      /// <summary>
      ///   Close dataabase connection
      /// </summary>
      public void DatabaseDisconnect()
      {
         OleDbConnection aConnection = DatabaseConnection;
         // A connection that is cached but not open stays cached; only an open connection gets
         // closed and cleared here.
         if (aConnection != null && aConnection.State == ConnectionState.Open)
         {
            aConnection.Close();
            DatabaseConnection = null;
         }
      }

      /// <summary>
      ///   Evalute whether database coonected at this time
      /// </summary>
      public bool IsDatabaseConnected
      {
         get
         {
            OleDbConnection aConnection = DatabaseConnection;
            return (aConnection != null && aConnection.State == ConnectionState.Open);
         }
      }

      /// <summary>
      ///   Get The connection parameter object by attribute name
      /// </summary>
      /// <param name="connectionParamaterName">Name of connection attribute</param>
      /// <param name="encrypted">True if value encrypted within model</param>
      /// <returns></returns>
      private string GetConnectionParameterValue(string connectionParamaterName, bool encrypted)
      {
         string connectionParameterValue = "";

         IModelItemCollection conParams = ExternalConnectionParameters;

         // The first parameter with a matching name wins, and any later duplicates are ignored.
         foreach (ExternalConnectionParameter conPar in conParams)
         {
            if (conPar.Name == connectionParamaterName)
            {
               if (encrypted)
               {
                  string decValue = Encryption.DecryptRijndael(conPar.Value, null);
                  // The decrypted text can carry trailing NUL padding; everything from the first
                  // '\0' on is cut off.
                  int zeroIndex = decValue.IndexOf('\0');
                  if (zeroIndex > -1)
                  {
                     connectionParameterValue = decValue.Substring(0, zeroIndex);
                  }
                  else
                  {
                     connectionParameterValue = decValue;
                  }
               }
               else
               {
                  connectionParameterValue = conPar.Value;
               }
               break;
            }
         }

         return connectionParameterValue;
      }

      /// <summary>
      ///   Set connection parameter by attribute name
      /// </summary>
      /// <param name="connectionParameterName">Name of the connection attribute</param>
      /// <param name="connectionParameterValue">value to store</param>
      /// <param name="encrypted">Encrypt value because of security</param>
      private void SetConnectionParameterValue(string connectionParameterName, string connectionParameterValue, bool encrypted)
      {
         IModelItemCollection conParams = this.ExternalConnectionParameters;

         ExternalConnectionParameter connectionParameter = FindExternalConnectionParameter(connectionParameterName);
         if (connectionParameter == null)
         {
            connectionParameter = new ExternalConnectionParameter();
            connectionParameter.Name = connectionParameterName;

            // A new parameter is added to the collection before its value is set, which keeps the
            // order name, add, then value.
            conParams.Add(connectionParameter);
         }
         if (encrypted)
         {
            connectionParameter.Value = Encryption.EncryptRijndael(connectionParameterValue, null);
         }
         else
         {
            connectionParameter.Value = connectionParameterValue;
         }
      }

      /// <summary>
      ///   Find the connectionparamter based on his attribut-name
      /// </summary>
      /// <param name="connectionParameterName">Attribut to find</param>
      /// <returns></returns>
      private ExternalConnectionParameter FindExternalConnectionParameter(string connectionParameterName)
      {
         IModelItemCollection connectionParameters = ExternalConnectionParameters;

         ExternalConnectionParameter retValue = null;
         foreach (ExternalConnectionParameter connectionParameter in connectionParameters)
         {
            if (connectionParameter.Name == connectionParameterName)
            {
               retValue = connectionParameter;
               break;
            }
         }

         return retValue;
      }
   }
}
