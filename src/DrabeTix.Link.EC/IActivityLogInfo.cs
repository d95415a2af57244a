using System;

namespace DrabeTix.Link.EC
	{
	/// <summary>
	/// Kind of event recorded in an activity log.
	/// </summary>
	public enum ActivityLogEventType
		{
		/// <summary>
		/// Event kinds a log entry can carry; Other sits after the named outcomes.
		/// </summary>
		Created,
		Done,
		Broken,
		Aborted,
		Other
		}

	/// <summary>
	/// Interface for an activity log information object.
	/// </summary>
	public interface IActivityLogInfo
		{
		/// <summary>
		/// Each entry is located by job class, job, step and operation numbers.
		/// </summary>
		string ActivityName			{get; }
		DateTime BeginTime			 {get; }
		DateTime CompletionTime		{get; }
		ActivityLogEventType EventType		{get; }
		int EventCode					{get; }
		int JobClassId				 {get; }
		int StepNr					  {get; }
		int JobId					   {get; }
		int OpNr						{get; }
		string ErrorText				{get; }
		string ErrorDetails			 { get; }
		}
	}
