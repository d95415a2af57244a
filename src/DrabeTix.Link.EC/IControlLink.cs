namespace DrabeTix.Link.EC
	{
	/// <summary>
	/// Interface for a customizing root link (see Concepts).
	/// </summary>
	public interface ICustomizingLink : IRootLink
		{
		/// <summary>
		/// Check whether the link has customizing permission 
		/// </summary>
		/// <returns>True: permission is given. False: not</returns>
		bool	CheckCustomizingPermissionByUser();
		IJobClassInfo  GetJobClassInfo(string jobClassName);
		IJobClassInfo[] GetJobClassInfos();

		/// <summary>
		/// Create, delete and update each have Start, Terminate and Break calls keyed by name; only
		/// delete adds a Prepare step.
		/// </summary>
		void StartCreateJobClass(string jobClassName);
		void TerminateCreateJobClass(string jobClassName);
		void BreakCreateJobClass(string jobClassName);
		void PrepareDeleteJobClass(string jobClassName);
		void StartDeleteJobClass(string jobClassName);
		void TerminateDeleteJobClass(string jobClassName);
		void BreakDeleteJobClass(string jobClassName);
		void StartUpdateJobClass(string jobClassName);
		void TerminateUpdateJobClass(string jobClassName);
		void BreakUpdateJobClass(string jobClassName);
		void UnlockJobClass(string jobClassName);
		}

	/// <summary>
	/// Carries only the name, the key every job class call takes.
	/// </summary>
	public interface IJobClassInfo
		{
		string JobClassName			 {get;}
		}
	}
