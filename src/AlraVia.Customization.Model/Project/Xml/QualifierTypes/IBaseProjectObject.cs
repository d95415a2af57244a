using System.Collections;
using Cafe = AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.Project.Xml.QualifierTypes
{
	/// <summary>
	///  The BaseProjectObject that serves as the factory for the elements within a deployment.
	/// getXXPropertySets are called by the individual types to obtain the nearest ancestor
	/// property set when they contain an "InheritFrom" property defined.  
	/// </summary>
	public interface IBaseProjectObject
	{
        /// <summary>
        /// The old value is passed so that listeners can compare it with the new state or undo the
        /// change.
        /// </summary>
        void NotifyObjectChange(IProjectPart projectObject, string key, object oldVal);
		/// <summary>
		/// Returns the nearest ancestor property sets for an object that inherits from another.
		/// </summary>
		ICollection GetSourcePropertySets(ProjectObjectInfo projectObjectInfo);
        void AddObject(IProjectPart projectObject);
        bool ContainsObject(IProjectPart projectObject);
    }
}
