/*
 * Defines the wrapper's exception type, which can carry a source file name and line number besides
 * the message, and a fulltext subtype that adds no state of its own. File and Line travel through
 * serialization under the keys "File" and "Line": GetObjectData writes them and the protected
 * constructor reads them back.
 */
using System;
using System.Runtime.Serialization;

namespace DrabeTix.Art.Kernel
{
    [Serializable]
    public class DsArtKernelWrprException : Exception
    {
        private string file;
        private int line;
        public string File { get { return file; } }
        public int Line { get { return line; } }

        public DsArtKernelWrprException (string exceptionMessage, string file, int line)
            : base (exceptionMessage)
        {
            this.file = file;
            this.line = line;
        }

        public DsArtKernelWrprException (string message, Exception innerException)
            : base (message, innerException)
        {

        }

        public DsArtKernelWrprException (string message) : base (message)
        {

        }

        public DsArtKernelWrprException ()
        {

        }

        /// <summary>
        /// Reads the keys written by GetObjectData, and GetString or GetInt32 throws if the data
        /// lacks "File" or "Line".
        /// </summary>
        protected DsArtKernelWrprException (SerializationInfo info, StreamingContext context)
            : base (info, context)
        {
            if (info == null)
            {
                throw new ArgumentNullException ("info");
            }
            file = info.GetString ("File");
            line = info.GetInt32 ("Line");
        }

        [System.Security.Permissions.SecurityPermissionAttribute (System.Security.Permissions.SecurityAction.LinkDemand, SerializationFormatter = true)]
        override public void GetObjectData (SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException ("info");
            }
            // A null File and a zero Line are stored as well, so instances from every constructor
            // can be restored.
            info.AddValue ("File", file);
            info.AddValue ("Line", line);
            base.GetObjectData (info, context);
        }
    }

    [Serializable]
    public class DsArtKernelWrprInvalidFulltextException : DsArtKernelWrprException
    {
        public DsArtKernelWrprInvalidFulltextException (string exceptionMessage, string file, int line)
            : base (exceptionMessage, file, line)
        {
        }

        public DsArtKernelWrprInvalidFulltextException (string message, Exception innerException)
            : base (message, innerException)
        {
        }

        public DsArtKernelWrprInvalidFulltextException (string message)
            : base (message)
        {
        }

        public DsArtKernelWrprInvalidFulltextException ()
        {
        }

        /// <summary>
        /// The base constructor restores File and Line.
        /// </summary>
        protected DsArtKernelWrprInvalidFulltextException (SerializationInfo info, StreamingContext context)
            : base (info, context)
        {
        }
    }
}
