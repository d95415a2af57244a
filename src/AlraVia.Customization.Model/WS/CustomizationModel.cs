using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;

using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Util;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Options;
using AlraVia.Cafe.IXCafe;
using AlraVia.Cafe.IXCafe.OASISTypes;

using IXFramework.Util;

using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.WS;
using AlraVia.Customization.Model.DataDict.WSExternal;

using AlraVia.Customization.Model.Project;
using AlraVia.Customization.Model.UserManagement;
using AlraVia.Customization.Model.UserManagement.WS;

using AlraVia.Customization.Model.Util;

using AlraVia.Customization.UserManagement;

using AlraVia.Customization.Lib.Services;
using AlraVia.Customization.Services;

using AlraVia.WSService;


namespace AlraVia.Customization.Model.WS
{
    #region -------------------------------------------------------------- class CustomizationModel

    /// <summary>
    /// This class represents a connection to the server that stores the customizing data.
    /// </summary>
    /// <remarks>
    /// <p>
    /// Should the version of the customizing model change, all attributes must be reviewed. 
    /// An issue of each attribute is whether its value might have to be replaced by a null value 
    /// when a new version of the server is used for customizing. To ensure compatibility, all 
    /// values in the attributes of the old implementation version (present in the  customizing
    /// server) should be saved, e.g. by serializing the cafe attribute collection. After upgrading
    /// the customizing server and thus all attribute values are corrupt, the attribute values 
    /// of the old version can be taken and the attributes of the new version can be initialized. 
    /// This way the customizing meta information of the new object model schema could be converted 
    /// without using prototyping code.
    /// </p>
    /// </remarks>
    public class CustomizationModel : WSAbstractModelItem, ICustomizationModel
    {
        #region Private Members

        private static bool? hideLegacyFeatures = null;

        private bool checkSystemTypes = true;

        private IList<String> defaultLanguageCodes;
        private IList<String> initialProjectDisplayIdentifiers;
        private IDictionary<String, IPrincipal> requiredPrincipalsMap;

        private Hashtable messageMap = new Hashtable(10);
        private static CustomizationModel theModel;

        private EditContext editContext;
        private IUserInfo userInfo;
        private ICustomizationContextInternal customizationContextInternal;
        private CustLibExternalEntityTypeManager custLibExternalEntityTypeManager;

        private bool isInSave = false;
        private bool onBeforeAndAfterSaveCalledExternally = false;

        #endregion


        #region Constructor and Init()

        /// <summary>
        /// This is the default constructor of the class Customization.Model.WS.CustomizationModel.
        /// </summary>
        public CustomizationModel() {
            Init(false, new List<String>(), null);
        }


        /// <summary>
        /// This constructor of the class Customization.Model.WS.CustomizationModel should be used for the Model API.
        /// </summary>
        public CustomizationModel(bool checkSystemTypes, IList<String> initialProjectDisplayIdentifiers, IList<String> defaultLanguageCodes) {
            Init(checkSystemTypes, initialProjectDisplayIdentifiers, defaultLanguageCodes);
        }


        /// <summary>
        /// This method initializes the new item and is usually called by the constructor method
        /// of the specific model class. Therefore this method should be executed immediately 
        /// after calling the constructor.
        /// </summary>
        public void Init(bool checkSystemTypes, IList<String> initialProjectDisplayIdentifiers, IList<String> defaultLanguageCodes) {

            this.checkSystemTypes = checkSystemTypes;
            this.initialProjectDisplayIdentifiers = initialProjectDisplayIdentifiers;
            this.defaultLanguageCodes = defaultLanguageCodes;

            //
            // Create attributes ...
            //
            AbstractAttribute attribute;

            attribute = AddAttribute(attributes, "Identifier");
            attribute.InitialValue = "CustomizationModel";
            attribute.IsPersistent = false;
            attribute.Accessibility = Accessibility.READONLY;
            attribute.Type = typeof(string);

            attribute = AddAttribute(attributes, "ServerName");
            attribute.InitialValue = string.Empty;
            attribute.IsPersistent = false;
            attribute.Accessibility = Accessibility.READONLY;
            attribute.Type = typeof(string);
            attribute = AddAttribute(attributes, "PortNumber");
            attribute.InitialValue = (long)0;
            attribute.IsPersistent = false;
            attribute.Accessibility = Accessibility.READONLY;
            attribute.Type = typeof(long);
            attribute = AddAttribute(attributes, "UseHttps");
            attribute.InitialValue = false;
            attribute.IsPersistent = false;
            attribute.Accessibility = Accessibility.READONLY;
            attribute.Type = typeof(bool);
            attribute = AddAttribute(attributes, "UserName");
            attribute.InitialValue = string.Empty;
            attribute.IsPersistent = false;
            attribute.Accessibility = Accessibility.READONLY;
            attribute.Type = typeof(string);
            attribute = AddAttribute(attributes, "UserId");
            attribute.InitialValue = (long)0;
            attribute.IsPersistent = false;
            attribute.Accessibility = Accessibility.READONLY;
            attribute.Type = typeof(long);

            attribute = AddAttribute(attributes, "DomainName");
            attribute.InitialValue = string.Empty;
            attribute.IsPersistent = false;
            attribute.Accessibility = Accessibility.READONLY;
            attribute.Type = typeof(string);

            attribute = AddAttribute(attributes, "ClienteleName");
            attribute.InitialValue = string.Empty;
            attribute.IsPersistent = false;
            attribute.Accessibility = Accessibility.READONLY;
            attribute.Type = typeof(string);

            attribute = AddModelItemAttribute(attributes, "DataDictionary", typeof(IDataDictionary), false);
            attribute.InitialValue = null;
            attribute.IsPersistent = false;
            attribute.Accessibility = Accessibility.READONLY;

            AddGenericModelItemCollectionAttribute(attributes, "ExternalDataDictionaries", typeof(IExternalDatabaseDataDictionary),
                PersistenceMode.NEVER, ModelItemCollectionKeyMode.GUID);


            attribute = AddAttribute(attributes, "UserManagement");
            attribute.InitialValue = null;
            attribute.IsPersistent = false;
            attribute.Accessibility = Accessibility.READONLY;
            attribute.Type = typeof(AlraVia.Customization.Model.UserManagement.WS.UserManagement);


            attribute = AddAttribute(attributes, "AccessToken");
            attribute.InitialValue = null;
            attribute.IsPersistent = false;
            attribute.Accessibility = Accessibility.READONLY;
            attribute.Type = typeof(string);

            AddGenericModelItemCollectionAttribute(attributes, "Projects", typeof(IProject),
              PersistenceMode.NEVER, ModelItemCollectionKeyMode.GUID, false, false, true);


            AddGenericModelItemCollectionAttribute(attributes, "AuditTrailEntries", typeof(IAuditTrailEntry),
                PersistenceMode.NEVER, ModelItemCollectionKeyMode.OBJECT_ID);

            attribute = AddAttribute(attributes, "GenericEntityCollections");
            attribute.InitialValue = new Dictionary<string, IModelItemCollection<IEntity>>();
            attribute.IsPersistent = true;
            attribute.Accessibility = Accessibility.READWRITE;
            attribute.Type = typeof(IDictionary<string, IModelItemCollection<IEntity>>);

            FillExceptionMessageMap();

            // set to current object
            theModel = this;

        }
        #endregion ----------------------------------------------------- Constructor and Init()



        #region Public Methods

        /// <summary>
        /// Returns the server name of the object of type CustomizationModel.
        /// </summary>
        public string ServerName
        {
            get { return GetAttributeValue("ServerName") as string; }
        }

        /// <summary>
        /// Returns the server port number of the object of type CustomizationModel.
        /// </summary>
        public long PortNumber
        {
            get { return (long)GetAttributeValue("PortNumber"); }
        }

        /// <summary>
        /// Returns the information, whether a secure connection is used of the object of type CustomizationModel.
        /// </summary>
        public bool UseHttps
        {
            get { return (bool)GetAttributeValue("UseHttps"); }
        }

        /// <summary>
        /// Returns the user name of the object of type CustomizationModel.
        /// </summary>
        public string UserName
        {
            get { return GetAttributeValue("UserName") as string; }
        }

        /// <summary>
        /// Returns the user id of the object of type CustomizationModel.
        /// </summary>
        public long UserId
        {
            get { return (long)GetAttributeValue("UserId"); }
        }

        /// <summary>
        /// Returns the domain name of the object of type CustomizationModel.
        /// </summary>
        public string DomainName
        {
            get { return GetAttributeValue("DomainName") as string; }

        }

        /// <summary>
        /// Returns the clientele name of the object of type CustomizationModel.
        /// </summary>
        public string ClienteleName
        {
            get { return GetAttributeValue("ClienteleName") as string; }

        }

        /// <summary>
        /// Saves the model (including the customization data within the archive) 
        /// on the server into the customizing library within the archive. 
        /// The customizing data within the archive is replaced with the new saved customizing data.
        /// All changes made to the meta-information such as data dictionaries or access control lists during the update process
        /// will be understood as an indirectly modification of the Customization Library.
        /// </summary>
        public void Save() {

            // Marks the save as running internally, so that OnProcessBeforeSave called from here
            // does not set onBeforeAndAfterSaveCalledExternally; it is reset only at the end, so
            // an exception thrown below leaves it true.
            isInSave = true;

            bool saveSucceeded = false;
            CafeException reloadException = null;

            // When a caller already ran ProcessBeforeSave itself, the before/after hooks are
            // skipped here so they do not run twice around one commit.
            if (!onBeforeAndAfterSaveCalledExternally) {
                ProcessBeforeSave(false);
            }

            // The customization context writes its pending state into the caches before they are
            // collected, so its changes go into the same commit batch.
            if (CustomizationContextInternal != null) {
                CustomizationContextInternal.Write();
            }

            WSEntity[] wsEntities;
            byte[][] wsContentArray;
            IList<string> identifiersToDelete;
            IList<string> entityIdentifiersToDelete;
            IList<string> entityTyeIdentifiersToDelete;
            IList<WSEntityType> wsSourceEntityTypes;
            // Returns false when no cached entity produced a commit object; then the server round
            // trip and reload are skipped, but audit entries are still cleared and the after-save
            // hook still runs.
            if (PrepareWSEntitiesForCommit(out wsEntities, out wsContentArray, out identifiersToDelete,
                out entityIdentifiersToDelete, out entityTyeIdentifiersToDelete, out wsSourceEntityTypes)) {
                WSDmsClient wsDmsClient = SourceObject as WSDmsClient;
                WSIdentifier[] wsIdentifiersCommitted = null;
                try {

                    OTAuthentication wsAuth = wsDmsClient.CreateOTAuthentication();

                    // All collected entities and their content blobs go to the server in one call,
                    // so either the whole batch is accepted or none of it is.
                    wsIdentifiersCommitted = wsDmsClient.Commit(ref wsAuth, wsEntities, wsContentArray);
                    saveSucceeded = true;

                } catch (Exception exception) {

                    // cleanup
                    foreach (WSEntity cwsEntity in editContext.generalEntitiesCache.Values) {
                        // Drops the per-entity update copies built for this commit, so a later
                        // Save rebuilds them from the current model state instead of reusing a
                        // rejected batch.
                        cwsEntity.wsEntityForUpdate = null;
                    }
                    foreach (WSEntity cwsEntity in editContext.WSTypesCache.Values) {
                        cwsEntity.wsEntityForUpdate = null;
                    }

                    String message = DorraTecWS.GetString("CustomizationMode.ErrorText.SaveFailed");

                    // After this throw isInSave stays true and ProcessAfterSave is not called for
                    // the failed commit.
                    throw CreateExceptionForUI(message, exception, true);
                }

                // Told only after the server accepted the commit; on failure the exception above
                // skips this call.
                if (CustomizationContextInternal != null) {
                    CustomizationContextInternal.CommitSucceeded();
                }

                // Cache removals happen only after a successful commit, so a failed commit keeps
                // deleted types in the cache and they can be sent again.
                foreach (String typeIdentifier in identifiersToDelete) {
                    editContext.WSTypesCache.Remove(typeIdentifier);
                }

                foreach (String entityIdentifier in entityIdentifiersToDelete) {
                    editContext.RemoveEntityFromCache(entityIdentifier);
                }

                // A deleted entity type also drops its whole loaded entity collection, because
                // those entities can no longer be typed against it.
                foreach (String entityTypeIdentifier in entityTyeIdentifiersToDelete) {
                    UnloadEntityCollection(entityTypeIdentifier);
                }

                // The reload set holds every committed identifier plus the source entity types of
                // changed relation types, since a relation change also alters its source type on
                // the server.
                WSIdentifier[] wsIdentifiersToReload = BuildWSIdentifiersToReload(wsIdentifiersCommitted, wsSourceEntityTypes);

                if (0 < wsIdentifiersToReload.Length) {

                    WSEntity[] wsEntitiesAfterCommit = null;
                    try {
                        OTAuthentication wsAuth = wsDmsClient.CreateOTAuthentication();
                        // The committed entities are fetched again so the caches hold the server
                        // state, for example ids and values the server assigned.
                        wsEntitiesAfterCommit = wsDmsClient.GetEntities(ref wsAuth, wsIdentifiersToReload);
                    } catch (Exception exception) {

                        String message = DorraTecWS.GetString("CustomizationMode.ErrorText.ReloadFailed");

                        // The commit already succeeded, so the after-save work still runs and the
                        // reload error is reported at the end of Save.
                        reloadException = CreateExceptionForUI(message, exception, true);
                    }

                    if (wsEntitiesAfterCommit != null) {
                        for (int index = 0; index < wsEntitiesAfterCommit.Length; index++) {

                            WSEntity wsEntityAfterCommit = wsEntitiesAfterCommit[index];
                            if (wsEntityAfterCommit != null) {
                                wsEntityAfterCommit.FillWSPropertiesMap();

                                WSEntity oldCachedWSEntity = null;


                                // The fresh server entity replaces the cached one but takes over
                                // its model item, so model objects that hold the item stay bound
                                // to the new data.
                                if (editContext.WSTypesCache.TryGetValue(wsEntityAfterCommit.identifier, out oldCachedWSEntity)) {
                                    WSAbstractModelItem modelItem = oldCachedWSEntity.modelItem as WSAbstractModelItem;
                                    editContext.WSTypesCache[wsEntityAfterCommit.identifier] = wsEntityAfterCommit;
                                    wsEntityAfterCommit.modelItem = modelItem;

                                } else if (editContext.generalEntitiesCache.TryGetValue(wsEntityAfterCommit.identifier, out oldCachedWSEntity)) {
                                    WSAbstractModelItem modelItem = oldCachedWSEntity.modelItem as WSAbstractModelItem;
                                    editContext.generalEntitiesCache[wsEntityAfterCommit.identifier] = wsEntityAfterCommit;
                                    wsEntityAfterCommit.modelItem = modelItem;
                                }

                            }
                        }
                    }
                }

                // Runs even when the reload set was empty, so the special caches always follow the
                // removals above.
                editContext.UpdateSpecialEntitiesCache();
            }

            // Audit entries are removed from the cache and cleared whether or not anything was
            // committed, so each Save starts a new audit batch with the counter at its start
            // value.
            foreach (AuditTrailEntry auditTrailEntry in AuditTrailEntries) {
                editContext.RemoveEntityFromCache(auditTrailEntry.Identifier);
            }

            AuditTrailEntries.Clear();
            AuditTrailEntry.ResetCounter();

            if (!onBeforeAndAfterSaveCalledExternally) {
                // saveSucceeded is still false here when nothing needed committing, so the
                // after-save hooks see a save without commit as not succeeded.
                ProcessAfterSave(saveSucceeded);
            }

            isInSave = false;

            if (reloadException != null) {
                throw reloadException;
            }

        }


        /// <summary>
        /// Logs on to the specified server with the specified user information, 
        /// reads and builds the customizing meta information and the projects.
        /// </summary>
        /// <param name="longServerName">
        /// string denoting the clientele, protocol and port
        /// </param>
        /// <param name="domainName">
        /// string denoting the domain name
        /// </param>
        /// <param name="userName">
        /// string denoting the user name
        /// </param>
        /// <param name="password">
        /// The password
        /// </param>
        /// <version>2008-07-03</version>
        public bool Login(string longServerName, string domainName,
            string userName, string password) {

            bool connected = true;


            try {

                // The long server name carries protocol, host and port together; the parser splits
                // it for the two sign-ins below.
                LongServerNameParser parser = new LongServerNameParser(longServerName);

                // This call also sets SourceObject to a new client for the context server and
                // marks the model connected, before any credentials are checked.
                UserManagementServerInfo userManagementServerInfo = GetUserManagementServerInfoFromContextServer(parser.ServerName, parser.PortNumber, parser.ProtocolName);

                // The user directory sign-in must come first: LoginToContextServer looks up the
                // user id and the required principals through the UserManagement attribute it
                // sets.
                LoginToUserManagementServer(
                    userManagementServerInfo.userManagementServerURL,
                    userManagementServerInfo.clienteleName,
                    domainName, userName, password);


                LoginToContextServer(
                    parser.ServerName, parser.PortNumber, parser.ProtocolName,
                    domainName, userName, password);


            } catch (Exception e) {
                //catch the login errors and give them back
                CafeLog.WriteMessage(LogType.LOG_ERROR, "Login failed. The login parameters may be invalid. Message: " + e.Message);
                // Any failure in the three steps only logs and returns false; whatever earlier
                // steps already set, such as SourceObject and the UserManagement attribute, stays
                // in place.
                connected = false;
            }

            return connected;
        }


        /// <summary>
        /// Extracts the user management server info from the context server
        /// </summary>
        /// <param name="serverName">
        /// The host name of the context server
        /// </param>
        /// <param name="portNumber">
        /// The port number of the context server
        /// </param>
        /// <param name="protocolName">
        /// The protocol name of the context server
        /// </param>
        /// <returns>
        /// a data structure with login info for the user management server
        /// </returns>
        /// <version>2008-07-03</version>
        public UserManagementServerInfo GetUserManagementServerInfoFromContextServer(
          string serverName, int portNumber, string protocolName) {

            UserManagementServerInfo userManagementServerInfo = null;

            userManagementServerInfo = new UserManagementServerInfo();

            // Find out clientele name from DMS
            string serverUrl = protocolName + "://" + serverName + ":" + portNumber + "/archive/ws/DmsService";

            WSDmsClient wsDmsClient = new WSDmsClient("WSDmsPort", serverUrl);

            SourceObject = wsDmsClient;
            Connected = true;

            OTAuthentication wsAuth = wsDmsClient.CreateOTAuthentication();

            WSServerInfo serverInfo = wsDmsClient.GetServerInfo(ref wsAuth);

            WSProperty wsProperty;

            // A missing key in the properties map makes the lookup fail rather than yield null; a
            // property that is not a simple property makes the next line throw.
            wsProperty = serverInfo.WSPropertiesMap["USER_MGMT_URL"] as WSSimpleProperty;

            userManagementServerInfo.userManagementServerURL = (wsProperty as WSSimpleProperty).value;

            wsProperty = serverInfo.WSPropertiesMap["CLIENTELE"] as WSSimpleProperty;

            userManagementServerInfo.clienteleName = (wsProperty as WSSimpleProperty).value;

            // Only an empty string is replaced; a null value is passed on unchanged.
            if (userManagementServerInfo.clienteleName == "") {
                userManagementServerInfo.clienteleName = "defaultclientele";
            }

            return userManagementServerInfo;

        }


        /// <summary>
        /// Logs on to the User Management Web Service with the given parameters.
        /// </summary>
        /// <param name="url">
        /// The User Management Web Service URL
        /// </param>
        /// <param name="clienteleName">
        /// The name of the clientele used to login to the User Management Web Service
        /// </param>
        /// <param name="domainName">
        /// The domain name of the user used to login to the User Management Web Service
        /// </param>
        /// <param name="userName">
        /// The user name or email of the user used to login to the User Management Web Service
        /// </param>
        /// <param name="password">
        /// The password of the user used to login to the User Management Web Service
        /// </param>
        /// <returns>
        /// The access token provided by the serve on successful login
        /// </returns>
        /// <version>2008-07-03</version>
        public string LoginToUserManagementServer(string url, string clienteleName,
      string domainName, string userName, string password) {
            AlraVia.Customization.UserManagement.UserManagementDirectory directory =
              AlraVia.Customization.UserManagement.UserManagementService.Login(clienteleName, domainName, userName, password, url);

            IUserManagement userManagement = new AlraVia.Customization.Model.UserManagement.WS.UserManagement(directory);

            // The directory is wrapped as the UserManagement attribute; UserManagementDirectory
            // later unwraps it through SourceObject, and UserInfo and the principal lookups depend
            // on it.
            SetAttributeValue("UserManagement", userManagement);
            SetAttributeValue("ClienteleName", clienteleName);
            SetAttributeValue("DomainName", domainName);
            SetAttributeValue("UserName", userName);
            SetAttributeValue("AccessToken", directory.AccessToken);

            return directory.AccessToken;

        }


        /// <summary>
        /// Logs on to the given context server.
        /// </summary>
        /// <param name="serverName">
        /// The context server host name
        /// </param>
        /// <param name="portNumber">
        /// The context server port
        /// </param>
        /// <param name="domainName">
        /// The domain name of the user
        /// </param>
        /// <param name="userName">
        /// The user name or email
        /// </param>
        /// <param name="password">
        /// The password of the user
        /// </param>
        /// <returns>
        /// True if logon was successful, False otherwise
        /// </returns>
        /// <version>2008-07-25</version>
        public bool LoginToContextServer(string serverName, int portNumber, string protocolName,
          string domainName, string userName, string password) {

            // Any protocol starting with "https", compared in lower case, turns on the secure
            // flag; a null protocol means plain HTTP.
            bool useHttps = false;
            if (protocolName != null) {
                String lowerCaseProtocolName = protocolName.ToLower();
                useHttps = lowerCaseProtocolName.StartsWith("https");
            }

            SetAttributeValue("ServerName", serverName);
            SetAttributeValue("PortNumber", (long)portNumber);
            SetAttributeValue("UseHttps", useHttps);
            SetAttributeValue("UserName", userName);
            SetAttributeValue("DomainName", domainName);

            WSDmsClient wsDmsClient = SourceObject as WSDmsClient;
            // A new edit context replaces any earlier one on every sign-in, so caches from an
            // earlier session are not reused.
            editContext = new EditContext(wsDmsClient);
            editContext.ProgressFeedback += new ModelItemProgressFeedbackHandler(OnProgressFeedback);

            // Read and build the customizing data dictionary
            AlraVia.Customization.Model.DataDict.WS.DataDictionary dataDictionary = new AlraVia.Customization.Model.DataDict.WS.DataDictionary(this);
            // The data dictionary reads the server types through the client created in
            // GetUserManagementServerInfoFromContextServer; that call must have run first or
            // SourceObject is not a client here.
            dataDictionary.Init(wsDmsClient, password);

            SetAttributeValue("DataDictionary", dataDictionary);

            // From here SourceObject is the data dictionary's source, not the client, and
            // Connected reflects only whether that source exists.
            SourceObject = dataDictionary.SourceObject;
            Connected = dataDictionary.SourceObject != null;


            //
            // Set UserId
            //
            UserManagementDirectory wsDirectory = UserManagementDirectory;
            // The user is looked up in the directory's default domain, not in the domain given at
            // sign-in; when not found, UserId keeps its previous value.
            Principal user = wsDirectory.CheckUser(wsDirectory.DefaultDomain, userName);
            if (user != null) {
                SetAttributeValue("UserId", user.Id);
            }


            //
            // Create Customization Context Service
            //

            CustomizationServiceFactory factory = CustomizationServiceFactory.getInstance();
            customizationContextInternal = factory.CreateCustomizationContext(this);

            // System type checks run only when the model was built with checkSystemTypes; the
            // default constructor turns them off.
            if (checkSystemTypes) {

                //
                // Check consistency of TCPModel (meta data)
                // 
                ICustomizationConfiguratorInternal configurator = factory.CreateCustomizationConfigurator(CustomizationContextInternal);
                if (!configurator.SystemTypesUpToDate) {
                    OnProgressFeedback(this, DorraTecWS.GetString("CustomizationModel.ProgressFeedback.CheckConfiguration"), 0);
                    IDictionary<String, IPrincipal> requiredPricipalsMap = RequiredPrincipalsMap;
                    // All required users and groups must exist before the configuration is
                    // checked; the first missing one aborts sign-in with an exception.
                    foreach (KeyValuePair<String, IPrincipal> pair in requiredPricipalsMap) {
                        if (pair.Value == null) throw new CafeException("The user or user group '" + pair.Key + "' could not be found on the user management server. If you are using a previous version of the context server, please upgrade this server before starting the TCP Modeler.");
                    }
                    configurator.CheckConfiguration(requiredPricipalsMap);


                    //Missing Types detected: 
                    //The TCP model will now try to automatically fix these missing types.
                    //Would you like to continue the current task or cancel it?"
                    ModelEventArgs args = new ModelEventArgs();

                    bool continueConfig = false;
                    // With no handler attached, continueConfig stays false, so missing types are
                    // only reported and never imported.
                    if (MissingTypesDetected != null) {
                        MissingTypesDetected(this, args);
                        continueConfig = DialogResult.Yes == args.Result;
                    }

                    if (continueConfig) {
                        OnProgressFeedback(this, DorraTecWS.GetString("CustomizationModel.ProgressFeedback.ImportConfiguration"), 0);

                        //
                        // Missing system types will now be imported (create or replace)
                        //
                        if (!configurator.ImportConfiguration(requiredPricipalsMap)) {
                            // A failed import is only reported through the event; the save below
                            // still runs.
                            if (MissingTypesUpdateFailed != null) MissingTypesUpdateFailed(this, args);
                        }

                        //immediately save the configuration
                        Save();
                    }
                }
            }

            // External dictionaries load before projects, since this sets the external entity
            // types on the customization context that projects are built through.
            LoadExternalDataDictionaries();

            OnProgressFeedback(this, DorraTecWS.GetString("CustomizationModel.ProgressFeedback.FillProjectList"), 0);

            LoadProjects(initialProjectDisplayIdentifiers);

            CafeLog.WriteMessage(LogType.LOG_DEBUG, "Loading and building data dictionaries and projects completed.");

            // The model is marked consistent even when Connected is false; the return value is the
            // only sign of that.
            State = ModelItemState.CONSISTENT;

            return Connected;
        }


        /// <summary>
        /// Logout from CustomizationModel.
        /// </summary>
        public void Logout() {

            // Each sign-out is tried separately and its errors are swallowed, so a failed server
            // sign-out never prevents the directory sign-out or clearing the token.
            try {

                WSDmsClient wsDmsClient = SourceObject as WSDmsClient;
                if (wsDmsClient != null) {
                    OTAuthentication wsAuth = wsDmsClient.CreateOTAuthentication();
                    wsDmsClient.Logoff(ref wsAuth);
                }
            } catch (Exception) {
            }

            try {
                if (UserManagementService.CurrentDirectory != null) {
                    UserManagementService.Logout();
                }
            } catch (Exception) {
            }

            SetAttributeValue("AccessToken", null);
            SetAttributeValue("UserManagement", null);
        }


        /// <summary>
        /// This property refers to the object of type CustomizationModel.
        /// </summary>
        public string AccessToken
        {
            get { return GetAttributeValue("AccessToken") as string; }
        }


        /// <summary>
        /// This property refers to the object of type CustomizationModel.
        /// </summary>
        public IUserInfo UserInfo
        {
            get {

                // Cached after the first non-null result; if it is read before sign-in it stays
                // null and is tried again on the next read.
                if (userInfo == null) {
                    UserManagementDirectory directory = UserManagementDirectory;
                    if (directory != null) {
                        userInfo = directory.UserInfo;
                    }
                }

                return userInfo;
            }
        }

        /// <summary>
        /// This property refers to the object of type CustomizationModel.
        /// </summary>
        public IUserManagement UserManagement
        {
            get { return GetAttributeValue("UserManagement") as IUserManagement; }
        }


        /// <summary>
        /// This property refers to the object of type CustomizationModel.
        /// </summary>
        public IEditContext EditContext
        {
            get { return editContext; }
        }

        /// <summary>
        /// This property refers to the object of type CustomizationModel.
        /// </summary>
        public IDataDictionary DataDictionary
        {
            get { return GetAttributeValue("DataDictionary") as IDataDictionary; }
        }


        /// <summary>
        /// This property refers to the object of type CustomizationModel.
        /// </summary>
        public IModelItemCollection<IExternalDatabaseDataDictionary> ExternalDataDictionaries
        {
            get { return GetAttributeValue("ExternalDataDictionaries") as IModelItemCollection<IExternalDatabaseDataDictionary>; }
        }

        /// <summary>
        /// Create a new external data dictionary
        /// </summary>
        /// <returns>Returns null, if the data dictionary could not be created</returns>
        public IDataDictionary CreateExternalDataDictionary(String identifier) {
            ExternalDatabaseDataDictionary ddo = new ExternalDatabaseDataDictionary(identifier);
            // A fresh GUID as hash key keeps each new dictionary distinct in equality comparisons
            // before the server gives it an identifier.
            ddo.HashKey = Guid.NewGuid().ToString();

            ExternalRepository repo = new ExternalRepository();

            // newly create repository
            repo.Identifier = Guid.NewGuid().ToString();
            repo.Provider = "Hibernate";
            ddo.Provider = repo.Provider;

            // Each new dictionary gets its own repository, referenced by the repository's GUID
            // identifier.
            ddo.ExternalDDO.ExternalRepositories.Add(repo);


            ExternalDataDictionary externalDataDictionary = new ExternalDataDictionary();
            externalDataDictionary.Repository = repo.Identifier;
            ExternalConnectionParameter dialect = new ExternalConnectionParameter();
            dialect.Name = "dialect";
            dialect.Value = "SQLServer"; //no reasonable defaults, but necessary for configurator to work initially

            repo.ExternalConnectionParameters.Add(dialect);


            ddo.ExternalDDO.ExternalDataDictionaries.Add(externalDataDictionary);

            // The dictionary starts with the default ACL of its entity type.
            ddo.ACL = ddo.EntityType.CreateAclFromDefaultAcl();

            return ddo;
        }

        /// <summary>
        /// Creates a new external data dictionary from an xml document
        /// </summary>
        /// <returns>Returns null, if the data dictionary could not be created</returns>
        public IDataDictionary CreateExternalDataDictionary(XmlDocument xmlDocument) {
            ExternalDatabaseDataDictionary ddo = new ExternalDatabaseDataDictionary(xmlDocument);
            ddo.ACL = ddo.EntityType.CreateAclFromDefaultAcl();
            return ddo;
        }


        /// <summary>
        /// This property refers to the object of type CustomizationModel.
        /// </summary>
        public IModelItemCollection<IProject> Projects
        {
            get { return GetAttributeValue("Projects") as IModelItemCollection<IProject>; }
        }


        /// <summary>
        /// This method returns a reference to the project opened with the given display identifier in the model.
        /// </summary>
        /// <param name="displayIdentifier">
        /// A string containing the project's display identifier.
        /// </param>
        /// <returns>
        /// A reference to the project object attached within the model, if exists
        /// or null, if not found within the model.
        /// </returns>
        public IProject GetProjectByDisplayIdentifier(string displayIdentifier) {

            IProject project = null;

            foreach (IProject currentProject in Projects) {
                if (currentProject.DisplayIdentifier == displayIdentifier) {
                    project = currentProject;
                    break;
                }
            }

            return project;
        }


        /// <summary>
        /// Create a reference to a the project on the server (will be created later on Save())
        /// </summary>
        public IProject CreateProject(string displayIdentifier,
            ProjectType projectType, string archiveId) {

            IProject newProject = null;

            newProject = new AlraVia.Customization.Model.Project.WS.Project(displayIdentifier, projectType);

            // Copy ACL
            IEntityType etDmsProject = DataDict.GetTypeByIdentifier("nordaza.Customization:Project")
                as IEntityType;

            // The project type's default ACL is used twice: converted into admin rights here and
            // copied unchanged as the project ACL below.
            IACL acl = etDmsProject.DefaultACL;

            AlraVia.Customization.Model.Project.WS.AdminACL adminACL = new AlraVia.Customization.Model.Project.WS.AdminACL();

            foreach (IACE aceProject in acl.Aces) {

                long principalId = aceProject.UserOrGroupId;
                // Each entry's right is mapped into customization rights and then into access
                // rights, keeping the same principal.
                AccessRights accessRights = AlraVia.Customization.Model.Project.WS.AdminACE.ToAccessRights(
                    AlraVia.Customization.Model.Project.AccessRightsInternal.AccessRightToCustomizationRights(
                        aceProject.AccessRight));

                IACE adminAce = new AlraVia.Customization.Model.Project.WS.AdminACE(
                            principalId, accessRights);
                adminACL.Aces.Add(adminAce);
            }

            newProject.AdminRightsACL = adminACL;


            // Init ACE
            newProject.ACL = acl.Copy() as IACL;

            // Archive Id
            newProject.ArchiveId = archiveId;

            return newProject;
        }


        /// <summary>
        /// This method loads the project with the given display identifier, if a project with this display identifier exists.
        /// </summary>
        /// <param name="displayIdentifier">
        /// A string containing a string containing the project's display identifier.
        /// </param>
        /// <returns>
        /// A reference to the project object attached within the model.
        /// </returns>
        public IProject OpenProject(string displayIdentifier) {
            IProject project = null;

            string projectIdentifier = null;
            // The project list is searched by the name property; when two projects share a name,
            // only the first one found is opened.
            IDictionary<string, WSEntity> wsProjectsMap = editContext.GetWSProjects(true, true);
            if (wsProjectsMap != null) {
                foreach (KeyValuePair<string, WSEntity> pair in wsProjectsMap) {
                    WSEntity wsEntity = pair.Value;
                    if (wsEntity != null) {
                        if (displayIdentifier == wsEntity.GetStringPropertyValue("nordaza.Customization:ProjectName")) {
                            projectIdentifier = wsEntity.identifier;
                            break;
                        }
                    }
                }
            }

            WSEntity wsProject = null;

            // With no match, the method returns null instead of throwing; the exception below is
            // only for a match the server cannot return.
            if (!String.IsNullOrEmpty(projectIdentifier)) {
                wsProject = editContext.GetWSEntity("nordaza.Customization:Project", projectIdentifier, false, true);
                if (wsProject != null) {
                    // The freshly fetched entity replaces the listed one in the project map and
                    // the general cache, so both point to the same object.
                    wsProjectsMap[projectIdentifier] = wsProject;
                    editContext.generalEntitiesCache[projectIdentifier] = wsProject;
                } else {
                    String message = DorraTecWS.FormatString("CustomizationModel.ErrorText.ProjectToOpenNotFound", displayIdentifier);
                    throw new ModelException(message);
                }

            }

            if (wsProject != null) {
                project = OpenProject(wsProject);
            }

            return project;
        }


        /// <summary>
        /// This method closes the given Project.
        /// </summary>
        /// <param name="project">
        /// A reference to a Project object.
        /// </param>
        /// <remarks>
        /// This method triggers the same actions on the objects attached within the Project as the 
        /// delete method. Additionally the Project becomes detached from the containing model.
        /// </remarks>
        public void CloseProject(IProject project) {

            // Unattached the Project from the containing model
            AlraVia.Customization.Model.Project.WS.Project workspaceProject = project as AlraVia.Customization.Model.Project.WS.Project;
            // Display identifier and identifier are read before the project is cleaned up, because
            // they are still needed after CleanUp.
            String projectDisplayIdentifier = project.DisplayIdentifier;
            String projectIdentifier = project.Identifier;

            IProjectInternal projectInternal = workspaceProject.ProjectInternal;
            WSEntity wsProject = workspaceProject.WSObject as WSEntity;

            // Remove followed by OnRemoved lets listeners of the collection react to the removal.
            Projects.Remove(project);
            Projects.OnRemoved(project);

            if (projectInternal != null) {

                //
                //Delete project
                //
                projectInternal.Unload();

                workspaceProject.ProjectInternal = null;
            }

            project.CleanUp();
            editContext.RemoveWSProjectEntitiesFromCache(projectIdentifier);

            // Unmark drops any pending mark on the server entity, so closing a project does not
            // commit its changes.
            if (wsProject != null) {
                wsProject.modelItem = null;
                wsProject.Unmark();
            }

            workspaceProject.WSObject = null;


            // Matching audit entries are gathered in a separate collection first, because removing
            // them while iterating AuditTrailEntries would change the collection being enumerated.
            IModelItemCollection<IAuditTrailEntry> toDelete = new ModelItemCollection<IAuditTrailEntry>(ModelItemCollectionKeyMode.GUID, true);

            foreach (IAuditTrailEntry auditTrailEntry in AuditTrailEntries) {
                // Audit entries point to a project by its display identifier, not by its server
                // identifier.
                if (auditTrailEntry.ObjectId == projectDisplayIdentifier) {
                    toDelete.Add(auditTrailEntry);
                }
            }

            foreach (IAuditTrailEntry auditTrailEntry in toDelete) {
                AuditTrailEntries.Remove(auditTrailEntry);
            }
        }

        /// <summary>
        /// Gets a flat list of display indentifiers of open and closed projects
        /// </summary>
        public IList<String> OpenAndClosedProjectDisplayIdentifiers
        {
            get {
                IList<String> result = new List<String>();
                IDictionary<String, WSEntity> existingProjectEntities = new Dictionary<String, WSEntity>();

                foreach (AbstractModelItem abstractModelItem in Projects) {
                    if (abstractModelItem.DisplayIdentifier != null) {
                        // Keyed by display name, so an open project and its server entry with the
                        // same name are listed only once.
                        existingProjectEntities[abstractModelItem.DisplayIdentifier] = (abstractModelItem.SourceObject as WSEntity);
                    }
                }


                IDictionary<string, WSEntity> wsProjectsMap = editContext.GetWSProjects(true, true);
                if (wsProjectsMap != null) {
                    foreach (WSEntity wsEntity in wsProjectsMap.Values) {
                        // This is called before the null check on the next line, so a null value
                        // in the map throws here.
                        wsEntity.FillWSPropertiesMap();

                        // Projects marked for delete but not yet committed are left out of the
                        // list.
                        if (wsEntity != null && !wsEntity.MarkedForDelete) {
                            WSProperty wsProperty;

                            if (wsEntity.WSPropertiesMap.TryGetValue("nordaza.Customization:ProjectName", out wsProperty)) {
                                WSSimpleProperty wsSimpleProperty = wsProperty as WSSimpleProperty;
                                if (wsSimpleProperty != null) {
                                    if (wsSimpleProperty.value != null) {
                                        existingProjectEntities[wsSimpleProperty.value] = wsEntity;
                                    }
                                }
                            }
                        }
                    }
                }


                foreach (String projectDisplayIdentifier in existingProjectEntities.Keys) {
                    result.Add(projectDisplayIdentifier);
                }
                return result;
            }
        }

        /// <summary>
        /// This method fills the attribute Projects.
        /// It loads all recent projects from the customization server.
        /// </summary>
        public virtual void LoadOpenProjects() {

            Hashtable errorTable = new Hashtable();

            int projectNumber = 0;
            string currentProjectDisplayIdentifier = string.Empty;

            foreach (AlraVia.Customization.Model.Project.IProject currentProject in Projects) {

                try {

                    // The counter goes up before Load, so an error message gives the 1-based
                    // position of the failing project.
                    projectNumber++;

                    currentProjectDisplayIdentifier = string.Empty;
                    currentProjectDisplayIdentifier = currentProject.DisplayIdentifier;

                    if (!currentProject.Loaded) {

                        String statusText = DorraTecWS.FormatString("CustomizationModel.ProgressFeedback.LoadingProject",
                            projectNumber, Projects.Count, currentProject.DisplayIdentifier);

                        OnProgressFeedback(this, statusText, 0);

                        currentProject.Load();
                    }

                } catch (Exception e) {

                    //
                    // Catch exception for each project, such that you can procceed building the rest of the model.
                    // 

                    if (currentProjectDisplayIdentifier.Equals(string.Empty)) {
                        // Hashtable.Add throws on a duplicate key, so two failing projects with
                        // the same display name make this catch throw.
                        errorTable.Add("Project number " + projectNumber.ToString(), new object[] { projectNumber, currentProject, e });
                    } else {
                        errorTable.Add(currentProjectDisplayIdentifier, new object[] { projectNumber, currentProject, e });
                    }
                }
            }

            if (errorTable.Count > 0) {

                // Example: three failed projects give the plural text with "3"; exactly one
                // failure uses the singular text.
                string message = DorraTecWS.FormatString("CustomizationModel.LoadAllProjects.Error.Plural", errorTable.Count.ToString());
                if (errorTable.Count == 1) {
                    message = DorraTecWS.FormatString("CustomizationModel.LoadAllProjects.Error");
                }

                string footer = message;

                foreach (DictionaryEntry entry in errorTable) {

                    string displayIdentifier = (string)entry.Key;
                    object[] objects = (object[])entry.Value;
                    int projectNumberValue = (int)objects[0];
                    object failedProject = objects[1];
                    Exception ex = objects[2] as Exception;


                    message = message + "\r\n  " + displayIdentifier;

                    footer = footer + "\r\n\r\n";
                    footer = footer + "Project " + displayIdentifier + " could not be fetched!\r\nError:\r\n";
                    footer = footer + ex.Message;
                }

                // The short message lists only the failed names; the full errors go into the inner
                // exception, and only the outer one is sent to the UI.
                ModelException error = new ModelException(footer);
                ModelException e = new ModelException(message, error, CafeExceptionOptions.SEND_TO_UI);

                throw e;
            }
        }

        /// <summary>
        /// This property refers to the object of type CustomizationModel.
        /// </summary>
        public IModelItemCollection<IAuditTrailEntry> AuditTrailEntries
        {
            get { return GetAttributeValue("AuditTrailEntries") as IModelItemCollection<IAuditTrailEntry>; }
        }


        /// <summary>
        /// Create a audit trail entry (will be created later on Save())
        /// </summary>
        public IAuditTrailEntry CreateAuditTrailEntry()
        {

            AuditTrailEntry newAuditTrailEntry = null;

            // Create unique hash key (needed for equality comparisons)
            Guid guid = Guid.NewGuid();
            // A new GUID as hash key keeps unsaved entries distinct from each other in equality
            // comparisons.
            string newHashKey = guid.ToString();
            newAuditTrailEntry = new AuditTrailEntry(newHashKey);

            // Identifier will be set on serverside
            newAuditTrailEntry.Identifier = System.Guid.NewGuid().ToString();

            CustomizationModel model = Model;
            UserManagementDirectory userManagementDirectory = model.UserManagementDirectory;

            // Every audit entry is owned by the built-in admin user of the internal domain, not by
            // the signed-in user; if that user is not found, principal is null and the next line
            // throws.
            Principal principal = userManagementDirectory.CheckUser("_internal", WellKnownPrincipals.DMSAdminName);

            newAuditTrailEntry.OwnerId = principal.Id;

            // Init ACE
            newAuditTrailEntry.ACL = newAuditTrailEntry.EntityType.CreateAclFromDefaultAcl();

            return newAuditTrailEntry;
        }


        /// <summary>
        /// Checks, if the current user can edit the customization data in terms of the audit requirements.
        /// Returns false, if the user has no right to create audit trail entry objects or to remove trigger entry objects.
        /// </summary>
        public bool UserHasCustomizeAuditRight
        {
            get {

                bool result = false;

                // Both the audit trail type and the trigger entry type must exist and grant create
                // rights; a missing type gives false.
                EntityType entityTypeOfAuditTrailEntry = DataDict.GetTypeByIdentifier("nordaza.biz.audit:RecordEvents") as EntityType;
                if (entityTypeOfAuditTrailEntry != null) {
                    result = entityTypeOfAuditTrailEntry.UserHasRight((AccessRights)AccessRightsInternal.CREATE_ABOVE);
                }

                if (result) {
                    EntityType entityTypeOfTriggerEntry = DataDict.GetTypeByIdentifier("nordaza.dms.filter:TriggerLineEntry") as EntityType;
                    if (entityTypeOfTriggerEntry != null) {
                        result = entityTypeOfTriggerEntry.UserHasRight((AccessRights)AccessRightsInternal.CREATE_ABOVE);
                    } else {
                        result = false;
                    }
                }


                return result;
            }
        }


        /// <summary>
        /// Returns the entity collection for the given type.
        /// </summary>
        /// <remarks>
        /// This method checks if an entity collection with the given is already known. 
        /// In this case the appropriate instance is returned, otherwise a new one is created.
        /// </remarks>
        public virtual IModelItemCollection<IEntity> GetEntityCollection(IEntityType entityType, bool enableContent, bool autoCreateAttributes, bool refetch, int fetchLimit) {
            IModelItemAttribute collectionAttribute = Attributes["GenericEntityCollections"];
            IDictionary<String, IModelItemCollection<IEntity>> collectionDictionary
              = collectionAttribute.Value as IDictionary<String, IModelItemCollection<IEntity>>;

            IModelItemCollection<IEntity> collection = null;
            // Collections are cached per entity type identifier in the GenericEntityCollections
            // attribute and reused until refetch is requested.
            collectionDictionary.TryGetValue(entityType.Identifier, out collection);

            if (collection == null || refetch) {

                if (refetch && collection != null) {
                    // Items are copied out before Clear so they can still be disconnected once the
                    // collection is empty.
                    IList<IModelItem> toBeRemoved = new List<IModelItem>();

                    foreach (IModelItem entity in collection) {
                        toBeRemoved.Add(entity);
                    }

                    collection.Clear();

                    foreach (IModelItem entity in toBeRemoved) {
                        // Project entities can not shared 
                        if (!(entity is IProject)) {
                            (collection.ParentItem as AbstractModelItem).DisconnectSubItem(entity, true);
                        }
                    }
                } else {
                    // A new collection is keyed by object id; a refetched one keeps its original
                    // settings.
                    collection = new ModelItemCollection<IEntity>(ModelItemCollectionKeyMode.OBJECT_ID, false);
                }


                // Connect entities to model
                collection.ParentItem = this;
                collection.Identifier = entityType.Identifier;

                foreach (WSEntity wsEntity in editContext.GetWSEntities(
                  entityType.Identifier, false, true, enableContent, autoCreateAttributes, refetch, fetchLimit)) {
                    // Entities without a model item are left out of the collection.
                    if (wsEntity.modelItem != null) {
                        collection.Add(wsEntity.modelItem);
                    }
                }

                collectionDictionary[entityType.Identifier] = collection;

                collection.State = ModelItemState.CONSISTENT;
            }

            return collection;
        }

        /// <summary>
        /// Unloads the entity collection for the given type
        /// </summary>
        /// <remarks>
        /// Unloads the entity collection from model and edit context cache
        /// </remarks>
        public void UnloadEntityCollection(String entityTypeIdentifier) {

            IModelItemAttribute collectionAttribute = Attributes["GenericEntityCollections"];
            IDictionary<String, IModelItemCollection<IEntity>> collectionDictionary
              = collectionAttribute.Value as IDictionary<String, IModelItemCollection<IEntity>>;


            // Drops both the model collection and its cached entities, so the next
            // GetEntityCollection call reads them from the server again.
            collectionDictionary.Remove(entityTypeIdentifier);
            editContext.RemoveEntitiesFromCache(entityTypeIdentifier);
        }


        /// <summary>
        /// Creates a new project entity
        /// </summary>
        /// <param name="entityType">
        /// The customizing data type of the entity. Note, that the type is always created above in the customizing hierarchy.
        /// </param>
        /// <param name="autoCreateAttributes">
        /// passed on to the new entity
        /// </param>
        /// <param name="componentDisplayName">
        /// The display name of the initial entity component. 
        /// </param>
        /// <param name="componentMimeType">
        /// The mime type of the initial entity component.
        /// </param>
        /// <param name="projectIdentifier">
        /// The identifier of the project, which contains the entity.
        /// </param>
        /// <returns>
        /// a reference to a new project entity
        /// </returns>
        public virtual IEntity CreateEntity(IEntityType entityType, bool autoCreateAttributes,
            String componentDisplayName, String componentMimeType, String projectIdentifier) {
            GenericEntity entity = new GenericEntity(entityType, autoCreateAttributes, componentDisplayName, componentMimeType);

            // Identifier will be set on serverside
            entity.Identifier = System.Guid.NewGuid().ToString();

            entity.ProjectIdentifier = projectIdentifier;

            return entity;
        }


        /// <summary>
        /// HideLegacyFeatures property which is set from the client option ClientParam.HideLegacyFeatures.
        /// </summary>
        public bool HideLegacyFeatures
        {
            get {
                // The option is read once per process and kept in a static field for all model
                // instances; a missing option gives false and is looked up again on the next read.
                if (!hideLegacyFeatures.HasValue) {
                    // get option value
                    IOption option = OptionManager.GetOption("ClientParam.HideLegacyFeatures");
                    if (option != null) {
                        // This cast throws when the option value is not a bool.
                        hideLegacyFeatures = (bool)option.Value;
                    }
                }

                if (!hideLegacyFeatures.HasValue) {
                    return false;
                }

                return hideLegacyFeatures.Value;
            }
        }

        /// <summary>
        /// Add an item as sub item to the item. This method is
        /// only used for transactiona purposes (e.g. commit actions)
        /// </summary>
        /// <param name="item"> </param>
        public override void ConnectDmsSubItem(IModelItem item) {
            // Connecting an item that is already connected does nothing, so repeated calls are
            // harmless.
            if (item.Connected) {
                return;
            }

            try {

                if (item is AlraVia.Customization.Model.Project.WS.Project) {
                    AlraVia.Customization.Model.Project.WS.Project p = item as AlraVia.Customization.Model.Project.WS.Project;
                    p.Connect(this);
                }

                if (item is IExternalDatabaseDataDictionary) {
                    ExternalDatabaseDataDictionary d = item as ExternalDatabaseDataDictionary;
                    d.Connect(this);
                }

                if (item is AuditTrailEntry) {
                    AuditTrailEntry entry = item as AuditTrailEntry;
                    entry.Connect(this);
                }


                if (item is GenericEntity) {
                    GenericEntity entity = item as GenericEntity;
                    entity.Connect(this);
                }


            } catch (Exception) {

                // If connecting fails, an audit entry is disconnected again so it is not left half
                // connected; the original exception is then rethrown.
                if (item is AuditTrailEntry) {
                    AuditTrailEntry entry = item as AuditTrailEntry;
                    entry.Disconnect(this);
                }

                throw;
            }
        }

        /// <summary>
        /// Remvoes an item as sub item from the item and triggers disconnect for all subitems of
        /// the item, such that every childs subscription can removed and other transactional preparations
        /// might have place. This method is 
        /// only used for transactiona purposes (e.g. commit actions)
        /// </summary>
        /// <param name="item"> </param>
        public override void DisconnectDmsSubItem(IModelItem item) {
            // Disconnecting an item that is not connected does nothing.
            if (!item.Connected) {
                return;
            }

            try {
                if (item is IProject) {
                    AlraVia.Customization.Model.Project.WS.Project p = item as AlraVia.Customization.Model.Project.WS.Project;
                    p.Disconnect(this);
                }

                if (item is IExternalDatabaseDataDictionary) {
                    ExternalDatabaseDataDictionary d = item as ExternalDatabaseDataDictionary;
                    d.Disconnect(this);
                }


                if (item is AuditTrailEntry) {
                    AuditTrailEntry entry = item as AuditTrailEntry;
                    entry.Disconnect(this);
                }


                if (item is GenericEntity) {
                    GenericEntity entity = item as GenericEntity;
                    entity.Disconnect(this);
                }

            } catch (Exception) {

                // If disconnecting fails, an audit entry is connected again, so it keeps its
                // previous state before the exception is rethrown.
                if (item is AuditTrailEntry) {
                    AuditTrailEntry entry = item as AuditTrailEntry;
                    entry.Connect(this);
                }

                throw;
            }
        }


        protected override object OnProcessBeforeSave(bool isControllerModified) {

            // Any call that does not come from Save means the caller runs the before/after hooks
            // itself, so Save skips them from then on; nothing resets this flag.
            if (!isInSave) {
                onBeforeAndAfterSaveCalledExternally = true;
            }

            IDictionary<String, WSEntity> projectAggregates = editContext.GetWSProjects(true, false);

            if (projectAggregates != null) {
                // Deleting a project also marks all of its entities for delete, so they go into
                // the same commit as the project.
                foreach (WSEntity project in projectAggregates.Values) {
                    if (project != null && project.MarkedForDelete) {

                        IDictionary<String, WSEntity> projectEntity = editContext.GetWSProjectEntities(project.identifier, true, true);

                        if (projectEntity != null) {
                            foreach (WSEntity entity in projectEntity.Values) {
                                entity.MarkForDelete();
                            }
                        }
                    }
                }
            }


            AbstractModelItem modelItem = DataDictionary as AbstractModelItem;
            // The data dictionary is prepared before the entity collections, and its result is
            // what this method returns.
            object obj = modelItem.ProcessBeforeSave(isControllerModified);

            IDictionary<String, IModelItemCollection<IEntity>> collectionDictionary = GetAttributeValue("GenericEntityCollections") as IDictionary<String, IModelItemCollection<IEntity>>;
            foreach (KeyValuePair<string, IModelItemCollection<IEntity>> pair in collectionDictionary) {
                IModelItemCollection collection = pair.Value;
                foreach (AbstractModelItem item in collection) {
                    item.ProcessBeforeSave(false);
                }
            }

            return obj;
        }

        protected override void OnProcessAfterSave(bool saveSucceeded) {

            // Order of the after-save work: data dictionary, external dictionaries, generic entity
            // collections, then the projects with their entities and sub-items.
            AlraVia.Customization.Model.DataDict.WS.DataDictionary dict = DataDictionary as AlraVia.Customization.Model.DataDict.WS.DataDictionary;
            dict.ProcessAfterSave(saveSucceeded);

            foreach (ExternalDatabaseDataDictionary ddo in ExternalDataDictionaries) {
                ddo.ProcessAfterSave(saveSucceeded);
            }

            IDictionary<String, IModelItemCollection<IEntity>> collectionDictionary = GetAttributeValue("GenericEntityCollections") as IDictionary<String, IModelItemCollection<IEntity>>;
            foreach (KeyValuePair<string, IModelItemCollection<IEntity>> pair in collectionDictionary) {
                IModelItemCollection collection = pair.Value;
                foreach (AbstractModelItem item in collection) {
                    item.ProcessAfterSave(saveSucceeded);
                }
            }

            foreach (WSAbstractModelItem item in Projects) {
                String projectIdentifier = item.Identifier;
                IDictionary<String, WSEntity> wsEntities = editContext.GetWSProjectEntities(projectIdentifier, true, false);

                Dictionary<String, WSEntity> dict1 = new Dictionary<String, WSEntity>();
                Dictionary<String, long> dict2 = new Dictionary<String, long>();

                List<KeyValuePair<long, WSEntity>> times = new List<KeyValuePair<long, WSEntity>>();

                // The timings gathered in this loop only sort a local list; nothing outside the
                // loop reads them.
                long tick0 = System.DateTime.Now.Ticks;

                if (wsEntities != null) {

                    foreach (WSEntity comp in wsEntities.Values) {

                        long tick1 = System.DateTime.Now.Ticks;
                        (comp.modelItem as AbstractModelItem).ProcessAfterSave(saveSucceeded);

                        long tick2 = System.DateTime.Now.Ticks;
                        times.Add(new KeyValuePair<long, WSEntity>(tick2 - tick1, comp));


                        dict1[comp.identifier] = comp;
                        dict2[comp.identifier] = tick2 - tick1;

                    }
                }
                long tick3 = System.DateTime.Now.Ticks;

                times.Sort(Compare);

                EnumerationMode enumerationMode = EnumerationMode.DEFAULT |
                                                                                                EnumerationMode.FLATTEN_AGGREGATES |
                                                                                                EnumerationMode.FLATTEN_COLLECTIONS;

                foreach (AbstractModelItem iitem in item.GetSubItems(enumerationMode)) {
                    iitem.ProcessAfterSave(saveSucceeded);
                }

                // The project itself is processed after all of its entities and sub-items.
                item.ProcessAfterSave(saveSucceeded);
            }


            // Sets the field directly, so the model is consistent after save whether or not the
            // save succeeded.
            state = ModelItemState.CONSISTENT;

        }


        /// <summary>
        /// Sorts timings ascending; for example, keys 5 and 2 are ordered 2, then 5.
        /// </summary>
        private static int Compare(KeyValuePair<long, WSEntity> x, KeyValuePair<long, WSEntity> y) {
            long xLong = x.Key;
            long yLong = y.Key;
            if (xLong < yLong) return -1;
            if (yLong < xLong) return +1;
            return 0;
        }


        /// <summary>
        /// Returns an instance of a customization model
        /// </summary>
        /// <returns>
        /// Returns an instance of a CustomizationModel
        /// </returns>
        /// <remarks>
        /// We consider to use a default user object. Therefore the static
        /// instance of the CustomizationModel class is instantiated with 
        /// the user for example with the user who has started the Café client.
        /// </remarks>
        public static CustomizationModel GetModel() {
            // Creates a model on first call with system type checks on and no project or language
            // filter; every constructor also overwrites this shared instance.
            if (theModel == null) {
                //
                // Instanciate object model
                // 
                CustomizationModel model = new CustomizationModel(true, null, null);

                // put model item into global space
                theModel = model;
            }

            return theModel;
        }

        #endregion ---------------------------------------------------- Public Methods


        #region Properties and Methods specific for ModelWS

        /// <summary>
        /// Gets the default language codes.
        /// The codes are taken from the web service coonfiguration file and are
        /// initially passed to the model during instantiation. 
        /// </summary>
        internal IList<String> DefaultLanguageCodes
        {
            get {
                return defaultLanguageCodes;
            }
        }


        internal ICustomizationContextInternal CustomizationContextInternal
        {
            get {
                return customizationContextInternal;
            }
        }


        public event ModelEventHandler MissingTypesDetected;
        public event ModelEventHandler MissingTypesUpdateFailed;

        private CafeException CreateExceptionForUI(String message, Exception exception, bool isServerException) {
            String replacementMessage = "";
            // Server failures are marked as external exceptions so they are told apart from local
            // errors.
            CafeException exception1 = new WSException(message, exception,
                        isServerException ? CafeExceptionOptions.INCLUDE_CURRENT_FRAME |
                            CafeExceptionOptions.EXTERNAL_EXCEPTION :
                            CafeExceptionOptions.INCLUDE_CURRENT_FRAME);

            // A project identifier found in the server fault is shown as a not-found message with
            // the project's display name instead of the raw fault text.
            String displayId = GetProjectDisplayIdentifierFromException(exception1 as WSException);

            if (!String.IsNullOrEmpty(displayId)) {

                String projectNotFound = DorraTecWS.FormatString("CustomizationModel.ProjectNotFound", displayId);
                replacementMessage = projectNotFound;

            } else {

                String orgMessage = exception1.Message;

                // Otherwise a known fragment of the server text is replaced by a readable message;
                // with no match the empty string keeps the original exception.
                replacementMessage = Model.GetAlternativeExceptionMessage(orgMessage);
            }

            if (replacementMessage != null && replacementMessage != "") {
                exception1 = new CafeException(replacementMessage, exception1, CafeExceptionOptions.INCLUDE_CURRENT_FRAME | CafeExceptionOptions.SEND_TO_UI);
            }

            return exception1;
        }

        #endregion ------- Properties and Methods specific for ModelWS ----------------------------------------

        #region Internal Members (Private Methods)

        private void FillExceptionMessageMap() {
            // The keys are text fragments searched for inside server error messages, so both a
            // type name and a database constraint text give the same duplicate message.
            messageMap.Add("TriggerLineEntry", DorraTec.GetString("AlternativeMessages.DuplicateFilter"));
            messageMap.Add("TRGLINEENTRY", DorraTec.GetString("AlternativeMessages.DuplicateFilter"));
            messageMap.Add("Violation of UNIQUE KEY constraint", DorraTec.GetString("AlternativeMessages.DuplicateEntity"));
            messageMap.Add("unique constraint (IXDMS.K_ENTITY_______2) violated", DorraTec.GetString("AlternativeMessages.DuplicateEntity"));
            messageMap.Add("Verstoß gegen Eindeutigkeit", DorraTec.GetString("AlternativeMessages.DuplicateEntity"));
        }


        private IDictionary<String, IPrincipal> RequiredPrincipalsMap
        {
            get {

                // Built on the first read and kept for the model's lifetime; a principal that is
                // missing is stored as null, which the system type check rejects.
                if (requiredPrincipalsMap == null) {

                    requiredPrincipalsMap = new Dictionary<String, IPrincipal>();

                    IPrincipal principal = null;

                    principal = UserManagement.GetItemByName(WellKnownPrincipals.EveryoneName, typeof(IGroup));
                    requiredPrincipalsMap[WellKnownPrincipals.EveryoneName] = principal;

                    principal = UserManagement.GetItemByName(WellKnownPrincipals.DMSCustomizersName, typeof(IGroup));
                    requiredPrincipalsMap[WellKnownPrincipals.DMSCustomizersName] = principal;

                    principal = UserManagement.GetItemByName(WellKnownPrincipals.BizAdministratorsName, typeof(IGroup));
                    requiredPrincipalsMap[WellKnownPrincipals.BizAdministratorsName] = principal;

                    principal = UserManagement.GetItemByName(WellKnownPrincipals.BizEffectiveUsersName, typeof(IGroup));
                    requiredPrincipalsMap[WellKnownPrincipals.BizEffectiveUsersName] = principal;

                    principal = UserManagement.GetItemByName(WellKnownPrincipals.AuditOfficersName, typeof(IGroup));
                    requiredPrincipalsMap[WellKnownPrincipals.AuditOfficersName] = principal;

                    principal = UserManagement.GetItemByName(WellKnownPrincipals.DMSCustomizerName, typeof(IUser));
                    requiredPrincipalsMap[WellKnownPrincipals.DMSCustomizerName] = principal;

                    principal = UserManagement.GetItemByName(WellKnownPrincipals.DMSAdminName, typeof(IUser));
                    requiredPrincipalsMap[WellKnownPrincipals.DMSAdminName] = principal;

                    principal = UserManagement.GetItemByName(WellKnownPrincipals.DMSFilterUserName, typeof(IUser));
                    requiredPrincipalsMap[WellKnownPrincipals.DMSFilterUserName] = principal;
                }
                return requiredPrincipalsMap;
            }

        }

        void LoadExternalDataDictionaries() {
            String message = DorraTecWS.GetString("CustomizationModel.ProgressFeedback.LoadExternalDataDictionaries");

            OnProgressFeedback(this, message, 0);

            foreach (ExternalDatabaseDataDictionary ddo in ExternalDataDictionaries) {
                ddo.CleanUp();
            }

            // Old dictionaries are cleaned up and removed before reloading, so a second sign-in
            // does not keep stale ones.
            ExternalDataDictionaries.RemoveAll(false);

            // Recreate the external entity types manager from the actually known external data dictionaries
            custLibExternalEntityTypeManager = new CustLibExternalEntityTypeManager(ExternalDataDictionaries);


            // Never allow any elements after the DataModels Attribute
            bool stateLocked = ExternalDataDictionaries.StateLocked;
            // The collection is locked while loading and its previous lock state is restored
            // afterwards.
            ExternalDataDictionaries.StateLocked = true;



            try {
                // Get Server specific empty DM
                IDictionary<String, WSEntity> wsExternalModels = editContext.GetWSExternalDataDictionaries();

                if (wsExternalModels != null) {
                    foreach (WSEntity wsEntity in wsExternalModels.Values) {
                        try {

                            ExternalDatabaseDataDictionary model = new ExternalDatabaseDataDictionary(wsEntity);

                            // Corrupt or incompatible dictionaries are still added but hidden, so
                            // they are kept out of view and out of editing while staying in the
                            // collection.
                            if (model.EntityTypes == null) {
                                // corrupt TCP ddo
                                model.ModelItemVisibility = ModelItemVisibility.DISPLAY_NEVER;
                                CafeLog.WriteMessage(LogType.LOG_INFO, "Ignored corrupt external data dictionary " + wsEntity.identifier + ".");
                            } else if (!model.ExternalDDO.IsReadCompatible) {
                                // incompatible TCP ddo
                                model.ModelItemVisibility = ModelItemVisibility.DISPLAY_NEVER_BUT_TOOLTIP;
                                CafeLog.WriteMessage(LogType.LOG_INFO, "Ignored incompatible external data dictionary with id " + wsEntity.identifier + ".");
                            }

                            ExternalDataDictionaries.Add(model);
                            ExternalDataDictionaries.OnAdded(model);

                        } catch (Exception e) {

                            CafeLog.WriteMessage(
                                LogType.LOG_ERROR, "Failed to create external data dictionary " +
                                    "with id " + wsEntity.identifier + ". Exception: " + e.Message);
                        }
                    }
                }

                CafeLog.WriteMessage(LogType.LOG_DEBUG, "Building " + ExternalDataDictionaries.Count + " model-level data dictionaries completed.");
            } catch (Exception e) {
                CafeLog.WriteMessage(LogType.LOG_ERROR,
                        "Failed to load external data dictionaries. Exception: " + e.Message);
            }


            ExternalDataDictionaries.StateLocked = stateLocked;

            // Runs even when loading failed; the types published are whatever the manager holds.
            CustomizationContextInternal.ExternalEntityTypes = custLibExternalEntityTypeManager.EntityTypes;
        }

        void LoadProjects(IList<String> initialProjectDisplayIdentifiers) {

            CafeLog.WriteMessage(LogType.LOG_DEBUG, "Loading API-level projects...");

            // Never allow any elements after the DataModels Attribute
            bool stateLocked = Projects.StateLocked;
            Projects.StateLocked = true;

            // Close currently open projects
            if (0 < Projects.Count) {
                // Projects are copied out first, because CloseProject removes them from the
                // collection being enumerated.
                IList<AlraVia.Customization.Model.Project.IProject> listOfProjectsToClose = new List<AlraVia.Customization.Model.Project.IProject>();
                foreach (AlraVia.Customization.Model.Project.IProject projectToClose in Projects) {
                    listOfProjectsToClose.Add(projectToClose);
                }

                foreach (AlraVia.Customization.Model.Project.IProject projectToClose in listOfProjectsToClose) {
                    CloseProject(projectToClose);
                }
            }

            // Fill projects collection
            IDictionary<string, WSEntity> wsProjectsMap = editContext.GetWSProjects(true, true);
            if (wsProjectsMap != null) {
                foreach (WSEntity wsEntity in wsProjectsMap.Values) {
                    String projectDisplayIdentifier = wsEntity.GetStringPropertyValue(
                        "nordaza.Customization:ProjectName");

                    // A null filter opens every project; otherwise only projects whose name is in
                    // the list are opened, and an empty list opens none.
                    if (initialProjectDisplayIdentifiers == null ||
                        initialProjectDisplayIdentifiers.Contains(projectDisplayIdentifier)) {
                        Projects.Add(OpenProject(wsEntity));
                    }
                }
            }

            Projects.StateLocked = stateLocked;
        }


        /// <summary>
        /// Builds a new set of wsIdentifiers to Reload from a list of result idenfifers from commit result and relation type argument entity types.
        /// </summary>
        /// <param name="wsIdentifiersCommitted">
        /// list of result identifiers fetched from commit
        /// </param>
        /// <param name="wsSourceEntityTypes">
        /// list of source entity types to be reloaded after commit
        /// </param>
        /// <returns>
        /// an array with the Ids to be reloaded by server after commit
        /// </returns>
        /// <version>2008-07-25</version>
        /// <precondition archLayer="Model">
        /// Supports other methods used in the model that palys an underlying service role.
        /// </precondition>
        private WSIdentifier[] BuildWSIdentifiersToReload(WSIdentifier[] wsIdentifiersCommitted, IList<WSEntityType> wsSourceEntityTypes) {

            IDictionary<string, WSIdentifier> identifiersToReloadMap = new Dictionary<string, WSIdentifier>();

            // The server id property is the key, so an entity that was committed more than once is
            // reloaded only once.
            foreach (WSIdentifier wsIdentifier in wsIdentifiersCommitted) {
                wsIdentifier.FillWSPropertiesMap();

                WSProperty wsProperty = null;

                if (wsIdentifier.WSPropertiesMap.TryGetValue("nordaza.dms:Id", out wsProperty)) {

                    WSSimpleProperty identifier = wsProperty as WSSimpleProperty;

                    identifiersToReloadMap[identifier.value] = wsIdentifier;
                }
            }


            foreach (WSEntityType wsSourceEntityType in wsSourceEntityTypes) {

                // A source type that was committed already is not added again; null types from
                // relations without a source object are skipped.
                if (wsSourceEntityType != null && !identifiersToReloadMap.ContainsKey(wsSourceEntityType.identifier)) {

                    WSIdentifier newIdentifier = DataDict.CreateIdentifier(wsSourceEntityType);

                    identifiersToReloadMap[wsSourceEntityType.identifier] = newIdentifier;
                }
            }

            WSIdentifier[] wsIdentifiersToReload = new WSIdentifier[identifiersToReloadMap.Count];

            int i = 0;
            foreach (WSIdentifier wsIdentifier in identifiersToReloadMap.Values) {
                wsIdentifiersToReload[i++] = wsIdentifier;
            }

            return wsIdentifiersToReload;
        }




        /// <summary>
        /// Builds a new WSEntity array from the customization container, sets the wsEntityForUpdate objects and marks them for commit.
        /// </summary>
        /// <param name="wsEntitiesAsArray">
        /// returns an array with all the marked entities
        /// </param>
        /// <param name="identifiersToDelete">
        /// returns a list of identifiers to be deleted after commit
        /// </param>
        /// <returns>boolean values, if the commit is necessary</returns>
        /// <version>2008-07-25</version>
        /// <precondition archLayer="Model">
        /// Supports other methods used in the model that palys an underlying service role.
        /// </precondition>
        private bool PrepareWSEntitiesForCommit(out WSEntity[] wsEntitiesAsArray, out byte[][] wsContentArray, out IList<String> identifiersToDelete,
            out IList<String> entityIdentifiersToDelete, out IList<String> entityTypeIdentifiersToDelete,
            out IList<WSEntityType> wsSourceEntityTypes) {

            bool shouldCommit = false;
            wsEntitiesAsArray = null;
            wsContentArray = null;
            identifiersToDelete = new List<String>();
            entityIdentifiersToDelete = new List<String>();
            entityTypeIdentifiersToDelete = new List<String>();

            wsSourceEntityTypes = new List<WSEntityType>();

            // Prepare counter
            long counter = 0;
            long lastCounterValue = -1;
            // Renumbers the audit entries from 0 in collection order until an entry is reached
            // whose counter is not above the last one seen.
            foreach (IAuditTrailEntry auditTrailEntry in AuditTrailEntries) {

                if (-1 != lastCounterValue) {
                    if (auditTrailEntry.Counter <= lastCounterValue) {
                        break;
                    }
                    lastCounterValue = auditTrailEntry.Counter;
                }

                auditTrailEntry.Counter = counter;
                counter++;

            }

            IDataDictionary ddo = SourceObject as IDataDictionary;



            IList<WSEntity> wsEntitiesList = new List<WSEntity>();



            foreach (KeyValuePair<String, WSEntity> pair in editContext.WSTypesCache) {

                WSEntity entityToUpdate = pair.Value;
                // Only entities with pending changes give a commit object; unchanged entries give
                // null and are skipped.
                WSEntity encapsulatedWSEntityForCommit = entityToUpdate.GetCreateWSEntityForCommit();

                if (encapsulatedWSEntityForCommit != null) {
                    wsEntitiesList.Add(encapsulatedWSEntityForCommit);

                    if (entityToUpdate.toDeleteAfterCommit) {
                        identifiersToDelete.Add(entityToUpdate.identifier);
                        // Deleted entity types are also noted separately so their entity
                        // collections can be unloaded after commit.
                        if (entityToUpdate is WSEntityType) {
                            entityTypeIdentifiersToDelete.Add(entityToUpdate.identifier);
                        }
                    }


                    // A changed relation type makes its source entity type part of the reload set,
                    // since that type changes on the server too.
                    if (entityToUpdate is WSRelationType) {
                        IRelationType relationType = entityToUpdate.modelItem as IRelationType;

                        EntityType sourceEntityType = relationType.SourceEntityType as EntityType;
                        if (sourceEntityType != null) {
                            wsSourceEntityTypes.Add(sourceEntityType.SourceObject as WSEntityType);
                        }
                    }

                }
            }


            foreach (AuditTrailEntry auditTrailEntry in AuditTrailEntries) {

                // Do this to revert those entities with modified AuditTriggerEntry, since they would not
                // be returned on CreateWSEntityForCommit() for the AuditTriggerEntry and consequently the
                // ProcessAfterSave() would not be invoked on the AuditTriggerEntries, which would lead to
                // a state of these entities still being in "ToDelete: True" - even if the commit was successful.
                auditTrailEntry.ProcessBeforeSave(false);
            }


            foreach (KeyValuePair<String, WSEntity> pair in editContext.generalEntitiesCache) {
                Boolean hasContentSet = false;
                WSEntity wsEntity = pair.Value;
                WSEntity encapsulatedWSEntity = wsEntity.GetCreateWSEntityForCommit();
                if (encapsulatedWSEntity != null) {
                    wsEntitiesList.Add(encapsulatedWSEntity);
                }

                // A pending delete is recorded even when the entity produced no commit object.
                if (pair.Value.toDeleteAfterCommit) {
                    hasContentSet = true;
                }

                if (hasContentSet) {
                    entityIdentifiersToDelete.Add(wsEntity.identifier);
                }
            }


            if (0 < wsEntitiesList.Count) {

                wsEntitiesAsArray = new WSEntity[wsEntitiesList.Count];

                List<byte[]> wsContentsAsList = new List<byte[]>();

                for (int i = 0; i < wsEntitiesList.Count; i++) {

                    WSEntity modifiableWSEntity = wsEntitiesList[i];

                    wsEntitiesAsArray[i] = modifiableWSEntity;

                    // Content is gathered in entity order, one byte array per component with a
                    // set-content action; the server matches blobs to entities by this order.
                    if (modifiableWSEntity.contentToSet) {

                        foreach (WSRendition wsRendition in modifiableWSEntity.wsRenditions) {
                            foreach (WSComponent wsComponent in wsRendition.wsComponents) {
                                foreach (WSAction wsAction in wsComponent.wsActions) {
                                    if (wsAction.wsAction == WSActionEnum.SET_CONTENT) {
                                        AlraVia.Customization.Model.DataDict.WS.EntityComponent component =
                                          wsComponent.modelItem as AlraVia.Customization.Model.DataDict.WS.EntityComponent;

                                        wsContentsAsList.Add(component.ContentAsByteArray);
                                        break;
                                    }
                                }
                            }
                        }

                    }
                }

                // With no content the array stays null, and the commit is sent without blobs.
                if (0 < wsContentsAsList.Count) {
                    wsContentArray = wsContentsAsList.ToArray();
                }

                shouldCommit = true;
            }

            return shouldCommit;
        }


        /// <summary>
        /// Creates a user management directory object from the context server model object
        /// </summary>
        /// <returns>
        /// directory object
        /// </returns>
        /// <version>2008-07-25</version>
        /// <precondition archLayer="Model">
        /// Supports other methods used in the model that palys an underlying service role.
        /// </precondition>
        private UserManagementDirectory UserManagementDirectory
        {
            get {

                UserManagementDirectory directory = null;

                AlraVia.Customization.Model.UserManagement.WS.UserManagement wsUserManagement = this.UserManagement as AlraVia.Customization.Model.UserManagement.WS.UserManagement;

                if (wsUserManagement != null) {
                    directory = wsUserManagement.SourceObject as UserManagementDirectory;

                }

                return directory;
            }
        }

        /// <summary>
        /// This method returns a reference to the project object created from the given server entity.
        /// </summary>
        /// <param name="wsEntity">
        /// The server entity of the project.
        /// </param>
        /// <version>2008-06-09</version>
        /// <precondition archLayer="Model">
        /// Supports other methods used in the model that palys an underlying service role.
        /// </precondition>

        private AlraVia.Customization.Model.Project.IProject OpenProject(WSEntity wsEntity) {
            AlraVia.Customization.Model.Project.IProject project = null;

            AlraVia.Customization.Model.Project.WS.Project workspaceProject = new AlraVia.Customization.Model.Project.WS.Project(wsEntity);

            // Convert WSProject into Model Project
            IProjectInternal projectInternal = CustomizationContextInternal.GetCreateProject(workspaceProject);

            workspaceProject.ProjectInternal = projectInternal;
            project = workspaceProject;

            return project;
        }


        private String GetProjectDisplayIdentifierFromException(WSException exception) {

            String projectDisplayIdentifier = null;

            IList<String> softExceptionValues = exception.soapExceptionValues;

            if (softExceptionValues != null) {

                foreach (String value in softExceptionValues) {

                    foreach (IProject current in Projects) {

                        // A plain substring match: the first open project whose identifier appears
                        // in any fault value is chosen.
                        int index = value.IndexOf(current.Identifier);

                        if (-1 != index) {

                            projectDisplayIdentifier = current.DisplayIdentifier;

                            break;
                        }
                    }

                    if (projectDisplayIdentifier != null) {
                        break;
                    }
                }
            }

            return projectDisplayIdentifier;
        }


        /// <summary>
        /// Searches the alternative exception message map for map entries, where the key is
        /// contained in the original exception message. In this case, the value of this map entry
        /// is returned as alternative message that can be displayed instead of the original one.
        /// </summary>
        /// <param name="orgMessage"></param>
        /// <returns></returns>
        private String GetAlternativeExceptionMessage(String orgMessage) {
            foreach (DictionaryEntry entry in messageMap) {
                string key = entry.Key as string;
                // Hashtable order is not fixed, so when several keys match one message it is not
                // defined which text is returned.
                if (orgMessage.IndexOf(key) != -1) {
                    object o = entry.Value;
                    string result = (o != null) ? o as string : string.Empty;
                    return result;
                }

            }
            return string.Empty;
        }

        #endregion ---------------- Internal Members (Private Methods) --------------------


        #region Customizing protocol version support
        /// <summary>
        /// Returns the supported project format versions as string array
        /// </summary>
        public String[] ProjectFormatCurrentCompatibleVersions
        {
            get { return AlraVia.Customization.Lib.Constants.ProjectFormatCurrentCompatibleVersions; }
        }
        #endregion
    }
    #endregion -------------------------------------------------------"class CustomizationModel"
}
