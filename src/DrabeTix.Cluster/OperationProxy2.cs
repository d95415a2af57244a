using System.Runtime.Remoting.Messaging;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Collections;

namespace DrabeTix.Cluster
{
    /// <summary>
    ///		Operation proxy class
    /// </summary>
	public class OperationProxy2
	{
        /// <summary>
        ///		Typesafe operation delegate
        /// </summary>
        /// <param name="method">
        ///		Method name
        /// </param>
        /// <param name="parameters">
        ///		Method parameters
        /// </param>
        /// <returns>
        ///		Method result
        /// </returns>
        public delegate object OperationDelegate(string method, object[] parameters);
	}
}
