using System;

namespace DrabeTix.Cluster
{
	/// <summary>
	///		Cluster node object attribute
	/// </summary>
	public class ClusterNodeObjectAttribute : Attribute
	{
		/// <summary>
		/// Defaults to empty so DisplayName is never null when the parameterless constructor is
		/// used.
		/// </summary>
		private string displayName = string.Empty;
	
		/// <summary>
		///		Constructor
		/// </summary>
		public ClusterNodeObjectAttribute()
		{
		}
		
		/// <summary>
		///		Costructor
		/// </summary>
		/// <param name="displayName">
		///		Display name for cluster node type (it is not used be the cluster framework)
		/// </param>
		public ClusterNodeObjectAttribute(string displayName) 
		{
			// A null argument is stored as is, so DisplayName can then return null.
			this.displayName = displayName;
		}

		/// <summary>
		///		Returns the display name of the cluster node type (it is not used be the cluster framework)
		/// </summary>
		public string DisplayName 
		{
			get 
			{
				return displayName;
			}
		}
	}
}
