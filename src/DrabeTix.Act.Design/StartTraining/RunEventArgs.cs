using System;
using System.Collections;


namespace DrabeTix.Act.Design.StartTraining
{
	/// <summary>
	/// Event data carrying the runtime documents of a run and whether it contains an error.
	/// </summary>
	public class RunEventArgs : EventArgs
	{
		private Hashtable runtimeDocuments;
		private bool containsError;

		/// <summary>
		/// Leaves ContainsError false; use the other constructor to flag an error.
		/// </summary>
		public RunEventArgs(Hashtable runtimeDocuments)
		{
			this.runtimeDocuments = runtimeDocuments;
		}

		public RunEventArgs(Hashtable runtimeDocuments, bool containsError)
		{
			this.runtimeDocuments = runtimeDocuments;
			this.containsError = containsError;
		}

		public bool ContainsError
		{
			get
			{
				return containsError;
			}
		}


		/// <summary>
		/// Returns the table passed in, not a copy, so handler changes reach the raiser.
		/// </summary>
		public Hashtable RuntimeDocuments
		{
			get
			{
				return runtimeDocuments;
			}
		}
	}
}
