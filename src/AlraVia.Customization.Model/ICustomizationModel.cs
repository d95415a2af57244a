using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project;
using AlraVia.Customization.Model.UserManagement;
using System.Collections.Generic;
using System.Xml;

namespace AlraVia.Customization.Model
{
    /// <summary>
    /// Interface ICustomizationModel
    /// </summary>
    public interface ICustomizationModel : IModel
    {
        /// <summary>
        /// Connect and login to the context server in the user management server mode
        /// If there is UserManagement Server information in the context server, resolve the UserManagement Server first,
        /// and Login to the context server will be redirected to the UserManagement Server.
        /// </summary>
        bool Login(string longServerName, string domainName, string userName, string password);

        /// <summary>
        /// GetUserManagementServerInfoFromContextServer
        /// </summary>
        /// <param name="serverName">The name of the server</param>
        /// <param name="portNumber">The port number</param>
        /// <param name="protocolName">The name of the protocol</param>
        /// <returns>UserManagementServerInfo</returns>
        UserManagementServerInfo GetUserManagementServerInfoFromContextServer(string serverName, int portNumber, string protocolName);

        /// <summary>
        /// Login to the User management server after the contextserver login
        /// </summary>
        string LoginToUserManagementServer(string url, string clienteleName, string domainName, string userName, string password);

        /// <summary>
        /// Connect and login to the context server in the legacy serer mode
        /// If there is UserManagement Server information in the context server, resolve the UserManagement Server first,
        /// and Login to the context server will be redirected to the UserManagement Server.
        /// </summary>
        bool LoginToContextServer(string serverName, int portNumber, string protocolName, string domainName, string userName, string password);

        /// <summary>
        /// Logout
        /// </summary>
        void Logout();

        /// <summary>
        /// MissingTypesDetected
        /// </summary>
        event ModelEventHandler MissingTypesDetected;

        /// <summary>
        /// List could not be updated because o existing usergroup
        /// </summary>
        event ModelEventHandler MissingTypesUpdateFailed;
        
        /// <summary>
        /// Gets the current user's access token
        /// </summary>
        string AccessToken { get; }

        /// <summary>
        /// Returns the user-info shell. All data is available to caller. Object understands and handels access rights.
        /// </summary>
        IUserInfo UserInfo { get; }

        /// <summary>
        /// Gets the user management
        /// </summary>
        IUserManagement UserManagement { get; }

        /// <summary>
        /// Reture the edit content object
        /// </summary>
        IEditContext EditContext { get; }

        /// <summary>
        /// Gets the data dictionary
        /// </summary>
        IDataDictionary DataDictionary { get; }

        /// <summary>
        /// Get the collection of external datadictionaries
        /// </summary>
        /// <returns>ExternalDatabaseDataDictionaryCollection</returns>
        IModelItemCollection<IExternalDatabaseDataDictionary> ExternalDataDictionaries { get; }

        /// <summary>
        /// Creates an external data dictionary.
        /// </summary>
        /// <param name="identifier">Unique identifier of the new data dictionary.</param>
        /// <returns>IDataDictionary</returns>
        IDataDictionary CreateExternalDataDictionary(string identifier);

        /// <summary>
        /// Creates the external dictionary.
        /// </summary>
        /// <param name="xmlDocument">Document content of the imported dictionary.</param>
        /// <returns>IDataDictionary</returns>
        IDataDictionary CreateExternalDataDictionary(XmlDocument xmlDocument);

        /// <summary>
        /// Gets the projects collection of project datadictionaries
        /// </summary>
        IModelItemCollection<IProject> Projects { get; }

        /// <summary>
        /// Returns the project with the specified display identifier or null if no matching project was found.
        /// </summary>
        /// <param name="displayIdentifier">The display identifier of the project to return.
        /// The display identifier of a project is typically the same as its Keyword.</param>
        /// <returns>IProject.</returns>
        IProject GetProjectByDisplayIdentifier(string displayIdentifier);

        /// <summary>
        /// Creates a new project.
        /// </summary>
        /// <param name="displayIdentifier">The display identifier for the new project. Caution: Changing this display identifier later will
        /// change the Keyword and Identifier of the project. Typically, this will create an identical but new project, may be with a new ECM
        /// archive, definitely with a new Id. To prevent such a new project, open the existing project and rename it.</param>
        /// <param name="projectType">Media type of the project.</param>
        /// <param name="archiveId">Archive that stores the project.</param>
        /// <returns>IProject.</returns>
        IProject CreateProject(string displayIdentifier, ProjectType projectType, string archiveId);

        /// <summary>
        /// Opens a project with a specified display identifier.
        /// </summary>
        /// <param name="displayIdentifier">The display identifier of the project.
        /// The display identifier of a project is typically the same as its Keyword.</param>
        /// <returns>IProject.</returns>
        IProject OpenProject(string displayIdentifier);

        /// <summary>
        /// Closes a project.
        /// </summary>
        /// <param name="project">The project to be closed.</param>
        void CloseProject(IProject project);

        /// <summary>
        /// Gets a list that contains the display identifiers of all open projects.
        /// </summary>
        IList<string> OpenAndClosedProjectDisplayIdentifiers { get; }

        /// <summary>
        /// Tries to load all not loaded open projects to ensure consistency after refresh.
        /// </summary>
        void LoadOpenProjects();

        /// <summary>
        /// AuditTrailEntries
        /// </summary>
        IModelItemCollection<IAuditTrailEntry> AuditTrailEntries { get; }

        /// <summary>
        /// CreateAuditTrailEntry
        /// </summary>
        /// <returns>IAuditTrailEntry</returns>
        IAuditTrailEntry CreateAuditTrailEntry();

        /// <summary>
        /// UserHasCustomizeAuditRight
        /// </summary>
        bool UserHasCustomizeAuditRight { get; }

        /// <summary>
        /// Generates the list with components for the given parameters.
        /// </summary>
        /// <param name="entityType">Entity type of the components.</param>
        /// <param name="enableContent">Freeze content status.</param>
        /// <param name="autoCreateAttributes">Auto-create attribute status.</param>
        /// <param name="refetch">Refetch flag.</param>
        /// <param name="fetchLimit">Fetch limit.</param>
        /// <returns>A list with IEntity objects.</returns>
        IModelItemCollection<IEntity> GetEntityCollection(IEntityType entityType, bool enableContent, bool autoCreateAttributes, bool refetch, int fetchLimit);

        /// <summary>
        /// Create an entity without transaction
        /// </summary>
        /// <param name="entityType">EntityType</param>
        /// <param name="autoCreateAttributes">Use auto Create attribute</param>
        /// <param name="componentDisplayName">ComponentDisplayName</param>
        /// <param name="componentMimeType">ComponentMimeType</param>
        /// <param name="projectIdentifier">For which project</param>
        /// <returns>Entity</returns>
        IEntity CreateEntity(IEntityType entityType, bool autoCreateAttributes, string componentDisplayName,
            string componentMimeType, string projectIdentifier);

        /// <summary>
        /// Returns true iff legacy features should be hidden.
        /// </summary>
        bool HideLegacyFeatures { get; }
    }

    /// <summary>
    /// Edit content object
    /// </summary>
    public interface IEditContext
	{
		/// <summary>
		/// BeforeModelItemCreate
		/// </summary>
        event BeforeModelItemCreateEventHandler BeforeModelItemCreate;

		/// <summary>
		/// Get all the projectpart entitytypeidentifiers
		/// </summary>
        string[] ProjectPartEntityTypeIdentifiers { get; }

		/// <summary>
		/// Model-EditContext: Load all entities of the project from the server. Add them to the model cache.
		/// </summary>
		/// <param name="projectIdentifier">The identifier of the given project</param>
		/// <param name="fromCache">True, iff objects should be returned from model cache.</param>
		/// <param name="fromServer">True, iff objects that are not in the cache should be loaded from the server.</param>
		/// <returns>Collection of found entities.</returns>
		System.Collections.Generic.IEnumerable<IEntity> GetProjectEntities(string projectIdentifier, bool fromCache, bool fromServer);

        /// <summary>
        /// Get IType by identifier
        /// </summary>
        IType GetTypeByIdentifier(string identifier);

		/// <summary>
		/// Get Entity
		/// </summary>
		/// <param name="identifier">Entity identifier</param>
        /// <param name="addToCache">Put this node in cache</param>
        /// <param name="enableContent">Read content of this node.</param>
        /// <param name="autoCreateAttributes">auto Create attributes on load.</param>
	    /// <returns>Entity object.</returns>
        IEntity GetEntity(string identifier, bool addToCache, bool enableContent, bool autoCreateAttributes);

        /// <summary>
        /// Get Entitys
        /// </summary>
        /// <param name="identifiers">Entity identifiers as array of strings.</param>
        /// <param name="addToCache">Put this node in cache</param>
        /// <param name="enableContent">Read content of this node.</param>
        /// <param name="autoCreateAttributes">auto Create attributes on load.</param>
        /// <returns></returns>
        IEnumerable<IEntity> GetEntities(string[] identifiers, bool addToCache, bool enableContent, bool autoCreateAttributes);
	}
}
