/*
 * Defines the numbered results of the audit procedure, with zero for success and values fixed
 * explicitly so reordering members never changes them.
 */
using System.Linq;
using Nordaza.Scan.DocumentModel;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Windows.Forms;

namespace Nordaza.Scan.Statistics
{
    /// <summary>
    /// last return code from audit procedure
    /// </summary>
    public enum AuditRetCode
    {
        err_OK = 0,
        err_Unspecified = 1,
        err_DirectoryAccess = 2,
        err_FileAccess = 3,
        err_InvalidData = 4,
        err_NonFlushedData = 5
    }
}
