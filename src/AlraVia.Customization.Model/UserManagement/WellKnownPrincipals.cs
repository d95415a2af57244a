namespace AlraVia.Customization.Model.UserManagement
{
    /// <summary>
    /// Class WellKnownPrincipals
    /// </summary>
	public static class WellKnownPrincipals
	{
	    #region pre 9.5.5 IDs/Names

		/// <summary>
		/// Identifier of Everyone group
		/// </summary>
		public static readonly int EveryoneId = -1011;

		/// <summary>
		/// Name of Everyone group
		/// </summary>
		public static readonly string EveryoneName = "Everyone";

		/// <summary>
		/// Identifier of the FilterUser
		/// </summary>
		public static readonly int DMSFilterUserId = -1102;

		/// <summary>
		/// Name of the FilterUser
		/// </summary>
		public static readonly string DMSFilterUserName = "FilterUser";

		/// <summary>
		/// Identifier of the DMS administror
		/// </summary>
		public static readonly int DMSAdminId = -1106;

		/// <summary>
		/// Name of the DMS administror
		/// </summary>
		public static readonly string DMSAdminName = "DMSAdmin";

		/// <summary>
		/// Identifier of the DMS customizer
		/// </summary>
		public static readonly int DMSCustomizerId = -1107;

		/// <summary>
		/// Name of the DMS customizer
		/// </summary>
		public static readonly string DMSCustomizerName = "DMSCustomizer";

		/// <summary>
		/// Identifier of the BizEffectiveUser_default
		/// </summary>
		public static readonly int BizEffectiveUserDefaultId = -1110;

		/// <summary>
		/// Name of the BizEffectiveUser_default
		/// </summary>
		public static readonly string BizEffectiveUserDefaultName = "BizEffectiveUser_default";
        #endregion

        /// <summary>
        /// Identifier of the DMSCustomizers usergroup
        /// </summary>
        public static readonly int DMSCustomizersId = -1014;

        /// <summary>
        /// Name of the DMSCustomizers usergroup
        /// </summary>
        public static readonly string DMSCustomizersName = "DMSCustomizers";

        /// <summary>
        /// Identifier of the DMSAdministrators usergroup
        /// </summary>
        public static readonly int DMSAdministratorsId = -1016;

        /// <summary>
        /// Name of the DMSAdministrators usergroup
        /// </summary>
        public static readonly string DMSAdministratorsName = "DMSAdministrators";

        /// <summary>
        /// Identifier of the BizEffectiveUsers usergroup
        /// </summary>
        public static readonly int BizEffectiveUsersId = -1037;

        /// <summary>
        /// Name of the BizEffectiveUsers usergroup
        /// </summary>
        public static readonly string BizEffectiveUsersName = "BizEffectiveUsers";

        /// <summary>
        /// Identifier of the BizAdministrators usergroup
        /// </summary>
        public static readonly int BizAdministratorsId = -1038;

        /// <summary>
        /// Name of the BizAdministrators usergroup
        /// </summary>
        public static readonly string BizAdministratorsName = "BizAdministrators";

        /// <summary>
        /// Identifier of the AuditOfficers usergroup
        /// </summary>
        public static readonly int AuditOfficersId = -1047;

        /// <summary>
        /// Name of the AuditOfficers usergroup
        /// </summary>
        public static readonly string AuditOfficersName = "AuditOfficers";
	}
}
