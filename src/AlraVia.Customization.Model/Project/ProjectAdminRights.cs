namespace AlraVia.Customization.Model.Project
{
    /// <summary>
    /// Class ProjectAdminRights
    /// </summary>
	public class ProjectAdminRights
	{
		#region member variables

		/// <summary>
		/// With the parameterless constructor all four rights start as false, so no right is
		/// granted by default.
		/// </summary>
		private bool fullAccess = false;
		private bool readAccess = false;
		private bool modifyGUIProfiles = false;
		private bool manageUserGroups = false;
		
		#endregion

        /// <summary>
        /// Constructor: initializes a new instance of ProjectAdminRights.
        /// </summary>
		public ProjectAdminRights()
		{}

        /// <summary>
        /// Constructor: initializes a new instance of ProjectAdminRights.
        /// </summary>
        /// <param name="fullAccess">Full administration rights are given to the given user/group.</param>
        /// <param name="readAccess">For administrators only reading rights is granted.</param>
        /// <param name="modifyGUIProfiles">User/user group is granted modification rights for GUI Profiles.</param>
        /// <param name="manageUserGroups">User/user group is granted modification rights for user groups.</param>
		public ProjectAdminRights(bool fullAccess, bool readAccess, bool modifyGUIProfiles, bool manageUserGroups)
		{
			// The flags are stored independently; nothing here enforces that full access implies
			// the others or that read and full exclude each other.
			this.fullAccess = fullAccess;
			this.readAccess = readAccess;
			this.modifyGUIProfiles = modifyGUIProfiles;
            this.manageUserGroups = manageUserGroups;
        }

        /// <summary>
        /// Gets/sets whether administrator has full administration access rights on project.
        /// </summary>
        public bool FullAccess
        {
            // These are plain fields with no change notification, so callers must copy them to an
            // IProjectAdminPermission themselves for them to take effect.
            get
            {
                return this.fullAccess;
            }
            set
            {
                this.fullAccess = value;
            }
        }

        /// <summary>
        /// Gets/sets whether administrator has read access right on project.
        /// </summary>
        public bool ReadAccess
        {
            get
            {
                return this.readAccess;
            }
            set
            {
                this.readAccess = value;
            }
        }

        /// <summary>
        /// Gets/sets whether administrator has the right  to modify GUI profiles.
        /// </summary>
        public bool ModifyGUIProfiles
        {
            get
            {
                return this.modifyGUIProfiles;
            }
            set
            {
                this.modifyGUIProfiles = value;
            }
        }

        /// <summary>
        /// Gets/sets whether administrator has the right  to manage user groups.
        /// </summary>
        public bool ManageUserGroups
        {
            get
            {
                return this.manageUserGroups;
            }
            set
            {
                this.manageUserGroups = value;
            }
        }

	}
}
