/*
 * Holds the attribute names used as keys in user management property data, for example the
 * clientele, access token and domain entries of a login result.
 */
namespace AlraVia.Customization.UserManagement{
	internal class PropertyNames {
		internal static readonly string nameProp = "_name";
		internal static readonly string idProp = "ixUniqueIdentifier";
		internal static readonly string clienteleProp = "_clientele";
		/// <summary>
		/// clienteleProp followed by '=', the same name=value form that LocalUserManagementService
		/// builds by hand.
		/// </summary>
		internal static readonly string clienteleKey = "_clientele=";
		internal static readonly string domainProp = "_domain";
		internal static readonly string displayNameProp = "ixDisplayName";
		internal static readonly string classProp = "objectClass";
		internal static readonly string expirationTimeProp = "expirationTime";
		internal static readonly string invalidationTimeProp = "invalidationTime";
		internal static readonly string MemberOfProp = "ixMemberOf";
		internal static readonly string obhFlagProp = "obhFlag";
		internal static readonly string accessTokenProp = "obhOwnerToken";
		/// <summary>
		/// Private constructor, so the class cannot be instantiated from outside.
		/// </summary>
		private PropertyNames(){
		}
	}
}
