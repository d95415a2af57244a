using System;
using System.Security.AccessControl;
using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.DataDict
{
	/// <summary>
	/// Represents a Project entity definition. Entities can have a
	/// name and contain properties, renditions, and versions.
	/// </summary>
	public interface IEntity : IModelItem
	{
		string DisplayName { get; set; }

		DateTime CreatedAt { get; set; }
		string Creator { get; }
		DateTime LastModifiedAt { get; set; }
		string Modifier { get; }

		/// <summary>
		/// The access control list of this entity; CreateAcl builds a new list without assigning it
		/// here.
		/// </summary>
		IACL ACL { get; set; }
		IACL CreateAcl();

		/// <summary>
		/// Typed as object because the owner id format depends on the backing store.
		/// </summary>
		object OwnerId { get; set; }

		IEntityType EntityType { get; }

        /// <summary>
        /// Gives the type identifier as a string, for use where the EntityType object is not
        /// available.
        /// </summary>
        string EntityTypeIdentifier { get; }

		IModelItemCollection<IEntityVersion> Versions { get; }

		IModelItemCollection<IEntityRendition> Renditions { get; }
		/// <summary>
		/// The rendition for which IEntityRendition.IsOriginalRendition is true.
		/// </summary>
		IEntityRendition OriginalRendition { get; }

		/// <summary>
		/// Creates a rendition attached to this entity.
		/// </summary>
		IEntityRendition CreateRendition();

		/// <summary>
		/// Returns <see langword="true"/> if the user information in the current
		/// lifecycle state has the specified right.
		/// </summary>
		bool UserHasRight(AccessRights accessRight);
	}

    /// <summary>
    /// A single content part of a rendition, with its own MIME type, encoding and stream.
    /// </summary>
    public interface IEntityComponent : IModelItem
    {
        string DisplayName { get; set; }
        string MimeType { get; set; }
        string Encoding { get; set; }
        System.IO.Stream Content { get; set; }
        /// <summary>
        /// Numbers components within their rendition; MainComponentNumber on the rendition refers
        /// to this value.
        /// </summary>
        long ComponentNumber { get; }
        long ContentLength { get; }
        /// <summary>
        /// Only one component per rendition is expected to act as the main component.
        /// </summary>
        bool IsMainComponent { get; set; }
    }

    public interface IEntityRendition : IModelItem
    {
        long RenditionNumber { get; }
        /// <summary>
        /// Matches the ComponentNumber of MainComponent.
        /// </summary>
        long MainComponentNumber { get; }
        string MainComponentContentType { get; }

        IModelItemCollection<IEntityComponent> Components { get; }

        IEntityComponent MainComponent { get; }

        IEntityComponent CreateComponent(string displayName);

        /// <summary>
        /// Indicates whether this rendition is the original one.
        /// </summary>
        bool IsOriginalRendition { get; }

    }
}
