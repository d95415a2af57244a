/*
 * Signals a configuration error, which Archive turns into ARCHIVE_ABORT.
 */
using System;

namespace Nordaza.Scan.ExportFileSystem
{
    public class InvalidConfigException : Exception
    {
        public InvalidConfigException(string message) : base(message) { }
    }
}
