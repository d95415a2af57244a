using System.Collections;

namespace AlraVia.Cafe.Model
{
	/// <summary>
	/// Provides a interface for the persistence layer.
	/// </summary>
	public interface IPersistenceLayer
	{
		/// <summary>
		/// Loads all components of a certain type.
		/// </summary>
		/// <param name="compTypeName">type name of components to load</param>
		/// <returns>hash table of components</returns>
		System.Collections.Hashtable LoadComponents(string compTypeName);

		/// <summary>
		/// Adds a component of a certain type with a certain unique identifier
		/// and a content.
		/// </summary>
		/// <param name="compTypeName">type name of component to add</param>
		/// <param name="identifier">identifier of component to add</param>
		/// <param name="compContent">content to add</param>
		/// <returns>true if successfull, false otherwise</returns>
		bool AddComponent(string compTypeName, string identifier, object compContent);

		/// <summary>
		/// Saves all components of a certain type.
		/// </summary>
		/// <param name="compTypeName">type name of component to save</param>
		/// <returns>true if successfull, false otherwise</returns>
		bool SaveComponents(string compTypeName);

		/// <summary>
		/// Removes a component of a certain type with a certain identifier
		/// and a content.
		/// </summary>
		/// <param name="compTypeName">type name of component to remove</param>
		/// <param name="identifier">identifier of component to remove</param>
		/// <returns>true if successfull, false otherwise</returns>
		bool RemoveComponent(string compTypeName, string identifier);
	}

}
