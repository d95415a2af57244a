using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.DataDict
{
	/// <summary>
	/// Represents a Project folder definition. Folders can have a
	/// name and folders.
	/// </summary>
	public interface IFolder : IEntity
	{
		IModelItemCollection<IFolder> Folders { get; }

		/// <summary>
		/// Resolves a folder path relative to this folder; callers must handle no match.
		/// </summary>
		IFolder GetFolderByPath(string folderPath);

		string Path { get; }

		/// <summary>
		/// Server id of the folder entity, separate from its model identifier.
		/// </summary>
		string FolderEntityId { get; }

		bool HasModifyMembersRight { get; }
	}
}
