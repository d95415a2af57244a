/*
 * Holds the outcome of a REST call: HTTP status, JSON result, and error code and messages.
 */
using System.Net;

namespace Alravia.REST
{
    public class RestResult
    {
        public HttpStatusCode StatusCode { get; set; }
        public JsonObject Result { get; set; }
        public string ErrorMessageShort { get; set; }
        public string ErrorMessageLong { get; set; }
        public string ErrorCode { get; set; }
    }
}
