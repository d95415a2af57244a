using System;
using DrabeTix.Collections;

namespace DrabeTix.Cluster
{
	/// <summary>
	///		Collection of IOperations
	///	</summary>
	[Serializable]
	public class OperationCollection : MarshalByRefCollectionWithEvents<IOperation>
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public OperationCollection() {}
	}
}
