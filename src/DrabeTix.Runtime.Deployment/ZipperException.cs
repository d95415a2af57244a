/*
 * Thrown by Zipper.UnzipToDirectory for any extraction failure; the deploy plugin reports it as a
 * zipping error.
 */
using System;

namespace DrabeTix.Runtime.Deployment
{
  public class ZipperException : ApplicationException
	{
    public ZipperException()
    {
    }

    public ZipperException(string message) : base(message)
    {
    }

    public ZipperException(string message, System.Exception innerException) : base(message, innerException)
    {
    }
	}
}
