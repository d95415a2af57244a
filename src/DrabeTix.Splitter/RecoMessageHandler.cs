/*
 * Routes each message passed to OnMessage to the trace at a level chosen by its category. It
 * remembers the first FATAL or ERROR message, with its id and category, until a FiniDone message
 * clears it. The three read-only properties expose that remembered error, and the constructor
 * calls the base Register method.
 */
using RecoStar;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Splitter
{
    public class RecoMessageHandler : MessageHandler
    {
        private ITrace trace;
        private EMessageCategory lastMessageCategory = EMessageCategory.UNKNOWN;
        private string lastErrorMessage = string.Empty;
        private EMessageId lastErrorMessageId = EMessageId.OK;

        public RecoMessageHandler(DrabeTix.Diagnostics.Tracing.ITrace trace)
        {
            this.trace = trace;
            Register();
        }
        /// <summary>
        /// Letzte Fehlermeldung.
        /// </summary>
        public string LastErrorMessage
        {
            get
            {
                // The field is only ever assigned string.Empty or a formatted message, so this
                // check mainly guards against null.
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
        /// <summary>
        /// Letzte Fehlermeldungskategorie.
        /// </summary>
        public EMessageCategory LastMessageCategory
        {
            get
            {
                return this.lastMessageCategory;
            }
        }
        /// <summary>
        /// Letzte Fehlerkennung.
        /// </summary>
        public EMessageId LastErrorMessageId
        {
            get
            {
                return this.lastErrorMessageId;
            }
        }
        public override void OnMessage(Message message)
        {
            // The reset runs before the switch, so a FiniDone message that is itself FATAL or
            // ERROR becomes the newly stored error.
            if (message.MessageId == EMessageId.FiniDone)
            {
                // Wird zurückgesetzt, wenn FiniDone aufgerufen wird.
                this.lastMessageCategory = EMessageCategory.UNKNOWN;
                this.lastErrorMessage = string.Empty;
                this.lastErrorMessageId = EMessageId.OK;
            }
            switch (message.Category)
            {
                case EMessageCategory.FATAL:
                    this.trace.WriteFatal(this.ConvertToString(message));
                    // Only the first error is kept. Example: ERROR A followed by FATAL B leaves
                    // LastErrorMessage at A and LastMessageCategory at ERROR, although both are
                    // traced.
                    if (this.lastErrorMessage == string.Empty)
                    {
                        this.lastErrorMessage = this.ConvertToString(message);
                        this.lastErrorMessageId = message.MessageId;
                        this.lastMessageCategory = message.Category;
                    }
                    break;
                case EMessageCategory.ERROR:
                    this.trace.WriteError(this.ConvertToString(message));
                    if (this.lastErrorMessage == string.Empty)
                    {
                        this.lastErrorMessage = this.ConvertToString(message);
                        this.lastErrorMessageId = message.MessageId;
                        this.lastMessageCategory = message.Category;
                    }
                    break;
                case EMessageCategory.WARN:
                    // Warnings are traced but never stored as the last error.
                    this.trace.WriteWarning(this.ConvertToString(message));
                    break;
                default:
                    // UNKNOWN and every other category not listed above are traced at the finest
                    // level.
                    this.trace.WriteFinest(this.ConvertToString(message));
                    break;
            }
        }
        /// <summary>
        /// Joins description, id, category, source path and source class name with " - ", so the
        /// result is never empty.
        /// </summary>
        private string ConvertToString(Message message)
        {
            return string.Format(
                "{0} - {1} - {2} - {3} - {4}",
                message.Description,
                message.MessageId,
                message.Category,
                message.SourcePath,
                message.SourceClassName);
        }
    }
}
