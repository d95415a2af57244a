/*
 * Exception that StartExport in DeployPlugin catches on its own to report a module failure during
 * export.
 */
using System;

namespace DrabeTix.Runtime.Deployment
{
  public class DeployException : ApplicationException
	{
    public DeployException()
    {
    }

    public DeployException(string message) : base(message)
    {
    }

    public DeployException(string message, System.Exception innerException) : base(message, innerException)
    {
    }
	}
}
