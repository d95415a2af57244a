/*
 * Defines an ApplicationException subclass whose constructors pass any message and inner exception
 * unchanged to the base class.
 */
using System;

namespace DrabeTix.Runtime.Link
{
    public class ZipperException : ApplicationException
    {
        public ZipperException()
        {
        }

        public ZipperException(string message) : base(message)
        {
        }

        public ZipperException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
