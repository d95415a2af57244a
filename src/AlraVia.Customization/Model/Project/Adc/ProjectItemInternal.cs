/*
 * Tracks whether a project item is modified by storing the customization context's change cycle at
 * the moment it was marked, so the mark lapses once the context moves to another cycle.
 */
using System;
using AlraVia.Customization.Lib;

namespace AlraVia.Customization.Model.Project.Adc
{
	/// <summary>
	/// Summary description for ProjectItemInternal.
	/// </summary>
	public class ProjectItemInternal : IProjectItemInternal
	{
		IProjectInternal _Project;
		object _ChangeCycle;

		#region Public properties
		public ProjectItemInternal(IProjectInternal project)
		{
			_Project = project;
		} // end of: constructor

		public IProjectInternal Project
		{
			get{return _Project;}
		}
		#endregion Public properties

		public virtual bool IsModified
		{
			get 
			{
				// Example: an item marked during cycle A reads true while the context is still in
				// A, and false once the context reports cycle B.
				if (this.Project.CustomizationContext.ChangeCycle.Equals(_ChangeCycle))
				{
					return true;
				}
				return false;
			}
			set
			{
				bool isModified = this.IsModified;
				if (isModified != value)
				{
					if (value)
					{
						_ChangeCycle = this.Project.CustomizationContext.ChangeCycle;
					}
					else
					{
						_ChangeCycle = null;
					} // end of: if
				}
			} // end of: set IsModified
		}

	}
}
