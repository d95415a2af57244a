using System;
using System.Collections.Generic;
using System.Diagnostics;

using AlraVia.Imaging.LLAPI;
using AlraVia.Imaging.LLAPI.Base;

namespace AlraVia.Imaging.LLAPI
{
	/// <summary>
	/// Each method sends one named remote function through the held session, passing IDs under
	/// fixed parameter names. Reply keys are read in upper case, so a renamed key on either side
	/// breaks the call.
	/// </summary>
	public class LapiWorkflow : LLSessionHolder
	{
	    public LapiWorkflow(LLSession session) : base(session) {}

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
	    public void AcceptTask(int workId, int subWorkId, int taskId)
	    {
	        // The int overloads only widen to long and forward, so they behave the same as the
	        // long versions for any int value.
	        AcceptTask((long)workId, (long)subWorkId, (long)taskId);
	    }

        /// <summary>
        /// Accepts a delegated task for the user.
        /// </summary>
	    public void AcceptTask(long workId, long subWorkId, long taskId)
	    {
	        // The parameter names here are the wire names the server matches on. Renaming a key
	        // changes the request, not just the label.
	        Session.Execute("AcceptTask",
	            LLDictionaryBase.CreateKeyValuePair("WorkID", new LLInteger(workId)),
	            LLDictionaryBase.CreateKeyValuePair("SubWorkID", new LLInteger(subWorkId)),
	            LLDictionaryBase.CreateKeyValuePair("TaskID", new LLInteger(taskId))
	            );
	    }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
	    public LLRecArray AccessWorkPackage(int workId, int subWorkId)
	    {
	        return AccessWorkPackage((long)workId, (long)subWorkId);
	    }

        /// <summary>
        /// Establishes the participative role of a user in a work process.
        /// An error is returned if the user is not designated as a participant for the current task in the workflow.
        /// </summary>
        /// <remarks>
        /// In order to manage processes, the process participant must be able to read the current values and information that is associated with the process. 
        /// The AccessWorkPackage function retrieves up-to-date values of work package elements. Any modifications which you make to the work package information must be respective of the current task state and role permissions.
        /// </remarks>
	    public LLRecArray AccessWorkPackage(long workId, long subWorkId)
	    {
	        // The reply is cast without a check. If the reply lacks WORKPACKAGE or holds another
	        // type, the cast fails instead of returning null.
	        LLAssoc reply = Session.Execute("AccessWorkPackage",
                LLDictionaryBase.CreateKeyValuePair("WorkID", new LLInteger(workId)),
                LLDictionaryBase.CreateKeyValuePair("SubWorkID", new LLInteger(subWorkId)));
	        // The reply is read under the upper-case key WORKPACKAGE, while the request keys are
	        // mixed case.
	        return (LLRecArray) reply["WORKPACKAGE"];
	    }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
	    public void ArchiveWorkflow(int workId)
	    {
	        ArchiveWorkflow((long)workId);
	    }

        /// <summary>
        /// Archives a running workflow.
        /// </summary>
        /// <remarks>Archiving a running workflow is just a temporary cease of the workflow. 
        /// ArchiveWorkflow() should not be used to terminate a workflow instance.
        /// A workflow instance can be resumed with ResumeWorkflow()</remarks>
	    public void ArchiveWorkflow(long workId)
	    {
            // No reply value is read. Only the exceptions raised by Execute report a failure.
            Session.Execute("ArchiveWorkflow",
                LLDictionaryBase.CreateKeyValuePair( "WorkID", new LLInteger(workId)));
            
	    }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void DelegateTask(int workId, int subWorkId, int taskId, LLAssoc performerInfo)
	    {
	        DelegateTask((long)workId, (long)subWorkId, (long)taskId, performerInfo);
	    }

        /// <summary>
        /// Delegate a task to another user either alone, or together with the user that managed to prepare and start the process, and the user that is delegating the task. This depends on how the assigned role is configured, regarding task delegation, in the Business Map.
        /// </summary>
        /// <param name="workId">Target work instance ID</param>
        /// <param name="subWorkId">Target subprocess instance ID (0 if target is a work instance)</param>
        /// <param name="taskId">Target task instance ID</param>
        /// <param name="performerInfo">Assoc containing information of new performer (either a user Id or group Id).</param>
	    public void DelegateTask(long workId, long subWorkId, long taskId, LLAssoc performerInfo)
	    {
            // performerInfo is passed through as given, so the caller builds the user or group
            // assoc the server expects.
            Session.Execute("DelegateTask",
                LLDictionaryBase.CreateKeyValuePair("WorkID", new LLInteger(workId)),
                LLDictionaryBase.CreateKeyValuePair("SubWorkID", new LLInteger(subWorkId)),
                LLDictionaryBase.CreateKeyValuePair("TaskID", new LLInteger(taskId)),
                LLDictionaryBase.CreateKeyValuePair("PerformerInfo", performerInfo)
                );
	    }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
	    public void DeleteWorkflow(int workId)
	    {
	        DeleteWorkflow((long)workId);
	    }

        /// <summary>
        /// Delete a workflow.
        /// </summary>
        public void DeleteWorkflow(long workId)
        {
            // Like the other void calls, success is signalled only by the absence of an exception
            // from Execute.
            Session.Execute("DeleteWorkflow",
                LLDictionaryBase.CreateKeyValuePair("WorkID", new LLInteger(workId)));
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void EndTask(int workId, int subWorkId, int taskId, string disposition)
	    {
	        EndTask((long)workId, (long)subWorkId, (long)taskId, disposition);
	    }

        /// <summary>
        /// Process the ending of a task.
        /// </summary>
        /// <param name="taskId">Target task instance ID</param>
        /// <param name="disposition">String value defined for targeted conditional path. The disposition names are not case sensitive. However, unlike keywords, the case of disposition names is preserved.</param>
	    public void EndTask(long workId, long subWorkId, long taskId, string disposition)
	    {
            // disposition is sent as a plain string, so a null is handed to CreateKeyValuePair as
            // it stands.
            Session.Execute("EndTask", 
                LLDictionaryBase.CreateKeyValuePair("WorkID", new LLInteger(workId)),
                LLDictionaryBase.CreateKeyValuePair("SubWorkID", new LLInteger(subWorkId)),
                LLDictionaryBase.CreateKeyValuePair("TaskID", new LLInteger(taskId)),
                LLDictionaryBase.CreateKeyValuePair("Disposition", disposition));
	    }

        /// <summary>
        /// Free memory allocated in a previous LoadMap call.
        /// </summary>
	    public void FreeMap(LLRecord map)
	    {
            // Pass the record returned by LoadMap here so the server can release the memory it
            // holds for that map.
            Session.Execute("FreeMap",
                LLDictionaryBase.CreateKeyValuePair("Map", map));
	    }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
	    public LLRecArray ListAuditStatus(int workId, int subWorkId, int taskId)
	    {
	        return ListAuditStatus((long)workId, (long)subWorkId, (long)taskId);
	    }

        /// <summary>
        /// Function is used to return the workflow audit (progress, negotiation) trail past events when there are multiple paths and/or iterative events. 
        /// This function is intended to mirror the Program Evaluation and Review Technique (PERT) diagram of a given process, and it returns the data that enables the client to retrace the exact path that the process took to reach its present state. 
        /// The function is useful for many application areas, especially for the analysis of error events and negotiation cycles.
        /// </summary>
        /// <remarks>
        /// If a task is specified (by setting <see cref="taskId"/> to a non-zero value) then the audit trail is filtered for that task. 
        /// If no task is specified (by setting <see cref="taskId"/> to 0), then the audit trail, both for the whole process, and for the remainder of each active subprocess, is returned. 
        /// If <see cref="workId"/> is set to zero, the audit trail for the whole process or subprocess is returned.
        /// </remarks>
        /// <param name="workId">Target work instance ID</param>
        /// <param name="subWorkId">Target subprocess instance ID (0 if target is a work instance)</param>
        /// <param name="taskId">Target task instance ID, or 0 for any task.</param>
        /// <returns>An array of audit information records.</returns>
	    public LLRecArray ListAuditStatus(long workId, long subWorkId, long taskId)
	    {
	        // A taskId of 0 widens the audit trail to the whole process rather than one task.
	        LLAssoc reply =  Session.Execute("ListAuditStatus",
                LLDictionaryBase.CreateKeyValuePair("WorkID", new LLInteger(workId)),
                LLDictionaryBase.CreateKeyValuePair("SubWorkID", new LLInteger(subWorkId)),
                LLDictionaryBase.CreateKeyValuePair("TaskID", new LLInteger(taskId)));
	        // The trail is read under the key AUDITTRAIL. A reply without it makes the cast fail.
	        return (LLRecArray) reply["AUDITTRAIL"];
	    }

	    /// <summary>
	    /// There is no int overload here because flags stays an int on the wire and no IDs are
	    /// passed.
	    /// </summary>
	    public LLRecArray ListManagedStatus(int flags, string view, string where)
	    {
	        // Unlike the ID parameters, flags is passed as a raw int and not wrapped in an
	        // LLInteger.
	        LLAssoc reply = Session.Execute("ListManagedStatus",
	            LLDictionaryBase.CreateKeyValuePair("Flags", flags),
	            LLDictionaryBase.CreateKeyValuePair("View", view),
	            LLDictionaryBase.CreateKeyValuePair("Where", where));

	        return (LLRecArray) reply["STATUSLIST"];
	    }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
	    public LLRecArray ListTaskStatus(int workId, int subWorkId, int taskId)
	    {
	        return ListTaskStatus((long)workId, (long)subWorkId, (long)taskId);
	    }

        /// <summary>
        /// Returns summary information about a task.
        /// </summary>
        /// <param name="workId">Target work instance ID</param>
        /// <param name="subWorkId">Target subprocess instance ID (0 if target is a work instance)</param>
        /// <param name="taskId">Target task instance ID</param>
        /// <returns>An assoc with additional instance-specific information.
        /// The information is a recarray with the same structure as the <see cref="ListWorkflowInbox"/> function.</returns>
	    public LLRecArray ListTaskStatus(long workId, long subWorkId, long taskId)
	    {
	        // This is the same request shape as ListWorkStatus, but the STATUSINFO value is read
	        // as a recarray here and as an assoc there.
	        LLAssoc reply = Session.Execute("ListTaskStatus",
                LLDictionaryBase.CreateKeyValuePair("WorkID", new LLInteger(workId)),
                LLDictionaryBase.CreateKeyValuePair("SubWorkID", new LLInteger(subWorkId)),
                LLDictionaryBase.CreateKeyValuePair("TaskID", new LLInteger(taskId)));
	        return (LLRecArray) reply["STATUSINFO"];
	    }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
	    public void ListWorkflowInbox(string view, string filterClause, string sortClause, int startMember,
	        int numberOfMembers, out int totalTasks, out LLRecArray inbox)
	    {
	        // Only startMember widens to long. numberOfMembers and totalTasks stay int in both
	        // overloads.
	        ListWorkflowInbox( view, filterClause, sortClause, (long)startMember,
	         numberOfMembers, out totalTasks, out inbox);
	    }

        /// <summary>
        /// List the Workflow Inbox for a specific user.
        /// </summary>
        /// <remarks>
        /// The function ListWorkflowInbox lists tasks that are staged in a users inbox.
        /// It can be used to construct a summary view of a user’s active tasks. 
        /// By using database views, one can achieve combine a filtering and sorting of results.
        /// <see cref="view"/> specifies a dynamic database view that must include the datasets KAPI_ACTIVE_TASKS and I_USERS, 
        /// and must provide matching COLUMN_NAME values between these two datasets to facilitate the proper joining of tables. 
        /// Additionally, the dynamic view may include any expected joins to datasets defining a process’s business data. 
        /// If <see cref="view"/> is not specified, KAPI_WORKFLOW_AVAIL_TASKS is used.
        /// </remarks>
        /// <param name="view">Specifies a dynamic database view as described in the Remarks sections.</param>
        /// <param name="filterClause">Specifies filter criteria for view results</param>
        /// <param name="sortClause">Specifies view sort order</param>
        /// <param name="startMember">0-based start number of results</param>
        /// <param name="numberOfMembers">Maximum number of results. Must not exceed 250.</param>
        /// <param name="totalTasks">Number of items returned by the query</param>
        /// <param name="inbox">Recarray of queried items.</param>
	    public void ListWorkflowInbox(string view, string filterClause, string sortClause, long startMember,
	                                    int numberOfMembers, out int totalTasks, out LLRecArray inbox)
	    {
	        // NumberOfMembers is sent as a raw int and is not checked against the 250 limit here,
	        // so the server enforces it.
	        LLAssoc reply = Session.Execute("ListWorkflowInbox",
	            LLDictionaryBase.CreateKeyValuePair("View", view),
	            LLDictionaryBase.CreateKeyValuePair("FilterClause", filterClause),
	            LLDictionaryBase.CreateKeyValuePair("SortClause", sortClause),
	            LLDictionaryBase.CreateKeyValuePair("StartMember", new LLInteger(startMember)),
	            LLDictionaryBase.CreateKeyValuePair("NumberOfMembers", numberOfMembers)
	            );

	        // Two casts are needed: the object is first unboxed to LLInteger, then converted to
	        // int. A total beyond int range depends on that conversion.
	        totalTasks = (int) (LLInteger) reply["TOTALTASKS"];
	        inbox = (LLRecArray) reply["INBOX"];
	    }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
	    public LLAssoc ListWorkStatus(int workId, int subWorkId, int taskId)
	    {
	        return ListWorkStatus((long)workId, (long)subWorkId, (long)taskId);
	    }

        /// <summary>
        /// Returns summary information about a work or subprocess.
        /// </summary>
        /// <param name="workId">Target work instance ID</param>
        /// <param name="subWorkId">Target subprocess instance ID (0 if target is a work instance)</param>
        /// <param name="taskId">Target task instance ID</param>
        /// <returns>An assoc with additional instance-specific information.</returns>
	    public LLAssoc ListWorkStatus(long workId, long subWorkId, long taskId)
	    {
	        // The same key STATUSINFO is cast to an assoc here, unlike in ListTaskStatus.
	        LLAssoc reply = Session.Execute("ListWorkStatus",
                LLDictionaryBase.CreateKeyValuePair("WorkID", new LLInteger(workId)),
                LLDictionaryBase.CreateKeyValuePair("SubWorkID", new LLInteger(subWorkId)),
                LLDictionaryBase.CreateKeyValuePair("TaskID", new LLInteger(taskId)));
	        return (LLAssoc) reply["STATUSINFO"];
	    }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
	    public LLRecord LoadMap(int volumeId, int nodeId, int versionId)
	    {
	        // versionId is passed as int without a cast because the long overload keeps it as int.
	        return LoadMap((long)volumeId, (long)nodeId, versionId);
	    }

        /// <summary>
        /// Loads a Business Map stored as a node of the Livelink database.
        /// </summary>
        /// <remarks>
        /// Maps are usually stored as usual nodes of the Livelink database e.g. DOCUMENT nodes.
        /// User must call the FreeMap() method when the map is no longer required in order to release any memory used to store the map structure.
        /// </remarks>
	    public LLRecord LoadMap(long volumeId, long nodeId, int versionId)
	    {
	        // VersionID goes as a raw int, while VolumeID and NodeID are wrapped as LLInteger.
	        LLAssoc reply = Session.Execute("LoadMap",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("VersionID", versionId));
	        // The returned record must later be handed to FreeMap to release the server-side map.
	        return (LLRecord) reply["MAP"];
	    }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
	    public void ReassignTask(int workId, int subWorkId, int taskId, int performerId)
	    {
	        ReassignTask((long)workId, (long)subWorkId, (long)taskId, (long)performerId);
	    }

        /// <summary>
        /// Reassign the task to a different user. Typically this is invoked by the manager through the Task Manager.
        /// </summary>
        /// <param name="workId">Target work instance ID</param>
        /// <param name="subWorkId">Target subprocess instance ID (0 if target is a work instance)</param>
        /// <param name="taskId">Target task instance ID</param>
        /// <param name="performerId">Data ID of new performer (user or team).</param>
	    public void ReassignTask(long workId, long subWorkId, long taskId, long performerId)
	    {
            // performerId is a data ID, so it is wrapped in LLInteger like the other IDs.
            Session.Execute("ReassignTask",
                LLDictionaryBase.CreateKeyValuePair("WorkID", new LLInteger(workId)),
                LLDictionaryBase.CreateKeyValuePair("SubWorkID", new LLInteger(subWorkId)),
                LLDictionaryBase.CreateKeyValuePair("TaskID", new LLInteger(taskId)),
                LLDictionaryBase.CreateKeyValuePair("PerformerID", new LLInteger(performerId))
                );
	    }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
	    public void ResumeWorkflow(int workId)
	    {
	        ResumeWorkflow((long)workId);
	    }

        /// <summary>
        /// Resumes an archived instance of a business process.
        /// </summary>
	    public void ResumeWorkflow(long workId)
	    {
            Session.Execute("ResumeWorkflow",
                LLDictionaryBase.CreateKeyValuePair("WorkID", new LLInteger(workId)));
	    }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
	    public void SendTaskForReview(int workId, int subWorkId, int taskId, LLAssoc reviewerInfo)
	    {
	        SendTaskForReview((long)workId, (long)subWorkId, (long)taskId, reviewerInfo);
	    }

        /// <summary>
        /// Start a review cycle on a successfully completed task.
        /// </summary>
        /// <param name="workId">Target work instance ID</param>
        /// <param name="subWorkId">Target subprocess instance ID (0 if target is a work instance)</param>
        /// <param name="taskId">Target task instance ID</param>
        /// <param name="reviewerInfo">Assoc containing information of new performer (either a user Id or group Id).</param>
	    public void SendTaskForReview(long workId, long subWorkId, long taskId, LLAssoc reviewerInfo)
	    {
            Session.Execute("SendTaskForReview", 
                LLDictionaryBase.CreateKeyValuePair("WorkID", new LLInteger(workId)),
                LLDictionaryBase.CreateKeyValuePair("SubWorkID", new LLInteger(subWorkId)),
                LLDictionaryBase.CreateKeyValuePair("TaskID", new LLInteger(taskId)),
                LLDictionaryBase.CreateKeyValuePair("ReviewerInfo", reviewerInfo));
	    }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
	    public LLRecArray StartTask(int workId, int subWorkId, int taskId)
	    {
	        return StartTask((long)workId, (long)subWorkId, (long)taskId);
	    }

        /// <summary>
        /// Initialize the work environment for a user. The work package and role information is returned.
        /// </summary>
        /// <param name="workId">Target work instance ID</param>
        /// <param name="subWorkId">Target subprocess instance ID</param>
        /// <param name="taskId">Target task instance ID</param>
        /// <returns>An array of initial task information.</returns>
	    public LLRecArray StartTask(long workId, long subWorkId, long taskId)
	    {
            LLAssoc reply = Session.Execute("StartTask",
                LLDictionaryBase.CreateKeyValuePair("WorkID", new LLInteger(workId)),
                LLDictionaryBase.CreateKeyValuePair("SubWorkID", new LLInteger(subWorkId)),
                LLDictionaryBase.CreateKeyValuePair("TaskID", new LLInteger(taskId)));
	        return (LLRecArray) reply["WORKPACKAGE"];
	    }

        /// <summary>
        /// This overload narrows the long ID to int with an unchecked cast. An ID above
        /// int.MaxValue wraps to a wrong, possibly negative, value.
        /// </summary>
        [Obsolete("Data ID types have been retyped - use StartWorkflowLong instead.")]
        public int StartWorkflow(LLRecord map, string name, LLList additions)
	    {
	        return (int) StartWorkflowLong(map, name, additions);
	    }

        /// <summary>
        /// Starts an instance of a business process from the specified Business Map.
        /// </summary>
        /// <param name="map">Process map of the Business Map</param>
        /// <param name="name">not currently implemented</param>
        /// <param name="additions">Assoc containing business data about the main case.</param>
        /// <returns>The created workflow instance id.</returns>
        public long StartWorkflowLong(LLRecord map, string name, LLList additions)
	    {
            // name is sent as it stands.
            LLAssoc reply = Session.Execute("StartWorkflow",
                LLDictionaryBase.CreateKeyValuePair("Map", map),
                LLDictionaryBase.CreateKeyValuePair("Name", name),
                LLDictionaryBase.CreateKeyValuePair("Additions", additions));

	        // SafeLongValue reads the new work ID as long. A missing WORKID key makes the cast
	        // throw.
	        return ((LLInteger) reply["WORKID"]).SafeLongValue;
	    }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void StopWorkflow(int workId)
	    {
	        StopWorkflow((long)workId);
	    }

        /// <summary>
        /// Deletes a workflow, returning it to its map. 
        /// The stopped workflow must not contain any active tasks or activities.
        /// </summary>
        public void StopWorkflow(long workId)
	    {
            // No reply is checked. A workflow that still has active tasks is reported only by an
            // exception from Execute.
            Session.Execute("StopWorkflow",
                LLDictionaryBase.CreateKeyValuePair("WorkID", new LLInteger(workId)));
	    }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void SuspendWorkflow(int workId)
	    {
	        SuspendWorkflow((long)workId);
	    }

        /// <summary>
        /// Suspend processing of a workflow instance. 
        /// To continue the process, use ResumeWorkflow().
        /// Additionally, this function will suspend the flow of the wider process of which the workflow is a subworkflow.
        /// </summary>
        /// <param name="workId">Target work instance ID</param>
	    public void SuspendWorkflow(long workId)
	    {
            // One call suspends the named workflow and, per the server, its parent process as
            // well.
            Session.Execute("SuspendWorkflow",
                LLDictionaryBase.CreateKeyValuePair("WorkID", new LLInteger(workId)));
	    }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void UpdateTaskWork(int workId, int subWorkId, int taskId, LLRecArray workPackage)
	    {
	        UpdateTaskWork((long)workId, (long)subWorkId, (long)taskId, workPackage);
	    }

        /// <summary>
        /// <para>Update the work package and task status on behalf of an assigned task.
        /// This method modifies the work package information of an identified task.</para>
        /// <para>Any modifications which you make to the work package information must be respective of the current task state and role permissions.</para>
        /// </summary>
        /// <param name="workId">Target work instance ID</param>
        /// <param name="subWorkId">Target subprocess instance ID (0 if target is a work instance)</param>
        /// <param name="taskId">Target task instance ID</param>
        /// <param name="workPackage">Recarray of workpackage data to update. Must have this format:
        /// <code>(&lt;'STATUS'%String; 'ENTRY_ID'%Integer&gt; &lt;'VALUE'%Variant; [OPTIONAL] 'DISPOSITION'%String&gt;+)</code></param>
	    public void UpdateTaskWork(long workId, long subWorkId, long taskId, LLRecArray workPackage)
	    {
            // workPackage must follow the record layout in the summary. It is sent unvalidated.
            Session.Execute("UpdateTaskWork", 
                LLDictionaryBase.CreateKeyValuePair("WorkID", new LLInteger(workId)),
                LLDictionaryBase.CreateKeyValuePair("SubWorkID", new LLInteger(subWorkId)),
                LLDictionaryBase.CreateKeyValuePair("TaskID", new LLInteger(taskId)),
                LLDictionaryBase.CreateKeyValuePair("WorkPackage", workPackage));
	    }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void UpdateWorkPackage(int workId, int subWorkId, LLRecArray workPackage)
	    {
	        UpdateWorkPackage((long)workId, (long)subWorkId, workPackage);
	    }

        /// <summary>
        /// <para>Update the work package information on behalf of the process manager.</para>
        /// <para>This method modifies the work package information of the entire process or just a selected subprocess</para>
        /// <para>Any modifications that are made to the work package information must be respective of the current process state and role permissions.</para>
        /// </summary>
        /// <param name="workId">Target work instance ID</param>
        /// <param name="subWorkId">Target subprocess instance ID (0 if target is a work instance)</param>
        /// <param name="workPackage">Recarray of workpackage data to update. Must have this format:
        /// <code>(&lt;'STATUS'%String; 'ENTRY_ID'%Integer&gt; &lt;'VALUE'%Variant; [OPTIONAL] 'DISPOSITION'%String&gt;+)</code></param>
	    public void UpdateWorkPackage(long workId, long subWorkId, LLRecArray workPackage)
	    {
            Session.Execute("UpdateWorkPackage",
                LLDictionaryBase.CreateKeyValuePair("WorkID", new LLInteger(workId)),
                LLDictionaryBase.CreateKeyValuePair("SubWorkID", new LLInteger(subWorkId)),
                LLDictionaryBase.CreateKeyValuePair("WorkPackage", workPackage));
	    }
	}
}
