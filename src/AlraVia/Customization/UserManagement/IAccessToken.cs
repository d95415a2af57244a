/*
 * Contract for a token string plus unsigned parameters read by key, enumerable through
 * UnsignedParamKeys.
 */
using System.Collections.Generic;

namespace AlraVia.Customization.UserManagement
{
    public interface IAccessToken
    {
        string TokenString { get; }
        string GetUnsignedParam(string key);
        ICollection<string> UnsignedParamKeys { get; }
    }
}
