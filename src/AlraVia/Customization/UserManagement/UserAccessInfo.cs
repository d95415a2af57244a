
/*
 * A Principal subtype that exposes one extra read-only value taken from the base property store.
 */
namespace AlraVia.Customization.UserManagement
{
    public class UserAccessInfo : Principal
    {
        public UserAccessInfo(UserManagementDirectory directory, string[] WebResponse, ref int index)
            : base(directory, WebResponse, ref index)
        {
        }

        public string AccessToken {
            get {
                // The as cast yields null instead of throwing when the stored value is not a
                // string.
                return GetProperty(PropertyNames.accessTokenProp) as string;
            }
        }
    }
}
