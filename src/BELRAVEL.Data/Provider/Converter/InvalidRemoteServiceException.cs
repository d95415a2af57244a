/*
 * Exception whose resource-loaded message is formatted with the rejected service's full type name
 * and its key.
 */
using System;

namespace BELRAVEL.Data.Provider.Converter
{
	internal class InvalidRemoteServiceException : ApplicationException
	{
		public InvalidRemoteServiceException(Type serviceType, string serviceKey)
			: base(String.Format(ResourceString.Load(typeof(Provider), "InvalidRemoteServiceException.Message"), serviceType.FullName, serviceKey))
		{
		}
	}
}
