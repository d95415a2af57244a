/*
 * Builds an exception from the request and response dictionaries of a failed LAPI call, keeping
 * the API name, status code, trimmed error texts and acting user name. The constructor swallows
 * any failure while reading them, so fields it did not reach keep their defaults instead of
 * raising a second exception.
 */
using System;
using AlraVia.Imaging.LLAPI.Base;

namespace AlraVia.Imaging.LLAPI
{
    /// <summary>
    /// This is a set of exceptions thrown by LAPI functions.
    /// </summary>
    public class LapiFunctionException : Exception
    {
        /// <summary>
        /// Request
        /// </summary>
        private readonly LLDictionaryBase m_request;
        /// <summary>
        /// Response
        /// </summary>
        private readonly LLDictionaryBase m_response;
        /// <summary>
        /// Stays -1 if reading the response fails before the status is read.
        /// </summary>
        private readonly long m_status = -1;
        private readonly string m_apiName;
        private readonly string m_apiError;
        private readonly string m_errMsg;
        private readonly string m_statusMessage;
        private readonly string m_userName;

        public LapiFunctionException(LLDictionaryBase request, LLDictionaryBase response)
        {
            // The two argument checks also throw into this block, so a null request or response
            // leaves every field at its default.
            try
            {
                if (request == null)
                    throw new ArgumentNullException("request");
                if (response == null)
                    throw new ArgumentNullException("response");

                LLString apiName = request.GetValue<LLString>("_ApiName");
                this.m_apiName = (apiName == null) ? "(unspecified)" : (string)apiName;
                this.m_status = ((LLInteger)response["_STATUS"]).SafeLongValue;
                this.m_apiError = ((string)(LLString)response["_APIERROR"]).Trim();
                this.m_errMsg = ((string)(LLString)response["_ERRMSG"]).Trim();
                this.m_statusMessage = ((string)(LLString)response["_STATUSMESSAGE"]).Trim();
                // Guarantees a trailing period, e.g. "Access denied" becomes "Access denied."; an
                // already dotted message is unchanged.
                if (!this.m_statusMessage.EndsWith(".", StringComparison.InvariantCultureIgnoreCase))
                    this.m_statusMessage += ".";
                // An impersonated user name takes precedence over _UserName.
                this.m_userName = (string)((request.ContainsKey("_ImpersonateUser"))
                    ? (LLString)request["_ImpersonateUser"]
                    : (LLString)request["_UserName"]);
                // This removes the password key from the caller's own request dictionary, not from
                // a copy.
                if (request.ContainsKey("_UserPassword"))
                    request.Remove("_UserPassword");
                // Assigned last, so any earlier failure leaves both request and response null.
                this.m_request = request;
                this.m_response = response;
            }
            catch
            {
                // ignore all errors - we want to return the exception that we are already processing
            }
        }

        /// <summary>
        /// LAPI status code
        /// </summary>
        [Obsolete("Data ID types have been retyped - use StatusLong instead.")]
        public int Status => (int)StatusLong;

        public long StatusLong => this.m_status;

        /// <summary>
        /// Null when construction failed before the status message was read.
        /// </summary>
        public override string Message => this.m_statusMessage;

        public string ErrorMessage => this.m_errMsg;
    }
}
