/*
 * A row of the element table: a binary payload keyed by subscription, session and element id, read
 * and written by TempDataService.
 */
using System.Data.Common;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;

namespace CaptureEngines.IEE.DirectStorage
{
    public class ElementEntity
    {
        public string subscription_id { get; set; }
        public string session_id { get; set; }
        public string element_id { get; set; }
        public byte[] element_data { get; set; }
    }
}
