using System;

namespace DrabeTix.SnapMatch.Core
{
	/// <summary>
	/// Inialization interface for used in training mode. 
	/// </summary>
	public interface IInitialization
	{
		/// <summary>
		/// Initialize used data for a new classifier training.
		/// </summary>
		void BeginInit();

		/// <summary>
		/// Add a training record with names, id and cell text.
		/// </summary>
		/// <param name="recordName">Name of the record</param>
		/// <param name="recordId">Internal record Id</param>
		/// <param name="cells">value string </param>
		/// <returns>Internal record number.</returns>
		int AddRecord(string recordName, long recordId, string[] cells);

		/// <summary>
		/// End the initialization sessions and store all internal (unsorted) data in classifier.
		/// </summary>
		/// <param name="progressDialog">Progress dialog to display.</param>
		void EndInit(IProgressDialog progressDialog);

        /// <summary>
        /// End the initialization sessions and store all internal (unsorted) data in classifier.
        /// </summary>
        void EndInit();
    }
}
