// Stand-in for the service links of the capture server (the engineering cockpit's import and
// profile services at net.tcp://host:port/cc01/scpt/ or http://...), whose service contracts and
// server are not in this source. Compiled into DrabeTix.Link.EC.Connectors.Dispatch, where
// DispatchClient hands its checked requests on. No server is rebuilt: every link is refused.
using System;

namespace DrabeTix.Link.EC.Connectors.Dispatch
{
    internal static class DispatchLink
    {
        public static T CreateServiceLink<T>(string rootUri) where T : class, IRootLink
        {
            if (string.IsNullOrEmpty(rootUri))
                throw new ArgumentNullException("rootUri");
            throw new NotSupportedException(string.Format(
                "The capture server at {0} cannot be reached: its {1} service is not part of this build.", rootUri, typeof(T).Name));
        }
    }
}
