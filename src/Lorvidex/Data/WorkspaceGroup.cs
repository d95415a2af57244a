using System.Collections.Generic;

namespace Lorvidex.Data
{
	/// <remarks>
	/// A WorkspaceGroup contains a collection of Workspaces in addition to ViewModel.
	/// </remarks>
	/// <seealso cref="Lorvidex.Data.ViewModel">
	/// </seealso>
	public class WorkspaceGroup : ViewModel
	{
		#region ViewModel////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Default Constructor
		/// </summary>
		public WorkspaceGroup(Microsoft.Practices.Unity.IUnityContainer services, ViewModel parent)
			: base(services, parent)
		{
			this.Workspaces = new List<Workspace>();
			this.activeWorkspace = null;
		}

		#endregion

		#region ViewModel-Properties/////////////////////////////////////////////////////////////////

		public string Caption { get; set; }

		public WorkspaceGroupID ID { get; set; }
		#endregion

		#region Methods//////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Add a Workspace to the Item collection of the object
		/// </summary>
		/// <param name="workspace">A Workspace object to add to the internal collection</param>
		public void AddWorkspace(Workspace workspace)
		{
			// No duplicate check. The same workspace can be added twice.
			this.Workspaces.Add(workspace);
		}

		/// <summary>
		/// The Workspaces of this group.
		/// </summary>
		public List<Workspace> Workspaces { get; private set; }

		#endregion

		#region Properties///////////////////////////////////////////////////////////////////////////

		public bool IsSelected
		{
			get
			{
				// True when any workspace in the group is active, not only the remembered one.
				foreach (Workspace workspace in this.Workspaces)
				{
					if (workspace.IsActive)
						return true;
				}

				return false;
			}
			set
			{
				// Setting false activates nothing and deactivates nothing. It only raises the
				// change notification.
				if (value)
				{
					if (this.activeWorkspace == null)
					{
						// An empty group returns here without raising IsSelected.
						if (this.Workspaces.Count == 0)
						{
							return;
						}

						// With no remembered workspace, the first one in the list is used.
						this.activeWorkspace = this.Workspaces[0];
					}

					if (!this.activeWorkspace.IsActive)
					{
						this.activeWorkspace.IsActive = true;
					}
				}

				this.SendPropertyChanged("IsSelected");
			}
		}
		private Workspace activeWorkspace;

		#endregion

		#region Methods//////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Only remembers the workspace for the next IsSelected = true and does not activate it. A
		/// workspace not in the list is ignored.
		/// </summary>
		public void SetActiveWorkspace(Workspace workspace)
		{
			foreach (var workspacePart in this.Workspaces)
			{
				if (workspacePart == workspace)
				{
					this.activeWorkspace = workspace;
					return;
				}
			}
		}

		#endregion
	}
}
