using System;
using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
	/// <summary>
	/// Base interface for all basic operator interfaces<br/>
	/// Base class for all basic operators - provides the interface methods &quot;check requirements&quot;, &quot;init&quot; and<br/>
	/// &quot;work&quot; and creates the interface node structure for them.
	/// </summary>
	public interface IOperator : INode
	{
		/// <summary>
		/// Checks the requirements for this operator.
		/// </summary>
		#region checkRequirement
		[return: MarshalAs(UnmanagedType.U1)] bool checkRequirement(IStringVector messages, [MarshalAs(UnmanagedType.U1)] bool stop);
		#endregion
		
		/// <summary>
		/// Checks the requirements for this operator.
		/// </summary>
		#region checkRequirement
		[return: MarshalAs(UnmanagedType.U1)] bool checkRequirement(IStringVector messages);
		#endregion
		
		/// <summary>
		/// Method to initialize a basic operator for processing.<br/>
		/// Method to initialize a basic operator for processing.
		/// </summary>
		#region init
		void init();
		#endregion
		
		/// <summary>
		/// Method to process a work item for basic operators
		/// </summary>
		#region work
		IWorkItem work(IWorkItem inputWorkItem, INode resultNode);
		#endregion
		
		/// <summary>
		/// Method to terminate a basic operator for processing.<br/>
		/// Method to terminate a basic operator for processing.
		/// </summary>
		#region term
		void term();
		#endregion

		/// <summary>
		/// Accesses the selector for the current operator.
		/// </summary>
		#region Selector
		ISelector Selector {get;}
		#endregion

		/// <summary>
		/// Creates the selector for the current operator.
		/// </summary>
		#region createSelector
		void createSelector();
		#endregion
		
		#region ParamDiagnostics
		/// <summary>
		/// When true the operator writes diagnostic output while working.
		/// </summary>
		bool ParamDiagnostics {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		#endregion
		
		#region ParamComment
		string ParamComment {get; set;}
		#endregion
		
		#region ParamTime
		/// <summary>
		/// Accumulated work time; ParamTimeInit, ParamTimeCheck and ParamTimeOCR break out the
		/// phases.
		/// </summary>
		TimeSpan ParamTime {get;}
		#endregion
		
		#region ParamTimeInit
		TimeSpan ParamTimeInit {get;}
		#endregion
		
		#region ParamTimeCheck
		TimeSpan ParamTimeCheck {get;}
		#endregion
		
		#region ParamTimeOCR
		TimeSpan ParamTimeOCR {get;}
		#endregion
		
		#region ParamCallCounter
		/// <summary>
		/// Number of work calls since init; read only.
		/// </summary>
		int ParamCallCounter {get;}
		#endregion
		
		#region ParamUserDiagnostics
		int ParamUserDiagnostics {get; set;}
		#endregion
	}
}
