/*
 * Creates service links of a requested interface type from a root URI, handing only types on a
 * fixed list to DispatchLink and rejecting every other type with an exception.
 */
using System;
using System.Linq;
using DrabeTix.Link.EC;

namespace DrabeTix.Link.EC.Connectors.Dispatch
{
    public static class DispatchClient
    {
        private readonly static Type[] static_PublishedServiceInterfaces = new Type[]
        {
            typeof(IESProfilesLink),
            typeof(IImportLink)
        };


        public static T CreateServiceLink<T>(string rootUri) where T : class, IRootLink
        {
            // The match is on the exact type, so an interface derived from a listed one is still
            // rejected.
            if (static_PublishedServiceInterfaces.Contains(typeof(T)))
            {
                return DispatchLink.CreateServiceLink<T>(rootUri);
            }
            else
            {
                throw new System.Exception(string.Format("Service type {0} is not supported.", typeof(T).Name));
            }
        }
    }
}
