/*
 * Exception type for REST failures. Besides the standard exception data, it has a CompleteMessage
 * string that callers can read and write.
 */
using System;

namespace Alravia.REST
{
    public class RestException : System.Exception
    {
        /// <summary>
        /// None of the constructors shown set this property, so it stays null until a caller
        /// assigns it.
        /// </summary>
        public String CompleteMessage
        {
            get;
            set;
        }

        public RestException(String classKey, String resourceKey)
        {
        }

        public RestException(System.Exception innerException, String classKey, String resourceKey)
        {
        }

        public RestException(String classKey, String resourceKey, params Object[] values)
        {
        }

        public RestException(System.Exception innerException, String classKey, String resourceKey, params Object[] values)
        {
        }

        public RestException()
        {
        }

        public RestException(System.Exception innerException)
        {
        }
    }
}
