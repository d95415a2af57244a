using System;

namespace DrabeTix.Runtime.Processor
{
	/// <summary>
	/// Provides all arguments to signla that the state of the processor has changed.
	/// </summary>
	/// <remarks>
	/// This is introduced to visulize the progress of the running pipeline in some GUIs.
	/// </remarks>
	public class ProcessorStateChangedEventArgs : EventArgs
	{
		/// <summary>
		/// 
		/// </summary>
		/// <param name="action"></param>
		public ProcessorStateChangedEventArgs(String action)
		{
			// Module id, message and the other strings keep their empty-string defaults, never
			// null, when this constructor is used.
			this.action = action;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="moduleId"></param>
		/// <param name="message"></param>
		/// <param name="action"></param>
		public ProcessorStateChangedEventArgs(String moduleId, String message, String action, long duration)
		{
			// Duration units are defined by the caller; Processor passes stopwatch ticks.
			this.moduleId = moduleId;
			this.message = message;
			this.action = action;
			this.duration = duration;
		}

		/// <summary>
		/// Full form used when a specific module in a named pipeline reports progress.
		/// </summary>
		public ProcessorStateChangedEventArgs(String moduleId, String message, String action, long duration, String moduleName, String pipelineName)
		{
			this.moduleId = moduleId;
			this.message = message;
			this.action = action;
			this.duration = duration;
			this.moduleName = moduleName;
			this.pipelineName = pipelineName;
		}

		/// <summary>
		/// 
		/// </summary>
		public String ModuleId
		{
			get { return this.moduleId; }
		}
		private String moduleId = "";

		public String ModuleName
		{
			get { return this.moduleName; }
		}
		private String moduleName = "";

		public String PipelineName
		{
			get { return this.pipelineName; }
		}
		private String pipelineName = "";

		/// <summary>
		/// 
		/// </summary>
		public String Message
		{
			get { return this.message; }
		}
		private String message = "";

		/// <summary>
		/// 
		/// </summary>
		public String Action
		{
			get { return this.action; }
		}
		private String action = "";

		/// <summary>
		/// 
		/// </summary>
		public long Duration
		{
			get { return this.duration; }
		}
		private long duration = 0;
	}
}
