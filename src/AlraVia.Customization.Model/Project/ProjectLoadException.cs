using AlraVia.Cafe.Exceptions;
using System;

namespace AlraVia.Customization.Model.Project
{
    /// <summary>
    /// Class ProjectLoadException
    /// </summary>
	public class ProjectLoadException : CafeException
	{
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="inner"></param>
		public ProjectLoadException(Exception inner)
			: base(DorraTec.GetString("Project.LoadProjectError"), inner)
		{}
	}
}
