namespace Alravia.REST
{
    /// <summary>
    /// Defines the methods for workflow related operations.
    /// </summary>
    public interface IDraftProcesses
    {
        /// <summary>
        /// Creates a dradftprocess.
        /// </summary>
        /// <param name="parameters">Form Parameters</param>
        /// <returns>Draftprocess information as a <see cref="JsonObject"/></returns>
        JsonObject CreateDraftProcess(RestParameters parameters);

        /// <summary>
        /// Gets the Workflow Map information.
        /// </summary>
        /// <param name="map_id">Node Id</param>
        /// <returns>Workflow Map information as a <see cref="JsonObject"/></returns>
        JsonObject LoadWorkFlowMap(int map_id);

        /// <summary>
        /// Start a workflow process.
        /// </summary>
        /// <param name="filedata">Map file on which the workflow is to be based upon</param>
        /// <returns>Workflow information as a <see cref="JsonObject"/></returns>
        JsonObject StartWorkflow(System.IO.Stream filedata);

        /// <summary>
        /// Update Workflow Info in Startup configuration.
        /// </summary>
        /// <param name="draftprocess_id">DraftProcess Id</param> 
        /// <param name="filedata">Data sent with the request.</param>
        /// <returns>Workflow information as a <see cref="JsonObject"/></returns>
        JsonObject StartWorkflow(int draftprocess_id, System.IO.Stream filedata);

        /// <summary>
        /// Gets the form of a draft process for updating it.
        /// </summary>
        /// <param name="parameters">Form Parameters</param>
        /// <returns>The draft process form as a <see cref="JsonObject"/></returns>
        JsonObject GetDraftProcessInfo(RestParameters parameters);

        /// <summary>
        /// Update Workflow Info in draft process.
        /// </summary>
        /// <param name="draftprocess_id">DraftProcess Id</param>
        /// <param name="parameters">Workflow attributes to update.</param>
        /// <returns>The Response as a <see cref="JsonObject"/></returns>
        JsonObject UpdateWorkflowAttributes(int draftprocess_id, RestParameters parameters);

        /// <summary>
        /// Stops a workflow process.
        /// </summary>
        /// <param name="process_id">Process Id</param>
        /// <returns>The Response as a <see cref="JsonObject"/></returns>
        JsonObject StopWorkflow(int process_id);

        /// <summary>
        /// Deletes a workflow process.
        /// </summary>
        /// <param name="process_id">Process Id</param>
        /// <returns>The Response as a <see cref="JsonObject"/></returns>
        JsonObject DeleteWorkflow(int process_id);
        
        /// <summary>
        /// Gets the status of a workflow process.
        /// </summary>
        /// <param name="process_id">Process Id</param>
        /// <returns>The workflow status as a <see cref="JsonObject"/></returns>
        JsonObject GetWorkflowStatus(int process_id);
     
    }
}
