using System;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model;
using AlraVia.Customization.Model.DataDict;
using System.Collections.Generic;
using AlraVia.Customization.Model.Project;
using AlraVia.Customization.Model.UserManagement;

namespace AlraVia.Customization.Services
{
    /// <summary>
    /// Internal interface for provider of customization information.
    /// This interface is used inside the Customization style services. For accessing
    /// the information outside this assembly, see ICustomizationContext.
    /// </summary>
    public interface ICustomizationContextInternal
    {
        /// <summary>
        /// Writes the current state of the customization edit data. This method
        /// is used by the schema import code to persist the data.
        /// </summary>
        void Write();

        /// <summary>
        /// Accesses the change cycled information for transactional support
        /// </summary>
        Object ChangeCycle
        {
            // The value is typed as Object, so callers must know the concrete change cycle type
            // before using it, and nothing here says whether it may be null.
            get;
        }

        /// <summary>
        /// Method is called when the current change cycle has been committed.
        /// </summary>
        void CommitSucceeded();

        /// <summary>
        /// Gets/Sets the tree of external entity types.
        /// </summary>
        IList<IEntityType> ExternalEntityTypes { get; set; }

        /// <summary>
        /// The set of non-deleted core primitive types.
        /// </summary>
        IModelItemCollection<IPrimitiveType> CorePrimitiveTypeDescriptors { get; }

        /// <summary>
        /// Without reference to the other datadictionaries as described in the
        /// current ido object model, locates an external entity type.
        /// </summary>
        IEntityType GetExternalEntityType(string identifier);

        /// <summary>
        /// Accesses the project description which corresponds to the project
        /// IProject interface. This method will create a new instance if one does
        /// not exist.
        /// </summary>
        IProjectInternal GetCreateProject(IProject project);

        /// <summary>
        /// Accesses the project description corresponding to the id passed
        /// as a parameter.  If the project cannot be found, it is created with
        /// parameters similar to those defined by create project.
        /// </summary>
        IProjectInternal GetProjectForId(String id);

        /// <summary>
        /// Creates a new project slot for holding off inheritance
        /// </summary>
        IProjectInternal CreateProject(String projectName, ICustomizationModel customizationModel, IProject project);

        /// <summary>
        /// Removes the given project
        /// </summary>
        void RemoveProject(String projectName);

        /// <summary>
        /// Notifies the context that a project name has changed.  This should not
        /// be called except in the unusual instance of the project constructor.
        /// </summary>
        void ProjectNameChanged(string oldName);

        /// <summary>
        /// Returns true if obj is a normal IDO object
        /// </summary>
        bool IsIdoObject(Object obj);

        /// <summary>
        /// Returns true if obj is an end of file object
        /// </summary>
        bool IsEofObject(Object obj);

        /// <summary>
        /// Locates an entity type without reference to other data dictionaries.
        /// </summary>
        IEntityType GetEntityType(string identifier);

        /// <summary>
        /// Creates a new instance of an Error type object.
        /// </summary>
        IErrorItem CreateErrorType(String identifier, Type type, ErrorItemErrorType errorType);

        /// <summary>
        /// Accesses the current customization model
        /// </summary>
        ICustomizationModel CustomizationModel
        {
            // The interface offers no way to set this value, so callers can only read the model it
            // holds and never swap it through this contract.
            get;
        }
    }
}
