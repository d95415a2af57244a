/*
 * Collects RecoStar messages per thread. Each thread gets its own handler, which traces messages
 * by category and remembers the first fatal or error message since the last clear. After a failed
 * RecoStar call, other code reads Instance.LastErrorMessage on the same thread to build its
 * exception texts.
 */
using System.Threading;
using DrabeTix.Diagnostics.Tracing;
using RecoStar;

namespace RsoApi
{
    public class RsoMessageHandler : RecoStar.MessageHandler
    {
        private static ITrace trace = TraceManager.GetTracer(typeof(RsoMessageHandler));

        private string lastErrorMessage = string.Empty;
        private EMessageId lastErrorMessageId = EMessageId.eUnknown;
        private EMessageCategory lastMessageCategory = EMessageCategory.eInformationMessage;
        private bool suppressErrorTrace;

        private static ThreadLocal<RsoMessageHandler> Tdata;

        /// <summary>
        /// The static constructor runs once, before the type is first used, so the image plugins
        /// are loaded once, ahead of any handler.
        /// </summary>
        static RsoMessageHandler()
        {
            // The factory builds one handler per thread, lazily, on that thread's first Instance
            // access.
            Tdata = new ThreadLocal<RsoMessageHandler>(() => { return new RsoMessageHandler(); });

            // Starting from RsoCorE 4.0.0 the image plugins must be loaded explicitly
            ImagePlugin.Load(null);
        }

        public static RsoMessageHandler Instance
        {
            get { return Tdata.Value; }
        }

        protected RsoMessageHandler()
            : base()
        {
            // The inherited Register is called as each instance is built, that is, on a thread's
            // first Instance access.
            Register();
        }

        /// <summary>
        /// When true, error messages are still recorded but not written to the trace; fatal
        /// messages are traced regardless.
        /// </summary>
        public bool SuppressErrorTrace
        {
            get { return this.suppressErrorTrace; }
            set { this.suppressErrorTrace = value; }
        }

        public string LastErrorMessage
        {
            get
            {
                // Never returns null.
                if (string.IsNullOrEmpty(this.lastErrorMessage))
                {
                    return string.Empty;
                }
                else
                {
                    return this.lastErrorMessage;
                }
            }
        }

        public EMessageCategory LastMessageCategory
        {
            get { return this.lastMessageCategory; }
        }

        public EMessageId LastErrorMessageId
        {
            get { return this.lastErrorMessageId; }
        }

        public override void OnMessage(RecoStar.Message message)
        {
            // A clear resets the stored error first; the clear message itself still passes through
            // the switch below and is traced by its category.
            if (message.MessageId == EMessageId.eClearError)
            {
                lastMessageCategory = EMessageCategory.eInformationMessage;
                this.lastErrorMessage = string.Empty;
                this.lastErrorMessageId = EMessageId.eUnknown;
            }

            switch (message.Category)
            {
                case EMessageCategory.eFatal:
                    string msg = ConvertToString(message);
                    trace.WriteFatal(msg);
                    // Only the first fatal or error message since the last clear is kept; e.g.
                    // error A followed by fatal B leaves LastErrorMessage at A, while both are
                    // traced.
                    if (string.IsNullOrEmpty(this.lastErrorMessage))
                    {
                        this.lastErrorMessage = msg;
                        this.lastErrorMessageId = message.MessageId;
                        this.lastMessageCategory = message.Category;
                    }
                    break;
                case EMessageCategory.eErrorMessage:
                    string errMsg = ConvertToString(message);
                    if (!this.suppressErrorTrace)
                    {
                        trace.WriteError(errMsg);
                    }
                    if (string.IsNullOrEmpty(this.lastErrorMessage))
                    {
                        this.lastErrorMessage = errMsg;
                        this.lastErrorMessageId = message.MessageId;
                        this.lastMessageCategory = message.Category;
                    }
                    break;
                // Warnings and all other categories are only traced and never change the stored
                // error.
                case EMessageCategory.eWarningMessage:
                    trace.WriteWarning(ConvertToString(message));
                    break;
                default:
                    trace.WriteFinest(ConvertToString(message));
                    break;
            }
        }

        private string ConvertToString(RecoStar.Message message)
        {
            // The fields are joined with " - " in this order: description, id, category, source
            // path, class name.
            string str = string.Format("{0} - {1} - {2} - {3} - {4}", message.Description, message.MessageId,
                                        message.Category, message.SourcePath, message.SourceClassName);
            return str;
        }
    }
}
