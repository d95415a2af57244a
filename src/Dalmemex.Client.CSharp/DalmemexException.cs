using System;

namespace Dalmemex.Client.CSharp
{
    /// <summary>
    /// A failure of the directory services client, with the error code of DalmemexAsGlobals or the
    /// status of the web service response (0 when none was given).
    /// </summary>
    [Serializable]
    public class DalmemexException : Exception
    {
        public int ErrorCode { get; private set; }

        public DalmemexException(string message) : base(message)
        {
        }

        public DalmemexException(string message, int errorCode) : base(message)
        {
            ErrorCode = errorCode;
        }

        public DalmemexException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public DalmemexException(string message, int errorCode, Exception innerException) : base(message, innerException)
        {
            ErrorCode = errorCode;
        }
    }

    /// <summary>
    /// A resource ticket that the directory server has not validated.
    /// </summary>
    [Serializable]
    public class DalmemexTicketNotValidatedException : DalmemexException
    {
        public DalmemexTicketNotValidatedException() : base("The ticket is not validated", DalmemexAsGlobals.DALMEMEX_INVALID_V2TICKET)
        {
        }
    }
}
