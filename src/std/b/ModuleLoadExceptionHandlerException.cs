/*
 * Load-failure exception that carries a second, nested exception besides the inner one, and keeps
 * it both through serialization and in its text form. The serialization constructor and
 * GetObjectData pair on the NestedException key.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.ConstrainedExecution;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;
using System.Runtime.Versioning;

namespace b
{
    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        private Exception _NestedException;
        /// <summary>
        /// The placeholders are, in order, the exception type, the message, the inner exception
        /// text and the nested exception text, with the primary and nested sections each framed by
        /// start and end marker lines.
        /// </summary>
        private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";
        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            _NestedException = (Exception)info.GetValue("NestedException", typeof(Exception));
        }

        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException)
        {
            _NestedException = nestedException;
        }

        public Exception NestedException
        {
            get
            {
                return _NestedException;
            }
            set
            {
                _NestedException = value;
            }
        }

        public override string ToString()
        {
            // A missing inner exception, nested exception or message becomes an empty string, so
            // an instance without them still formats, just with empty sections.
            string innerExceptionString = (InnerException != null) ? InnerException.ToString() : string.Empty;
            string nestedExceptionString = (NestedException != null) ? NestedException.ToString() : string.Empty;
            object[] args = new object[]
            {
                this.GetType(),
                (Message != null) ? Message : string.Empty,
                innerExceptionString,
                nestedExceptionString
            };
            return string.Format(formatString, args);
        }

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Uses the same NestedException key that the protected constructor reads, so renaming
            // one side breaks deserialization.
            info.AddValue("NestedException", _NestedException, typeof(Exception));
        }
    }
}
