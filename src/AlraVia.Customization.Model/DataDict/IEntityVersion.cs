using System;
using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.DataDict
{
	/// <summary>
	/// Represents a Project entity version definition.
	/// </summary>
	public interface IEntityVersion : IModelItem
	{
		/// <summary>
		/// Locking and unlocking also depend on HasUnlockRight and HasUndoCheckOutRight.
		/// </summary>
		bool IsLocked { get; set; }

		long LockUserId { get; }
		/// <summary>
		/// Typed as long, like LockUserId, even though the name suggests a user name.
		/// </summary>
		long LockUserName { get; }
		DateTime LockExpiresAt { get; }

		/// <summary>
		/// Discards the checked-out working copy of this version.
		/// </summary>
		void UndoCheckOutOut();

		/// <summary>
		/// Indicates whether the user has unlock right on this entity version.
		/// </summary>
		bool HasUnlockRight { get; }

		/// <summary>
		/// Indicates whether the user has undocheckout right on this entity version.
		/// </summary>
		bool HasUndoCheckOutRight { get; }

		/// <summary>
		/// Indicates whether this entity version is a working copy.
		/// </summary>
		bool IsWorkingCopy { get; }

		/// <summary>
		/// Increases with each new version of the entity.
		/// </summary>
		long VersionNumber { get; }

		IModelItemCollection<IEntityRendition> Renditions { get; }
	}
}
