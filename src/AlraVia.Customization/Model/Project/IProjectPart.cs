using System;
using AlraVia.Customization.Lib;
using AlraVia.Customization.Lib.Impl;

namespace AlraVia.Customization.Model.Project
{
    /// <summary>
    /// Base interface for data which is part of a project.
    /// <para/>
    /// Have any project object interface to be extended with this interface.
    /// </summary>
    public interface IProjectPart : IPropertyHandler
    {
        /// <summary>
        /// returns the core of a projectPart: The ProjectObjectInfo
        /// </summary>
        /// <returns>the ProjectObjectInfo</returns>
        ProjectObjectInfo ProjectObjectInfo { get;}

        /// <summary>
        /// returns the BaseProjectObject, which has information 
        /// about declared objects within the Project
        /// </summary>
        IBaseProjectObject BaseProjectObject { get; }

        /// <summary>
        /// Sets the id values of the project object
        /// </summary>
        Object[] IdValues { get; set; }

        /// <summary>
        /// Retrieve whether this project object has been newly created in order to mark the file(s)
        /// are to be rewritten
        /// </summary>
        Boolean IsNewlyCreated { get; set; }
        /// <summary>
        /// Indicates whether this project has been modified or not.
        /// </summary>
        Boolean IsModified { get; set; }

        /// <summary>
        /// Indicates whether this project part is marked for disposal.
        /// </summary>
        /// <returns>True, if the entity is flagged to be disposed. Otherwise, False.</returns>
        Boolean isMarkedForDisposal();

        /// <summary>
        /// Indicates whether this project part is already disposed.
        /// </summary>
        /// <returns>True, if the entity is already disposed. Otherwise, False.</returns>
        Boolean isDisposed();

        /// <summary>
        /// Disposes this project part value.
        /// </summary>
        void dispose();
    }

}
