using System;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.Project;

namespace AlraVia.Customization.Model.DataDict
{
	/// <summary>
	/// Represents a data dictionary definition. A data dictionary
	/// contains a set of entity type definitions and a set of relation
	/// type definitions.
	/// </summary>
	public interface IDataDictionary : IModelItem
	{
		/// <summary>
		/// Set when this dictionary was brought in by import rather than created in the designer.
		/// </summary>
		bool Imported { get; set; }

		IModelItemCollection<IEntityType> EntityTypes { get; }
		/// <summary>
		/// Creates an entity type with the given identifier and adds it to EntityTypes.
		/// </summary>
		IEntityType CreateEntityType(string identifier);
		/// <summary>
		/// Returns an entity type that is looked up by identifier but is not taken from the
		/// EntityTypes collection.
		/// </summary>
		IEntityType GetVirtualEntityType(string identifier);

		IModelItemCollection<IPrimitiveType> PrimitiveTypes { get; }
		IPrimitiveType GetPrimitiveTypeByIdentifier(string identifier);
		IPrimitiveType CreatePrimitiveType(string identifier);

		IModelItemCollection<IRelationType> RelationTypes { get; }
		IRelationType GetRelationTypeByIdentifier(string identifier);
		IRelationType CreateRelationType(string identifier);

		IFolder RootFolder { get; }
		IFolder CreateFolder(string displayName, IFolder parentFolder);

		/// <summary>
		/// Looks an identifier up across entity, primitive and relation types; callers must handle
		/// a missing match.
		/// </summary>
		IType GetTypeByIdentifier(string identifier);

        /// <summary>
        /// Indicates whether the identifier has the prefix "CyviRel.System".
        /// </summary>
        /// <param name="identifier">Identifier of the type to be checked</param>
        bool IsHiddenSystemType(string identifier);

		/// <summary>
		/// Returns the collection of primitive types, which are provided by the core.
		/// These primitive types are neither modifyable nor deletable.
		/// </summary>
		IModelItemCollection<IPrimitiveType> CorePrimitiveTypeDescriptors { get; }

        /// <summary>
        /// Creates a placeholder item of the given error kind for a type that could not be
        /// resolved.
        /// </summary>
        IErrorItem CreateErrorType(string identifier, Type type, ErrorItemErrorType errorType);
	}
}
