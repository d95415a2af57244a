using System;
using DrabeTix.ArtClient.Properties;

// Written from its callers (the repository, the documents and the binding proxies of the client):
// the checks of arguments and of the session.
namespace DrabeTix.ArtClient.Utility
{
	public static class Guard
	{
		public static void ArgumentNotNull(object argument, string name)
		{
			DrabeTix.Data.Xml.Design.Guard.ArgumentNotNull(argument, name);
		}

		public static void ArgumentIsType(object argument, string name, Type type)
		{
			DrabeTix.Data.Xml.Design.Guard.ArgumentIsType(argument, name, type);
		}

		public static void ArgumentNotNullOrEmptyString(string argument, string name)
		{
			ArgumentNotNull(argument, name);
			if (argument.Length == 0)
				throw new ArgumentException("The string must not be empty.", name);
		}

		/// <summary>
		/// Throws when there is no session or it is not connected to its repository.
		/// </summary>
		public static void SessionIsConnected(ISession session)
		{
			ArgumentNotNull(session, "session");
			if (!session.Connected)
				throw new InvalidOperationException(Resources.RepositoryNotConnected);
		}
	}
}
