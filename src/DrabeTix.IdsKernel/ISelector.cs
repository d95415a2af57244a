using DrabeTix.IdsKernel;

namespace DrabeTix.IdsKernel
{
	/// <summary>
	/// Selector of an operator.
	/// </summary>
	public interface ISelector : INode
	{
		/// <summary>
		/// Create all work items for those values for which the<br/>
		/// selector for this operator is responsible.<br/>
		/// "Results" is where the new work items are stored.
		/// </summary>
		#region createWorkItems
		void createWorkItems(INode Results);
		#endregion
		
		/// <summary>
		/// Create all work items for those values for which the<br/>
		/// selector for this operator is responsible.<br/>
		/// "Results" is where the new work items are stored.
		/// </summary>
		#region createWorkItems
		void createWorkItems(INode Results, string Source);
		#endregion
		
		/// <summary>
		/// Create all work items for those values for which the<br/>
		/// selector for this operator is responsible.<br/>
		/// "Results" is where the new work items are stored.
		/// </summary>
		#region createWorkItems
		void createWorkItems(INode Results, string Source, int pageNo);
		#endregion
	}
}
