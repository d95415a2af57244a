namespace Alravia.REST
{
    /// <summary>
    /// Implementation of <see cref="IDraftProcesses"/> interface that provides access to the REST services
    /// related to  workflow operations.
    /// </summary>
    /// <remarks>
    /// Typical usage might look something like this:
    /// <code>
    /// var draftProcess = new DraftProcesses(session);
    /// var loadWorkflow = draftProcess.LoadWorkFlowMap(mapId);
    /// </code>
    /// </remarks>
    public class DraftProcesses : RestSessionHolder, IDraftProcesses
    {
        /// <summary>
        /// Constructs a DraftPorcess object that uses the specified <see cref="IRestSession"/> to perform operations.
        /// </summary>
        /// <param name="session"></param>
        public DraftProcesses(IRestSession session)
            : base(session)
        {
        }

        #region IDraftProcesses implementation

        /// <summary>
        /// Creates a dradftprocess.
        /// </summary>
        /// <param name="parameters">Form Parameters</param>
        /// <returns>Draftprocess information as a <see cref="JsonObject"/></returns>
        public JsonObject CreateDraftProcess(RestParameters parameters)
        {
            const string resource = "draftprocesses";
            // The caller's parameters carry every draft-process field; nothing is added here.
            string uri = Resource.Generate(RestVersion.V2, resource);            
                       
            // Execute service to create the draft process
            RestResult result = Session.Execute(uri, HttpVerbs.POST, parameters);

            return result.Result;
        }

        /// <summary>
        /// Gets the Attached Workflow Map
        /// </summary>
        /// <param name="map_id">Workflow MapID</param>
        /// <returns>Workflow Map information as a <see cref="JsonObject"/></returns>
        public JsonObject LoadWorkFlowMap(int map_id)
        {
            const string resource = "processes/{0}/definition";
            // The {0} is part of the resource string given to Generate and is filled by
            // string.Format afterwards.
            string uri = Resource.Generate(RestVersion.V2, resource);

            // map_id is an int, so ids above int.MaxValue (2147483647) cannot be passed, unlike
            // the long node ids used elsewhere.
            RestResult result = Session.Execute(string.Format(uri, map_id), HttpVerbs.GET, null);

            return result.Result;
        }

        /// <summary>
        /// Start a workflow process.
        /// </summary>
        /// <param name="filedata">Map file on which the workflow is to be based upon</param>
        /// <returns>Workflow information as a <see cref="JsonObject"/></returns>
        public JsonObject StartWorkflow(System.IO.Stream filedata)
        {
            const string resource = "processes";
            string uri = Resource.Generate(RestVersion.V2, resource);
                       
            // No parameters are sent; the stream alone carries the request, with an empty file
            // name.
            RestResult result = Session.Execute(uri, HttpVerbs.POST, null, filedata, string.Empty);

            return result.Result;
        }

        /// <summary>
        /// Update Workflow Info in Startup configuration.
        /// </summary>
        /// <param name="draftprocess_id">DraftProcess Id</param> 
        /// <param name="filedata">Data sent with the request.</param>
        /// <returns>Workflow information as a <see cref="JsonObject"/></returns>
        public JsonObject StartWorkflow(int draftprocess_id, System.IO.Stream filedata)
        {
            const string resource = "draftprocesses/{0}";
            // Despite the name, this overload sends PUT to an existing draftprocesses/{id}, not
            // POST to the processes collection used by the other overload.
            string uri = Resource.Generate(RestVersion.V2, resource);

            RestResult result = Session.Execute(string.Format(uri, draftprocess_id), HttpVerbs.PUT, null, filedata, string.Empty);

            return result.Result;
        }

        /// <summary>
        /// Gets the form of a draft process for updating it.
        /// </summary>
        /// <param name="parameters">Form Parameters</param>
        /// <returns>The draft process form as a <see cref="JsonObject"/></returns>
        public JsonObject GetDraftProcessInfo(RestParameters parameters)
        {
            const string resource = "forms/draftprocesses/update";
            // The form is fetched through V1, while the draft-process calls themselves use V2.
            string uri = Resource.Generate(RestVersion.V1, resource);

            RestResult result = Session.Execute(uri, HttpVerbs.GET, parameters);

            return result.Result;
        }

        /// <summary>
        /// Update Workflow Info in draft process.
        /// </summary>
        /// <param name="draftprocess_id">DraftProcess Id</param>
        /// <param name="parameters">Workflow attributes to update.</param>
        /// <returns>The Response as a <see cref="JsonObject"/></returns>
        public JsonObject UpdateWorkflowAttributes(int draftprocess_id, RestParameters parameters)
        {
            const string resource = "draftprocesses/{0}";
            string uri = Resource.Generate(RestVersion.V2, resource);
            

            // This is the same path as the stream overload of StartWorkflow, but it sends
            // parameters and no stream.
            RestResult result = Session.Execute(string.Format(uri, draftprocess_id),
                                             HttpVerbs.PUT, parameters);
            
            return result.Result;
        }

        /// <summary>
        /// Stops a workflow process.
        /// </summary>
        /// <param name="process_id">Process Id</param>
        /// <returns>The Response as a <see cref="JsonObject"/></returns>
        public JsonObject StopWorkflow(int process_id)
        {

            const string resource = "processes/{0}/status";
            string uri = Resource.Generate(RestVersion.V2, resource);
            RestParameters parameters = new RestParameters();

            // Stopping is a status change: a PUT of status=stop to processes/{id}/status, not a
            // DELETE.
            parameters.Add("status", "stop");

            // The stream overload is called with a null stream and an empty file name, so only the
            // status parameter is sent.
            RestResult result = Session.Execute(string.Format(uri, process_id), HttpVerbs.PUT, parameters, null, string.Empty);

            return result.Result;
        }

        /// <summary>
        /// Deletes a workflow process.
        /// </summary>
        /// <param name="process_id">Process Id</param>
        /// <returns>The Response as a <see cref="JsonObject"/></returns>
        public JsonObject DeleteWorkflow(int process_id)
        {
            const string resource = "processes/{0}";
            string uri = Resource.Generate(RestVersion.V2, resource);
            
            // DELETE on processes/{id} differs from StopWorkflow, which changes the status under
            // processes/{id}/status.
            RestResult result = Session.Execute(string.Format(uri, process_id), HttpVerbs.DELETE, null);

            return result.Result;
        }

        /// <summary>
        /// Gets the status of a workflow process.
        /// </summary>
        /// <param name="process_id">Process Id</param>
        /// <returns>The workflow status as a <see cref="JsonObject"/></returns>
        public JsonObject GetWorkflowStatus(int process_id)
        {

            const string resource = "workflows/status/processes/{0}";
            // Status is read from workflows/status/processes/{id}, a different tree from the
            // processes path used to stop or delete.
            string uri = Resource.Generate(RestVersion.V2, resource);

            RestResult result = Session.Execute(string.Format(uri, process_id), HttpVerbs.GET, null);

            return result.Result;
        }
        #endregion IDraftProcesses implementation
    }
}
