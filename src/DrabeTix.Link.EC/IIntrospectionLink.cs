namespace DrabeTix.Link.EC
	{
	/// <summary>
	/// Interface for a root link for performance recording in the DrabeTix Engineering Cockpit.
	/// </summary>
	public interface IIntrospectionLink : IRootLink
		{
		
		/// <summary>
		/// Start the performance recording process. 
		/// Provide the sessionName to be able to address the results by its session name.
		/// </summary>
		void StartPerformanceRecording(string sessionName);
		/// <summary>
		/// Takes no name, unlike StartPerformanceRecording.
		/// </summary>
		void StopPerformanceRecording();
		bool IsActive();

    void StoreIntrospectionRecord(string record);

    // record sessions management
    string[] GetSessions();
    /// <summary>
    /// Returns several strings for one session, unlike the single-value getters below.
    /// </summary>
    string[] GetSessionInfo(string sessionName);
    void SetSessionComment(string name, string comment);
    
    // returns null if no active session
    string GetActiveSession();
    // returns null if session not found
    string GetSessionComment(string name);
    // null if not found
    string GetSessionFile(string sessionName);
    /// <summary>
    /// Delete and rename return a bool result, while the lookups above return null when not found.
    /// </summary>
    bool DeleteSession(string sessionName);
    bool RenameSession(string oldSessionName, string newSessionName);
		}
	}
