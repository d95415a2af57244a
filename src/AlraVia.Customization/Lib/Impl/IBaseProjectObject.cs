using System;
using System.Collections.Generic;
using System.Collections;
using AlraVia.Customization.Model.Project;

namespace AlraVia.Customization.Lib.Impl
{
    /// <summary>
    /// Base interface class
    /// put every method here, that refers to interfaces which are known in this context 
    /// e.g. do not use IEntityProjectItemInternal, because it is knowns only 
    /// in the project context. AS only BaseProjectImpl is the composite 
    /// super class for subclasses, we have to implement here
    /// </summary>
    public interface IBaseProjectObject
    {
        /// <summary>
        /// Notifies the <code>ProjectObject</code> that <code>key</code> has been changed on <code>projectObject</code>.
        /// <para/>
        /// <code>oldVal</code> is the value before the change of <code>key</code>.
        /// </summary>
        void NotifyObjectChange(IProjectPart projectObject, string key, Object oldVal);

        /// <summary>
        /// Retrieves all source <code>IPropertySetInternals</code> of the source <code>IPropertyType</code>.
        /// <para/>
        /// This means, only used in profile compare, if compareQualifiers shall have been defined 
        /// for an IPropertyType.
        /// </summary>
        ICollection GetSourcePropertySets(ProjectObjectInfo projectObjectInfo);

        /// <summary>
        /// Adds a <code>IProjectPart</code> to the project
        /// </summary>
        void AddObject(IProjectPart projectObject);

        /// <summary>
        ///  Checks whether the project contains the specified project object.
        /// </summary>
        bool ContainsObject(IProjectPart projectObject);
    }
}
