using System;

namespace DrabeTix.Diagnostics.Tracing
{
    /// <summary>
    /// Interface for trace messaging.
    /// </summary>
    public interface ITrace
    {
        #region Members
        /// <summary>
        /// Checks if this logger is enabled for the Finest level.
        /// </summary>
        bool IsFinestEnabled
        {
            // Callers can test these first to skip building a message that would be dropped at the
            // current level.
            get;
        }

        /// <summary>
        /// Checks if this logger is enabled for the Finer level.
        /// </summary>
        bool IsFinerEnabled
        {
            get;
        }

        /// <summary>
        /// Checks if this logger is enabled for the Fine level.
        /// </summary>
        bool IsFineEnabled
        {
            get;
        }

        /// <summary>
        /// Checks if this logger is enabled for the Info level.
        /// </summary>
        bool IsInfoEnabled
        {
            get;
        }

        /// <summary>
        /// Checks if this logger is enabled for the Warning level.
        /// </summary>
        bool IsWarningEnabled
        {
            get;
        }

        /// <summary>
        /// Checks if this logger is enabled for the Error level.
        /// </summary>
        bool IsErrorEnabled
        {
            get;
        }

        /// <summary>
        /// Checks if this logger is enabled for the Fatal level.
        /// </summary>
        bool IsFatalEnabled
        {
            get;
        }
        #endregion Members

        #region Methods
        /// <summary>
        /// Creates a traceoutput on 'Finest' level.
        /// </summary>
        /// <param name="message">The message for the listener.</param>
        void WriteFinest(object message);

        /// <summary>
        /// Same as WriteFinest(object), with the exception attached.
        /// </summary>
        void WriteFinest(object message, Exception ex);

        /// <summary>
        /// As above, also passing an event id to the listener.
        /// </summary>
        void WriteFinest(object message, Exception ex, int eventId);

        /// <summary>
        /// Creates a traceoutput on 'Finer' level.
        /// </summary>
        void WriteFiner(object message);

        /// <summary>
        /// Same as WriteFiner(object), with the exception attached.
        /// </summary>
        void WriteFiner(object message, Exception ex);

        void WriteFiner(object message, Exception ex, int eventId);

        /// <summary>
        /// Creates a traceoutput on 'Fine' level.
        /// </summary>
        /// <param name="message">The message for the listener.</param>
        void WriteFine(object message);

        void WriteFine(object message, Exception ex);

        void WriteFine(object message, Exception ex, int eventId);

        /// <summary>
        /// Creates a traceoutput on 'Info' level.
        /// </summary>
        /// <param name="message">The message for the listener.</param>
        void WriteInfo(object message);

        void WriteInfo(object message, Exception ex);

        void WriteInfo(object message, Exception ex, int eventId);

        /// <summary>
        /// Creates a traceoutput on 'Warning' level.
        /// </summary>
        /// <param name="message">The message for the listener.</param>
        void WriteWarning(object message);

        void WriteWarning(object message, Exception ex);

        void WriteWarning(object message, Exception ex, int eventId);

        /// <summary>
        /// Creates a traceoutput on 'Error' level; the overloads add an exception and an event id.
        /// </summary>
        void WriteError(object message);

        void WriteError(object message, Exception ex);

        void WriteError(object message, Exception ex, int eventId);

        /// <summary>
        /// Creates a traceoutput on 'Fatal' level.
        /// </summary>
        /// <param name="message">The message for the listener.</param>
        void WriteFatal(object message);

        void WriteFatal(object message, Exception ex);

        void WriteFatal(object message, Exception ex, int eventId);
        #endregion Methods
    }
}
