using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.DataDict
{
    /// <summary>
    /// IAce access control entry interface.
    /// </summary>
	public interface IACE : IModelItem
    {
		/// <summary>
		/// Gets or sets the rights.
		/// </summary>
        AccessRights AccessRight { get; set; }

		/// <summary>
		/// Gets or sets the user or group id.
		/// </summary>
		long UserOrGroupId { get; set; }

        /// <summary>
        /// Calls the access rights accordingly to AccessRights param
        /// </summary>
        /// <param name="right"></param>
        void SetRight(AccessRights right);

        /// <summary>
        /// Returns True, if the requested permission is set.
        /// </summary>
        /// <param name="accessRight"></param>
        bool HasAccessRight(AccessRights accessRight);

        /// <summary>
        /// Gets or sets the user or group id.
        /// </summary>
        string UserOrGroup { get; set; }

        /// <summary>
        /// Calls AccessRights.None function
        /// </summary>
        void ClearAllRights();
    }
}
